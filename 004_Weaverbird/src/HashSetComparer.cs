/*
 * Equality comparer that treats two hash sets as equal when they hold the same elements in any
 * order, so sets can serve as keys.
 */
using System.Collections.Generic;

internal sealed class HashSetComparer<T> : IEqualityComparer<HashSet<T>>
{
  public static readonly HashSetComparer<T> Instance = new HashSetComparer<T>();

  public bool Equals(HashSet<T> l, HashSet<T> r)
  {
    if (l == r)
      return true;
    if (l != null && r != null)
    {
      // Equal counts plus every element of l found in r means the sets match.
      if (l.Count != r.Count)
        return false;
      foreach (T item in l)
      {
        if (!r.Contains(item))
          return false;
      }
      return true;
    }
    return false;
  }

  public int GetHashCode(HashSet<T> obj)
  {
    if (obj == null)
      return 0;
    IEqualityComparer<T> equalityComparer = EqualityComparer<T>.Default;
    int hash = 0;
    foreach (T item in obj)
    {
      int itemHash = equalityComparer.GetHashCode(item);
      // XOR ignores order, matching Equals. For ints, whose default hash is the value itself,
      // {1,2} and {2,1} both hash to 1^2 = 3.
      hash ^= itemHash;
    }
    return hash;
  }
}

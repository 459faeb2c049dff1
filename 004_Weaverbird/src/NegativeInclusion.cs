/*
 * Index predicate backed by a list of flags, where a true flag excludes the index. With flags
 * [true, false], index 0 is out and index 1 is in.
 */
using System.Collections.Generic;
using Weaverbird.Logic;

internal sealed class NegativeInclusion<T> : InclusionPredicate<int> where T : IList<bool>
{
  private T flags;

  public NegativeInclusion(T flags)
  {
    this.flags = flags;
  }

  public override bool IsIn(int x)
  {
    return !this.flags[x];
  }

  public override bool IsOut(int x)
  {
    return this.flags[x];
  }
}

/*
 * Index predicate backed by a list of flags, where a true flag includes the index. IsIn and IsOut
 * always give opposite answers for the same index.
 */
using System.Collections.Generic;
using Weaverbird.Logic;

internal sealed class PositiveInclusion<T> : InclusionPredicate<int> where T : IList<bool>
{
  private T flags;

  public PositiveInclusion(T flags)
  {
    this.flags = flags;
  }

  public override bool IsIn(int x)
  {
    return this.flags[x];
  }

  public override bool IsOut(int x)
  {
    return !this.flags[x];
  }
}

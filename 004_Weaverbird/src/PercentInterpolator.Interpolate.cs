/*
 * Interpolator that reads amount as a percentage of the segment, whatever the segment's length.
 */
using Weaverbird.Numbers;

internal partial class PercentInterpolator : Interpolator
{
  public override void Interpolate<T>(T start, T end, float amount, out T nearEnd, out T nearStart)
  {
    // E.g. 25 becomes 0.25, used from both ends.
    amount *= 0.01f;
    nearEnd = NumberUtil.Interpolate<T>(end, start, amount);
    nearStart = NumberUtil.Interpolate<T>(start, end, amount);
  }
}

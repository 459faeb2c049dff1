/*
 * Interpolator that reads amount as an absolute distance along the segment and turns it into a
 * fraction of the segment's length.
 */
using Weaverbird.Numbers;

internal partial class DistanceInterpolator : Interpolator
{
  public override void Interpolate<T>(T start, T end, float amount, out T nearEnd, out T nearStart)
  {
    float distance = start.DistanceTo(end);
    if ((double) distance != 0.0)
    {
      // E.g. a segment of length 4 with amount 1 gives ratio 0.25, used from each end.
      float ratio = (float) ((double) amount / (double) distance);
      nearEnd = NumberUtil.Interpolate<T>(end, start, ratio);
      nearStart = NumberUtil.Interpolate<T>(start, end, ratio);
    }
    else
    {
      // Coincident points would divide by zero, so the two outputs are just the endpoints.
      nearEnd = start;
      nearStart = end;
    }
  }
}

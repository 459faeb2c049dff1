/*
 * Common contract for producing two points, each moved in from one end of a segment by an amount
 * whose unit each subclass defines.
 */
using Weaverbird.Experience;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;

internal abstract partial class Interpolator
{
  public abstract void Interpolate<T>(T start, T end, float amount, out T nearEnd, out T nearStart) where T : struct, ICalculable<T>;
}

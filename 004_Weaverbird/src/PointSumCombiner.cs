/*
 * Accumulates area-weighted centroids. Each step adds the value's centroid scaled by its area, and
 * adds its area to the running total.
 */
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;

internal struct PointSumCombiner<T> : IInterpolator<AreaCentroid<T, WbDouble>> where T : struct, ICalculable<T>
{
    public AreaCentroid<T, WbDouble> Interpolate(int index, AreaCentroid<T, WbDouble> value, AreaCentroid<T, WbDouble> accumulated)
    {
        // For example, centroid (1,0,0) with area 2 adds (2,0,0).
        accumulated.Centroid.Add(value.Centroid, (float)value.Area.X);
        accumulated.Area.X = accumulated.Area.X + value.Area.X;
        return accumulated;
    }
}

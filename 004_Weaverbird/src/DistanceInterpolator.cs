using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

/// <summary>
/// This offset only use one neighbouring triangle to choose the parallelogram,
/// and its reach is at most 1.
/// </summary>
internal partial class DistanceInterpolator : Interpolator
{
    /// <summary>
    /// Stateless; it is returned by CreateInsetAlgorithm for EInsetType.Parallelogram.
    /// </summary>
    internal DistanceInterpolator()
    {
    }
}

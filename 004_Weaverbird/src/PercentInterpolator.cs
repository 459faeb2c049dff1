using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Experience.Exceptions;

/// <summary>
/// Basic algorithm, uses both neighbours and has infinite reach.
/// </summary>
internal partial class PercentInterpolator : Interpolator
{
    /// <summary>
    /// Stateless; it is returned by CreateInsetAlgorithm for EInsetType.Percent.
    /// </summary>
    internal PercentInterpolator()
    {
    }
}

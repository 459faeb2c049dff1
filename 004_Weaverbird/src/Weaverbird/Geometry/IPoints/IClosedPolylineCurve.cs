/*
 * Closed polyline contract that combines mutable Wb3dPoint vertices and curve data with an indexer
 * that returns Wb3fPoint values by border index.
 */
using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.Geometry.IPoints
{
    public interface IClosedPolylineCurve : IVertex3fAggregate<Wb3dPoint>, 
        IReadOnlyVertex3fAggregate<Wb3dPoint> , IGeometry, ICurve
    {
        Wb3fPoint this[int borderIndex] { get; }
    }
}

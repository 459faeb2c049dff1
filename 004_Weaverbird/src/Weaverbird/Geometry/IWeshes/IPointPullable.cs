/*
 * Contract for geometry that maps a point onto its area or onto its edges, and reports whether it
 * is closed.
 */
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry.IWeshes
{
    public interface IPointPullable
    {
        bool IsClosed { get;}
        Wb3fPoint PullToArea(Wb3fPoint p);
        Wb3fPoint PullToEdge(Wb3fPoint p);
    }
}

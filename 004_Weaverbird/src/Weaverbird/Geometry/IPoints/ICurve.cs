/*
 * Curve with mutable Wb3dPoint vertices plus a start point, an end point and a length.
 */
namespace Weaverbird.Geometry.IPoints
{
    public interface ICurve : IReadOnlyVertex3fAggregate<Wb3dPoint>, IVertex3fAggregate<Wb3dPoint>
    {
        Wb3dPoint End { get; }
        double Length { get; }
        Wb3dPoint Start { get; }
    }
}

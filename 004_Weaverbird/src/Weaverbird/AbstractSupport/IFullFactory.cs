using Weaverbird.Geometry.IPoints;

namespace Weaverbird.AbstractSupport
{
    /// <summary>
    /// All four factories of one host geometry kernel in one object.
    /// </summary>
    public interface IFullFactory<TPoint, TLine, TPolyline, TMesh> :
        IPointArrayFactory<Wb3fPoint, TPoint>, ILineArrayFactory<TLine>,
        IPolylineArrayFactory<TPolyline>, IWeshFactory<TMesh, Wb3fPoint>
    {
    }
}

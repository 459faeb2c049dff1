/*
 * Read-only face collection that gives the face count, a face by index, the number of faces with n
 * sides, and the face kinds supported.
 */
namespace Weaverbird.Geometry.IWeshes
{
    public interface IReadOnlyFacesAggregate
    {
        WeshFacesNgons FaceSupport { get;}
        int FaceLength { get;}
        WeshFace FaceAt(int index);
        int FacesWithNSides(int n);
    }
}

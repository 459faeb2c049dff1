/*
 * Mutable face collection: a face is set by index from three or four vertex indices or from a
 * WeshFace, and ReverseFace acts on one face by index.
 */
namespace Weaverbird.Geometry.IWeshes
{
    public interface IFacesAggregate : IReadOnlyFacesAggregate
    {
        void SetFace(int i, int A, int B, int C, int D);
        void SetFace(int i, int A, int B, int C);
        void SetFace(int i, WeshFace weshFace);
        void ReverseFace(int i);
    }
}

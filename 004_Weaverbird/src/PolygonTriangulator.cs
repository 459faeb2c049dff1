/*
 * Splits the faces of a wesh into faces of at most four vertices. Triangles and quads are kept,
 * and larger polygons are cut into quads plus at most one triangle. NgonTessellator sizes the
 * output to fit the extra faces and writes them in face order, shifting each later face by the
 * running count of extras.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal static class PolygonTriangulator
{
    /// <summary>
    /// Cuts quads from both ends of the vertex list toward the middle, each listed in the polygon's
    /// cyclic order, then adds one triangle if three vertices remain. A pentagon gives (4,0,1,3)
    /// and (3,1,2), and a hexagon gives (5,0,1,4) and (4,1,2,3).
    /// </summary>
    internal static void TriangulatePolygon(Weaverbird.Geometry.IWeshes.IFacesAggregate faces, Weaverbird.Geometry.IWeshes.WeshFace face, int faceIndex, ref int extraFaces)
    {
        int start = 0;
        int end = face.EdgesVerticesCount - 1;
        while (start < end - 2)
        {
            faces.SetFace(faceIndex + extraFaces++, face[end], face[start], face[++start], face[--end]);
        }
        if (start < end - 1)
        {
            faces.SetFace(faceIndex + extraFaces++, face[end], face[start], face[end - 1]);
        }
        // The first piece reuses the face's own slot, so extraFaces grows by one less than the
        // number of pieces written.
        extraFaces--;
    }
}

internal class NgonTessellator<T, U, V, W> : FaceTaskBase<T, U, W> where T : IFacesAggregate where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IReadOnlyWesh<U> where W : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<U>
{
    private V wesh;

    public override int StorageSize
    {
        get
        {
            int faceLength = wesh.FaceLength;
            int total = faceLength;
            int index = 0;
            while (index < faceLength)
            {
                int edgesVerticesCount = wesh.FaceAt(index++).EdgesVerticesCount;
                if (edgesVerticesCount > 4)
                {
                    // Each n-gon adds (n-3)/2 extra slots with integer division: 5 and 6 vertices
                    // add one and 7 adds two, matching what TriangulatePolygon writes.
                    total += (edgesVerticesCount - 3) / 2;
                }
            }
            return total;
        }
    }

    /// <summary>
    /// The base gets a default topology because this task reads faces only from the wesh.
    /// </summary>
    public NgonTessellator(V wesh) : base(default(W))
    {
        this.wesh = wesh;
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceLength = wesh.FaceLength;
        int extraFaces = 0;
        // Faces must be handled in index order, because extraFaces shifts the slot of every later
        // face.
        for (int i = 0; i < faceLength; i++)
        {
            WeshFace weshFace = wesh.FaceAt(i);
            switch (weshFace.EdgesVerticesCount)
            {
                case 3:
                    output.SetFace(i + extraFaces, weshFace[0], weshFace[1], weshFace[2]);
                    break;
                case 4:
                    output.SetFace(i + extraFaces, weshFace[0], weshFace[1], weshFace[2], weshFace[3]);
                    break;
                default:
                    PolygonTriangulator.TriangulatePolygon(output, weshFace, i, ref extraFaces);
                    break;
            }
        }
    }
}

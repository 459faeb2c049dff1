/*
 * Splits one polygon around a center vertex and writes the results from faceIndex + addedFaces
 * onward. On return, addedFaces has grown by the number of faces written minus one.
 */
using Weaverbird.Geometry.IWeshes;

static class FanTriangulator
{
    // Methods
    internal static void TriangulateFanAlternating(IFacesAggregate faces, WeshFace face, int faceIndex, int centerVertex, ref int addedFaces)
    {
        // Quads step two corners at a time: n = 6 gives (c,0,1,2) and (c,2,3,4), and the even
        // branch closes with (c,4,5,0); n = 5 instead ends with the triangle (c,4,0).
        for (int i = 0; i < (face.EdgesVerticesCount - 2); i += 2)
        {
            faces.SetFace(faceIndex + addedFaces++, centerVertex, face[i], face[i + 1], face[i + 2]);
        }
        if ((face.EdgesVerticesCount % 2) == 0)
        {
            faces.SetFace(faceIndex + addedFaces, centerVertex, face[face.EdgesVerticesCount - 2], face[face.EdgesVerticesCount - 1], face[0]);
        }
        else
        {
            faces.SetFace(faceIndex + addedFaces, centerVertex, face[face.EdgesVerticesCount - 1], face[0]);
        }
    }

    internal static void TriangulateFanSequential(IFacesAggregate faces, WeshFace face, int faceIndex, int centerVertex, ref int addedFaces)
    {
        for (int i = 0; i < (face.EdgesVerticesCount - 1); i++)
        {
            faces.SetFace(faceIndex + addedFaces++, centerVertex, face[i], face[i + 1]);
        }
        faces.SetFace(faceIndex + addedFaces, centerVertex, face[face.EdgesVerticesCount - 1], face[0]);
    }
}

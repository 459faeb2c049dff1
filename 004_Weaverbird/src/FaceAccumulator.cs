using Weaverbird.Geometry.IWeshes;

/// <summary>
/// Sibling of PolygonTriangulator for aggregates held by value: the aggregate is passed by
/// reference, so a struct keeps what it accumulates.
/// </summary>
internal static class FaceAccumulator
{
    /// <summary>
    /// Splits a face into a fan of triangles around its vertex 0. The first triangle takes slot
    /// faceIndex + extraFaces; extraFaces then grows by the number of triangles beyond one.
    /// </summary>
    internal static void AddTriangleFan<T>(ref T faces, WeshFace face, int faceIndex, ref int extraFaces) where T : IFacesAggregate
    {
        for (int i = 1; i < face.EdgesVerticesCount - 1; i++)
        {
            faces.SetFace(faceIndex + extraFaces++, face[0], face[i], face[i + 1]);
        }
        // The first triangle used slot faceIndex itself, so one extra is taken back.
        extraFaces--;
    }
}

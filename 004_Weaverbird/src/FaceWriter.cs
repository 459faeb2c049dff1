using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IPoints;

/// <summary>
/// Abstract static class to define useful functions.
/// </summary>
internal static class FaceWriter
{
    /// <summary>
    /// Writes one quad spanning the edge's two endpoints across two vertex bands that start at
    /// firstOffset and secondOffset. Each endpoint index comes from GetVertexIndexAt(0, ...) on its vertex.
    /// </summary>
    internal static void WriteFace<T, U, V>(V topology, T faces, int faceIndex, HalfEdge edge, int firstOffset, int secondOffset, bool flip)
        where T : IFacesAggregate
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
        where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
    {
        TopologyVertex startVertex = topology.GetVertex(edge.VertexA);
        int startIndex = startVertex.GetVertexIndexAt(0, topology);

        TopologyVertex endVertex = topology.GetVertex(edge.VertexB);
        int endIndex = endVertex.GetVertexIndexAt(0, topology);

        TopologyFace face = edge.GetAdjacentFace(0, topology);

        // flip XORs the orientation of the edge on its first face, so flip = true reverses the
        // winding of every written quad.
        bool reversed = face.IsReversed<V>(TopologyExtensions.FindEdgeOnFace(edge, face, topology), topology) ^ flip;

        if (reversed)
        {
            faces.SetFace(faceIndex, endIndex + firstOffset, startIndex + firstOffset,
                startIndex + secondOffset, endIndex + secondOffset);
        }
        else
        {
            faces.SetFace(faceIndex, startIndex + firstOffset, endIndex + firstOffset,
                endIndex + secondOffset, startIndex + secondOffset);
        }
    }
}

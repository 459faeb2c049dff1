using Weaverbird.Geometry.IWeshes.Topology;

/// <summary>
/// Walks around a vertex from face to face. At a face corner the side leaving the vertex and the
/// side reaching it are both edges of that vertex; the side reaching it leaves the vertex in the
/// next face, so following it visits the faces around the vertex in the winding of the faces.
/// </summary>
internal static class FaceCornerWalker
{
    /// <summary>
    /// Finds the face and slot whose side is the given edge leaving the given vertex. Returns
    /// false when no face has that edge leaving the vertex, as at the last naked edge of a vertex.
    /// </summary>
    internal static bool FindLeavingSide<V>(V topology, int vertex, int edge, out int faceIndex, out int slot) where V : IWeshTopology
    {
        HalfEdge halfEdge = topology.GetEdge(edge);
        for (int i = 0; i < halfEdge.FaceCount; i++)
        {
            faceIndex = halfEdge.GetAdjacentFaceIndex(i, topology);
            TopologyFace face = topology.GetFace(faceIndex);
            for (slot = 0; slot < face.EdgeRevLength; slot++)
            {
                if (face.GetEdgeRevIndex(slot, topology) == edge && face.GetEdgeIndex(slot, topology) == vertex)
                {
                    return true;
                }
            }
        }
        faceIndex = -1;
        slot = -1;
        return false;
    }

    /// <summary>
    /// The edge of the side that reaches the corner where the side at slot leaves.
    /// </summary>
    internal static int GetReachingEdge<V>(V topology, TopologyFace face, int slot) where V : IWeshTopology
    {
        return face.GetEdgeRevIndex((slot + face.EdgeRevLength - 1) % face.EdgeRevLength, topology);
    }

    /// <summary>
    /// The edge the walk starts from: on a naked vertex the naked edge that leaves it in its face,
    /// so that the walk covers every face; otherwise the vertex's first edge.
    /// </summary>
    internal static int GetFirstLeavingEdge<V>(V topology, int vertex) where V : IWeshTopology
    {
        TopologyVertex topologyVertex = topology.GetVertex(vertex);
        int faceIndex;
        int slot;
        for (int i = 0; i < topologyVertex.EdgeCount; i++)
        {
            int edge = topologyVertex.GetEdgeIndex(i, topology);
            if (topology.GetEdge(edge).HasSingleFace && FindLeavingSide(topology, vertex, edge, out faceIndex, out slot))
            {
                return edge;
            }
        }
        return topologyVertex.GetEdgeIndex(0, topology);
    }
}

using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

/// <summary>
/// One side of a face seen from inside the face: the face, the slot of the side, its edge and
/// the directed half of the edge that runs like the side (its twin runs the other way). The
/// points of the edges are expected after the vertices, edge e at output vertex VertexLength + e.
/// </summary>
internal struct TopologyEdge
{
    private int face;
    private int slot;
    private int edge;
    private int halfEdge;

    public TopologyEdge(int face, int slot, int edge, int halfEdge, int twin)
    {
        this.face = face;
        this.slot = slot;
        this.edge = edge;
        this.halfEdge = halfEdge;
    }

    /// <summary>
    /// The directed half of an edge that runs like a side with the given direction flag.
    /// </summary>
    public static int HalfEdgeAlong(int edge, int direction)
    {
        return edge * 2 + direction;
    }

    /// <summary>
    /// The directed half of an edge that runs against a side with the given direction flag.
    /// </summary>
    public static int HalfEdgeAgainst(int edge, int direction)
    {
        return edge * 2 + (direction ^ 1);
    }

    /// <summary>
    /// Writes the corner triangle at the start of this side: the point of the side before, the
    /// corner vertex and the point of this side, in the winding of the face.
    /// </summary>
    public void Fill<T, U>(T output, ref int faceIndex, IWeshTopology topology)
        where T : IFacesAggregate
    {
        TopologyFace topologyFace = topology.GetFace(this.face);
        int previousEdge = FaceCornerWalker.GetReachingEdge(topology, topologyFace, this.slot);
        int edgePoints = topology.VertexLength;
        output.SetFace(faceIndex++, edgePoints + previousEdge, this.GetStart(topology), edgePoints + this.edge);
    }

    /// <summary>
    /// The point of the vertex this side starts from.
    /// </summary>
    public U LeftPoint<U>(IReadOnlyVertex3fAggregate<U> vertices)
        where U : ICalculable<U>, IPrecisionEquatable<U>
    {
        return vertices.VertexAt(this.GetStart((IWeshTopology)(object)vertices));
    }

    private int GetStart(IWeshTopology topology)
    {
        return topology.GetEdge(this.edge).GetVertex(this.halfEdge - 2 * this.edge);
    }
}

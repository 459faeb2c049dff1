/*
 * Computes a new position for every topology vertex in one loop, choosing per vertex between a
 * smoothing rule, a crease rule or keeping the point, as the crease definer decides. Face and edge
 * points must already be filled, because the smoothing rule reads them by face index and by edge
 * index. Each result is written to the output at Progress plus the vertex index.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal sealed class CreaseSmoothingActivity<TAggregate, TPoint, TTopology>
    : VertexTaskBase<TAggregate, TPoint, TTopology>
    where TAggregate : IVertex3fAggregate<TPoint>
    where TPoint : struct, ICalculable<TPoint>,
        IPrecisionEquatable<TPoint>
    where TTopology : IWeshTopology, IReadOnlyVertex3fAggregate<TPoint> {
    private const float SixteenthWeight = 0.0625f;
    private const float QuarterWeight = 1/4f;
    private static readonly InverseSquareTable inverseSquares = InverseSquareTable.Instance;
    private ICreaseDefiner creaseDefiner;
    private PointArray<TPoint> edgePoints;
    private PointArray<TPoint> secondaryPoints;
    private PointArray<TPoint> facePoints;


    public CreaseSmoothingActivity(TTopology topology,
        PointArray<TPoint> edgePoints,
        PointArray<TPoint> facePoints,
        PointArray<TPoint> secondaryPoints,
        ICreaseDefiner creaseDefiner)
        : base(topology) {
        this.creaseDefiner = creaseDefiner;
        this.edgePoints = edgePoints;
        this.secondaryPoints = secondaryPoints;
        this.facePoints = facePoints;
    }


    public override void ActOntoInternal(ThreadPolice threadPolice) {
        // Built once before the loop; entry n lists the faces whose corners include vertex n,
        // which the smoothing rule sums.
        var adjacentFacesToVertices = topology.BuildVertexFaceMap();
        var container1 = topology;
        for (int n = 0; n < container1.VertexLength; n++) {
            var vertex = topology.GetVertex(n);
            TPoint newPoint;
            // Standard internal is tested before crease, so a vertex that matches both takes the
            // smoothing rule.
            if (creaseDefiner.IsStandardInternalVertex(topology, n))
                newPoint = ComputeSmoothVertex(adjacentFacesToVertices[n], n, vertex, topology, facePoints,
                    edgePoints);
            else if (creaseDefiner.IsCreaseVertex(topology, n))
                newPoint = AverageNeighbours(n, vertex, edgePoints, container1);
            else {
                newPoint = GetVertex(n, topology);
            }

            output.SetVertex(Progress + n, newPoint);
        }
    }

    private static TPoint ComputeSmoothVertex(int[] adjacentFaces, int vertexIndex, TopologyVertex vertex,
        TTopology topology,
        PointArray<TPoint> facePoints, PointArray<TPoint> edgePoints) {
        int valence = vertex.EdgeCount;
        // TPoint is a struct, so scaling ret below leaves the stored vertex untouched; with
        // valence 0 that copy is returned as is.
        TPoint ret = topology.VertexAt(vertexIndex);
        if (valence == 0)
            return ret;
        // With w taken from the table for valence n, the result is vertex·(n−3)·n·w + w·Σ face
        // points + 2w·Σ edge points. For valence 4 the vertex is scaled by 4w, each adjacent face
        // adds w and each edge point adds 2w; valence 3 multiplies the vertex term by zero.
        float weight = inverseSquares[valence];
        ret.Multiply((valence - 3)*valence*weight);
        for (int i = 0; i < adjacentFaces.Length; i++) {
            ret.Add(facePoints[adjacentFaces[i]], weight);
        }
        var ratio = weight*2;
        for (int j = 0; j < vertex.EdgeCount; j++) {
            ret.Add(edgePoints[vertex.GetEdgeIndex(j, topology)], ratio);
        }
        return ret;
    }

    public override int StorageSize {
        get { return topology.VertexLength; }
    }
}

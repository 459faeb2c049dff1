using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// A face task whose storage equals the topology's face-edge index count.
/// </summary>
internal sealed class FaceStorageActivity<TFaces, TPoint, TTopology>
    : FaceTaskBase<TFaces, TPoint, TTopology>
    where TFaces : IFacesAggregate
    where TPoint : struct, IPrecisionEquatable<TPoint>,
        ICalculable<TPoint>
    where TTopology : IWeshTopology, IReadOnlyVertex3fAggregate<TPoint> {
    public FaceStorageActivity(TTopology topology)
        : base(topology) {}

    public override int StorageSize {
        get { return topology.FaceEdgesIndexCount; }
    }

    /// <summary>
    /// One quad per face corner: the corner vertex, the point of the side leaving it, the face
    /// point and the point of the side reaching it. The output holds the face points, then the
    /// edge points, then the vertices.
    /// </summary>
    public override void ActOntoInternal(ThreadPolice threadPolice) {
        int edgePoints = topology.FaceCount;
        int vertexPoints = edgePoints + topology.EdgeCount;
        for (int i = 0; i < topology.FaceCount; i++) {
            TopologyFace face = topology.GetFace(i);
            for (int j = 0; j < face.EdgeRevLength; j++) {
                output.SetFace(Progress + face.EdgeRevInfoStart + j,
                    vertexPoints + face.GetEdgeIndex(j, topology),
                    edgePoints + face.GetEdgeRevIndex(j, topology),
                    i,
                    edgePoints + FaceCornerWalker.GetReachingEdge(topology, face, j));
            }
        }
    }
}

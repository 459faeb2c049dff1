using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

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
}

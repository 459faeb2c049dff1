/*
 * Per-edge vertex task that reserves one output slot per topology edge and fills the slots by
 * calling ComputeEdgePoint for each edge index in order. BranchingFaceOperation overrides the pass
 * to treat edges without two faces separately.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal partial class FaceLoopOperation<T, U, V> : VertexTaskBase<T, U, V>
  where T : IVertex3fAggregate<U>
  where U : struct, ICalculable<U>, IPrecisionEquatable<U>
  where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
  private const float OppositeVertexWeight = 0.125f;
  private const float EdgeVertexWeight = 0.375f;

  public FaceLoopOperation(V topology)
    : base(topology)
  {
  }

  public override int StorageSize
  {
    get
    {
      return this.topology.EdgeCount;
    }
  }

  public override void ActOntoInternal(ThreadPolice police)
  {
    for (int index = 0; index < this.topology.EdgeCount; ++index)
      this.ComputeEdgePoint(index);
  }
}

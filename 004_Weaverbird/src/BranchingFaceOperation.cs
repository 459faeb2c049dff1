/*
 * Runs the per-edge pass of FaceLoopOperation, but first checks each edge's face count and sends
 * it to one of two point computations.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal partial class BranchingFaceOperation<T, U, V> : FaceLoopOperation<T, U, V>
  where T : IVertex3fAggregate<U>
  where U : struct, ICalculable<U>, IPrecisionEquatable<U>
  where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
  public BranchingFaceOperation(V topology)
    : base(topology)
  {
  }

  public override void ActOntoInternal(ThreadPolice police)
  {
    for (int index = 0; index < this.topology.EdgeCount; ++index)
    {
      // Edges shared by two faces go to ComputeEdgePoint. Edges with any other face count, such as
      // boundary edges, go to ComputeBoundaryEdgePoint.
      if (this.topology.GetEdge(index).HasTwoFaces)
        this.ComputeEdgePoint(index);
      else
        this.ComputeBoundaryEdgePoint(index);
    }
  }
}

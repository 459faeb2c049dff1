/*
 * Runs one ComputeMixedEdgeVertex call per topology edge, in edge index order, on the calling
 * thread; what each call computes and writes comes from the inherited MixedValenceEdgeOperation.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class VertexIterationActivity<TAggregate, TPoint, TTopology>
    : MixedValenceEdgeOperation<TAggregate, TPoint, TTopology>
    where TAggregate : IVertex3fAggregate<TPoint>
    where TPoint : struct, ICalculable<TPoint>,
        IPrecisionEquatable<TPoint>
    where TTopology : IWeshTopology,
        IReadOnlyVertex3fAggregate<TPoint> {
    public VertexIterationActivity(TTopology topology) : base(topology) {}

    public override void ActOntoInternal(ThreadPolice threadPolice) {
        for (int i = 0; i < topology.EdgeCount; i++) {
            ComputeMixedEdgeVertex(i);
        }
    }
}

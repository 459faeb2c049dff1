/*
 * Writes one new point per topology edge by applying the Loop edge rule to each edge. The result
 * goes at Progress plus the edge index, so the output must reserve EdgeCount slots after Progress.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class EdgeMidpointOperation<T, U, V> : VertexTaskBase<T, U, V>
    where T : IVertex3fAggregate<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public EdgeMidpointOperation(V gasFunction) : base(gasFunction)
    {
    }

    public override int StorageSize
    {
        get { return topology.EdgeCount; }
    }

    public override void ActOntoInternal(ThreadPolice police)
    {
        for (int i = 0; i < topology.EdgeCount; i++)
            ComputeEdgeVertex(i);
    }

    /// <summary>
    /// Requires a two-manifold edge before reading both endpoints. The edge's own index is passed
    /// as the first argument to the Loop rule.
    /// </summary>
    protected void ComputeEdgeVertex(int index)
    {
        HalfEdge edge = topology.GetEdge(index);
        TopologyEdgeHelper.RequireTwoManifoldEdge(edge);
        int vertOne = edge.GetVertex(0), vertTwo = edge.GetVertex(1);

        U calc = LoopEdgeRules.ComputeLoopEdgeVertex<U, V>(index, edge, vertOne, vertTwo, topology);
        output.SetVertex(Progress + index, calc);
    }
}

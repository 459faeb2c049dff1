/*
 * Chooses a rule for each edge from the valence of its endpoints, taken as each endpoint's edge
 * count, with 6 as the regular value. An edge between two regular vertices uses the Loop rule. An
 * edge with one regular end uses VertexSmoothing.ComputeVertex centred on the other end. An edge
 * with no regular end averages the two ComputeVertex results.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class MixedValenceEdgeOperation<T, U, V> : EdgeMidpointOperation<T, U, V> where T : IVertex3fAggregate<U> where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public MixedValenceEdgeOperation(V gasFunction) : base(gasFunction)
    {
        // Sorts every vertex's edge list once at construction, before any run reads them. This
        // changes the topology object passed in by the caller.
        topology.SortAllVertexEdges();
    }

    /// <summary>
    /// Replaces the base loop, so ComputeEdgeVertex is not called for these edges.
    /// </summary>
    public override void ActOntoInternal(ThreadPolice police)
    {
        for (int i = 0; i < topology.EdgeCount; i++)
            ComputeMixedEdgeVertex(i);
    }

    protected void ComputeMixedEdgeVertex(int index)
    {
        HalfEdge curFace = topology.GetEdge(index);
        TopologyEdgeHelper.RequireTwoManifoldEdge(curFace);
        int vertOne = curFace.GetVertex(0), vertTwo = curFace.GetVertex(1);

        TopologyVertex indices = topology.GetVertex(vertOne), indices1 = topology.GetVertex(vertTwo);

        int indexLenOne = indices.EdgeCount, indexLenTwo = indices1.EdgeCount;
        U calc;

        if (indexLenOne == 6 && indexLenTwo == 6)
            calc = LoopEdgeRules.ComputeLoopEdgeVertex<U, V>(index, curFace, vertOne, vertTwo, topology);
        else if (indexLenTwo == 6)
        {
            calc = VertexSmoothing.ComputeVertex<U, V>(index, curFace, vertOne, indices, indexLenOne, vertTwo,
                topology);
        }
        else if (indexLenOne == 6)
        {
            calc = VertexSmoothing.ComputeVertex<U, V>(index, curFace, vertTwo, indices1, indexLenTwo, vertOne,
                topology);
        }
        else
        {
            // For example, valences 5 and 7 give one ComputeVertex result centred on each end, and
            // the two are averaged.
            U first = VertexSmoothing.ComputeVertex<U, V>(index, curFace, vertOne, indices, indexLenOne, vertTwo
                , topology);
            U second = VertexSmoothing.ComputeVertex<U, V>(index, curFace, vertTwo, indices1, indexLenTwo,
                vertOne, topology);

            calc = NumberUtil.Average<U>(first, second);
        }

        output.SetVertex(Progress + index, calc);
    }
}

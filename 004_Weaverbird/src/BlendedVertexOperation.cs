/*
 * Produces one output vertex per topology vertex. The constructor stores a reciprocal table, a
 * blend weight and its complement, and the run loop passes each topology vertex and its index to
 * BlendVertex.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal partial class BlendedVertexOperation<T, U, V> : VertexTaskBase<T, U, V>
    where T : IVertex3fAggregate<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    protected ReciprocalTable blendSettings;
    private float _weight;
    private float _complementWeight;

    public BlendedVertexOperation(V gasFunction, ReciprocalTable reciprocals, float weight) : base(gasFunction)
    {
        blendSettings = reciprocals;
        _weight = weight;
        // The complement is fixed at construction: weight 0.3 stores 0.7. Later changes to _weight
        // do not update it.
        _complementWeight = 1f - weight;
    }

    public override int StorageSize
    {
        get { return ((IWeshTopology)topology).VertexLength; }
    }

    public override void ActOntoInternal(ThreadPolice police)
    {
        for (int i = 0; i < ((IWeshTopology)topology).VertexLength; i++)
        {
            TopologyVertex vertex = topology.GetVertex(i);
            BlendVertex(vertex, i);
        }
    }
}

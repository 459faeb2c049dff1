/*
 * Produces one output vertex per topology vertex by passing each vertex and its index to
 * SmoothVertex. It keeps the number provider given at construction.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal partial class VertexAverageTask<T, U, V> : VertexTaskBase<T, U, V>
    where T : IVertex3fAggregate<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    protected INumberProvider numberProvider;

    public VertexAverageTask(V topology, INumberProvider numberProvider) : base(topology)
    {
        this.numberProvider = numberProvider;
    }

    /// <summary>
    /// One output vertex per topology vertex; SmoothVertex does the per-vertex work.
    /// </summary>
    public override int StorageSize
    {
        get { return ((IWeshTopology)this.topology).VertexLength; }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        // The loop passes plain indices counting up from 0 and does not add Progress itself.
        for (int vertexIndex = 0; vertexIndex < ((IWeshTopology)this.topology).VertexLength; vertexIndex++)
        {
            TopologyVertex vertex = this.topology.GetVertex(vertexIndex);
            SmoothVertex(vertex, vertexIndex);
        }
    }
}

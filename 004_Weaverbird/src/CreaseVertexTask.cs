/*
 * For each topology vertex in index order, the creaseDefiner picks one of three treatments:
 * smoothing as a standard interior vertex, smoothing along a crease, or copying the position
 * unchanged. Each result goes to output slot Progress + vertex index, so the task needs one slot
 * per topology vertex, which StorageSize reports.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal partial class CreaseVertexTask<T, U, V> : VertexAverageTask<T, U, V> where T : IVertex3fAggregate<U> where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    private ICreaseDefiner creaseDefiner;

    public CreaseVertexTask(V topology, INumberProvider numberProvider, ICreaseDefiner creaseDefiner) : base(topology, numberProvider)
    {
        this.creaseDefiner = creaseDefiner;
    }

    public override int StorageSize
    {
        get
        {
            // One slot per topology vertex, matching the indices written by ActOntoInternal and
            // CopyVertex.
            return ((IWeshTopology)this.topology).VertexLength;
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
        {
            TopologyVertex vertex = this.topology.GetVertex(i);
            // The interior test runs first, so a vertex that satisfies both predicates gets
            // standard smoothing rather than crease smoothing.
            if (this.creaseDefiner.IsStandardInternalVertex<V>(this.topology, i))
            {
                this.SmoothVertex(vertex, i);
            }
            else if (this.creaseDefiner.IsCreaseVertex<V>(this.topology, i))
            {
                this.SmoothCreaseVertex(vertex, i);
            }
            else
            {
                // A vertex that is neither interior nor a crease keeps its original position.
                this.CopyVertex(i);
            }
        }
    }

    private void CopyVertex(int index)
    {
        // Writes to the same Progress-offset slot the smoothing branches use for this index, so
        // every vertex fills exactly one slot.
        this.output.SetVertex(this.Progress + index, this.topology.VertexAt(index));
    }
}

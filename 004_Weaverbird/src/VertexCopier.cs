/*
 * Copies every vertex, in order, from either a topology or a plain vertex source into the output,
 * starting at index Progress. The constructor used decides the source: the source constructor
 * hands the base default(W), and a null topology sends both ActOntoInternal and StorageSize to the
 * source branch. In either branch the reserved size equals the number of vertices copied.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

sealed class VertexCopier<T, U, V, W> : VertexTaskBase<T, U, W> where T : IVertex3fAggregate<U> where U : struct, IPrecisionEquatable<U>, ICalculable<U> where V : IReadOnlyVertex3fAggregate<U> where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    // Fields
    private V source;

    public VertexCopier(W topology) : base(topology)
    {
    }

    /// <summary>
    /// source is set only here; the topology constructor leaves it at default(V).
    /// </summary>
    public VertexCopier(V source) : base(default( W))
    {
        this.source = source;
    }

    // Methods
    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        if (topology != null)
        {
            int count = ((IWeshTopology)topology).VertexLength;
            for (int i = 0; i < count; i++)
            {
                this.output.SetVertex((i + this.Progress), this.topology.VertexAt(i));
            }
        }
        else
        {
            int count = this.source.VertexLength;
            for (int j = 0; j < count; j++)
            {
                this.output.SetVertex((j + this.Progress), this.source.VertexAt(j));
            }
        }
    }

    // Properties
    public override int StorageSize
    {
        get
        {
            if (this.topology != null)
            {
                return ((IWeshTopology)this.topology).VertexLength;
            }
            return this.source.VertexLength;
        }
    }
}

/*
 * Fills the output with values read from a separate source aggregate, one per topology vertex, at
 * offset Progress plus the vertex number; StorageSize is therefore the vertex count.
 */
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;

internal sealed class PassThroughWriter<T, U, V, W> : VertexTaskBase<T, U, W> where T : IVertex3fAggregate<U> where U : struct, Weaverbird.Numbers.ICalculable<U>, 
Weaverbird.Geometry.IPrecisionEquatable<U> where V : IReadOnlyVertex3fAggregate<U> where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
	private V source;

	public PassThroughWriter(W topology, V source) : base(topology)
	{
		this.source = source;
	}

    public override int StorageSize
    {
        get { return ((IWeshTopology)topology).VertexLength; }
    }

    /// <summary>
    /// Each topology vertex takes the value of the first source vertex welded into it.
    /// </summary>
    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        for (int i = 0; i < ((IWeshTopology)topology).VertexLength; i++)
        {
            // source is read at the index GetVertexIndex returns, not at i, so its ordering can
            // differ from the topology's vertex numbering.
            output.SetVertex(Progress + i, source.VertexAt(topology.GetVertex(i).GetVertexIndex(topology)));
        }
    }
}

using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;

/// <summary>
/// Reserves one output slot per topology vertex; the source aggregate is held for the writing step.
/// </summary>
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
}

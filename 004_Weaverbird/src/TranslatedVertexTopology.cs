/*
 * Exposes a source mesh with vertices of type T as a topology with vertices of type U. Each
 * VertexAt call converts one vertex through a default-valued V translator, and no converted copy
 * is kept. Topology queries and closedness are forwarded to the source.
 */
using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Logic;

internal class TranslatedVertexTopology<T, U, V> : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<U> where T : struct, Weaverbird.Numbers.ICalculable<T>, Weaverbird.Geometry.IPrecisionEquatable<T> where U : struct, Weaverbird.Numbers.ICalculable<U>, Weaverbird.Geometry.IPrecisionEquatable<U> where V : struct, ITypeTranslator<U, T>
{
	public TranslatedVertexTopology(IReadOnlyVertex3fAggregate<T> source)
		: base((Weaverbird.Geometry.IWeshes.Topology.IWeshTopology)source)
	{
		// Because of these casts, source must also implement IWeshTopology, or construction throws
		// InvalidCastException.
		this.source = source;
		this.sourceTopology = (Weaverbird.Geometry.IWeshes.Topology.IWeshTopology)source;
	}

	public U VertexAt(int index)
	{
		// V is a struct, so default(V) gives a usable translator without any allocation per call.
		V v = default(V);
		return v.Retrieve(this.source.VertexAt(index));
	}

	public override bool SetOrComputeIsClosed(Nullable<bool> isClosed)
	{
		return ((Weaverbird.Geometry.IWeshes.Topology.IWeshTopology)this.source).SetOrComputeIsClosed(isClosed);
	}

	public sealed override int GetTopologyVertexIndex(int vertex)
	{
		return this.sourceTopology.GetTopologyVertexIndex(vertex);
	}

	public sealed override int GetVertexNeighbourAt(int vertex, int position)
	{
		return this.sourceTopology.GetVertexNeighbourAt(vertex, position);
	}

	public override Nullable<bool> IsClosed
	{
		get
		{
			return ((Weaverbird.Geometry.IWeshes.Topology.IWeshTopology)this.source).IsClosed;
		}
	}

	private IReadOnlyVertex3fAggregate<T> source;

	private Weaverbird.Geometry.IWeshes.Topology.IWeshTopology sourceTopology;
}

/// <summary>
/// Same-type view: the input and output vertices are both U, and they are passed through
/// VoidTranslator&lt;U&gt;.
/// </summary>
internal sealed class IdentityVertexAggregate<T, U> : TranslatedVertexTopology<U, U, VoidTranslator<U>> where U : struct, Weaverbird.Numbers.ICalculable<U>, Weaverbird.Geometry.IPrecisionEquatable<U>
{
	public IdentityVertexAggregate(IReadOnlyVertex3fAggregate<U> source)
		: base(source)
	{
	}
}

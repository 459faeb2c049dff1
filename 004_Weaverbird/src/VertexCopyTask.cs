/*
 * Vertex stage that copies every vertex of source, in order, into output starting at Progress. The
 * base receives default(V) instead of a topology, and this task reads only from source;
 * StorageSize is the source's vertex count.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class VertexCopyTask<T, U, V> : VertexTaskBase<T, U, V> where T : IVertex3fAggregate<U> where U : struct, IPrecisionEquatable<U>, ICalculable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
	public VertexCopyTask(IVertex3fAggregate<U> source)
		: base(default(V))
	{
		this.source = source;
	}

	public override int StorageSize
	{
		get
		{
			return this.source.VertexLength;
		}
	}

	public override void ActOntoInternal(ThreadPolice threadPolice)
	{
		for (int i = 0; i < this.StorageSize; i++)
		{
			this.output.SetVertex(this.Progress + i, this.source.VertexAt(i));
		}
	}

	private IVertex3fAggregate<U> source;
}

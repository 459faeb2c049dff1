/*
 * Vertex stage that writes one output position per topology vertex: vertices the crease definer
 * calls standard internal keep their position, crease vertices move to the average of their
 * neighbours, and the rest take the base class's GetVertex value. All positions are first copied
 * into a PointArray, and the averaging reads from that copy. Results go to output starting at
 * Progress.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class CreaseVertexTask2<T, U, V> : VertexTaskBase<T, U, V> where T : IVertex3fAggregate<U> where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
	public CreaseVertexTask2(V topology, ICreaseDefiner creaseDefiner)
		: base(topology)
	{
		this.creaseDefiner = creaseDefiner;
	}

	public override int StorageSize
	{
		get
		{
			return this.topology.VertexLength;
		}
	}

	public override void ActOntoInternal(ThreadPolice threadPolice)
	{
		int vertexLength = this.topology.VertexLength;
		PointCopyTask<PointArray<U>, U, V> pointCopyTask = new PointCopyTask<PointArray<U>, U, V>(this.topology);
		// The copy is made through RunSingleTask, which gets an allocator that builds a PointArray
		// of whatever count the copy task needs.
		this.neighbourPoints = SubdivisionOperations.RunSingleTask<PointArray<U>, U>(pointCopyTask, count => new PointArray<U>(count), threadPolice);
		for (int i = 0; i < vertexLength; i++)
		{
			TopologyVertex vertex = this.topology.GetVertex(i);
			if (this.creaseDefiner.IsStandardInternalVertex<V>(this.topology, i))
			{
				this.output.SetVertex(this.Progress + i, this.topology.VertexAt(i));
			}
			else
			{
				U position;
				if (this.creaseDefiner.IsCreaseVertex<V>(this.topology, i))
				{
					position = VertexTaskBase<T, U, V>.AverageNeighbours(i, vertex, this.neighbourPoints, this.topology);
				}
				else
				{
					position = VertexTaskBase<T, U, V>.GetVertex(i, this.topology);
				}
				this.output.SetVertex(this.Progress + i, position);
			}
		}
	}

	private PointArray<U> neighbourPoints;

	private ICreaseDefiner creaseDefiner;
}

/*
 * Weaver that needs welded input, may emit n-gons of any type and reports the input's closedness.
 * Its topology stage is a FaceAdjacencyBuilder. Its vertex stage always has a FaceVertexTask and,
 * for open meshes only, a BoundaryVertexWriter driven by the context's crease definer.
 */
using System;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Topologists;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Threading;

internal sealed class WeldedCopyWeaver : IAbstractIndependentWeaver
{
	public WeldedCopyWeaver()
	{
	}

	public override WeshFacesNgons NgonOutput
	{
		get
		{
			return WeshFacesNgons.NgonAnyType;
		}
	}

	public override bool MustHaveTopologyWelded
	{
		get
		{
			return true;
		}
	}

	public override Nullable<bool> OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
	{
		return context.Topology.IsClosed;
	}

	protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		// Vertex edges are sorted before any task is built over this topology. IsClosed must be
		// non-null, because .Value throws otherwise.
		context.Topology.SortAllVertexEdges();
		IParallelTask<T, U>[] result;
		if (context.Topology.IsClosed.Value)
		{
			result = new IParallelTask<T, U>[]
			{
				new FaceVertexTask<T, U, W>(context.Topology)
			};
		}
		else
		{
			result = new IParallelTask<T, U>[]
			{
				new FaceVertexTask<T, U, W>(context.Topology),
				new BoundaryVertexWriter<T, U, W>(context.Topology, context.CreaseDefiner, true)
			};
		}
		return result;
	}

	protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		return new FaceAdjacencyBuilder<T, U, W>(context.Topology);
	}
}

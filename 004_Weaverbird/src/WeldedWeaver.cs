/*
 * Sets up an operation on welded topology whose vertex task is an InclusionFilteredOperation over
 * the topology and whose topology task is a ManifoldFaceBuilder. The output is welded, may keep
 * unused vertices and may contain faces of any size.
 */
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.Topologists;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal sealed class WeldedWeaver : IAbstractIndependentWeaver
{
	public override bool MustHaveTopologyWelded => true;

	public override WeshFacesNgons NgonOutput => WeshFacesNgons.NgonAnyType;

	public override bool MayLeaveUnusedVertices => true;

	public override bool? OutputIsWelded => true;

	public WeldedWeaver()
	{
	}

	public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
	{
		V topology = context.Topology;
		return topology.IsClosed;
	}

	protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		W topology = context.Topology;
		// Sorts the vertex edges of the shared topology in place before the tasks are built, which
		// changes the context's topology for every later reader.
		topology.SortAllVertexEdges();
		return new IParallelTask<T, U>[1]
		{
			new InclusionFilteredOperation<T, U, V, W>(context.Topology)
		};
	}

	protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		return new ManifoldFaceBuilder<T, U, W>(context.Topology);
	}
}

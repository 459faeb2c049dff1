/*
 * Sets up an offset operation whose vertex stage emits the original vertices followed by a second
 * set. For Wb3fPoint meshes that second set comes from a NormalOffsetOperation using the stored
 * normals, offset type and provider; for other point types it is a plain copy. The topology stage
 * combines a face copy on each vertex set with a face-range task, each switched on or off by the
 * sign of the provider's first value.
 */
using System;
using Weaverbird;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.Topologists;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class OffsetWeaver : NumberProviderWeaverBase
{
	private INumberProvider numberProvider;

	private EOffsetType offsetType;

	/// <summary>
	/// These normals are supplied at construction and handed only to the offset operation.
	/// </summary>
	private INormalsArray normals;

	public override INumberProvider NumberProvider
	{
		get
		{
			return numberProvider;
		}
		set
		{
			numberProvider = value;
		}
	}

	public override bool MayLeaveUnusedVertices => false;

	public override bool MustHaveTopologyWelded => true;

	public override bool? OutputIsWelded => false;

	public OffsetWeaver(INormalsArray normals, EOffsetType offsetType, INumberProvider numberProvider)
	{
		this.normals = normals;
		this.numberProvider = numberProvider;
		this.offsetType = offsetType;
	}

	public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
	{
		V topology = context.Topology;
		return topology.IsClosed;
	}

	protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		IParallelTask<T, U>[] array = new IParallelTask<T, U>[2]
		{
			new VertexCopier<T, U, V, W>(context.Wesh),
			null
		};
		if (typeof(U) == typeof(Wb3fPoint))
		{
			// The operation type is closed over T and WeshTopology at run time. Activator needs a
			// constructor that takes these five arguments in this order, or the call throws.
			Type type = typeof(NormalOffsetOperation<, >).MakeGenericType(typeof(T), typeof(WeshTopology));
			object operation = Activator.CreateInstance(type, context.Wesh, context.Topology, normals, offsetType, numberProvider);
			array[1] = (IParallelTask<T, U>)operation;
		}
		else
		{
			array[1] = new VertexCopier<T, U, V, W>(context.Wesh);
		}
		return array;
	}

	protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		// Only numberProvider[0] is read here. A value of 2 enables only the copy at vertex 0. A
		// value of 0 enables only the copy at VertexLength. A value of -1 enables that second copy
		// and the face-range task.
		CompositeTask<T, U> compositeTask = new CompositeTask<T, U>(new CompositeTask<T, U>(new CopyTopologist<T, U, W>(context.Wesh, 0, numberProvider[0] > 0f), new CopyTopologist<T, U, W>(context.Wesh, context.Wesh.VertexLength, numberProvider[0] <= 0f)), new FaceRangeTask<T, U, W>(context.Topology, 0, context.Wesh.VertexLength, numberProvider[0] < 0f));
		return compositeTask;
	}
}

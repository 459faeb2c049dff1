/*
 * Weaver for a Laplacian-style vertex pass scaled by factor. It reports welded output, does not
 * need welded input, never reuses topology between levels, and reports the input topology's
 * closedness. GetTasks picks a single vertex task, and the topology stage is a CopyTopologist over
 * the input topology.
 */
using System;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.Topologists;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Threading;

internal sealed class LaplacianWeaver2 : IAbstractIndependentWeaver
{
	public LaplacianWeaver2(float factor)
	{
		this.factor = factor;
	}

	public override Nullable<bool> OutputIsWelded
	{
		get
		{
			return new Nullable<bool>(true);
		}
	}

	public override bool MustHaveTopologyWelded
	{
		get
		{
			return false;
		}
	}

	public override bool CanRecycleTopologyAcrossLevels
	{
		get
		{
			return false;
		}
	}

	public override Nullable<bool> OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
	{
		return context.Topology.IsClosed;
	}

	protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		// For Wb3fPoint vertices the vertices are only copied through VertexCopier, with no
		// smoothing.
		if (typeof(U) == typeof(Wb3fPoint))
		{
			return new IParallelTask<T, U>[]
			{
				new VertexCopier<T, U, V, W>(context.Topology)
			};
		}
		if (context.Topology.FaceCount == 1)
		{
			throw new Weaverbird.Experience.Exceptions.WbGeometryException("Do not apply Laplacian on a single face.");
		}
		IParallelTask<T, U>[] array = new IParallelTask<T, U>[1];
		// IsClosed must be known here, because .Value on a null Nullable<bool> throws. Closed
		// meshes use BlendedVertexOperation, and open ones use CreaseVertexCopier with naked edges
		// Fixed.
		if (context.Topology.IsClosed.Value)
		{
			array[0] = new BlendedVertexOperation<T, U, W>(context.Topology, ReciprocalTable.Instance, this.factor);
		}
		else
		{
			array[0] = new CreaseVertexCopier<T, U, W>(context.Topology, ReciprocalTable.Instance, ICreaseDefiner.ConstructFrom(ENakedEdge.Fixed), this.factor);
		}
		return array;
	}

	protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		return new CopyTopologist<T, U, W>(context.Topology);
	}

	private float factor;
}

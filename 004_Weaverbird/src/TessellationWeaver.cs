/*
 * Sets up tessellation of a welded mesh from an ETessellation mode and an ETessellationApplyTo
 * choice of which faces to touch. Vertices are always copied, and the fan modes also run an
 * InclusionFilteredOperation. The topology task is picked by mode and filters faces by their
 * vertex count. Best and QuadStitch ignore applyTo and send every face through NgonTessellator.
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
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class TessellationWeaver : MeshOperationBase
{
	/// <summary>
	/// Includes face x when its vertex count equals the stored size, for example 4 for quads.
	/// </summary>
	private sealed class FaceSizeFilter : SingleValuePredicate
	{
		private IReadOnlyFacesAggregate faces;

		public FaceSizeFilter(IReadOnlyFacesAggregate wesh, int included)
			: base(included)
		{
			faces = wesh;
		}

		public override bool IsIn(int x)
		{
			return base.IsIn(faces.FaceAt(x).EdgesVerticesCount);
		}

		public override bool IsOut(int x)
		{
			return base.IsOut(faces.FaceAt(x).EdgesVerticesCount);
		}
	}

	/// <summary>
	/// Includes face x when its vertex count is at least the limit, because ThresholdPredicate
	/// stores limit − 1 when isInAbove is true.
	/// </summary>
	private sealed class FaceSizeAtLeastFilter<T> : ThresholdPredicate where T : struct, IPrecisionEquatable<T>, ICalculable<T>
	{
		private IReadOnlyFacesAggregate faces;

		public FaceSizeAtLeastFilter(IReadOnlyFacesAggregate wesh, int limit)
			: base(limit, isInAbove: true)
		{
			faces = wesh;
		}

		public override bool IsIn(int x)
		{
			return base.IsIn(faces.FaceAt(x).EdgesVerticesCount);
		}

		public override bool IsOut(int x)
		{
			return base.IsOut(faces.FaceAt(x).EdgesVerticesCount);
		}
	}

	private ETessellation tessellation;

	private ETessellationApplyTo applyTo;

	public override bool MayLeaveUnusedVertices => tessellation == ETessellation.Skip;

	public override bool MustHaveTopologyWelded => true;

	public override WeshFacesNgons NgonOutput
	{
		get
		{
			// Quads and Tris report NgonAnyType. AllFaces, QuadsAndMore, PentaAndMore and any
			// other value report TrisAndQuads.
			if (applyTo != ETessellationApplyTo.Quads && applyTo != ETessellationApplyTo.Tris)
			{
				return WeshFacesNgons.TrisAndQuads;
			}
			return WeshFacesNgons.NgonAnyType;
		}
	}

	public override bool? OutputIsWelded => false;

	public TessellationWeaver(ETessellation tessellation, ETessellationApplyTo applyTo)
	{
		this.tessellation = tessellation;
		this.applyTo = applyTo;
	}

	public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
	{
		// Here closedness is read from the wesh itself rather than from the topology.
		return context.Wesh.IsClosed;
	}

	protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		bool isFan = tessellation == ETessellation.TriangleFan || tessellation == ETessellation.QuadFan;
		bool flag = isFan;
		IParallelTask<T, U>[] array = new IParallelTask<T, U>[isFan ? 2 : 1];
		array[0] = new VertexCopier<T, U, V, W>(context.Wesh);
		if (flag)
		{
			// For fan modes GetTopologyTask builds the same kind of filter again, so the vertex
			// stage and the face stage select the same faces.
			InclusionPredicate<int> predicate = CreateFaceFilter(context);
			array[1] = new InclusionFilteredOperation<T, U, V, W>(context.Wesh, predicate);
		}
		return array;
	}

	protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		InclusionPredicate<int> predicate = CreateFaceFilter(context);
		switch (tessellation)
		{
		default:
			// Any mode not handled by the cases below throws WbConsideredImplementationException.
			throw new WbConsideredImplementationException("Future");
		case ETessellation.Skip:
			return new SkipTessellationTask<T, U, W>(context.Wesh, predicate);
		case ETessellation.TriangleZigzag:
		case ETessellation.TriangleHand:
		case ETessellation.TriangleKnit:
			return new TriangleStripTask<T, U, W>(context.Wesh, tessellation, predicate);
		case ETessellation.Best:
		case ETessellation.QuadStitch:
			// NgonTessellator takes no predicate, which fits CreateFaceFilter returning null for
			// these two modes.
			return new NgonTessellator<T, U, V, W>(context.Wesh);
		case ETessellation.QuadFan:
		case ETessellation.TriangleFan:
			return new FanTessellationOperation<T, U, V, W>(context.Wesh, tessellation, context.Wesh.VertexLength, predicate);
		}
	}

	/// <summary>
	/// Builds the face filter for the fan, strip and skip tasks. Best and QuadStitch get null and
	/// never reach the applyTo switch, so an undefined applyTo only throws in the other modes. The
	/// wesh is cast to IReadOnlyFacesAggregate, so it must implement that interface.
	/// </summary>
	private InclusionPredicate<int> CreateFaceFilter<T, U, V>(WeshContext<T, U, V> context) where T : struct, IPrecisionEquatable<T>, ICalculable<T> where U : IReadOnlyWesh<T> where V : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<T>
	{
		InclusionPredicate<int> result;
		if (tessellation == ETessellation.Best || tessellation == ETessellation.QuadStitch)
		{
			result = null;
		}
		else
		{
			switch (applyTo)
			{
			case ETessellationApplyTo.Quads:
				result = new FaceSizeFilter((IReadOnlyFacesAggregate)context.Wesh, 4);
				break;
			case ETessellationApplyTo.Tris:
				result = new FaceSizeFilter((IReadOnlyFacesAggregate)context.Wesh, 3);
				break;
			case ETessellationApplyTo.AllFaces:
				result = AlwaysInPredicate<int>.Instance;
				break;
			case ETessellationApplyTo.QuadsAndMore:
				result = new FaceSizeAtLeastFilter<Wb3fPoint>((IReadOnlyFacesAggregate)context.Wesh, 4);
				break;
			case ETessellationApplyTo.PentaAndMore:
				// For PentaAndMore the limit 5 is stored as 4, so a pentagon is included and a
				// quad is not.
				result = new FaceSizeAtLeastFilter<Wb3fPoint>((IReadOnlyFacesAggregate)context.Wesh, 5);
				break;
			default:
				throw new ApplicationException("ETessellationApplyTo is undefined");
			}
		}
		return result;
	}
}

/*
 * Builds tasks that keep only the faces whose number-provider value is nonzero. Vertices are
 * copied as they are, and the topology task fans faces through a ProviderInclusionPredicate over
 * face indices. The provider can be replaced through NumberProvider, and each call to these
 * methods reads whichever provider is current at that moment. The output is always reported as
 * open.
 */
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

internal sealed class NumberDrivenWeaver : NumberProviderWeaverBase
{
	private INumberProvider numberProvider;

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

	public override bool MustHaveTopologyWelded => false;

	public override bool NeedsTopology => false;

	public NumberDrivenWeaver(INumberProvider numberProvider)
	{
		this.numberProvider = numberProvider;
	}

	public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
	{
		return false;
	}

	protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		IParallelTask<T, U> task;
		// This Wb3fPoint check is what makes the casts through object below valid. Other point
		// types get an InclusionFilteredOperation without normals.
		if (typeof(U) == typeof(Wb3fPoint))
		{
			V wesh = context.Wesh;
			// Normals the wesh already carries are reused; otherwise a NormalsArray is built from
			// its geometry.
			INormalsArray normals = (object)wesh is INormalsCarrier ? ((INormalsCarrier)(object)wesh).GetNormals() : new NormalsArray((IReadOnlyWesh<Wb3fPoint>)(object)wesh);
			task = new NormalsInclusionActivity<T, U, V, W>(context.Wesh, new ProviderInclusionPredicate(numberProvider), normals, numberProvider);
		}
		else
		{
			task = new InclusionFilteredOperation<T, U, V, W>(context.Wesh, new ProviderInclusionPredicate(numberProvider));
		}
		return new IParallelTask<T, U>[2]
		{
			new VertexCopier<T, U, V, W>(context.Wesh),
			task
		};
	}

	protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		// The wesh's vertex count goes in as the third argument, the same way TessellationWeaver
		// does it for its fan modes.
		return new FanTessellationOperation<T, U, V, W>(context.Wesh, ETessellation.TriangleFan, context.Wesh.VertexLength, new ProviderInclusionPredicate(numberProvider));
	}
}

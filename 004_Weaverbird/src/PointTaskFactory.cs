/*
 * Configures an inset weaver whose output is reported as open and whose work runs in two parts.
 * GetTasks runs a PointArrayBuilder, using the context topology and the inset algorithm, as one
 * task to fill a point array. It then hands that array to a single CornerSmoother task.
 * GetTopologyTask separately supplies a SequentialFaceBuilder over the same topology.
 */
using System;
using Weaverbird;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal sealed class PointTaskFactory : InsetWeaverBase
{
	public PointTaskFactory(INumberProvider numberProvider, EInsetType insetType) : base(numberProvider, insetType)
	{
	}

	public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
	{
		// The context is ignored, so every call reports open output.
		return new bool?(false);
	}

	protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		// RunSingleTask finishes filling the array before CornerSmoother receives it;
		// CreatePointArray is passed as the factory that allocates an array for a given count.
		Weaverbird.Geometry.IPoints.PointArray<U> pointArray = SubdivisionOperations.RunSingleTask<Weaverbird.Geometry.IPoints.PointArray<U>, U>(new PointArrayBuilder<Weaverbird.Geometry.IPoints.PointArray<U>, U, W>(context.Topology, this.CreateInsetAlgorithm(), this.numberProvider), new Func<int, Weaverbird.Geometry.IPoints.PointArray<U>>(PointTaskFactory.CreatePointArray<T, U, V, W>), threadPolice);
		IParallelTask<T, U>[] result = new IParallelTask<T, U>[]
		{
			new CornerSmoother<T, U, W>(context.Topology, pointArray)
		};
		return result;
	}

	protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
	{
		// Uses only the context topology, not the point array built in GetTasks.
		return new SequentialFaceBuilder<T, U, W>(context.Topology);
	}

	private static Weaverbird.Geometry.IPoints.PointArray<U> CreatePointArray<T, U, V, W>(int count) where T : Weaverbird.Geometry.IPoints.IVertex3fAggregate<U> where U : struct, Weaverbird.Geometry.IPrecisionEquatable<U>, Weaverbird.Numbers.ICalculable<U> where V : Weaverbird.Geometry.IWeshes.IReadOnlyWesh<U> where W : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<U>
	{
		return new Weaverbird.Geometry.IPoints.PointArray<U>(count);
	}
}

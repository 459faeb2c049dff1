/*
 * Produces the inset weaver's work: a single task first builds a point array from the topology
 * with the inset algorithm, then vertex copying and corner smoothing are returned as parallel
 * tasks that use that array, and an edge-neighbor-face task handles topology.
 */
using System;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal sealed class InsetTaskFactory: InsetWeaverBase
{
    public InsetTaskFactory(INumberProvider numberProvider, EInsetType insetType) : base(numberProvider, insetType)
    {
    }

    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        // The output is always reported as open, whatever the context holds.
        return false;
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        // The point array is computed before the task array is created, because the corner
        // smoother receives it as input.
        PointArray<U> points = SubdivisionOperations.RunSingleTask<PointArray<U>, U>(new PointArrayBuilder<PointArray<U>, U, W>(context.Topology, CreateInsetAlgorithm(), numberProvider), new Func<int, PointArray<U>>(CreatePointArray<T, U, V, W>), threadPolice);
        return new IParallelTask<T, U>[] { new VertexCopier<T, U, V, W>(context.Topology), new CornerSmoother<T, U, W>(context.Topology, points) };
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        return new EdgeNeighborFaceBuilder<T, U, W>(context.Topology);
    }

    private static PointArray<U> CreatePointArray<T, U, V, W>(int count) where T: IVertex3fAggregate<U> where U: struct, ICalculable<U>, IPrecisionEquatable<U> where V: IReadOnlyWesh<U> where W: IWeshTopology, IReadOnlyVertex3fAggregate<U>
    {
        // Passed to RunSingleTask as a factory, it allocates an array of the given count.
        return new PointArray<U>(count);
    }
}

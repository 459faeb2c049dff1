/*
 * Prepares inset work: one task first computes an array of points from the input topology with the
 * inset algorithm, then parallel tasks share that array, and a separate topology task builds
 * faces.
 */
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal sealed class InsetTaskProvider : InsetWeaverBase
{
    public InsetTaskProvider(INumberProvider numberProvider, EInsetType insetType)
        : base(numberProvider, insetType) { }

    /// <summary>
    /// Reports the output as open in every case, whatever the input context holds.
    /// </summary>
    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        return false;
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        // Runs to completion before the parallel tasks are created, since two of them read this
        // array.
        PointArray<U> pointArray = SubdivisionOperations.RunSingleTask<PointArray<U>, U>(new PointArrayBuilder<PointArray<U>, U, W>(context.Topology, this.CreateInsetAlgorithm(), this.numberProvider), i => new PointArray<U>(i), threadPolice);
        return new IParallelTask<T, U>[]
                   {
                       new VertexCopier<T, U, V, W>(context.Topology),
                       new VertexCopyTask<T, U, W>(pointArray),
                       new EdgePointTask<T, U, W>(context.Topology, pointArray)
                   };
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        return new QuadFaceBuilder<T, U, W>(context.Topology);
    }
}

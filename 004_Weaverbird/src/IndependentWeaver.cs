/*
 * Supplies a weaver whose output is always reported as not closed and which does not require
 * welded topology. It uses two vertex tasks, VertexCopier followed by PointCopyTask, which adds
 * one point per edge. Faces come from a FaceTopologyTask.
 */
using Weaverbird.Geometry.Weavers;
using Weaverbird.Threading;

internal sealed class IndependentWeaver : IAbstractIndependentWeaver
{
    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        return new bool?(false);
    }

    public override bool MustHaveTopologyWelded
    {
        get
        {
            return false;
        }
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        return new IParallelTask<T, U>[]
        {
            new VertexCopier<T, U, V, W>(context.Topology),
            new PointCopyTask<T, U, W>(context.Topology)
        };
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        return new FaceTopologyTask<T, U, W>(context.Topology);
    }
}

/*
 * Copies the input points with a single PointCopyTask and rebuilds the faces with a
 * FaceOffsetCopier. It reports any n-gon type and never marks its output as closed.
 */
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Threading;

internal sealed class VertexCopyWeaver : IAbstractIndependentWeaver
{
    public VertexCopyWeaver()
    {
    }

    public override WeshFacesNgons NgonOutput
    {
        get { return WeshFacesNgons.NgonAnyType; }
    }

    public override bool MustHaveTopologyWelded
    {
        get { return false; }
    }

    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        return false;
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice threadPolice)
    {
        // With a single task, ReserveStorage places it at offset 0, and the vertex count equals
        // that task's StorageSize.
        IParallelTask<T, U>[] tasks = new IParallelTask<T, U>[] { new PointCopyTask<T, U, W>(context.Topology) };
        return tasks;
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice threadPolice)
    {
        return new FaceOffsetCopier<T, U, W>(context.Topology);
    }
}

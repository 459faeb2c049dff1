/*
 * Sets up a mesh operation with one vertex task, which receives the lambdaMu factor, and a
 * topology task that copies the input connectivity. Closed meshes get a BlendedVertexOperation,
 * and open ones get a CreaseVertexCopier that also takes the context's crease definer. Both tasks
 * read ReciprocalTable.Instance.
 */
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

internal sealed class LaplacianWeaver : IAbstractIndependentWeaver
{
    /// <summary>
    /// This factor is passed unchanged to whichever vertex task GetTasks picks.
    /// </summary>
    private float lambdaMu;

    public override bool? OutputIsWelded => true;

    public override bool MustHaveTopologyWelded => true;

    public override bool CanRecycleTopologyAcrossLevels => false;

    public LaplacianWeaver(float lambdaMu)
    {
        this.lambdaMu = lambdaMu;
    }

    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        V topology = context.Topology;
        return topology.IsClosed;
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        IParallelTask<T, U>[] array = null;
        W topology = context.Topology;
        // A mesh made of a single face is refused with a WbGeometryException before any task is
        // built.
        if (topology.FaceCount == 1)
        {
            throw new WbGeometryException("Do not apply Laplacian on a single face.");
        }
        array = new IParallelTask<T, U>[1];
        W closedTopology = context.Topology;
        // IsClosed is nullable, and .Value throws InvalidOperationException when it holds no
        // value, so closedness must already be known here.
        if (closedTopology.IsClosed.Value)
        {
            array[0] = new BlendedVertexOperation<T, U, W>(context.Topology, ReciprocalTable.Instance, lambdaMu);
        }
        else
        {
            array[0] = new CreaseVertexCopier<T, U, W>(context.Topology, ReciprocalTable.Instance, context.CreaseDefiner, lambdaMu);
        }
        return array;
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
    {
        return new CopyTopologist<T, U, W>(context.Topology);
    }
}

/*
 * Configures an inset operation whose output is n-gon faces of any type, reported as not closed
 * and allowed to leave unused vertices. Point computation runs in two stages: a PointArrayBuilder
 * fills a point array in one task, and that array is then handed to a single CornerSmoother task.
 * A separate EdgeElector supplies the topology task, and the operation fails when the elector has
 * nothing to store.
 */
using System;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
///     Create an Ngon-topology.
/// </summary>
internal class NgonInsetWeaver : InsetWeaverBase
{
    public NgonInsetWeaver(INumberProvider numberProvider, EInsetType insetType) : base(numberProvider, insetType)
    {
    }

    public override bool MayLeaveUnusedVertices
    {
        get { return true; }
    }

    public override WeshFacesNgons NgonOutput
    {
        get { return WeshFacesNgons.NgonAnyType; }
    }

    public override bool? OutputIsClosed<TN, TVf, TVt>(WeshContext<TN, TVf, TVt> context)
    {
        return false;
    }


    protected override IParallelTask<TN, TSp>[] GetTasks<TN, TSp, TW, TVt>(WeshContext<TSp, TW, TVt> context, ThreadPolice threadPolice)
    {
        TVt topology = context.Topology;
        // Vertex edges are sorted on the topology before the builder is created and run on it.
        topology.SortAllVertexEdges();

        // RunSingleTask receives CreatePointArray as the factory that allocates the array at
        // whatever size it supplies, and it returns the filled array.
        PointArray<TSp> u0 = SubdivisionOperations.RunSingleTask<PointArray<TSp>, TSp>(
            new PointArrayBuilder<PointArray<TSp>, TSp, TVt>(context.Topology, CreateInsetAlgorithm(), numberProvider),
            new Func<int, PointArray<TSp>>(CreatePointArray<TN, TSp, TW, TVt>), threadPolice);
        return (new IParallelTask<TN, TSp>[]
        {new CornerSmoother<TN, TSp, TVt>(context.Topology, u0)});
    }

    protected override IParallelTask<TN, TSp> GetTopologyTask<TN, TSp, TW, TVt>(WeshContext<TSp, TW, TVt> context,
        ThreadPolice threadPolice)
    {
        var class2 = new EdgeElector<TN, TSp, TVt>(context.Topology);
        // Zero storage means no vertex was elected, so the operation stops with a geometry
        // exception.
        if (class2.StorageSize == 0)
        {
            throw Weaverbird.Experience.Exceptions.WbGeometryException.MakeOne(
                "There are no vertices that can be elected for face nidification.");
        }
        return class2;
    }

    private static PointArray<TSp> CreatePointArray<TN, TSp, TW, TVt>(int size)
        where TN : IVertex3fAggregate<TSp>
        where TSp : struct, IPrecisionEquatable<TSp>, ICalculable<TSp>
        where TW : IReadOnlyWesh<TSp>
        where TVt : IWeshTopology, IReadOnlyVertex3fAggregate<TSp>
    {
        // The type parameters are unused in the body; they let the method be bound as the Func
        // passed in GetTasks.
        return new PointArray<TSp>(size);
    }
}

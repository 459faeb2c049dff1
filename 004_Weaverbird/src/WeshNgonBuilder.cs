/*
 * Supplies inset ngon output as point tasks plus a topology task. Point work first rejects input
 * that fails an oriented-closed-manifold check and makes sure vertices have faces. It then builds
 * a point array in one run under the given thread police and wraps that array in a single
 * corner-smoothing task. The topology task chains an edge elector with a quad-face task over the
 * same topology. Property overrides report the output as welded, not closed, possibly leaving
 * unused vertices and allowing any ngon type.
 */
using System;

using Weaverbird;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class WeshNgonBuilder : InsetWeaverBase
{
    /// <summary>
    /// Initializes a new object with its type and provider of numbers.
    /// </summary>
    /// <param name="numberProvider">Provider of numbers.</param>
    /// <param name="insetType">Type of insetting
    /// </param><exception cref="ArgumentNullException">
    /// <paramref name="numberProvider"/> is <see langword="null"/>.
    /// </exception>
    public WeshNgonBuilder(INumberProvider numberProvider, EInsetType insetType)
        : base(numberProvider, insetType) { }

    /// <summary>
    /// Consumers must not assume every output vertex is referenced by a face.
    /// </summary>
    public override bool MayLeaveUnusedVertices { get { return true; } }
    /// <summary>
    /// Utmost relaxed.
    /// </summary>
    public override WeshFacesNgons NgonOutput
    {
        get { return WeshFacesNgons.NgonAnyType; }
    }
    /// <summary>
    /// Guaranteed to be watertight.
    /// </summary>
    public override bool? OutputIsWelded
    {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Changes topology.
    /// </summary>
    public override bool? OutputIsClosed<TMeasurement, TPointArray, TWesh>(WeshContext<TMeasurement, TPointArray, TWesh> context)
    {
        // Returns false whatever the context holds, while welding is reported as a fixed true.
        return false;
    }

    protected override IParallelTask<TPointArrayDescriptor, TMeasurement>[] GetTasks<TPointArrayDescriptor, TMeasurement, TPointArray, TWesh>(
        WeshContext<TMeasurement, TPointArray, TWesh> context, ThreadPolice threadPolice)
    {
        // The check runs first, so bad input fails before any topology is touched or points are
        // computed.
        if (!context.Topology.IsOrientedClosedManifold())
            throw WbConsideredImplementationException.MakeOne("Input is non-2-manifold (some edges have more than 2 faces)");
        context.Topology.EnsureVerticesHaveFaces();
        // The returned array always holds exactly one task: the smoother.
        IParallelTask<TPointArrayDescriptor, TMeasurement>[] innerEntity = new IParallelTask<TPointArrayDescriptor, TMeasurement>[1];
        // The point array is produced here, before any task is returned, so the smoother receives
        // a finished array.
        PointArray<TMeasurement> pointArray = SubdivisionOperations.RunSingleTask<PointArray<TMeasurement>, TMeasurement>(
            new PointArrayBuilder<PointArray<TMeasurement>, TMeasurement, TWesh>(context.Topology, this.CreateInsetAlgorithm(), this.numberProvider),
            new Func<int, PointArray<TMeasurement>>(PointArray<TMeasurement>.CreateNew), threadPolice);
        innerEntity[0] = new CornerSmoother<TPointArrayDescriptor, TMeasurement, TWesh>(context.Topology, pointArray);
        return innerEntity;
    }

    protected override IParallelTask<TWeshDescriptor, TMeasurement> GetTopologyTask<TWeshDescriptor, TMeasurement, TPointArray, TWesh>(
        WeshContext<TMeasurement, TPointArray, TWesh> context, ThreadPolice threadPolice)
    {
        CompositeTask<TWeshDescriptor, TMeasurement> innerEntity = new CompositeTask<TWeshDescriptor, TMeasurement>(
            new EdgeElector<TWeshDescriptor, TMeasurement, TWesh>(context.Topology),
            new QuadFaceTask<TWeshDescriptor, TMeasurement, TWesh>(context.Topology));
        // An empty composite leaves nothing to build faces from, so it becomes a geometry
        // exception instead of being returned.
        if (innerEntity.StorageSize == 0)
            throw WbGeometryException.MakeOne("There are neither edges nor vertices that can be elected for face nidification.");
        return innerEntity;
    }
}

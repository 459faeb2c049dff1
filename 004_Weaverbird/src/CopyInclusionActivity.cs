/*
 * Declares a mesh operation that needs the source wesh but no topology. It builds its result from
 * two parts: one VertexCopier task over the context's wesh, and a CopyInclusionTopologist that
 * receives the inclusion predicate. The predicate reaches only the topology task, not the vertex
 * copy. So the output is declared as possibly leaving unused vertices and as any ngon type, with
 * weldedness and closedness left unknown (null).
 */
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Logic;
using Weaverbird.Threading;

internal sealed class CopyInclusionActivity : MeshOperationBase {
    /// <summary>
    /// Decides by integer index what the topologist includes; it is set once in the constructor and
    /// passed unchanged to GetTopologyTask.
    /// </summary>
    private InclusionPredicate<int> inclusionPredicate;

    public CopyInclusionActivity(InclusionPredicate<int> predicate) {
        inclusionPredicate = predicate;
    }

    public override bool NeedsTopology {
        get { return false; }
    }

    public override bool MustHaveTopologyWelded {
        get { return false; }
    }

    public override bool NeedsWesh {
        get { return true; }
    }

    public override WeshFacesNgons NgonOutput {
        get { return WeshFacesNgons.NgonAnyType; }
    }

    public override bool? OutputIsWelded {
        get { return null; }
    }

    public override bool MayLeaveUnusedVertices {
        get { return true; }
    }

    /// <summary>
    /// Closedness cannot be known before the faces are filtered, so it is left unknown.
    /// </summary>
    public override bool? OutputIsClosed<TPoint, TWesh, TTopology>(
        WeshContext<TPoint, TWesh, TTopology> context) {
        return null;
    }

    protected override IParallelTask<TAggregate, TPoint>[] GetTasks<TAggregate, TPoint, TWesh, TTopology>(
        WeshContext<TPoint, TWesh, TTopology> context, ThreadPolice threadPolice) {
        return new IParallelTask<TAggregate, TPoint>[]
        {
            new VertexCopier<TAggregate, TPoint, TWesh, TTopology>(context.Wesh)
        };
    }

    protected override IParallelTask<TAggregate, TPoint> GetTopologyTask<TAggregate, TPoint, TWesh, TTopology>(
        WeshContext<TPoint, TWesh, TTopology> context, ThreadPolice threadPolice) {
        return
            new Weaverbird.Geometry.Topologists.CopyInclusionTopologist<TAggregate, TPoint, TTopology>(
                context.Wesh, inclusionPredicate);
    }
}

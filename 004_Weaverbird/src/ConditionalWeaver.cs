/*
 * Weaver whose vertex work depends on whether the topology is closed. For closed input, the points
 * are only copied. For open input, the points are first copied right away into a standalone array,
 * and that array then feeds both a vertex copier and a boundary writer that applies the context's
 * crease definer. The topology task pairs an edge task with a face offset copier, and passes the
 * edge count only in the open case. The output reports the same closedness as the input, and
 * welding is not required.
 */
using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Threading;

internal class ConditionalWeaver : IAbstractIndependentWeaver
{
  public override WeshFacesNgons NgonOutput
  {
    get
    {
      return WeshFacesNgons.NgonAnyType;
    }
  }

  public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
  {
    V topology = context.Topology;
    return topology.IsClosed;
  }

  protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
  {
    // Vertex edges are sorted before any task is built, so every task created below sees the
    // sorted order.
    context.Topology.SortAllVertexEdges();
    W topology = context.Topology;
    bool? isClosed = topology.IsClosed;
    if (isClosed.Value)
      return new IParallelTask<T, U>[1]
      {
        new PointCopyTask<T, U, W>(context.Topology)
      };
    // Runs the point copy synchronously now, so its result can be shared by the two tasks returned
    // below.
    PointArray<U> points = SubdivisionOperations.RunSingleTask<PointArray<U>, U>(new PointCopyTask<PointArray<U>, U, W>(context.Topology), new Func<int, PointArray<U>>(PointArray<U>.CreateNew), police);
    return new IParallelTask<T, U>[2]
    {
      new VertexCopier<T, U, PointArray<U>, W>(points),
      new BoundaryVertexWriter<T, U, W>(context.Topology, points, context.CreaseDefiner)
    };
  }

  protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
  {
    W topology = context.Topology;
    if (topology.IsClosed.Value)
      return new CompositeTask<T, U>(new EdgeTask<T, U, W>(context.Topology), new FaceOffsetCopier<T, U, W>(context.Topology));
    W edgeTopology = context.Topology;
    W countedTopology = context.Topology;
    return new CompositeTask<T, U>(new EdgeTask<T, U, W>(edgeTopology, countedTopology.EdgeCount), new FaceOffsetCopier<T, U, W>(context.Topology));
  }

  public override bool MustHaveTopologyWelded
  {
    get
    {
      return false;
    }
  }
}

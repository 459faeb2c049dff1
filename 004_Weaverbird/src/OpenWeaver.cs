/*
 * Weaver whose output is always reported as open and which never requires welded input. Its vertex
 * work is a vertex copier plus a point copy task. Its topology work pairs a face topology task
 * with a face offset copier that is given the topology's vertex length.
 */
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Threading;

internal sealed class OpenWeaver : IAbstractIndependentWeaver
{
  public override WeshFacesNgons NgonOutput
  {
    get
    {
      return WeshFacesNgons.NgonAnyType;
    }
  }

  public override bool MustHaveTopologyWelded
  {
    get
    {
      return false;
    }
  }

  public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
  {
    // Reported open whatever the input is, unlike the weavers that mirror topology.IsClosed.
    return new bool?(false);
  }

  protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
  {
    return new IParallelTask<T, U>[2]
    {
      new VertexCopier<T, U, V, W>(context.Topology),
      new PointCopyTask<T, U, W>(context.Topology)
    };
  }

  protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
  {
    FaceTopologyTask<T, U, W> faceTask = new FaceTopologyTask<T, U, W>(context.Topology);
    W copiedTopology = context.Topology;
    W countedTopology = context.Topology;
    return new CompositeTask<T, U>(faceTask, new FaceOffsetCopier<T, U, W>(copiedTopology, ((IWeshTopology) countedTopology).VertexLength));
  }
}

/*
 * Weaver that needs welded topology and reports the input's closedness as the output's. It builds
 * three tasks: a face operation over the topology, a point copy, and a vertex task chosen last.
 * Its topology work is a single face storage activity.
 */
using Weaverbird.Geometry.Weavers;
using Weaverbird.Threading;

internal sealed class WeldedWeaver2 : IAbstractIndependentWeaver
{
  public override bool MustHaveTopologyWelded
  {
    get
    {
      return true;
    }
  }

  public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
  {
    V topology = context.Topology;
    return topology.IsClosed;
  }

  protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
  {
    IParallelTask<T, U>[] tasks = new IParallelTask<T, U>[3];
    tasks[0] = new InclusionFilteredOperation<T, U, V, W>(context.Topology);
    tasks[1] = new PointCopyTask<T, U, W>(context.Topology);
    W topology = context.Topology;
    // Closed meshes and contexts without creases use a plain vertex copier. Only open meshes with
    // a crease definer get the crease-aware task.
    if (topology.IsClosed.Value)
      tasks[2] = new VertexCopier<T, U, V, W>(context.Topology);
    else if (context.CreaseDefiner is NoCreaseDefiner)
      tasks[2] = new VertexCopier<T, U, V, W>(context.Topology);
    else
      tasks[2] = new CreaseVertexTask2<T, U, W>(context.Topology, context.CreaseDefiner);
    return tasks;
  }

  protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
  {
    return new FaceStorageActivity<T, U, W>(context.Topology);
  }
}

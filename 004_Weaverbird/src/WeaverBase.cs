/*
 * Drives a weave. A subclass supplies the vertex tasks and a face (topology) task, ReserveStorage
 * gives each vertex task a contiguous start offset, and an output wesh is sized from those totals.
 * RunTasks then points every task at that output and hands them to a runner built by
 * SubdivisionOperations.CreateThreadPilot. ConstructOutput builds a new wesh, while WeaveInto runs
 * only the vertex tasks into a wesh the caller supplies. In the Index thread setting each write is
 * logged, and Wb3fPoint vertices are also added as text dots to every open document.
 */
using System;
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Properties;
using Weaverbird.Storage;
using Weaverbird.Threading;

internal abstract class WeaverBase
{
    public abstract bool MayLeaveUnusedVertices
    {
        get;
    }

    public abstract bool MustHaveTopologyWelded
    {
        get;
    }

    public abstract WeshFacesNgons NgonOutput
    {
        get;
    }

    public abstract bool? OutputIsWelded
    {
        get;
    }

    public abstract bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
        where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        where U : IReadOnlyWesh<T>
        where V : IWeshTopology, IReadOnlyVertex3fAggregate<T>;

    protected abstract IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        where T : IVertex3fAggregate<U>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
        where V : IReadOnlyWesh<U>
        where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>;

    protected abstract IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        where T : IWesh<U>
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
        where V : IReadOnlyWesh<U>
        where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>;

    public WeaverBase()
    {
    }

    /// <summary>
    /// These are defaults that subclasses may override; this base returns true, false and false.
    /// </summary>
    public virtual bool NeedsTopology
    {
        get { return true; }
    }

    public virtual bool NeedsWesh
    {
        get { return false; }
    }

    public virtual bool CanRecycleTopologyAcrossLevels
    {
        get { return false; }
    }

    /// <summary>
    /// No topology task is created here, so only vertices are written and null is passed on to
    /// RunTasks.
    /// </summary>
    internal void WeaveInto<T, U, V, W>(WeshContext<U, V, W> context, IWrapperWesh<T, U> output, ThreadPolice threadPolice)
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
        where V : IReadOnlyWesh<U>
        where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
    {
        IParallelTask<IWrapperWesh<T, U>, U>[] tasks = this.GetTasks<IWrapperWesh<T, U>, U, V, W>(context, threadPolice);
        int vertexCount = ReserveStorage<IWrapperWesh<T, U>, U, V, W>(tasks);
        // ThreadMode is read from the saved settings on each call and cast to EThreadSettings.
        EThreadSettings threadSettings = (EThreadSettings)CoreSettings.Default.ThreadMode;
        RunTasks<T, U>(threadPolice, tasks, null, vertexCount, threadSettings, output);
    }

    internal IWrapperWesh<T, U> ConstructOutput<T, U, V, W>(WeshContext<U, V, W> context, IWeshFactory<T, U> factory, ThreadPolice threadPolice)
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
        where V : IReadOnlyWesh<U>
        where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
    {
        IParallelTask<IWrapperWesh<T, U>, U>[] tasks = this.GetTasks<IWrapperWesh<T, U>, U, V, W>(context, threadPolice);
        // The topology task gets no offset from ReserveStorage. Its StorageSize is the first size
        // passed to the factory, next to the vertex total.
        IParallelTask<IWrapperWesh<T, U>, U> topologyTask = this.GetTopologyTask<IWrapperWesh<T, U>, U, V, W>(context, threadPolice);
        int vertexCount = ReserveStorage<IWrapperWesh<T, U>, U, V, W>(tasks);
        EThreadSettings threadSettings = (EThreadSettings)CoreSettings.Default.ThreadMode;
        IWrapperWesh<T, U> output;
        // In Index mode the output is wrapped in a decorator so that its SettingFace and
        // SettingVertex events can be logged. Other modes write straight to the constructed wesh.
        if (threadSettings == EThreadSettings.Index)
        {
            IWrapperWesh<T, U> constructed = factory.Construct(topologyTask.StorageSize, vertexCount, context.Wesh.HasCoordinates, context.Wesh.HasColors, this.OutputIsClosed<U, V, W>(context), this.OutputIsWelded);
            WeshDecorator<T, U> decorator = new WeshDecorator<T, U>(constructed);
            decorator.SettingFace += new EventHandler<FaceSetEventArgs>(this.LogFace);
            decorator.SettingVertex += new EventHandler<VertexSetEventArgs<U>>(this.LogVertex<U>);
            output = decorator;
        }
        else
        {
            output = factory.Construct(topologyTask.StorageSize, vertexCount, context.Wesh.HasCoordinates, context.Wesh.HasColors, this.OutputIsClosed<U, V, W>(context), this.OutputIsWelded);
        }
        threadPolice.CheckPoint();
        RunTasks<T, U>(threadPolice, tasks, topologyTask, vertexCount, threadSettings, output);
        return output;
    }

    /// <summary>
    /// Assigns start offsets in array order and returns the total. Example: sizes 10 and 30 give
    /// starts 0 and 10 and a total of 40.
    /// </summary>
    private static int ReserveStorage<T, U, V, W>(IParallelTask<T, U>[] tasks)
        where T : IVertex3fAggregate<U>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
        where V : IReadOnlyWesh<U>
        where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
    {
        int total = 0;
        for (int i = 0; i < tasks.Length; i++)
        {
            // Reserve must come before this task's size is added, so each start is the sum of the
            // earlier tasks' sizes only.
            tasks[i].Reserve(total);
            total += tasks[i].StorageSize;
        }
        return total;
    }

    private static void RunTasks<T, U>(ThreadPolice threadPolice, IParallelTask<IWrapperWesh<T, U>, U>[] tasks, IParallelTask<IWrapperWesh<T, U>, U> topologyTask, int vertexCount, EThreadSettings threadSettings, IWrapperWesh<T, U> output)
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    {
        // Every task, including the topology task when there is one, must have Result set before
        // the runner executes them.
        for (int i = 0; i < tasks.Length; i++)
        {
            tasks[i].Result = output;
        }
        if (topologyTask != null)
        {
            topologyTask.Result = output;
        }
        TaskRunner<IWrapperWesh<T, U>, U> runner = SubdivisionOperations.CreateThreadPilot<IWrapperWesh<T, U>, U>(tasks, topologyTask, threadSettings, vertexCount);
        runner.ExecuteActions(threadPolice);
    }

    private void LogFace(object sender, FaceSetEventArgs e)
    {
        WbLog.Instance.Add("Setting one Face", string.Format("At: {0} - Indices: {1}", e.Location.ToString(), e.Face.ToString()));
    }

    private void LogVertex<T>(object sender, VertexSetEventArgs<T> e)
    {
        WbLog.Instance.Add("Setting one Vertex", string.Format("At: {0} - Point<{1}>: {2}", e.Location.ToString(), typeof(T).Name, e.Point.ToString()));
        // Text dots are made only for Wb3fPoint. The double cast through object is needed to turn
        // the generic T into that concrete type.
        if (typeof(T) == typeof(Wb3fPoint))
        {
            foreach (IDocument document in WbApplication.Documents.Values)
            {
                document.Add((IGeometry)new TextDot((Wb3fPoint)(object)e.Point, e.Location));
            }
        }
    }
}

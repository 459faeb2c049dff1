/*
 * Base for parallel weaving tasks. It holds the topology read as input, the output set through
 * Result, and a start offset set through Reserve that subclasses read back as Progress. Execute
 * runs ActOntoInternal and records any exception in Error instead of throwing it.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal abstract class WeaverTaskBase<T, U, V> : IParallelTask<T, U>
    where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    protected V topology;
    protected T output;
    private Exception error;
    /// <summary>
    /// Volatile, so a thread polling IsCompleted sees the value written by the thread that ran
    /// Execute.
    /// </summary>
    private volatile bool completed;
    private int progress;

    public abstract int StorageSize
    {
        get;
    }

    public abstract void ActOntoInternal(ThreadPolice threadPolice);

    public WeaverTaskBase(V topology)
    {
        this.topology = topology;
    }

    public IReadOnlyVertex3fAggregate<U> Vertices
    {
        get { return this.topology; }
    }

    public Exception Error
    {
        get { return this.error; }
    }

    public bool IsCompleted
    {
        get { return this.completed; }
    }

    public int Progress
    {
        get { return this.progress; }
    }

    public T Result
    {
        get { return this.output; }
        set { this.output = value; }
    }

    public void Execute(ThreadPolice threadPolice)
    {
        try
        {
            this.ActOntoInternal(threadPolice);
            this.completed = true;
        }
        catch (Exception ex)
        {
            // A failed task reports false and keeps the exception, so the caller must check Error.
            this.completed = false;
            this.error = ex;
        }
    }

    public void Reserve(int start)
    {
        this.progress = start;
    }
}

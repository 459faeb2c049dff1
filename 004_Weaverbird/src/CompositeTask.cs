using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Runs two tasks as one: the second writes its slots right after the first one's, so the
/// storage of the pair is the sum of both.
/// </summary>
internal sealed class CompositeTask<T, U> : IParallelTask<T, U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
{
    private IParallelTask<T, U> first;
    private IParallelTask<T, U> second;

    public CompositeTask(IParallelTask<T, U> first, IParallelTask<T, U> second)
    {
        this.first = first;
        this.second = second;
        // Topology tasks are never reserved by the weaver, so the second one is placed here.
        this.second.Reserve(first.Progress + first.StorageSize);
    }

    public IReadOnlyVertex3fAggregate<U> Vertices
    {
        get { return this.first.Vertices; }
    }

    public Exception Error
    {
        get { return this.first.Error ?? this.second.Error; }
    }

    public bool IsCompleted
    {
        get { return this.first.IsCompleted && this.second.IsCompleted; }
    }

    public int Progress
    {
        get { return this.first.Progress; }
    }

    public int StorageSize
    {
        get { return this.first.StorageSize + this.second.StorageSize; }
    }

    public T Result
    {
        get { return this.first.Result; }
        set
        {
            this.first.Result = value;
            this.second.Result = value;
        }
    }

    /// <summary>
    /// The second task runs only when the first completed, so a failure of the first stays the
    /// reported error.
    /// </summary>
    public void Execute(ThreadPolice police)
    {
        this.first.Execute(police);
        if (this.first.IsCompleted)
        {
            this.second.Execute(police);
        }
    }

    public void Reserve(int count)
    {
        this.first.Reserve(count);
        this.second.Reserve(count + this.first.StorageSize);
    }
}

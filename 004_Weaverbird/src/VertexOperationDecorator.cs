/*
 * Wraps another parallel task and forwards every member to it unchanged, except Execute. Execute
 * first builds a new result with the supplied factory and assigns it to the inner task.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class VertexOperationDecorator<T, U> : IParallelTask<T, U> where U : struct, IPrecisionEquatable<U>, ICalculable<U>
{
    private IParallelTask<T, U> _inner;
    private Func<T> _resultFactory;

    public VertexOperationDecorator(IParallelTask<T, U> inner, Func<T> resultFactory)
    {
        _inner = inner;
        _resultFactory = resultFactory;
    }

    public IReadOnlyVertex3fAggregate<U> Vertices
    {
        get { return _inner.Vertices; }
    }

    public Exception Error
    {
        get { return _inner.Error; }
    }

    public bool IsCompleted
    {
        get { return _inner.IsCompleted; }
    }

    public int Progress
    {
        get { return _inner.Progress; }
    }

    public int StorageSize
    {
        get { return _inner.StorageSize; }
    }

    public T Result
    {
        get { return _inner.Result; }
        set { _inner.Result = value; }
    }

    public void Execute(ThreadPolice police)
    {
        // Each Execute call asks the factory for a result before the inner task runs. This
        // replaces any Result assigned earlier through the setter.
        T result = _resultFactory();
        _inner.Result = result;
        _inner.Execute(police);
    }

    public void Reserve(int count)
    {
        _inner.Reserve(count);
    }
}

using System;

/// <summary>
/// A unit of work that fills a vertex aggregate and can be run by a task runner.
/// </summary>
/// <typeparam name="T">Type of the processed data.</typeparam>
/// <typeparam name="U">Type of the points.</typeparam>
internal interface IParallelTask<T, U>
    where U : struct, Weaverbird.Numbers.ICalculable<U>, Weaverbird.Geometry.IPrecisionEquatable<U>
{
    // Properties
    Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<U> Vertices { get; }
    /// <summary>
    /// Gets the exception.
    /// </summary>
    /// <value>The exception.</value>
    System.Exception Error { get; }
    /// <summary>
    /// Gets whether it is executed.
    /// </summary>
    /// <value>Whether the task has executed</value>
    bool IsCompleted { get; }
    /// <summary>
    /// Gets the progress of the task.
    /// </summary>
    int Progress { get; }
    /// <summary>
    /// Gets the storage size needed by the task.
    /// </summary>
    int StorageSize { get; }
    /// <summary>
    /// Gets the processed data.
    /// </summary>		
    T Result { get; set; }

    // Methods
    void Execute(Weaverbird.Threading.ThreadPolice police);
    /// <summary>
    /// Preallocation hook for the result storage.
    /// </summary>
    void Reserve(int count);
}

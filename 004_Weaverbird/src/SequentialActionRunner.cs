/*
 * Runs the tasks one at a time on the calling thread in array order, logging each start. A task
 * that ends incomplete with an Error stops the run by rethrowing it, while one incomplete without
 * an error does not.
 */
using Weaverbird.Experience;
using Weaverbird.Geometry;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class SequentialActionRunner<T, TPoint>
    : TaskRunner<T, TPoint>
    where TPoint : struct, ICalculable<TPoint>,
        IPrecisionEquatable<TPoint> {
    public SequentialActionRunner(IParallelTask<T, TPoint>[] tasks,
        IParallelTask<T, TPoint> topologyTask)
        : base(tasks, topologyTask) {}

    public override void ExecuteActions(ThreadPolice threadPolice) {
        for (int i = 0; i < tasks.Length; i++) {
            WbLog.Instance.Add(string.Format("Starting activist number {0}", i),
                tasks[i].GetType().Name);
            tasks[i].Execute(threadPolice);
            if (!tasks[i].IsCompleted && tasks[i].Error != null) {
                throw tasks[i].Error;
            }
        }
    }
}

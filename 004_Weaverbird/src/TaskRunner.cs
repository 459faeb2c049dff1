/*
 * Runs the tasks one after another on the calling thread. The final action, if given, is appended
 * after the other tasks so it always runs last. Each task is preceded by police.CheckPoint and
 * followed by ProcessEventsIfRequired. When ThreadTimeout is not -1, the elapsed time is checked
 * before each task starts.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Experience;
using Weaverbird.Properties;
using Weaverbird.Threading;

internal class TaskRunner<T, U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
{
    protected IParallelTask<T, U>[] tasks;

    public TaskRunner(IParallelTask<T, U>[] actions,
        IParallelTask<T, U> finalAction)
    {
        if (finalAction != null)
        {
            tasks = new IParallelTask<T, U>[actions.Length + 1];
            Array.Copy(actions, tasks, actions.Length);
            tasks[tasks.Length - 1] = finalAction;
        }
        else
        {
            tasks = new IParallelTask<T, U>[actions.Length];
            Array.Copy(actions, tasks, actions.Length);
        }
    }

    public virtual void ExecuteActions(ThreadPolice police)
    {
        int num;
        if (CoreSettings.Default.ThreadTimeout == -1)
        {
            for (num = 0; num < tasks.Length; num++)
            {
                police.CheckPoint();
                this.RunTask(num, police);
                police.ProcessEventsIfRequired();
            }
            return;
        }
        DateTime now = DateTime.Now;
        for (num = 0; num < tasks.Length; num++)
        {
            police.CheckPoint();
            // Time is checked only before a task starts, so a long task can run past the limit and
            // the exception comes at the next task. For example, with a 1000 ms limit and tasks of
            // 800 ms each, the second task starts at 800 ms and the third throws at 1600 ms.
            if ((DateTime.Now - now).TotalMilliseconds <= ((long)CoreSettings.Default.ThreadTimeout))
            {
                this.RunTask(num, police);
                police.ProcessEventsIfRequired();
            }
            else
            {
                throw new WbTimeoutException("The allotted time of " + CoreSettings.Default.ThreadTimeout + " milliseconds has expired.");
            }
        }
    }

    private void RunTask(int index, ThreadPolice police)
    {
        tasks[index].Execute(police);
        // A task that completed, or that failed without recording an error, does not throw here.
        if (!tasks[index].IsCompleted && (tasks[index].Error != null))
        {
            throw tasks[index].Error;
        }
    }

    public virtual bool IsParallel
    {
        get
        {
            return false;
        }
    }
}

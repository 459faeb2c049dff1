/*
 * Starts every task, including any final action the base constructor appended, on its own MTA
 * thread at the same time. It then waits for the threads one by one. A task that has not completed
 * becomes a WbProcessingException, which carries the task's own error when it has one.
 */
using System;
using System.Threading;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Experience;
using Weaverbird.Properties;
using Weaverbird.Threading;

internal class ParallelTaskRunner<T, U> : TaskRunner<T, U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
{
    public ParallelTaskRunner(IParallelTask<T, U>[] actions,
        IParallelTask<T, U> finalAction)
        : base(actions, finalAction)
    {
    }

    public override void ExecuteActions(ThreadPolice police)
    {
        int num;
        ThreadContext threadContext = new ThreadContext();
        threadContext.Police = police;
        // All workers share one ThreadContext, so every task receives the same ThreadPolice.
        Thread[] threadArray = new Thread[base.tasks.Length];
        num = base.tasks.Length - 1;
        // Threads are created and started from the last task back to the first.
        while (num > -1)
        {
            ThreadWorker worker = new ThreadWorker();
            worker.context = threadContext;
            worker.task = base.tasks[num];
            threadArray[num] = new Thread(new ThreadStart(worker.Run));
            threadArray[num].SetApartmentState(ApartmentState.MTA);
            threadArray[num].Start();
            num--;
        }
        int index = 0;
        while (index < threadArray.Length)
        {
            // Each join waits up to ThreadTimeout on its own, so the total wait can reach that
            // value times the number of threads. A value of -1 waits without limit.
            threadArray[index].Join(CoreSettings.Default.ThreadTimeout);
            if (!base.tasks[index].IsCompleted)
            {
                if (base.tasks[index].Error == null)
                {
                    throw new WbProcessingException("The 60-seconds timeout in the WbSoldier worker thread expired.");
                }
                throw new WbProcessingException("Exception in the WbSoldier worker.", base.tasks[index].Error);
            }
            index++;
        }
    }

    public override bool IsParallel
    {
        get
        {
            return true;
        }
    }

    private sealed class ThreadContext
    {
        public ThreadPolice Police;
    }

    private sealed class ThreadWorker
    {
        public ThreadContext context;
        public IParallelTask<T, U> task;

        public void Run()
        {
            this.task.Execute(this.context.Police);
        }
    }
}

/*
 * Runs the task array concurrently: the first task executes on the calling thread while the rest
 * are queued to the thread pool. All workers share one pending counter that each decrements when
 * it finishes or fails. The caller then polls that counter, periodically processing events,
 * passing thread-police checkpoints and enforcing the configured timeout. Finally it turns any
 * unfinished task into an exception.
 */
using System;
using System.Threading;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Numbers;
using Weaverbird.Properties;
using Weaverbird.Threading;

internal class ParallelActionRunner<T, TPoint>
    : TaskRunner<T, TPoint>
    where TPoint : struct, ICalculable<TPoint>,
        IPrecisionEquatable<TPoint> {
    public ParallelActionRunner(IParallelTask<T, TPoint>[] tasks,
        IParallelTask<T, TPoint> topologyTask)
        : base(tasks, topologyTask) {}

    public override void ExecuteActions(ThreadPolice threadPolice) {
        var sharedData = new PendingCounter();
        // Starts at the task count and reaches zero once every worker has finished. The array must
        // hold at least one task, since the first is invoked unconditionally below.
        sharedData.Remaining = tasks.Length;
        var itasks = new WaitCallback[tasks.Length];
        {
            int i = 0;
            while (i < tasks.Length) {
                var temp = new WorkerItem();
                temp.Indexer = new IndexCounter();
                var container1 = temp.Indexer;
                container1.Index = i;
                temp.Pending = sharedData;
                temp.Activity = tasks[i];
                itasks[i] = temp.RunActivity;
                i++;
            }
        }

        for (int i = 1; i < itasks.Length; i++) {
            ThreadPool.UnsafeQueueUserWorkItem(itasks[i], threadPolice);
        }

        // The thread police object is the state every worker receives, including this inline one.
        itasks[0](threadPolice);

        // The timeout is measured from here, after the inline task has returned.
        DateTime limit = DateTime.Now;
        int detector = 0;
        while (Thread.VolatileRead(ref sharedData.Remaining) != 0) {
            if (Thread.VolatileRead(ref sharedData.Remaining) == 0) {
                break;
            }
            // Events, checkpoint and timeout are checked once every 25 polls (on polls 24, 49 and
            // so on), with 3 ms sleeps between polls.
            if ((++detector)%25 == 24) {
                threadPolice.ProcessEventsIfRequired();
                threadPolice.CheckPoint();
                if ((DateTime.Now - limit).TotalMilliseconds > CoreSettings.Default.ThreadTimeout) {
                    throw new WbTimeoutException("The " + CoreSettings.Default.ThreadTimeout +
                                                 "-milliseconds timer has expired.");
                }
            }
            Thread.Sleep(3);
        }

        threadPolice.CheckPoint();

        // RunActivity only logs exceptions, so failures surface here: an incomplete task rethrows
        // its Error if set, otherwise a generic processing exception is thrown.
        for (int i = 0; i < tasks.Length; i++) {
            if (tasks[i].IsCompleted) {
                continue;
            }
            if (tasks[i].Error != null) {
                throw tasks[i].Error;
            }
            throw WbProcessingException.MakeOne("A WbThreaded worker did not complete.");
        }
    }

    public override bool IsParallel {
        get { return true; }
    }

    /// <summary>
    /// A reference type, so every WorkerItem shares one counter field, read and decremented by ref
    /// through Thread and Interlocked.
    /// </summary>
    private sealed class PendingCounter {
        public int Remaining;
    }

    private sealed class IndexCounter {
        public int Index;
    }

    private sealed class WorkerItem {
        public IndexCounter Indexer;

        public PendingCounter Pending;
        public IParallelTask<T, TPoint> Activity;

        public void RunActivity(object state) {
            try {
                var temp = (ThreadPolice) state;
                if (Indexer.Index == 0) {
                    temp.ProcessEventsIfRequired();
                    temp.CheckPoint();
                }
                Activity.Execute(temp);
                // The inline task keeps the caller responsive until only its own count remains or the
                // thread timeout elapses.
                if (Indexer.Index == 0) {
                    DateTime start = DateTime.Now;
                    while (Thread.VolatileRead(ref Pending.Remaining) > 1) {
                        temp.ProcessEventsIfRequired();
                        temp.CheckPoint();
                        if (CoreSettings.Default.ThreadTimeout != -1 && (DateTime.Now - start).TotalMilliseconds > CoreSettings.Default.ThreadTimeout) {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                }
            } catch (Exception ex) {
                try {
                    WbLog.Instance.Add(ex);
                } catch {}
            } finally {
                // Decrementing in finally lets the counter reach zero even when a task throws;
                // otherwise the caller would keep polling until the timeout.
                Interlocked.Decrement(ref Pending.Remaining);
            }
        }
    }
}

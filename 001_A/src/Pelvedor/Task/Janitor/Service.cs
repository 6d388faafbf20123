using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Linq;
using System.Collections.Generic;

namespace Pelvedor.Tasks.Janitor
{
    /// <summary>
    /// A service class that stores sqlite unfinished tasks and executes them.
    /// </summary>
    [DebuggerDisplay("Number of tasks in queue: {pending.Count}")]
    [AppFactory(typeof(IService), IoC.RegistrationType.Singleton)]
    internal sealed partial class Service : IService
    {
        /// <summary>
        /// The queue is kept in this local database file; each change to the queue rewrites the
        /// stored table.
        /// </summary>
        private const string DatabaseName = "janitor.dat";
        /// <summary>
        /// Limit passed to IsEligibleToProceed before each run; a task that fails this check goes
        /// back into the queue and is not run.
        /// </summary>
        private const int TryLimit = 30;
        private readonly ReceiverResolver resolver;
        private readonly Queue<ITask> pending;
        private readonly object locker;
        private DatabaseInfo info;
        /// <summary>
        /// Starts unset. It is set whenever work is queued, and the worker resets it only after it
        /// finds the queue empty.
        /// </summary>
        private readonly ManualResetEventSlim waitHandle = new ManualResetEventSlim(false);
        private Thread worker;
        private bool running;
        /// <summary>
        /// Initializes a new instance of the <see cref="Pelvedor.Tasks.Janitor.Service"/> class.
        /// </summary>
        public Service()
        {
            this.locker = new object();
            this.pending = new Queue<ITask>();
            this.resolver = new ReceiverResolver(WellKnown.Namespace, typeof(JanitorReceivers));
            this.resolver.IoCContainer = Application.Instance.Resolve<IoC.AppContainer>();
            this.Initialize();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Pelvedor.Tasks.Janitor.Service"/> class.
        /// </summary>
        public Service(IoC.AppContainer container)
        {
            Guard.NotNull(nameof(container), container);
            this.locker = new object();
            this.pending = new Queue<ITask>();
            this.resolver = new ReceiverResolver(WellKnown.Namespace, typeof(JanitorReceivers));
            this.resolver.IoCContainer = container;
            this.Initialize();
        }
        /// <summary>
        /// Enqueues the specified task.
        /// </summary>
        /// <param name="task">Task.</param>
        public void Enqueue(ITask task)
        {
            Guard.NotNull(nameof(task), task);
            lock (this.locker)
            {
                // Re-adding a task already in the queue does nothing, so the worker and Load can
                // both call Enqueue without creating duplicates.
                if (this.pending.Contains(task))
                {
                    return;
                }
                this.pending.Enqueue(task);
                // Wake the worker before saving so a waiting thread sees the new task.
                this.waitHandle.Set();
                this.Persist();
            }
        }
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            this.info = new DatabaseInfo(Service.DatabaseName);
            // load persisted tasks
            this.Load();
            // spin up the worker thread
            lock (this.locker)
            {
                // Only a worker left by an earlier run that has stopped can be replaced; a running
                // one raises an exception.
                if (null != this.worker)
                {
                    if (this.running)
                    {
                        throw new InvalidOperationException(string.Concat("A terminated worker thread instance", " already exists"));
                    }
                }
                if (null != this.worker)
                {
                    // Gives the old thread 10000 ms to finish; on timeout no new worker is
                    // started.
                    if (!this.worker.Join((int)TimeSpan.FromSeconds(10.0d).TotalMilliseconds))
                    {
                        Log.W("Timed out while joining the worker thread prior to termination");
                        return;
                    }
                    this.worker = null;
                }
                // spin up a new worker thread
                this.running = true;
                // Set before the thread starts so the first pass picks up tasks restored by Load.
                this.waitHandle.Set();
                this.worker = new Thread(new ThreadStart(this.WorkerThreadMethod))
                {
                    IsBackground = true,
                    Name = "JanitorWorkerThread"
                };
                this.worker.Start();
            }
        }
        /// <summary>
        /// Determines whether the specified task is in queue.
        /// </summary>
        /// <returns><c>true</c> if the queue contains the task; otherwise, <c>false</c>.</returns>
        /// <param name="task">Task.</param>
        public bool IsInQueue(ITask task)
        {
            Guard.NotNull(nameof(task), task);
            var found = false;
            lock (this.locker)
            {
                found = this.pending.Contains(task);
            }
            return found;
        }
        /// <summary>
        /// Determines whether the specified tag is in queue.
        /// </summary>
        /// <returns><c>true</c> if the queue contains the task; otherwise, <c>false</c>.</returns>
        /// <param name="tag">Tag.</param>
        public bool IsInQueue(object tag)
        {
            Guard.NotNull(nameof(tag), tag);
            var found = false;
            lock (this.locker)
            {
                found = this.pending.Any(task => object.Equals(task.Tag, tag));
            }
            return found;
        }
        /// <summary>
        /// Workers the thread method.
        /// </summary>
        private void WorkerThreadMethod()
        {
            // A timeout of -1 ms waits with no limit; the loop also ends once running is false.
            while (this.running && this.waitHandle.Wait(TimeSpan.FromMilliseconds(-1.0d)))
            {
                ITask task = null;
                var lockTaken = false;
                try
                {
                    Monitor.Enter(this.locker, ref lockTaken);
                    if (this.pending.Count > 0)
                    {
                        task = this.pending.Dequeue();
                    }
                    else
                    {
                        // Resetting under the lock means an Enqueue that runs afterwards sets the
                        // handle again, so a wake-up is never lost.
                        this.waitHandle.Reset();
                    }
                }
                finally { if (lockTaken) { Monitor.Exit(this.locker); } }
                if (null == task)
                {
                    // Empty queue: the 30 s pause stops the loop from spinning if the handle is
                    // set again with nothing to take.
                    Thread.Sleep(TimeSpan.FromSeconds(30));
                    continue;
                }
                if (!task.IsEligibleToProceed(Service.TryLimit))
                {
                    Log.W("A non-proceedable task will not be considered for execution - Requeuing it");
                    // Requeued tasks go to the back, so every task in the queue gets a turn before
                    // the same one is checked again.
                    this.Enqueue(task);
                    Thread.Sleep(TimeSpan.FromSeconds(30));
                    continue;
                }
                if (task.Interval != TimeSpan.Zero)
                {
                    // Example: with a 10 min interval and a last try 4 min ago, the task goes back
                    // into the queue without running.
                    if (DateTime.Now - task.LastTry < task.Interval)
                    {
                        Log.I("An early task is in queue according to its interval property - ReQueuing");
                        task.Release();
                        this.Enqueue(task);
                        continue;
                    }
                }
                try
                {
                    // Stamped before running, so a failed attempt also restarts the interval wait.
                    task.LastTry = DateTime.Now;
                    task = this.ProcessTask(task);
                }
                catch (Exception ex)
                {
                    Log.E(ex);
                    this.Enqueue(task);
                }
                finally
                {
                    if (null != task)
                    {
                        // Release runs in every case, even after the task was queued again;
                        // ProcessTask returns null only when the task was disposed.
                        task.Release();
                    }
                    Thread.Sleep(TimeSpan.FromSeconds(30));
                }
            }
        }
        /// <summary>
        /// Processes the task.
        /// </summary>
        /// <returns>The task, or <c>null</c> if it was completed and disposed.</returns>
        /// <param name="task">Task.</param>
        private ITask ProcessTask(ITask task)
        {
            var success = false;
            object result = null;
            // A task with a command is run through the resolver, which supplies both the result
            // and the success flag; a task without one runs by itself and never produces a result.
            if (null != task.Command)
            {
                // This task has a specific target command - Execute the task using an appropriate executor
                result = this.resolver.Resolve(task.Command, out success);
            }
            else
            {
                // Execute the task directly
                success = task.Execute();
            }
            if (success)
            {
                // Task was successfully executed - However, this shall also mean execution was successful
                // only when the potential task expects a meanigful result or if it doesn't -
                // if the potential task doesn't expect any result we can still use the attained success
                if ((task.IsExpectingResult && null != result) || !task.IsExpectingResult)
                {
                    // Task was successfully executed - remove it from our task base file
                    Log.I("A custom task {0} was successfully executed - removing it from our task store database", task.Name);
                    // Add an interval to retry
                    if (task.Interval != TimeSpan.Zero)
                    {
                        // Repeating tasks are never disposed; Enqueue stores them again for the
                        // next interval.
                        this.Enqueue(task);
                        return task;
                    }
                    // Save the queue without the completed task, which was taken out when it was
                    // dequeued.
                    this.Persist();
                    task.Dispose(); task = null;
                    return task;
                }
            }
            // Task was not successfully executed - persist the task
            Log.W("A task execution failed");
            this.Enqueue(task);
            return task;
        }
        /// <summary>
        /// Load this instance.
        /// </summary>
        public void Load()
        {
            lock (this.locker)
            {
                if (DbHelper.TableExists((ApplicationInfo)null, Service.TableName))
                {
                    using (var set = DataTableHelper.MitaDex.Execute(Service.TableName, this.info, (ApplicationInfo)null))
                    {
                        var tasks = set.LoadList<ITask>((string)null);
                        if (null != tasks)
                        {
                            // Goes through Enqueue, so each loaded task wakes the worker and the
                            // whole queue is saved again once per task.
                            tasks.ForEach(this.Enqueue);
                            Log.I("Tasks {0} were loaded", tasks.Count);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes the specified task.
        /// </summary>
        /// <param name="task">Task.</param>
        public void Remove(ITask task)
        {
            Guard.NotNull(nameof(task), task);
            lock (this.locker)
            {
                if (this.pending.Contains(task))
                {
                    var left = new List<ITask>();
                    ITask search = null;
                    // Queue<T> has no remove method, so the queue is emptied and then refilled
                    // with every task except the target, keeping their order.
                    while (this.pending.Count > 0 && (search = this.pending.Dequeue()) != null)
                    {
                        if (!Equals(search, task))
                        {
                            left.Add(search);
                        }
                    }
                    foreach (var stub in left)
                    {
                        this.pending.Enqueue(stub);
                    }
                    left.Clear();
                    this.Persist();
                    // This check uses a limit of 10, not TryLimit; a task that fails it is only
                    // taken out of the queue and is not disposed.
                    if (task.IsEligibleToProceed(10))
                    {
                        task.Dispose();
                        task = null;
                    }
                    else
                    {
                    	Log.W("Task not removed from database due to fallback attempts upper limit violation");
                    }
                }
            }
        }
        /// <summary>
        /// Persist this instance.
        /// </summary>
        public void Persist()
        {
            lock (this.locker)
            {
                // Takes a copy of the queue while the lock is held, so the saved table matches one
                // consistent state of the queue.
                var stacked = this.pending.ToList();
                if (null != stacked)
                {
                    DataTable table = null;
                    try
                    {
                        table = ListHelper.ToDataTable(stacked, Service.DataTableName);
                        DataTableHelper.MitaDex.Execute(table, Service.TableName, this.info, (ApplicationInfo)null);
                    }
                    finally
                    {
                        if (null != table)
                        {
                            table.Dispose();
                        }
                    }
                }
            }
        }
    }
}

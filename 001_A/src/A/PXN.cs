using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace A
{
    using Pelvedor.IoC;

    /// <summary>
    ///     <see cref="PXN"/> and <see cref="ZMN"/> represent "pending tasks": client requests that were not
    ///     executed immediately and were either discarded if time expires or stored in the DB and persist
    ///     forever until expected conditions are met.
    /// 
    ///     <see cref="ZMN"/>, part of model layer, exposes the interfaces to clients about storing their
    ///     requests and describes the requests structure.
    /// 
    ///     <see cref="PXN"/>, part of helper layer, exposes method to store item in database, and handles
    ///     processing of those stored items base on regular time interval, which is set in item. The
    ///     processing means checking whether item is subject of being executed: whether he conditions are
    ///     met and executing the remote command related with that item.
    /// </summary>
    [JNN(typeof(OMN), RegistrationType.Singleton, null)]
    [DebuggerDisplay("Number of tasks in queue: {pending.Count}")]
    internal sealed class PXN : OMN
    {
        /// <summary>
        /// Unused here; storage goes through JanitorDb.
        /// </summary>
        private const string StorageFile = "janitor.dat";
        /// <summary>
        /// In seconds; used both as the per-task lock wait and as the pause after each processed
        /// task.
        /// </summary>
        private const int TimeToWaitForLock = 30;
        private readonly MZL _WebClient;
        /// <summary>
        ///     The queue of items pending to be expired or completed, "pending tasks". It's ordered, which
        ///     means those tasks which are added earlier will be processed earlier. The easiest solution is
        ///     using <see cref="Queue{T}"/> instance. Methods <see cref="W(ZMN)"/> and
        ///     <see cref="R(ZMN)"/> will add/remove items to this queue.
        /// </summary>
        private readonly Queue<ZMN> _Queue;
        /// <summary>
        /// Lock to be used whenever the queue need be accessed.
        /// </summary>
        private readonly object _QueueLock;
        private global::CoffeeEncryption JanitorDb;
        private Thread thread;
        private bool threadIsRunning;
        private ManualResetEventSlim threadTrigger = new ManualResetEventSlim(initialState: false);

        /// <summary>
        /// Takes the web client from the ServiceLocator; the other constructor takes it
        /// directly.
        /// </summary>
        public PXN()
        {
            this._QueueLock = new object();
            this._Queue = new Queue<ZMN>();
            this._WebClient = new MZL(OJK.N(224405), typeof(Pelvedor.Addins.CommandMethodAttribute));
            this._WebClient.RegisterCommandLibraryInstance(Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.IPelvedorUsageService>());
            // Must run last: it restores stored items through W, which needs the queue and lock
            // already created.
            this.JanitorInitialize();
        }

        public PXN(Pelvedor.IPelvedorUsageService webClient)
        {
            Pelvedor.Guard.NotNull(OJK.N(224462), webClient);
            this._QueueLock = new object();
            this._Queue = new Queue<ZMN>();
            this._WebClient = new MZL(OJK.N(224405), typeof(Pelvedor.Addins.CommandMethodAttribute));
            this._WebClient.RegisterCommandLibraryInstance(webClient);
            this.JanitorInitialize();
        }

        /// <summary>
        ///     Stores a <see cref="ZMN"/> into database queue. If the object is already in queue, it is
        ///     left as it is. If not in queue, it will enqueue the object so it will wait for execution when
        ///     conditions are met.
        /// </summary>
        /// <param name="item"></param>
        public void W(ZMN item)
        {
            Pelvedor.Guard.NotNull(OJK.N(223282), item);
            lock (this._QueueLock)
            {
                // Contains uses ZMN.Equals, so a second item with the same tag hash is ignored
                // rather than queued twice.
                if (this._Queue.Contains(item))
                    return;
                this._Queue.Enqueue(item);
                // let worker thread know something's available for him

                this.threadTrigger.Set();
                this.G();
            }/* lock _Queue_Lock */
        }

        private void JanitorInitialize()
        {
            this.JanitorDb = new global::CoffeeEncryption(OJK.N(223291));

            // before starting janitor thread, let's restore any pending tasks in database
            this.Z();

            // now we can start the janitor thread to check if any "old" tasks are still pending
            // and store new tasks in the database to be remembered even after restarting the app

            lock (this._QueueLock)
            {
                // Throws if a janitor thread is already marked running; otherwise an old thread
                // gets 10 s to finish before a new one starts.
                if (this.thread != null)
                {
                    if (this.threadIsRunning)
                        throw new InvalidOperationException(OJK.N(223433));
                }
                if (this.thread != null)
                {
                    if (!this.thread.Join((int)TimeSpan.FromSeconds(10).TotalMilliseconds))
                    {
                        YK.H(OJK.N(223516));
                        // If the old thread will not stop, no new thread is started and the queue
                        // is not processed.
                        return;
                    }
                    this.thread = null;
                }
                this.threadIsRunning = true;
                // Trigger is set so the new thread makes a first pass over restored items at once.
                this.threadTrigger.Set();
                // running in background shouldn't be a problem, since we update database every time
                // something's added/removed to queue.
                this.thread = new Thread(this.Janitor_Thread)
                {
                    IsBackground = true,
                    Name = OJK.N(223575),
                };
                this.thread.Start();
            }
            return;
        }

        public bool O(ZMN item)
        {
            Pelvedor.Guard.NotNull(OJK.N(223282), item);
            lock (this._QueueLock)
            {
                return this._Queue.Contains(item);
            }/* lock _Queue_Lock */
        }

        /// <summary>
        ///     Check if a <see cref="ZMN"/> is present in the <see cref="_Queue"/> queue.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public bool O(object tag)
        {
            Pelvedor.Guard.NotNull(OJK.N(88527), tag);
            lock (this._QueueLock)
            {
                // Compares by Tag with object.Equals, unlike the other overload which goes through
                // ZMN.Equals.
                return this._Queue.Any(item => Equals(item.Tag, tag));
            }/* lock _Queue_Lock */
        }

        private void Janitor_Thread()
        {
            // Wait with -1 ms blocks with no timeout until W sets the trigger; the loop ends only
            // after threadIsRunning is cleared.
            while (this.threadIsRunning && this.threadTrigger.Wait(TimeSpan.FromMilliseconds(-1)))
            {
                // step 1. check queue if there're any tasks to process

                // pop the first item from queue
                // it is put back to the queue unless it is to be removed.
                ZMN task = null;
                lock (this._QueueLock)
                {
                    if (this._Queue.Count > 0)
                    {
                        task = this._Queue.Dequeue();
                    }
                    else
                        this.threadTrigger.Reset();
                }/* lock _Queue_Lock */
                if (task == null)
                    Thread.Sleep(TimeSpan.FromSeconds(30));
                else
                    // lock the task being processed
                    if (!task.WaitLockEvent(TimeToWaitForLock))
                    {
                        YK.H(OJK.N(223590));
                        // put task back to queue
                        this.W(task);
                        Thread.Sleep(TimeSpan.FromSeconds(30));
                        continue;
                    }
                    else
                    {
                        // whenever we get a task, before we process the item, check the task to see if we actually
                        // need to proceed its remote command execution.

                        // check the time we last accessed this task, and wait the interval to check next
                        if (task.Interval != TimeSpan.Zero && DateTime.Now - task.LastTry < task.Interval)
                        {
                            // hasn't reach time interval so we can't execute the command
                            YK.V(OJK.N(223726));
                            // release lock object
                            task.ReleaseLockObject();
                            // put task back to queue
                            this.W(task);
                            continue;
                        }

                        // update last access time
                        try
                        {
                            // LastTry is stamped before the call, so a failed attempt also waits
                            // the full interval before the next try.
                            task.LastTry = DateTime.Now;
                            // ExecuteTask returns null when the item is finished and disposed,
                            // which skips the release below.
                            task = this.ExecuteTask(task);
                        }
                        catch (Exception ex)
                        {
                            // log
                            YK.U(ex);
                            // put task back to queue
                            this.W(task);
                        }
                        finally
                        {
                            if (task != null)
                                // release lock object
                                task.ReleaseLockObject();
                            // Fixed pause after every attempt, so at most one task runs per 30 s.
                            Thread.Sleep(TimeSpan.FromSeconds(TimeToWaitForLock));
                        }
                    }
            }
        }

        private ZMN ExecuteTask(ZMN task)
        {
            var executionSuccessful = false;
            object executionResult = null;
            // try calling remote command
            if (task.Command != null)
                // the current items have Command member set
                executionResult = this._WebClient.V(task.Command, out executionSuccessful);
            else
                // passing command as Null text will instead rely on the execution method defined in main ZMN class
                executionSuccessful = task.TryExecuteCommand();

            if (executionSuccessful)
                if (task.IsExpectingResult && executionResult != null || !task.IsExpectingResult)
                {
                    YK.V(OJK.N(223900), task.Name);
                    // check if the task needs to be kept trying even if this one execution was successful
                    if (task.Interval != TimeSpan.Zero)
                    {
                        // same as above except re-add task to queue
                        this.W(task);
                        return task;
                    }
                    // the command is successfully executed and we don't need to execute it again, remove task from queue
                    // if this task is unknown to queue, it would be a good exercise to check things out...
                    // remove from storage
                    this.G();
                    // mark this task as "to be deleted"
                    task.Dispose();
                    task = null;
                    return task;
                }
            YK.H(OJK.N(223965));
            // put task back to queue
            this.W(task);
            return task/*same as above*/;
        }

        /// <summary>
        /// Loads stored items and re-adds them through W, which also rewrites storage after each
        /// one.
        /// </summary>
        public void Z()
        {
            lock (this._QueueLock)
            {
                // No stored table yet means nothing to restore.
                if (!Pelvedor.FileManager.BlobExists(null, OJK.N(224020)))
                    return;
                using (var queueDataTable = Pelvedor.AppData.MitaDex.ReadEncryptedDataTable(OJK.N(224020), this.JanitorDb, null))
                {
                    var queuedTasks = AN.D<ZMN>(queueDataTable, null);
                    if (queuedTasks != null)
                    {
                        queuedTasks.ForEach(this.EnqueueRestoredTask);
                        YK.V(OJK.N(224043), queuedTasks.Count);
                    }
                }/* using queue_DataTable */
            }/* lock _Queue_Lock */
        }
        /// <summary>
        ///     Removes the <see cref="ZMN"/> instance from queue.
        /// </summary>
        /// <param name="task"></param>
        public void R(ZMN task)
        {
            Pelvedor.Guard.NotNull(OJK.N(223282), task);
            lock (this._QueueLock)
            {
                // check if task is stored in queue
                if (this._Queue.Contains(task))
                {
                    // Queue has no remove, so it is drained and rebuilt without the target,
                    // keeping the order of the rest.
                    var list = new List<ZMN>();
                    ZMN item = null;
                    // get all but target item from the queue
                    while (this._Queue.Count > 0)
                    {
                        item = this._Queue.Dequeue();
                        // Same ZMN.Equals comparison as Contains above, so an equal but
                        // distinct instance is removed too.
                        if (!Equals(item, task))
                            list.Add(item);
                    }
                    // and write them back to the queue
                    foreach (var item0 in list)
                        this._Queue.Enqueue(item0);
                    list.Clear();
                    // rewrite storage without the removed task
                    this.G();
                    // if it's currently executing it means it has been removed directly
                    if (task.WaitLockEvent(10))
                    {
                        task.Dispose();
                        task = null;
                        return;
                    }
                    YK.H(OJK.N(224114));
                }/* not in queue */
            }/* lock _Queue_Lock */
        }

        public void G()
        {
            lock (this._QueueLock)
            {
                // Snapshot taken under the lock, so the saved table is always a whole, consistent
                // queue; an empty queue saves an empty table.
                var tasks = this._Queue.ToList();
                if (tasks != null)
                    using (var queue_DataTable = AN.C<ZMN>(tasks, OJK.N(224394)))
                        Pelvedor.AppData.MitaDex.SaveEncryptedDataTable(queue_DataTable, OJK.N(224020), this.JanitorDb, null);
            }/* lock QueueLock*/
        }
        private void EnqueueRestoredTask(ZMN task) => this.W(task);
    }
}

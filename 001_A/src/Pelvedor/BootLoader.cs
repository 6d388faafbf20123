/*
 * Runs a work delegate on its own "Bootloader" thread and, when Progress has subscribers at
 * launch, a background notifier thread that passes percentage and message changes on as Progress
 * events. UpdateProgress is the callback handed to the work delegate: it stores the latest values
 * in shared fields and signals the AutoResetEvent the notifier waits on. After the work returns or
 * throws, DoWork raises Completed with any error and the UserState list, then stops the notifier
 * and sends one final Progress. Start and Update both launch the thread and wait only a bounded
 * time for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelvedor
{
    class BootLoader
    {
        #region Fields

        /// <summary>
        /// Written by UpdateProgress on the worker thread and read by Notifier; only values of 0 or
        /// more replace it.
        /// </summary>
        int percentage;
        string message = string.Empty;
        AutoResetEvent notify = new AutoResetEvent(false);
        Thread worker = null;
        /// <summary>
        /// volatile so the notifier loop sees the write made from the worker thread in DoWork's
        /// finally.
        /// </summary>
        volatile bool notifierStopped = false;   // ends the notifier (Thread.Abort is not supported on .NET)
        public int DelayToStart { get; set; }
        /// <summary>
        /// Milliseconds Start blocks in Join before returning false; the work itself keeps running
        /// past this limit.
        /// </summary>
        public int WaitTimeForCompletion { get; set; }
        public object UserState = null;
        public string drawing = string.Empty;

        #endregion Fields

        #region Constructor

        public BootLoader()
        {
            this.DelayToStart = 0;
            this.WaitTimeForCompletion = 500;
            // Update runs whatever WorkAction holds, which is this check unless Start has replaced
            // it.
            WorkAction = CheckForUpdate;
        }

        private void CheckForUpdate(ProgressCallback progress, object userData)
        {
            try
            {
                // Errors are logged and swallowed here, so a failed check still ends in Completed
                // with a null Error; results go into the List<string> that Update puts in
                // UserState.
                var updates = AppData.MitaDex.CheckForUpdate(drawing, progress);
                if (updates != null && userData is List<string>)
                    ((List<string>)userData).AddRange(updates);
            }
            catch (Exception ex)
            {
                Log.Info("Update errored (ignore update): {0}", ex.ToString());
            }
        }
        #endregion Constructor

        #region Events
        public event System.EventHandler<ProgressEventArgs> Progress;
        public event System.EventHandler<CompletedEventArgs> Completed;

        #endregion Events

        #region Public Methods

        public bool Start(WorkActionDelegate work, object userState = null)
        {
            try
            {
                WorkAction = work;
                UserState = userState;
                worker = new Thread(new ParameterizedThreadStart(DoWork)) { Name = "Bootloader" };
                worker.Start();
                // True only if the thread finished within WaitTimeForCompletion; false on timeout
                // or when launching throws.
                return worker.Join(WaitTimeForCompletion);
            }
            catch (Exception ex)
            {
                Log.Error("Error during BootLoader Start: {0}", ex.ToString());
            }
            return false;
        }

        public void Cancel()
        {
            if (worker != null)
            {
                worker.Abort();
                worker = null;
            }
        }
        #endregion

        #region Delegates
        internal delegate void WorkActionDelegate(ProgressCallback progress, object userState);
        #endregion Delegates
        #region Properties

        public WorkActionDelegate WorkAction;

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Empty or whitespace drawing returns true without starting. Launch failure also returns
        /// true, so false means only that the work outlived the 250 ms wait.
        /// </summary>
        public bool Update(string drawing)
        {
            if (string.IsNullOrWhiteSpace(drawing))
                return true;

            this.drawing = drawing;
            this.UserState = new List<String>();
            try { 
                worker = new Thread(new ParameterizedThreadStart(DoWork)) { Name = "Bootloader" };
                worker.Priority = ThreadPriority.Lowest;
                worker.Start();
                return worker.Join(250);
            }
            catch (Exception ex)
            {
                Log.Error("Update error: Could not start BootLoader: {0}", ex.ToString());
            }
            return true;
        }
        private void FireCompleted(Exception error)
        {
            if (Completed != null)
            {
                // Updates is null when UserState is not a List<string>, for example when Start was
                // given another object.
                var updates = UserState as List<string>;
                Completed(null, new CompletedEventArgs(error, false) { Updates = updates });
            }
        }

        /// <summary>
        /// -1 and null mean leave unchanged: UpdateProgress(40) keeps the previous message and only
        /// moves the percentage.
        /// </summary>
        private void UpdateProgress(int perc = -1, string msg = null)
        {
            if (perc >= 0)
                percentage = perc;

            if (msg != null)
                message = msg;

            notify.Set();
        }

        private void Notifier()
        {
            try
            {
                int _perc = -1;
                string _msg = string.Empty;
                while (!notifierStopped)
                {
                    // An event needs both a signal and a change from the last sent values; with
                    // the Sleep(250) below, at most one event goes out about every 250 ms, and
                    // values overwritten in between are never reported.
                    if (notify.WaitOne(250))
                    {
                        if (_perc != percentage || _msg != message)
                        {
                            try
                            {
                                if (Progress != null)
                                {
                                    Progress(this, new ProgressEventArgs { Percentage = percentage, Message = message });
                                }
                                // Updated only after the handlers return, so a throwing handler
                                // gets the same values again on the next signal.
                                _msg = message;
                                _perc = percentage;
                            }
                            catch { }
                        }
                    }
                    Thread.Sleep(250);
                }
            }
            catch { }
        }

        private void DoWork(object userstate)
        {
            // Checked once at launch: if nobody subscribed then, this run raises no Progress at
            // all, not even the final one.
            bool hasNotifier = Progress != null;
            Thread Notifiertask = null;
            if (hasNotifier)
            {
                try
                {
                    Notifiertask = new Thread(new ThreadStart(Notifier)) { IsBackground = true };
                    Notifiertask.Start();
                }
                catch (ThreadAbortException)
                {
                }
            }
            try
            {
                // Signal start
                UpdateProgress(1, "Connecting");
                // Delay actual start some.
                if (DelayToStart > 0)
                {
                    System.Threading.Thread.Sleep(DelayToStart);
                    UpdateProgress(2, "Starting");
                }

                // Exceptions thrown by the work are caught below and reported through
                // Completed.Error.
                WorkAction(UpdateProgress, UserState);

                FireCompleted(null);
            }
            catch (ThreadAbortException abort)
            {
                Log.Trace("Worker aborted");
                FireCompleted(abort);
            }
            catch (Exception error)
            {
                FireCompleted(error);
            }
            finally
            {
                if (hasNotifier)
                {
                    notifierStopped = true;
                    // Sent after stopping the loop so subscribers see the last percentage and
                    // message even if the notifier skipped them.
                    try { if (Progress != null) Progress(this, new ProgressEventArgs { Percentage = percentage, Message = message }); }
                    catch { }
                }
            }
        }
        #endregion Private Methods
    }

    class CompletedEventArgs : EventArgs
    {
        public Exception Error { get; set; }
        public bool Cancelled { get; set; }
        public List<string> Updates { get; set; }

        public CompletedEventArgs(Exception error, bool cancelled)
        {
            this.Error = error;
            this.Cancelled = cancelled;
            this.Updates = null;
        }
    }

    class ProgressEventArgs : EventArgs
    {
        public int Percentage { get; set; }
        public string Message { get; set; }
    }
    class NotificationEventArgs : EventArgs
    {
        public int Level { get; set; }
        public string Message { get; set; }
    }
}

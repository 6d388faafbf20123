using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace A
{
    /// <summary>
    /// Runs one worker call on its own thread, feeds progress to listeners through a second monitor
    /// thread, and raises Completed once the worker returns or throws.
    /// </summary>
    internal sealed class LWF
    {
        // Last reported progress state
        private int progressPercentage;
        private string userMessage;

        // Reusable inter-thread communications management
        private AutoResetEvent manualResetEvent;

        // Background management
        private Thread thread = null;

        // Thread starting parameters
        public string FileName;
        public object UserState;
        public LWF.DWF Worker;

        // The event we trigger 
        private EventHandler<ZWF> progressMonitroCallback;
        private EventHandler<CWF> completedEventCallback;

        // Certain file downloads may move forward very quickly, it's sometimes 
        // useful to create a delay before starting to ensure that, for example,
        // a file previously created remotely is completed before starting to
        // read it in when downloaded
        private int localDelayToStartThread;

        public LWF()
        {
            // Initialize thread monitoring dependents
            this.userMessage = String.Empty;
            // Auto-reset, so each Set wakes the monitor for at most one pass; several reports
            // between passes collapse into one.
            this.manualResetEvent = new AutoResetEvent(false);
            FileName = String.Empty;
            // No delay before starting the work
            DelayToStart = 0;
            // The time to wait for the thread to complete, in milleseconds
            WaitTimeForCompletion = 500;
            // Default worker downloads FileName; the D(worker, userState) overload replaces it.
            Worker = DownloadWorker;
        }

        public int DelayToStart
        {
            get
            {
                return localDelayToStartThread;
            }
            set
            {
                localDelayToStartThread = value;
            }
        }

        public int WaitTimeForCompletion { get; set; }

        /// <summary>
        /// Exceptions are logged and rethrown here, so Completed for this worker carries them as
        /// its Error.
        /// </summary>
        void DownloadWorker(Pelvedor.ProgressCallback progress, object userState)
        {
            try
            {
                // Do the actual download as a synchronous operation
                List<string> updates = Pelvedor.AppData.MitaDex.CheckForUpdate(FileName, progress);
                // Updates are appended only when the caller passed a List<string> as state; any
                // other state object silently discards them.
                if (updates != null && userState is List<string>)
                {
                    ((List<string>)userState).AddRange(updates);
                }
            }
            catch (Exception ex)
            {
                IIL.R(IPC.D(219865), ex.ToString());
                throw;
            }
        }

        #region "Public Methods"
        // The public event that will be raised if depdendents wish to monitor Downloader progress.
        public event EventHandler<ZWF> ProgressChanged
        {
            add
            {
                // Lock-free subscribe: retry the combine until no other thread changed the
                // delegate between the read and the swap.
                EventHandler<ZWF> eventHandler = progressMonitroCallback;
                EventHandler<ZWF> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ZWF> value2 = (EventHandler<ZWF>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ZWF>>(ref progressMonitroCallback, value2, eventHandler2);
                }
                while (eventHandler != (object)eventHandler2);
            }
            remove
            {
                // Same compare-and-swap loop as add, using Remove; removing a handler that was
                // never added leaves the list unchanged.
                EventHandler<ZWF> eventHandler = progressMonitroCallback;
                EventHandler<ZWF> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ZWF> value2 = (EventHandler<ZWF>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ZWF>>(ref progressMonitroCallback, value2, eventHandler2);
                }
                while (eventHandler != (object)eventHandler2);
            }
        }

        // The public event that will be called when the background operation is complete
        public event EventHandler<CWF> Completed
        {
            add
            {
                // Same lock-free pattern as ProgressChanged.
                EventHandler<CWF> eventHandler = completedEventCallback;
                EventHandler<CWF> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<CWF> value2 = (EventHandler<CWF>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<CWF>>(ref completedEventCallback, value2, eventHandler2);
                }
                while (eventHandler != (object)eventHandler2);
            }
            remove
            {
                EventHandler<CWF> eventHandler = completedEventCallback;
                EventHandler<CWF> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<CWF> value2 = (EventHandler<CWF>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<CWF>>(ref completedEventCallback, value2, eventHandler2);
                }
                while (eventHandler != (object)eventHandler2);
            }
        }
        #endregion

        /// <summary>
        /// Runs the given worker on a background thread and waits up to
        /// WaitTimeForCompletion milliseconds for it to complete.
        /// </summary>
        /// <param name="worker">The function to call prior to returning a response</param>
        /// <param name="userState">The object to pass to the worker</param>
        public bool D(LWF.DWF worker, object userState)
        {
            // Overwrites Worker and UserState, so a second call while a thread still runs changes
            // what that thread reads.
            try
            {
                // note the values
                this.Worker = worker;
                this.UserState = userState;

                // create and go
                thread = new Thread(new ParameterizedThreadStart(this.Run));
                thread.Name = IPC.D(219936);
                thread.Start();

                // Join the thread until all work has been progress, report, or failed
                return thread.Join(WaitTimeForCompletion);
            }
            catch (Exception ex)
            {
                IIL.D(IPC.D(219957), ex.ToString());
            }
            // Reached only when thread creation or start throws.
            return false;
        }

        /// <summary>
        /// Stop-the-world.
        /// </summary>
        public void D()
        {
            if (thread == null)
                return;
            // Thread.Abort raises ThreadAbortException inside Run, which reports Completed with
            // that exception.
            thread.Abort();
            thread = null;        
        }

        /// <summary>
        /// Creates a thread that downloads the given file and synchronizes with the downloader through a callback
        /// </summary>
        /// <param name="_FileName">The file to download</param>
        /// <returns>A boolean as to whether the thread operation was successful or not</returns>
        public bool D(string _FileName)
        {
            // Empty or whitespace names count as success without starting a thread.
            if (string.IsNullOrWhiteSpace(_FileName))
            {
                return true;
            }

            // note our argument(s)
            FileName = _FileName;
            // create a container for log updates
            UserState = new List<string>();
            try
            {
                // create and go
                thread = new Thread(new ParameterizedThreadStart(Run));
                thread.Name = IPC.D(219936);
                thread.Priority = ThreadPriority.Lowest;

                thread.Start();

                // Fixed 250 ms wait, ignoring WaitTimeForCompletion; false means still running,
                // not failed.
                return thread.Join(250);
            }
            catch (Exception ex)
            {
                IIL.D(IPC.D(220026), ex.ToString());
            }
            // A failure to start is still reported as true, the same as an empty name.
            return true;
        }

        // Posts the completed event, passing along the given exception
        void OnCompleted(Exception ex)
        {
            // Raised with a null sender; Cancelled is always false, even when the thread was
            // aborted.
            if ((completedEventCallback != null))
            {
                List<string> updates = UserState as List<string>;
                completedEventCallback(null, new CWF(ex, false) { Updates = updates });
            }
        }

        // Receives and posts an argument, also serves as reusable method to control the posting.
        void ReportProgress(int progress = -1, string userMessage = null)
        {
            // Negative progress or a null message keeps the previous value, so either part can be
            // updated alone.
            if (progress >= 0)
                progressPercentage = progress;
            if (null != userMessage)
                this.userMessage = userMessage;

            // Fields are written before Set so the monitor sees the new values when it wakes.
            manualResetEvent.Set();
        }

        // Forwards changed progress values to the progress event
        void MonitorProgress()
        {
            try
            {
                int lastProgress = -1;
                string lastMessage = string.Empty;
                while (true)
                {
                    // Waits up to 250 ms for a report and then always delays another 250 ms, so
                    // listeners see at most about two updates per second.
                    if (manualResetEvent.WaitOne(250))
                    {
                        // monitor specifically for changed in values
                        if (progressPercentage != lastProgress || userMessage != lastMessage)
                        {
                            try
                            {
                                if (null != progressMonitroCallback)
                                    progressMonitroCallback(this, new ZWF { Percentage = progressPercentage, Message = userMessage });

                                // Updated only after a successful callback, so a throwing listener
                                // is retried with the same values on the next signal.
                                lastMessage = userMessage;
                                lastProgress = progressPercentage;
                            }
                            catch
                            {
                                //consume user interface exceptions silently
                            }
                        }
                    }
                    //allow thread to go idle
                    Thread.Sleep(250);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Thread function that runs the worker and reports progress and completion.
        /// </summary>
        /// <param name="data">Unused thread argument.</param>
        void Run(object data)
        {
            // Create a background thread that will forward our updates to the dependent
            // owner of this class
            Thread progressThread = null;
            // Checked once at start: a handler added after the thread begins gets no monitor and
            // no final report.
            bool hasProgressMonitor = (null != progressMonitroCallback);
            if (hasProgressMonitor)
            {
                try
                {
                    Thread thread = new Thread(new ThreadStart(MonitorProgress));
                    thread.IsBackground = true;

                    progressThread = thread;
                    progressThread.Start();
                }
                catch (ThreadAbortException)
                {
                    // no action - allow callback to proceed
                }
            }

            try
            {
                // Progress 1 signals startup, and 2 follows the optional delay, before the worker
                // reports its own values.
                ReportProgress(1, IPC.D(220117));

                // Before starting
                if (DelayToStart > 0)
                {
                    Thread.Sleep(DelayToStart);

                    ReportProgress(2, IPC.D(220138));
                }

                // Handoff to caller for data retrieval...
                Worker(new Pelvedor.ProgressCallback(ReportProgress), UserState);

                OnCompleted(null);
            }
            catch (ThreadAbortException ex)
            {
                IIL.G(IPC.D(220155));
                // Abort is logged and still passed to listeners as the error.
                OnCompleted(ex);
            }
            catch (Exception ex)
            {
                OnCompleted(ex);
            }
            finally
            {
                // A final direct report ensures listeners get the last values even if the monitor
                // skipped or missed them.
                if (hasProgressMonitor)
                {
                    // dispose of monitor thread
                    progressThread.Abort();

                    // ensure the hosting parent is notified - and they never hang
                    // these "events" are written the way they are on purpose
                    // problmes in the callbacks can be locked silently since
                    // we don't ever have a UI attached to this background process
                    try
                    {
                        if (progressMonitroCallback != null)
                        {
                            progressMonitroCallback(this, new ZWF { Percentage = progressPercentage, Message = userMessage });
                        }
                    }
                    catch { } // consume inner exceptions silently
                }
            }
        }

        #region "Delegates"
        // Worker function for obtaining the data portion of the response
        internal delegate void DWF(Pelvedor.ProgressCallback progress, object userState);
        #endregion
    }

    // Callback's arg type, when the download is complete notify the receiver
    internal sealed class CWF : EventArgs
    {
        public Exception Error { get; set; }
        public bool Cancelled { get; set; }
        public List<string> Updates { get; set; }

        public CWF(Exception error, bool cancelled)
        {
            this.Error = error;
            this.Cancelled = cancelled;
            this.Updates = null;
        }
    }

    // Callback's arg type, when the download is progress report the receiving
    internal sealed class ZWF : EventArgs
    {
        public int Percentage { get; set; }
        public string Message { get; set; }
    }
}

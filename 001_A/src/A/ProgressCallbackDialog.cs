/*
 * Runs a callback on a worker thread, reports its progress and completion through events, and lets
 * the caller wait a bounded time. Execute starts ThreadProc, which starts a background
 * RunProgressLoop when ProgressChanged has handlers. The callback receives ReportProgress, which
 * stores percentage and message in fields shared with that loop and signals it. ThreadProc then
 * raises Completed with any exception, stops the loop and sends one last progress event. Attach
 * ProgressChanged handlers before Execute, because ThreadProc checks for them only once.
 */
namespace A
{
    internal sealed class ProgressCallbackDialog
	{

        /// <summary>
        /// By default there is no start delay, the callback overload of Execute waits 500 ms, and
        /// Execute(string) runs RunMessageCommand.
        /// </summary>
        public ProgressCallbackDialog()
        {
            this.DelayToStart = 0;
            this.WaitTimeForCompletion = 500;
            this.Callback = this.RunMessageCommand;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        public string MessageText = string.Empty;

        /// <summary>
        /// Gets or sets the requested delay before starting the process (from the start of showing the dialog).
        /// </summary>
        public int DelayToStart
        {
            get { return this.delayToStart; }
            set { this.delayToStart = value; }
        }

        /// <summary>
        /// Gets or sets the amount of time waited when the callback execution is completed before closing the dialog. 
        /// </summary>
        public int WaitTimeForCompletion
        {
            get { return this.waitTimeForCompletion; }
            set { this.waitTimeForCompletion = value; }
        }

        #endregion

        #region Private Members

        private int percentage;
        private string message = string.Empty;
        private System.Threading.Thread workerThread;
        /// <summary>
        /// Auto-reset, so several Set calls before the loop wakes collapse into one wake-up that
        /// sees only the latest values.
        /// </summary>
        private System.Threading.AutoResetEvent progressSignal = new System.Threading.AutoResetEvent(false);
        public object UserState;

        /// <summary>
        /// Gets or sets the delegate to the code to be executed by this dialog.
        /// </summary>
        public CallbackHandler Callback;

        #endregion

        #region Properties

        public event System.EventHandler<MyProgressCallbackArgs> ProgressChanged;

        public event System.EventHandler<MyAsyncCallbackArgs> Completed;


        /// <summary>
        /// Internal implementation - private members declarations.
        /// </summary>
        private int delayToStart;
        private int waitTimeForCompletion;

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Callback and UserState stay replaced after the run, so a later Execute(string) on this
        /// instance runs this callback instead of RunMessageCommand.
        /// </summary>
        public bool Execute(ProgressCallbackDialog.CallbackHandler callback, object userState)
        {
			try
			{
				this.Callback = callback;
                this.UserState = userState;
                this.workerThread = new System.Threading.Thread(ThreadProc);
                this.workerThread.Name = "RALBERELAsyncProgressDialog.blockingExecute.thread";
                this.workerThread.Start();
                // Returns false if the worker is still running after WaitTimeForCompletion; the
                // worker keeps running and Completed fires later on the worker thread. For
                // example, a DelayToStart of 1000 with the default 500 ms always gives false.
                return this.workerThread.Join(this.WaitTimeForCompletion);
			}
            catch (System.Exception ex)
            {
                PET.V("RALBERELAsyncProgressDialog.AnonymousDelegate.RALBERELAsyncProgressDialog_run,Exception={0}", ex);
            }

            return false;
		}

        /// <summary>
        /// ThreadProc's abort handler then raises Completed with the ThreadAbortException, and its
        /// finally block still stops the progress loop.
        /// </summary>
        public void Abort()
        {
            if (null != this.workerThread)
            {
                this.workerThread.Abort();
                this.workerThread = null;
            }
        }

        #endregion

        #region Main Methods

        /// <summary>
        /// Use for quick, small operation.
        /// The callback receives a list, where you can add message to be presented on this dialog.
        /// This will be presented after completion of the quick task.
        /// </summary>
        /// <returns>False if the process didn't complete within the expected timeout, otherwise true.
        /// True is also returned when the text is empty or an exception occured; in the later case the exception is logged.</returns>
		public bool Execute(string text)
		{
            if (string.IsNullOrWhiteSpace(text))
            {
                return true;
            }

            this.MessageText = text;
            // A fresh list per run: RunMessageCommand appends the returned updates to it, and
            // OnCompleted passes it on as Updates.
            this.UserState = new System.Collections.Generic.List<string>(); 
            
            try
            {
                this.workerThread = new System.Threading.Thread(ThreadProc);
                this.workerThread.Name = "RALBERELAsyncProgressDialog.blockingExecute.thread";
                this.workerThread.Priority = System.Threading.ThreadPriority.Lowest;
                this.workerThread.Start();
                // Waits a fixed 250 ms, ignoring WaitTimeForCompletion.
                return this.workerThread.Join(250);
            }
            catch (System.Exception ex)
            {
                PET.V("RALBERELAsyncProgressDialog.WindowReady,Exception={0}", ex);
            }
            
            return true;
		}

        /// <summary>
        /// Any returned updates are copied into userState only when it is a List&lt;string&gt;. An
        /// exception goes to PET.TJ and is swallowed, so Completed then reports a null error.
        /// </summary>
        private void RunMessageCommand(Pelvedor.ProgressCallback progress, object userState)
        {
            try
            {
                System.Collections.Generic.List<string> updates = DRABELIO.MitaDex.UT.DCT.ExecuteCmsLinkAction(this.MessageText, progress);
                if (null != updates)
                {
                    var list = userState as System.Collections.Generic.List<string>;
                    if (null != list)
                    {
                        list.AddRange(updates);
                    }
                }
            }
            catch (System.Exception ex)
            {
                PET.TJ("RALBERELAsyncProgressDialog.RunMessageCommand,Exception={0}", ex);
            }
        }

        private void OnCompleted(System.Exception error)
        {
            if (null != this.Completed)
            {
                var st = this.UserState as System.Collections.Generic.List<string>;
                // Raised with a null sender and Cancelled set to false; Updates is null unless
                // UserState is a List<string>.
                this.Completed.Invoke(null, new MyAsyncCallbackArgs(error, false) { Updates = st });
            }
        }

        /// <summary>
        /// A negative percentage or a null message keeps the stored value, so ReportProgress(-1,
        /// "x") changes only the message. Every call signals the loop, even when nothing changed.
        /// </summary>
        private void ReportProgress(int percentage = -1, string message = null)
        {
            if (percentage >= 0)
            {
                this.percentage = percentage;
            }

            if (null != message)
            {
                this.message = message;
            }

            this.progressSignal.Set();
        }
        #endregion

        #region Static Methods


        #endregion

        #endregion

        #region Events

        #region Sequences

        private void RunProgressLoop()
        {
            try
            {
                var lastPercentage = -1;
                var lastMessage = string.Empty;
                // Runs until ThreadProc aborts this thread; the outer catch absorbs the abort.
                while (true)
                {
                    // Wakes at least every 250 ms even without reports, and the Sleep below
                    // also caps events at about four per second.
                    bool b = this.progressSignal.WaitOne(250);
                    if(b)
                    {
                        // Only a change since the last raised event is reported. ReportProgress(1,
                        // "Start") followed by ReportProgress(2, "Action") within one wait can
                        // therefore give a single event with 2 and "Action". If a handler throws,
                        // the last values stay old, and the same state is raised again on the next
                        // signal.
                        if (lastPercentage != this.percentage || lastMessage != this.message)
                        {
                            try
                            {
                                if (null != this.ProgressChanged)
                                {
                                    this.ProgressChanged.Invoke(this, new MyProgressCallbackArgs()
                                    {
                                        Percentage = this.percentage,
                                        Message = this.message
                                    });
                                }
                                lastMessage = this.message;
                                lastPercentage = this.percentage;
                            }
                            catch 
                            {

                            }
                        }
                    }

                    System.Threading.Thread.Sleep(250);
                }
            }
            catch
            {
            }
        }
        private void ThreadProc(object state)
        {
            System.Threading.Thread progressThread = null;

            // If no handler is attached at this moment, no loop starts and no progress event is
            // raised in this run, even for handlers added later.
            var p = !(null == this.ProgressChanged);
            if (p)
            {
                try
                {
                    progressThread = new System.Threading.Thread(this.RunProgressLoop);
                    progressThread.IsBackground = true;
                    progressThread.Start();
                   }
                catch (System.Threading.ThreadAbortException)
                {

                }
            }

            try
            {
                // Step 1 is always reported; step 2 comes only after a positive DelayToStart. For
                // example, a delay of 300 sleeps 300 ms, then reports 2 with "Action".
                this.ReportProgress(1, "Start");

                if (this.DelayToStart > 0)
                {
                    System.Threading.Thread.Sleep(this.DelayToStart);
                    this.ReportProgress(2, "Action");
                }

                // Execute the callback code.
                this.Callback.Invoke(ReportProgress, this.UserState);

                // Completed is raised on this worker thread, not on the thread that called
                // Execute.
                this.OnCompleted(null);
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // The runtime raises the abort again after this handler, but the finally block
                // below still runs.
                PET.JJ("DialogProgressCallback.AbortCallback", new object[0]);
                this.OnCompleted(ex);
            }
            catch (System.Exception ex)
            {
                this.OnCompleted(ex);
            }
            finally
            {
                if (p)
                {
                    // The loop is stopped first, and the last stored state is then sent
                    // unconditionally, so subscribers see it even if the loop's change check or
                    // its 250 ms cadence skipped it.
                    progressThread.Abort();
                    try
                    {
                        if (null != this.ProgressChanged)
                        {
                            this.ProgressChanged.Invoke(this, new MyProgressCallbackArgs()
                            {
                                Percentage = this.percentage,
                                Message = this.message
                            });
                        }
                    }
                    catch
                    {
                    }
                }
            }

        }

        #endregion

        #region Delegates


        /// <summary>
        /// The delegate/method to be executed by this dialog.
        /// </summary>
        internal delegate void CallbackHandler(Pelvedor.ProgressCallback progress, object userState);


        #endregion


        #endregion

    }
}


/*
 * Carries a background run's outcome to Completed handlers: the exception raised, if any, a
 * cancelled flag, and an optional list of update strings. The constructor leaves Updates null, and
 * ProgressCallbackDialog fills it through an object initializer.
 */
namespace A
{
    internal sealed class MyAsyncCallbackArgs : System.EventArgs
    {
        #region Public Properties

        private System.Exception error;
        private bool cancelled;
        private System.Collections.Generic.List<string> updates;
        public System.Exception Error { get { return this.error; } set { this.error = value; } }
        public bool Cancelled { get { return cancelled; } set { cancelled = value; } }
        public System.Collections.Generic.List<string> Updates { get { return updates; } set { updates = value; } }

        #endregion
        #region Constructors

        public MyAsyncCallbackArgs(System.Exception error, bool cancelled)
        {
            this.Error = error;
            this.Cancelled = cancelled;

            this.Updates = null;
        }

        #endregion
    }
}

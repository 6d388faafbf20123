/*
 * Event arguments that hand one exception to event handlers. The exception is fixed when the
 * object is built.
 */
using System;

namespace A
{
    internal sealed class ExceptionEventArgs : EventArgs
    {
        private Exception exception;

        internal ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        internal Exception Exception
        {
            get { return this.exception; }
            // The setter is private, so handlers can read the exception but not replace it.
            private set { this.exception = value; }
        }
    }
}

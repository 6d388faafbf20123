/*
 * Passes an Exception to event handlers, set once in the constructor and read-only afterwards.
 */
using System;

namespace WebServices
{

    internal sealed class ErrorEventArgs : EventArgs
    {
        private Exception exception;

        internal ErrorEventArgs(Exception exception)
        {
            // Null is stored as given.
            Exception = exception;
        }

        internal Exception Exception {
            get { return this.exception; }
            private set {this.exception = value; }
        }
    }
    
}

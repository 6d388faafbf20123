using A;
using System;

namespace Pelvedor
{
    internal sealed class ErrorObject : Exception
    {
        private string _Name;

        /// <summary>
        /// Default constructor only sets Name to the default name.
        /// </summary>

        public ErrorObject()
        {
            Name = QRM.X(490630);
        }

        public ErrorObject(string message) : base(message)
        {
            Name = QRM.X(490630);
        }

        /// <summary>
        /// The message is taken from innerException, so it must be non-null. Name differs from the
        /// other constructors.
        /// </summary>
        public ErrorObject(Exception innerException) : base(innerException.Message, innerException)
        {
            Name = QRM.X(490641);
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public void Report(bool bShouldLogToAnalytics = false)
        {
        }

        public override string StackTrace
        {
            get
            {
                // Reported trace comes from DebugUtil.StackTraceVerbose over InnerException, not from this exception's
                // own trace.
                return DebugUtil.StackTraceVerbose(2, null, true, base.InnerException);
            }
        }

    }
}

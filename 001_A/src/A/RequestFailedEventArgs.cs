/*
 * Passes a failed cache request, together with the exception that caused the failure, to event
 * handlers.
 */
using System;

namespace A
{
    internal sealed class RequestFailedEventArgs<T> : EventArgs
    {
        private Exception exception;
        private global::Pelvedor.ICacheRequest<T> request;

        /// <summary>
        /// A null request throws ArgumentNullException, but the exception may be null. Both values
        /// are set only here and cannot change afterwards.
        /// </summary>
        internal RequestFailedEventArgs(global::Pelvedor.ICacheRequest<T> request, Exception exception)
        {
            if (request == null)
            {
                throw new ArgumentNullException(BWU.J(218753));
            }
            Request = request;
            Exception = exception;
        }

        public Exception Exception
        {
            get { return exception; }
            private set { exception = value; }
        }

        internal global::Pelvedor.ICacheRequest<T> Request
        {
            get { return request; }
            private set { request = value; }
        }
    }
}

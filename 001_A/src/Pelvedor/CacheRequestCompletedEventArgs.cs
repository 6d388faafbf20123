/*
 * Carries a request's outcome to its completed and failed event handlers: the request itself,
 * which may not be null, and the exception, which is null when the request completed.
 */
using System;

namespace Pelvedor
{
    class CacheRequestCompletedEventArgs<TKey> : EventArgs
    {
        /// <summary>
        /// Exception if any occured.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// The completed request.
        /// </summary>
        internal ICacheRequest<TKey> Request { get; private set; }

        internal CacheRequestCompletedEventArgs(ICacheRequest<TKey> request, Exception ex)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            Request = request;
            Exception = ex;
        }
    }
}

/*
 * Event data that pairs a download request with an optional exception. The constructor rejects a
 * null request with ArgumentNullException but accepts a null exception, so both success and
 * failure can use this type.
 */
namespace A
{
    using System;

    internal sealed class YVI<T0> : EventArgs
    {
        private Exception exception;
        private Pelvedor.Core.IDownloadRequest<T0> request;

        internal YVI(Pelvedor.Core.IDownloadRequest<T0> request, Exception exception)
        {
            if (request == null)
            {
                throw new ArgumentNullException(ZCM.D(214574));
            }
            this.Request = request;
            this.Exception = exception;
        }

        public Exception Exception
        {
            get
            {
                return this.exception;
            }
            private set
            {
                this.exception = value;
            }
        }

        internal Pelvedor.Core.IDownloadRequest<T0> Request
        {
            get
            {
                return this.request;
            }
            private set
            {
                this.request = value;
            }
        }
    }
}

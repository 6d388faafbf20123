using Android.Runtime;
using System.Net;
using System.Threading;

namespace Pelvedor
{
    /// <summary>
    /// A <see cref="WebClient"/> supporting compression and timeouts
    /// </summary>
    internal sealed class PelvedorWebClient : WebClient
    {
        // Time in milliseconds
        private int timeout;
        private int threshold;
        private DecompressionMethods decompressionMethod;

        public PelvedorWebClient() : base()
        {
            // Thirty seconds, in milliseconds, used by DownloadDataSync as the wait limit.
            this.Timeout = 30000;
            this.Threshold = 250;
            this.AutomaticDecompression = (DecompressionMethods.GZip | DecompressionMethods.Deflate);
        }

        /// <summary>
        /// The timeout is in milliseconds.
        /// </summary>
        public PelvedorWebClient(int timeout)
            : this()
        {
            this.Timeout = timeout;
        }

        internal int Timeout
        {
            get
            {
                return this.timeout;
            }
            set
            {
                this.timeout = value;
            }
        }

        internal int Threshold
        {
            get
            {
                return this.threshold; }
            set 
            { 
                this.threshold = value; 
            }
        }

        internal DecompressionMethods AutomaticDecompression
        {
            get
            {
                return this.decompressionMethod;
            }
            set
            {
                this.decompressionMethod = value;
            }
        }

        /// <summary>
        /// Downloads data from the URI specified, blocking the calling thread until the download completes or the timeout elapses.
        /// </summary>
        /// <param name="uriString">The URI to download data from</param>
        internal byte[] DownloadDataSync(string uriString)
        {
            // Null or empty addresses return null without starting a request.
            if (string.IsNullOrEmpty(uriString))
            {
                return null;
            }

            // Reset the state
            var x = this.fDispatch.Reset();
            byte[] result = null;

            // Setup the handler. The handler must call Set() to allow the calling thread to unblock
            DownloadDataCompletedEventHandler handler = null;
            handler = (o, arg) =>
            {
                // The handler unsubscribes itself so a later call on the same client does not run
                // it again.
                this.DownloadDataCompleted -= handler;

                // Errors and cancellations both yield null, so callers cannot tell them apart from
                // a timeout.
                result = arg.Error == null && arg.Cancelled == false
                        ? arg.Result
                        : null;

                // Releases the blocked thread
                var s = this.fDispatch.Set();
            };
            this.DownloadDataCompleted += handler;

            var previousContext = SynchronizationContext.Current;
            try
            {
                // Completion is raised without the caller's context so the blocked thread can be released.
                SynchronizationContext.SetSynchronizationContext(null);
                this.DownloadDataAsync(new System.Uri(uriString));
                SynchronizationContext.SetSynchronizationContext(previousContext);
                // When the wait times out, the download is cancelled and null is returned; an
                // exception from starting the request also ends in null.
                var waitHandleSignalled = this.fDispatch.WaitOne(this.Timeout);
                if (!waitHandleSignalled)
                {
                    this.DownloadDataCompleted -= handler;
                    this.CancelAsync();
                }
            }
            catch (System.Exception)
            {
                this.DownloadDataCompleted -= handler;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }

            // Return the result
            return result;
        }

        /// <summary>
        /// Gets a <see cref="System.Net.WebRequest"/> supporting compression for the specified resource,
        /// </summary>
        /// <param name="address">A System.Uri that identifies the resource request.</param>
        /// <returns>A <see cref="System.Net.WebRequest"/> supporting compression to use for the specified resource,</returns>
        /// <seealso cref="System.Net.WebClient"/>
        protected override WebRequest GetWebRequest(System.Uri address)
        {
            var request = base.GetWebRequest(address) as HttpWebRequest;
            // Decompression is taken from this class's own AutomaticDecompression property rather
            // than WebClient's, with GZip and Deflate set by default.
            request.AutomaticDecompression = AutomaticDecompression;

            // When GZip is not decoded automatically, gzip is still requested in the header.
            if (!AutomaticDecompression.HasFlag(DecompressionMethods.GZip))
            {
                request.Headers.Add("Accept-Encoding", "gzip");
            }

            return request;
        }

        private readonly EventWaitHandle fDispatch = new ManualResetEvent(false);
    }
}

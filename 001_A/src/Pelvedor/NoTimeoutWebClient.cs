using System;
using System.Net;
using System.Threading;

namespace Pelvedor
{
    internal sealed class NoTimeoutWebClient : WebClient
    {
        private readonly EventWaitHandle waitHandle = new ManualResetEvent(false);

        internal int Timeout { get; set; }
        internal int Threshold { get; set; }
        internal DecompressionMethods AutomaticDecompression { get; set; }

        public NoTimeoutWebClient()
        {
            Timeout = 30*1000;
            Threshold = 250;
            AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
        }

        public NoTimeoutWebClient(int p_Timeout)
            : this()
        {
            Timeout = p_Timeout;
        }
        
        /// <summary>
        /// Blocks the caller for Timeout milliseconds, and as long again while a timed-out download
        /// is cancelled. Returns null for an empty URL, an error, a cancel, a timeout or an
        /// exception while starting.
        /// </summary>
        internal byte[] DownloadBytesAsync(string p_URL)
        {
                
            byte[] response = null;
            if (string.IsNullOrEmpty(p_URL)) return response;
            // Reset before starting, so a signal left over from an earlier call does not end this
            // wait early.
            waitHandle.Reset();
            DownloadDataCompletedEventHandler handler = null;
            handler = (object sender, DownloadDataCompletedEventArgs e) =>
            {
                // The handler removes itself, so later downloads on this client do not also write
                // into this call's result.
                DownloadDataCompleted -= handler;
                response = ((e.Error == null) && (!e.Cancelled)) ? e.Result : null;
                waitHandle.Set();
            };

            DownloadDataCompleted += handler;
            try
            {
                DownloadDataAsync(new Uri(p_URL));
                // A timeout cancels the download and gives its handler time to finish, so the
                // client is free for the next call.
                if (!waitHandle.WaitOne(Timeout))
                {
                    CancelAsync();
                    waitHandle.WaitOne(Timeout);
                }
            }
            catch (Exception)
            {
            }
            return response;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            HttpWebRequest request = base.GetWebRequest(address) as HttpWebRequest;
            if (request != null)
            {
                request.AutomaticDecompression = AutomaticDecompression;

                // If GZip is not decompressed automatically, gzip is still asked for explicitly,
                // and the response bytes are then returned compressed.
                if (!AutomaticDecompression.HasFlag(DecompressionMethods.GZip))
                {
                    request.Headers.Add("Accept-Encoding", "gzip");
                }
            }
            return request;
        }
    }

}

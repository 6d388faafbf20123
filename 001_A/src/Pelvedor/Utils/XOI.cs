/*
 * Gives WebClient a blocking download with a time limit. V starts an asynchronous download and
 * waits on a ManualResetEvent for up to Timeout milliseconds. A one-time completion handler stores
 * the result and signals the event. GetWebRequest applies the configured decompression to each
 * request.
 */
using A;
using System;
using System.Net;
using System.Threading;
using Pelvedor.Helpers; 

namespace Pelvedor.Utilities
{
    internal sealed class XOI : WebClient
    {
        /// <summary>
        /// Reset at the start of each V call and set by its handler, so only one V call at a time
        /// can use an instance.
        /// </summary>
        readonly EventWaitHandle downloadCompleted;        
        int timeout;
        int threshold;
		DecompressionMethods automaticDecompression;

        public XOI()
        {            
			downloadCompleted = new ManualResetEvent(false);            
            // Timeout is in milliseconds, so each wait lasts up to 30 seconds.
            Timeout = 30000;
            Threshold = 250;
			AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
        }

        public XOI(int timeout)
            : this()
        {
            Timeout = timeout;
        }

        internal int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }
        

        internal int Threshold
        {
            get { return threshold; }
            set { threshold = value; }
        }

		internal DecompressionMethods AutomaticDecompression
		{
			get { return automaticDecompression; }
			set { automaticDecompression = value; }
		}


        /// <summary>
        /// Returns the downloaded bytes, or null after an error or a timeout.
        /// </summary>
        internal byte[] V(string url)
		{
			BHI.U(WEB.U(102010), url);            
            ZWI.IU(WEB.U(480686), url);


			byte[] result = null;

			downloadCompleted.Reset();

            DownloadDataCompletedEventHandler complete = null;
            complete = (sender, e) =>
                {
                    try 
                    {
                        // The handler removes itself first, so each V call's handler runs once and
                        // handlers do not pile up across calls.
                        DownloadDataCompleted -= complete;
                        if (e.Error != null)
                            ZWI.C(e.Error);

                        // When e.Error is set, reading e.Result throws TargetInvocationException,
                        // which is caught below, so result stays null.
                        result = e.Result;
                    }
                    catch (System.Reflection.TargetInvocationException)
                    { }
                    catch (Exception ex)
                    {
                        ZWI.H(ex);
                    }

                    // Set after the try so that the waiting thread is released even when reading
                    // the result fails.
                    downloadCompleted.Set();
                };

			
			DownloadDataCompleted += complete;
			DownloadDataAsync(new Uri(url));

			// On a timeout the download is cancelled and its handler given time to finish, so the
			// client is free for the next call; result is then still null.
			if (!downloadCompleted.WaitOne(Timeout))
			{
				CancelAsync();
				// Together with the first wait, a timed-out call can block for up to twice
				// Timeout, which is 60 seconds with the default.
				downloadCompleted.WaitOne(Timeout);
			}


			return result;
        }

		protected override WebRequest GetWebRequest(System.Uri address)
		{
			// The cast assumes an HTTP or HTTPS address; for any other scheme webRequest is null
			// and the next line throws.
			var webRequest = base.GetWebRequest(address) as HttpWebRequest;
			webRequest.AutomaticDecompression = AutomaticDecompression;

			// The extra header is added only when GZip is not in the decompression flags.
			if (!AutomaticDecompression.HasFlag(DecompressionMethods.GZip))
				webRequest.Headers.Add(WEB.U(468070), WEB.U(468101));
			return webRequest;
		}
    }
}

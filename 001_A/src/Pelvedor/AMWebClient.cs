/*
 * Subclasses WebClient to add a blocking download, built on the async download and a wait handle,
 * and applies the chosen decompression to each request. DownloadDataWithProgress returns null for
 * an empty url, an error, a cancellation or a timeout.
 */
using System;
using System.Net;
using System.Threading;

namespace Pelvedor
{
	class AMWebClient : WebClient
	{
		readonly EventWaitHandle waitHandle;
		bool async;

		internal int Timeout { get; set; }
		internal int Threshold { get; set; }
		internal DecompressionMethods AutomaticDecompression { get; set; }

		public AMWebClient()
		{
			waitHandle = new ManualResetEvent(false);
			Timeout = 30*1000; // 30 sec
			Threshold = 250; // smallest impact on transfer time
			AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
		}

		public AMWebClient(int timeout)
			: this()
		{
			Timeout = timeout;
		}


		internal byte[] DownloadDataWithProgress(string url)
		{
			if (String.IsNullOrEmpty(url))
			{
				return null;
			}

			waitHandle.Reset();

			byte[] result = null;

			DownloadDataCompletedEventHandler completedHandler = null;
			completedHandler = (s, e) =>
			{
				// The handler removes itself, so repeated calls do not stack handlers.
				DownloadDataCompleted -= completedHandler;
				result = (e.Error != null || e.Cancelled) ? null : e.Result;
				waitHandle.Set();
			};

			DownloadDataCompleted += completedHandler;

			try
			{
				DownloadDataAsync(new Uri(url));
				// Waits up to Timeout milliseconds; if the download has not finished by then,
				// result is still null.
				waitHandle.WaitOne(Timeout);
			}
			catch (Exception)
			{
			}

			return result;
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			var request = base.GetWebRequest(address) as HttpWebRequest;

			request.AutomaticDecompression = this.AutomaticDecompression;

			if (!this.AutomaticDecompression.HasFlag(DecompressionMethods.GZip))
			{
				// With GZip off, this header marks gzip as unacceptable (q=0) and deflate as
				// acceptable.
				request.Headers.Add("Accept-Encoding", "gzip;q=0,deflate");
			}

			return request;
		}
	}
}

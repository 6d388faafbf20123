/*
 * Turns the asynchronous WebClient download into a blocking call with a time limit.
 * DownloadDataWithTimeout starts the download, then waits on a shared reset event. A one-shot
 * completion handler stores the bytes and signals that event. On timeout the call cancels and
 * waits once more. GetWebRequest applies the chosen decompression setting to each request the
 * client makes.
 */
using System;
using System.Net;
using System.Threading;

namespace Pelvedor
{
	sealed class HttpTimeoutClient : WebClient
	{
		public HttpTimeoutClient()
		{
			manualResetEvent_ = new ManualResetEvent(false);
			// Timeout is in milliseconds because it is passed straight to WaitOne, so 30000 means
			// 30 seconds.
			Timeout = 30000;
			Threshold = 250;
			AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
		}

		public HttpTimeoutClient(int timeout) : this()
		{
			Timeout = timeout;
		}

		internal int Timeout
		{
			get
			{
				return timeout_;
			}
			set
			{
				timeout_ = value;
			}
		}

		internal int Threshold
		{
			get
			{
				return threshold_;
			}
			set
			{
				threshold_ = value;
			}
		}

		internal DecompressionMethods AutomaticDecompression
		{
			get
			{
				return automaticDecompression_;
			}
			set
			{
				automaticDecompression_ = value;
			}
		}

		/// <summary>
		/// Returns null for an empty URL, a failed or cancelled download, a timeout, or an
		/// exception thrown while starting the download, which is swallowed.
		/// </summary>
		internal byte[] DownloadDataWithTimeout(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}

			// Clears any signal left by an earlier call so this wait isn't released at once.
			manualResetEvent_.Reset();

			byte[] result = null;

			DownloadDataCompletedEventHandler handle = null;
			// The handler unsubscribes itself so it fires only for this call, and it stores the
			// result before signalling so the waiting thread reads it afterwards.
			handle = (s, e) =>
			{
				DownloadDataCompleted -= handle;

				result = e.Error != null ? null :
							  e.Cancelled ? null : e.Result;

				manualResetEvent_.Set();
			};

			DownloadDataCompleted += handle;

			try
			{
				DownloadDataAsync(new Uri(url));
				// After a timeout the download is cancelled and its handler given time to finish,
				// so the client is free for the next call; result stays null.
				if (!manualResetEvent_.WaitOne(Timeout))
				{
					CancelAsync();
					// This second wait lets the whole call block for up to twice Timeout, 60
					// seconds with the default.
					manualResetEvent_.WaitOne(Timeout);
				}
			}
			catch (Exception)
			{
			}

			return result;
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			var httpWebRequest = base.GetWebRequest(address) as HttpWebRequest;
			httpWebRequest.AutomaticDecompression = AutomaticDecompression;

			// When GZip is not among the decompression flags, the gzip Accept-Encoding header is
			// still sent.
			if (!AutomaticDecompression.HasFlag(DecompressionMethods.GZip))
				httpWebRequest.Headers.Add("Accept-Encoding", "gzip");

			return httpWebRequest;
		}

		/// <summary>
		/// One event per instance, so an instance can serve only one download at a time.
		/// </summary>
		readonly System.Threading.EventWaitHandle manualResetEvent_;

		bool enableThreshHold_;

		int timeout_;
		int threshold_;
		System.Net.DecompressionMethods automaticDecompression_;
	}
}

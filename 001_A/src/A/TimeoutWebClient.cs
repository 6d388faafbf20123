/*
 * A WebClient that turns an asynchronous data download into a blocking call with a time limit.
 * Download subscribes a per-call DownloadState handler, starts DownloadDataAsync and waits on the
 * shared event. The handler stores the result and sets that event. GetWebRequest applies the
 * client's decompression setting to each HTTP request.
 */
using System;
using System.Threading;
using System.Net;

namespace A
{
	internal sealed class TimeoutWebClient : WebClient
	{
		private readonly EventWaitHandle downloadCompleted;

		private int timeout;

		private int threshold;

		private DecompressionMethods decompression;

		internal int Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

		internal int Threshold
		{
			get
			{
				return threshold;
			}
			set
			{
				threshold = value;
			}
		}

		internal DecompressionMethods AutomaticDecompression
		{
			get
			{
				return decompression;
			}
			set
			{
				decompression = value;
			}
		}

		public TimeoutWebClient()
		{
			downloadCompleted = new ManualResetEvent(false);
			Timeout = 30000;
			Threshold = 250;
			AutomaticDecompression = (DecompressionMethods.GZip | DecompressionMethods.Deflate);
		}

		public TimeoutWebClient(int timeout) : this()
		{
			Timeout = timeout;
		}

		internal byte[] Download(string url)
		{
			TimeoutWebClient.DownloadState state = new TimeoutWebClient.DownloadState();
			state.Client = this;
			Pelvedor.Arg.NotNullOrEmpty(YWC.H(105626), url);
			// The event is cleared before the download starts, so a signal left from an earlier
			// call does not end this wait at once.
			downloadCompleted.Reset();
			state.Result = null;
			state.Handler = null;
			// The handler is stored before it is subscribed, so it can unsubscribe itself and
			// repeated calls do not pile up handlers.
			state.Handler = state.OnDownloadDataCompleted;
			base.DownloadDataCompleted += state.Handler;
			base.DownloadDataAsync(new Uri(url));
			// On timeout the download is cancelled and waited for once more, so the call can block
			// for about twice Timeout, or 60000 ms at the default.
			if (!downloadCompleted.WaitOne(Timeout))
			{
				base.CancelAsync();
				downloadCompleted.WaitOne(Timeout);
			}
			return state.Result;
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			HttpWebRequest httpWebRequest = base.GetWebRequest(address) as HttpWebRequest;
			httpWebRequest.AutomaticDecompression = AutomaticDecompression;
			if (!AutomaticDecompression.HasFlag(DecompressionMethods.GZip))
			{
				httpWebRequest.Headers.Add(YWC.H(478140), YWC.H(478171));
			}
			return httpWebRequest;
		}

		private sealed class DownloadState
		{
			public TimeoutWebClient Client;

			public DownloadDataCompletedEventHandler Handler;

			public byte[] Result;

			public DownloadState()
			{
			}

			public void OnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
			{
				Client.DownloadDataCompleted -= Handler;
				// Result is set only on success, so a logged error or a cancellation makes
				// Download return null. The event is set either way.
				if (e.Error != null)
				{
					Logger.Error(e.Error);
				}
				else if (!e.Cancelled)
				{
					Result = e.Result;
				}
				Client.downloadCompleted.Set();
			}
		}
	}
}

/*
 * Describes one download attempt: a source Url, an OutputPath under the cache base directory,
 * optional credentials and headers, and a ProgressChanged event fed by
 * D(DownloadProgressChangedEventArgs, string). A retry is built with D(url), which goes through
 * the copy constructor and raises Attempt by one. The retry keeps the path, credential, headers,
 * ContinueWithOnFailed and the existing subscribers. Once Attempt is above zero, OutputPath passes
 * the base path and the attempt number through a format string instead of returning the path as
 * stored.
 */
using System;
using System.Net;
using System.Threading;

namespace A
{
	internal sealed class QTF : NTF {
		#region Private Fields

		private int attempt;

		private string outputPath;

		private TTF progressChanged;

		private string url;

		private int progress;

		private string progressMessage;

		private System.Net.NetworkCredential credential;

		private QTF continueWithOnFailed;

		private System.Net.WebHeaderCollection headers;
		#endregion

		public QTF(string url, string fileName, string folder = "", NetworkCredential credential = null, WebHeaderCollection headers = null)
		{
			Url = url;
			OutputPath = System.IO.Path.Combine(Pelvedor.CacheObj.Current.BaseDir, folder, fileName);
			string directoryName = System.IO.Path.GetDirectoryName(OutputPath);
			if (!System.IO.Directory.Exists(directoryName))
			{
				System.IO.DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(directoryName);
			}
			Credential = credential;
			if (headers != null)
			{
				Headers = headers;
			}
			attempt = 0;
		}

		public QTF(QTF previous, string url)
		{
			// Attempt starts at 0 on a fresh request, so the first retry is 1 and the second is 2.
			attempt = previous.attempt + 1;
			Url = url;
			// Copies the raw field, not the OutputPath property. The property already formats in
			// the previous attempt number, so reading it here would feed a formatted path into the
			// next format.
			outputPath = previous.outputPath;
			ProgressMessage = previous.ProgressMessage;
			Credential = previous.Credential;
			ContinueWithOnFailed = previous.ContinueWithOnFailed;
			// Sharing the previous delegate list means subscribers of the first attempt keep
			// receiving progress from retries. Progress itself is not copied and starts at 0.
			progressChanged = previous.progressChanged;
			Headers = previous.Headers;
		}

		#region Properties

		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		public int Progress
		{
			get
			{
				return progress;
			}
			private set
			{
				progress = value;
			}
		}

		public string ProgressMessage
		{
			get
			{
				return progressMessage;
			}
			private set
			{
				progressMessage = value;
			}
		}

		public System.Net.NetworkCredential Credential
		{
			get
			{
				return credential;
			}
			private set
			{
				credential = value;
			}
		}

		public QTF ContinueWithOnFailed
		{
			get
			{
				return continueWithOnFailed;
			}
			set
			{
				continueWithOnFailed = value;
			}
		} 

        public System.Net.WebHeaderCollection Headers
        {
		    get
		    {
		        return headers;
		    }
		    private set
		    {
		        headers = value;
		    }
        }

		public string OutputPath
        {
            get
            {
                if (attempt > 0)
                {
                    return string.Format(IPC.D(215103), outputPath, attempt);
                }
                return outputPath;
            }
            private set
            {
                outputPath = value;
            }
        } 

        public int Attempt
		{
			get
			{
				return attempt;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Uses the same compare-exchange retry loop as the other event accessors, so concurrent
		/// add and remove need no lock.
		/// </summary>
		public event TTF ProgressChanged
		{
			add
			{
				TTF a = progressChanged;
				TTF b;
				do
				{
					b = a;
					TTF c = (TTF)Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange<TTF>(ref progressChanged, c, b);
				}
				while (a != b);
			}
			remove
			{
				TTF a = progressChanged;
				TTF b;
				do
				{
					b = a;
					TTF c = (TTF)Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange<TTF>(ref progressChanged, c, b);
				}
				while (a != b);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// An empty message leaves the previous ProgressMessage in place, but it is still passed to
		/// subscribers as given.
		/// </summary>
		public void D(System.Net.DownloadProgressChangedEventArgs args, string message = "")
		{
			Progress = args.ProgressPercentage;
			if (!string.IsNullOrEmpty(message))
			{
				ProgressMessage = message;
			}
			if (progressChanged != null)
			{
				progressChanged(args, message);
			}
		}

		public QTF D(string url)
		{
			return new QTF(this, url);
		}

		internal delegate void TTF(System.Net.DownloadProgressChangedEventArgs e, string message);

		#endregion
	}
}

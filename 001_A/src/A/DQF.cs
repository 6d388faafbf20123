/*
 * Describes a cached resource that is fetched through handlers the caller supplies, not through a
 * plain download. It holds the source Url, an OutputPath under the cache base directory, a WTF<T0>
 * request handler and an Action<T0, string> save handler. Construction makes sure the output
 * folder exists, and RQF recognises this type at runtime to start the matching background work.
 */
using System;

namespace A
{
	internal sealed class DQF<T0> : NTF
	{
        #region Properties

        internal WTF<T0> PerformRequestHandler
        {
			get
            {
			    return performRequestHandler;
			}
			set
			{
			    performRequestHandler = value;
			}
		}

		internal Action<T0, string> SaveHandler { 
			get
			{
				return this.saveHandler;
			}
			set {
				this.saveHandler = value;
			}
		}

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        }

        public string OutputPath
        {
            get
            {
                return outputPath;
            }
            private set
            {
                outputPath = value;
            }
        }

		#endregion

		#region Private Fields

		private string url;

		private string outputPath;

		private WTF<T0> performRequestHandler;

		private Action<T0, string> saveHandler;

		#endregion

		public DQF(string url, string fileName, string folder)
		{
			Url = url;
			// Path.Combine skips empty parts, so folder "" and file name "a.json" give
			// BaseDir/a.json.
			OutputPath = System.IO.Path.Combine(Pelvedor.CacheObj.Current.BaseDir, folder, fileName);
			string directoryName = System.IO.Path.GetDirectoryName(OutputPath);
			if (!System.IO.Directory.Exists(directoryName))
			{
				System.IO.DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(directoryName);
			}
		}

		/// <summary>
		/// Chains to the three-argument constructor first, so the folder already exists before the
		/// handlers are set.
		/// </summary>
		public DQF(string url, string fileName, string folder, WTF<T0> performRequestHandler, Action<T0, string> saveHandler) : this(url, fileName, folder)
		{
			PerformRequestHandler = performRequestHandler;
			SaveHandler = saveHandler;
		}
	}
}

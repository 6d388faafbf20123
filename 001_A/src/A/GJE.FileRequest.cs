/*
 * Describes a file download target: its URL, a fetch handler and a save handler, with an output
 * path placed under the cache's base directory inside the given folder.
 */
using System;
using System.IO;

namespace A
{
	internal sealed class GJE<T> : XJE
	{
		private string url;

		private string outputPath;

		private TJE<T> performRequestHandler;

		private Action<T, string> saveHandler;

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
				return this.outputPath;
			}
			private set
			{
				this.outputPath = value;
			}
		}

		internal TJE<T> PerformRequestHandler
		{
			get
			{
				return this.performRequestHandler;
			}
			set
			{
				this.performRequestHandler = value;
			}
		}

		internal Action<T, string> SaveHandler
		{
			get
			{
				return this.saveHandler;
			}
			set
			{
				this.saveHandler = value;
			}
		}

		public GJE(string url, string fileName, string folder)
		{
			this.Url = url;
			this.OutputPath = Path.Combine(Pelvedor.CacheObj.Current.BaseDir, folder, fileName);
			// Building the object has a disk side effect: the parent folder of the output path is
			// created here, including any missing intermediate folders.
			string directoryName = Path.GetDirectoryName(this.OutputPath);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
		}

		public GJE(string url, string fileName, string folder, TJE<T> performRequestHandler, Action<T, string> saveHandler) : this(url, fileName, folder)
		{
			this.PerformRequestHandler = performRequestHandler;
			this.SaveHandler = saveHandler;
		}
	}
}

/*
 * Holds the settings for one typed download: a URL, an output path under the current base
 * directory, and optional handlers to perform the request and to save its result. The constructor
 * creates the output folder if it is missing, so code that later writes to OutputPath does not
 * need to.
 */
using System;
using System.IO;

namespace A
{
    internal sealed class DataDownload<T> : SSJ
    {
        private string url;
        private string outputPath;
        private GLJ<T> performRequestHandler;
        private Action<T, string> saveHandler;

        public DataDownload(string url, string fileName, string folder)
        {
            PET.GJ(BWU.J(219761), new object[0]);
            Url = url;
            // Folder and file name are joined under OST.Current.BaseDir, and Path.Combine skips an
            // empty folder, which puts the file directly in the base directory.
            OutputPath = Path.Combine(OST.Current.BaseDir, folder, fileName);
            string directory = Path.GetDirectoryName(OutputPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Chains to the three-argument constructor, so the directory already exists before the
        /// handlers are set.
        /// </summary>
        public DataDownload(string url, string fileName, string folder, GLJ<T> performRequestHandler, Action<T, string> saveHandler)
            : this(url, fileName, folder)
        {
            PerformRequestHandler = performRequestHandler;
            SaveHandler = saveHandler;
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public string OutputPath
        {
            get { return outputPath; }
            private set { outputPath = value; }
        }

        internal GLJ<T> PerformRequestHandler
        {
            get { return performRequestHandler; }
            set { performRequestHandler = value; }
        }

        internal Action<T, string> SaveHandler
        {
            get { return saveHandler; }
            set { saveHandler = value; }
        }
    }
}

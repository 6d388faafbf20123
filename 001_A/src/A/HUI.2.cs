/*
 * Describes a file request for the background cache: a URL, a target file under
 * YVH.Current.BaseDir and the handler that fetches the value.
 */
namespace A
{
    using System;
    using System.IO;

    internal sealed class HUI<T0> : UVI
    {
        private string url;
        private string outputPath;
        private DUI<T0> performRequestHandler;
        private Action<T0, string> saveHandler;

        public HUI(string url, string fileName, string folder)
        {
            this.Url = url;
            // Example: folder "covers" and file "a.jpg" give BaseDir/covers/a.jpg, and the covers
            // directory is created at once so it exists before any request runs.
            this.OutputPath = Path.Combine(YVH.Current.BaseDir, folder, fileName);
            string directory = Path.GetDirectoryName(this.OutputPath);
            if (!(Directory.Exists(directory)))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// EUI runs PerformRequestHandler on a background task. With the three-argument constructor
        /// the handler stays null, and the resulting exception goes to that call's onError.
        /// </summary>
        public HUI(string url, string fileName, string folder, DUI<T0> performRequestHandler, Action<T0, string> saveHandler) : this(url, fileName, folder)
        {
            this.PerformRequestHandler = performRequestHandler;
            this.SaveHandler = saveHandler;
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
                return this.outputPath;
            }
            private set
            {
                this.outputPath = value;
            }
        }

        internal DUI<T0> PerformRequestHandler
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

        internal Action<T0, string> SaveHandler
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
    }
}

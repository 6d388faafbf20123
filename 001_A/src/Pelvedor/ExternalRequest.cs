using System;
using System.IO;

namespace Pelvedor
{
    /// <summary>
    /// An object for external data requests.
    /// </summary>
    internal class ExternalRequest<TData> : IDataRequest
    {
        /// <summary>
        /// External has no url, the url is for caching purposes, so it should be unique.
        /// </summary>
        public string Url { get; set; }
        public string OutputPath { get; private set; }

        /// <summary>
        /// UrlCache calls this with a callback that takes either the data or an error.
        /// </summary>
        internal PerformRequestDelegate<TData> PerformRequestHandler { get; set; }
        /// <summary>
        /// Writes the data to OutputPath. Without it, UrlCache saves only string or byte[] data.
        /// </summary>
        internal Action<TData, string> SaveHandler { get; set; }

        /// <summary>
        /// Creates a request for retrieving data from the internet.
        /// </summary>
        /// <param name="url">The url for the request. If the request is external, we want it to be unieue for caching purposes.</param>
        /// <param name="filename">The file name for the returned data.</param>
        /// <param name="folder">The folder for the returned data.</param>
        public ExternalRequest(string url, string filename, string folder)
        {
            Log.Debug("External request");
            Url = url;
            OutputPath = Path.Combine(CacheObj.Current.BaseDir, folder, filename);

            // The folder is created up front, so a later save does not depend on the directory
            // already existing.
            var path = Path.GetDirectoryName(OutputPath);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        public ExternalRequest(string url, string filename, string folder, PerformRequestDelegate<TData> performRequestHandler, Action<TData, string> saveHandler)
            : this(url, filename, folder)
        {
            PerformRequestHandler = performRequestHandler;
            SaveHandler = saveHandler;
        }
    }
}

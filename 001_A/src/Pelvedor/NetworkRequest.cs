using System.ComponentModel;
using System.IO;
using System.Net;

namespace Pelvedor
{
    /// <summary>
    /// An object for network data requests.
    /// </summary>
    // Also A.IDownloadRequest (OutputPath, Url), the request that the cache copies of A/ hand to failure handlers.
    internal partial class NetworkRequest : IDataRequest, global::A.IDownloadRequest
    {
        /// <summary>
        /// Zero for the first request; each MakeNextRequest adds one.
        /// </summary>
        private int page = 0;
        private string outputPath;

        /// <summary>
        /// URL for the request.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Indicates the current progress of the request.
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// The message for the progress.
        /// </summary>
        public string ProgressMessage { get; private set; }

        internal delegate void ProgressChangedEventHandler(DownloadProgressChangedEventArgs e, string message);

        /// <summary>
        /// Credential for the network request if applicable.
        /// </summary>
        public NetworkCredential Credential { get; private set; }

        /// <summary>
        /// Determines a different request to execute when the current request fails.
        /// </summary>
        public NetworkRequest ContinueWithOnFailed
        {
            get;
            set;
        }

        /// <summary>
        ///     Optional headers that is added to the request.
        /// </summary>
        public WebHeaderCollection Headers { get; private set; }

        /// <summary>
        /// The file path for the request.
        /// </summary>
        public string OutputPath
        {
            get
            {
                // Pages after the first get a suffix: base path "apps" at page 2 gives "apps_2".
                return page > 0
                    ? $"{outputPath}_{page}"
                    : outputPath;
            }
            private set
            {
                outputPath = value;
            }
        }

        /// <summary>
        /// The current page the request is for, in case of paging.
        /// </summary>
        public int Page
        {
            get
            {
                return page;
            }
        }

        /// <summary>
        /// Creates a request for retrieving data from the internet.
        /// </summary>
        /// <param name="url">The url for the request</param>
        /// <param name="filename">The file name for the returned data.</param>
        /// <param name="folder">The folder for the returned data.</param>
        public NetworkRequest(string url, string filename, string folder = "", NetworkCredential credential = null, WebHeaderCollection headers = null)
        {
            Url = url;
            OutputPath = Path.Combine(CacheObj.Current.BaseDir, folder, filename);

            // The folder must exist before the response is written. Requests made from this one
            // share it, since they only add a suffix to the file name.
            var path = Path.GetDirectoryName(OutputPath);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            Credential = credential;
            // Headers stays null when none are given.
            if (headers != null)
                Headers = headers;

            this.page = 0; //default...
        }

        /// <summary>
        /// Copy constructor - creates a new request based on a previous request.
        /// Used for paging.
        /// </summary>
        public NetworkRequest(NetworkRequest previous, string nextUrl)
        {
            // Copies the raw outputPath rather than OutputPath, so suffixes do not stack into
            // "apps_1_2".
            this.page = previous.page + 1;
            this.Url = nextUrl;
            this.outputPath = previous.outputPath;
            this.ProgressMessage = previous.ProgressMessage;
            this.Credential = previous.Credential;
            this.ContinueWithOnFailed = previous.ContinueWithOnFailed;
            // Progress subscribers, the credential and the same header collection carry over to
            // every following page.
            this.ProgressChanged = previous.ProgressChanged;
            this.Headers = previous.Headers;
        }


        /// <summary>
        /// To track changes to progress.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        public void SetProgress(DownloadProgressChangedEventArgs e, string message = "")
        {
            Progress = e.ProgressPercentage;
            // An empty message keeps the previous ProgressMessage, but subscribers still receive
            // the empty string.
            if (!string.IsNullOrEmpty(message))
                ProgressMessage = message;

            if (this.ProgressChanged != null)
                this.ProgressChanged(e, message);
        }

        public NetworkRequest MakeNextRequest(string url)
        {
            return new NetworkRequest(this, url);
        }
    }
}

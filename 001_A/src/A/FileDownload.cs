/*
 * Describes one file download into the cache base directory, with an optional credential and
 * headers, and passes progress on to subscribers. CreateNext builds a follow-on download for a new
 * URL. The new download shares the base output path, message, credential, headers, fallback and
 * progress subscribers, and its index is one higher than its source's. OutputPath folds that index
 * into the path, so each step in a chain writes to a distinct file. ContinueWithOnFailed is stored
 * and copied along the chain but is not acted on here.
 */
using System.IO;
using System.Net;

namespace A
{
    internal sealed class FileDownload : Pelvedor.IDataRequest
    {
        private int index;
        private string outputPath;
        private string url;
        private int progress;
        private string progressMessage;
        private NetworkCredential credential;
        private FileDownload continueWithOnFailed;
        private WebHeaderCollection headers;

        public FileDownload(string url, string fileName, string folder = "", NetworkCredential credential = null, WebHeaderCollection headers = null)
        {
            Url = url;
            OutputPath = Path.Combine(Pelvedor.CacheObj.Current.BaseDir, folder, fileName);
            string directory = Path.GetDirectoryName(OutputPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            Credential = credential;
            // Without headers the field stays null, so callers must allow Headers to be null.
            if (headers != null)
            {
                Headers = headers;
            }
            index = 0;
        }

        /// <summary>
        /// Copies the raw outputPath field, not the OutputPath property, so the index format is
        /// applied once and is not stacked on a path that already carries the previous index.
        /// Progress starts again at 0, and the subscriber list is copied as it stands, so later
        /// subscriptions on either download do not reach the other.
        /// </summary>
        public FileDownload(FileDownload previous, string url)
        {
            index = previous.index + 1;
            Url = url;
            outputPath = previous.outputPath;
            ProgressMessage = previous.ProgressMessage;
            Credential = previous.Credential;
            ContinueWithOnFailed = previous.ContinueWithOnFailed;
            ProgressChanged = previous.ProgressChanged;
            Headers = previous.Headers;
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public int Progress
        {
            get { return progress; }
            private set { progress = value; }
        }

        public string ProgressMessage
        {
            get { return progressMessage; }
            private set { progressMessage = value; }
        }

        public NetworkCredential Credential
        {
            get { return credential; }
            private set { credential = value; }
        }

        public FileDownload ContinueWithOnFailed
        {
            get { return continueWithOnFailed; }
            set { continueWithOnFailed = value; }
        }

        public WebHeaderCollection Headers
        {
            get { return headers; }
            private set { headers = value; }
        }

        public string OutputPath
        {
            get
            {
                // Index 0 is the first download and keeps the plain path; for any later index the
                // format string combines outputPath with the index, so index 2 yields a path built
                // from outputPath and 2.
                if (index > 0)
                {
                    return string.Format(BWU.J(219746), outputPath, index);
                }
                return outputPath;
            }
            private set { outputPath = value; }
        }

        public int Index
        {
            get { return index; }
        }

        public event ProgressHandler ProgressChanged;

        public void ReportProgress(DownloadProgressChangedEventArgs e, string message = "")
        {
            Progress = e.ProgressPercentage;
            // An empty message keeps the last non-empty ProgressMessage, but subscribers are still
            // passed the empty one.
            if (!string.IsNullOrEmpty(message))
            {
                ProgressMessage = message;
            }
            // With no subscribers the event is null, and it is checked before it is invoked.
            if (ProgressChanged != null)
            {
                ProgressChanged(e, message);
            }
        }

        public FileDownload CreateNext(string url)
        {
            return new FileDownload(this, url);
        }

        internal delegate void ProgressHandler(DownloadProgressChangedEventArgs e, string message);
    }
}

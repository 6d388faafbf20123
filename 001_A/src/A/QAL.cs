/*
 * Holds the request objects, event payloads and helpers that a download and caching layer passes
 * around: a reader that turns downloaded bytes or streams into text, a reference-counted image
 * file cache, several download request types and a connectivity monitor for Android. A
 * DownloadRequest carries a URL, output path, case-insensitive arguments and a step history, and
 * reports its outcome by raising Completed or Failed with a RequestEventArgs. ImageFileCache
 * counts references per key, both directly and per owner Id, and calls the base WL once a key's
 * count falls to zero. ConnectivityMonitor reads the active network on first use and on each
 * Refresh, and raises Changed with a ConnectivityChangedEventArgs.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;


namespace A
{
    sealed class ResponseReader
    {
        /// <summary>
        /// Returns the bytes as text and hands the same array, not a copy, back through rawData, so
        /// the caller keeps the raw payload next to the decoded string.
        /// </summary>
        internal static string ReadString(byte[] data, global::Pelvedor.ICacheRequest<string> request, out byte[] rawData)
        {
            rawData = data;
            PEL.Q(OJK.N(42661), data);
            // StreamReader built from a stream alone decodes as UTF-8 unless a byte order mark
            // names another encoding.
            using(StreamReader streamReader = new StreamReader(new MemoryStream(data)))
                return streamReader.ReadToEnd();
        }

        /// <summary>
        /// Reads from the stream's current position to its end; a stream already read to the end
        /// gives an empty string.
        /// </summary>
        internal static string ReadString(MemoryStream stream)
        {
            PEL.Q(OJK.N(42661), stream);
            // Disposing the reader also disposes the caller's MemoryStream, so the stream can't be
            // used after this call returns.
            using (StreamReader streamReader = new StreamReader(stream))
                return streamReader.ReadToEnd();
        }
    }

    sealed class RequestEventArgs<T> : EventArgs
    {
        private Exception exception;
        private global::Pelvedor.ICacheRequest<T> request;

        /// <summary>
        /// The request is required and a null one throws; the exception may be null, which is how
        /// OnCompleted builds its arguments, while OnFailed passes the error.
        /// </summary>
        internal RequestEventArgs(global::Pelvedor.ICacheRequest<T> request, Exception exception)
        {
            if (request == null)
                throw new ArgumentNullException(OJK.N(80402));
            Request = request;
            Exception = exception;
        }

        public Exception Exception
        {
            get
            {
                return exception;
            }
            private set
            {
                exception = value;
            }
        }

        internal global::Pelvedor.ICacheRequest<T> Request
        {
            get
            {
                return request;
            }
            private set
            {
                request = value;
            }
        }
    }
    /// <summary>
    /// Combines two ways of counting use of a cached file: plain AddReference/RemoveReference calls
    /// on a key, and owner-scoped calls that count each owner at most once per key and can all be
    /// released together with ReleaseAll.
    /// </summary>
    sealed class ImageFileCache<TValue> : HTL<string, TValue>
    {
        /// <summary>
        /// Number of outstanding references per key; an entry is created by the first AddReference
        /// and removed only after WL succeeds.
        /// </summary>
        private Dictionary<string, int> referenceCounts;
        /// <summary>
        /// Keys each owner Id holds; a key appears at most once per list, which keeps an owner from
        /// adding more than one count to a key.
        /// </summary>
        private Dictionary<Guid, List<string>> ownerKeys;

        public ImageFileCache(TValue context, global::Pelvedor.DynamicConvertorDelegate<string, TValue> reader, global::Pelvedor.DynamicFromFileDelegate<string, TValue> writer, string directory)
          : this(context, reader, writer, OJK.N(80931), directory)
        {
        }

        public ImageFileCache(TValue context, global::Pelvedor.DynamicConvertorDelegate<string, TValue> reader, global::Pelvedor.DynamicFromFileDelegate<string, TValue> writer, string name, string directory)
          : base(context, reader, writer, name, directory, 6)
        {
            referenceCounts = new Dictionary<string, int>();
            ownerKeys = new Dictionary<Guid, List<string>>();
            // Four arguments to TimeSpan mean days, hours, minutes and seconds, so entries time
            // out after 360 days.
            Timeout = new TimeSpan(360, 0, 0, 0);
            UseMemoryCache = false;
        }

        internal void AddReference(string key)
        {
            lock (referenceCounts)
            {
                // A new key starts at 1; a known key is incremented, so two calls for key "a"
                // leave its count at 2.
                if (referenceCounts.ContainsKey(key))
                {
                    referenceCounts[key] = referenceCounts[key] + 1;
                }
                else
                    referenceCounts[key] = 1;
                YK.U(OJK.N(14014), OJK.N(80776), (object)key, (object)referenceCounts[key]);
            }
        }

        internal void AddReference(GPL owner, string key)
        {
            // The owner-scoped methods take the ownerKeys lock and then the referenceCounts lock
            // inside the plain overloads; code that needs both must take them in that same order,
            // or two threads can deadlock.
            lock (ownerKeys)
            {
                if (!ownerKeys.ContainsKey(owner.Id))
                {
                    ownerKeys.Add(owner.Id, new List<string>());
                }
                // A key can be present with a null list, so the list is replaced as well as
                // created.
                if (ownerKeys[owner.Id] == null)
                {
                    ownerKeys[owner.Id] = new List<string>();
                }
                // Repeat calls by the same owner for the same key return here and leave the count
                // unchanged.
                if (ownerKeys[owner.Id].Contains(key))
                    return;
                ownerKeys[owner.Id].Add(key);
                AddReference(key);
            }
        }

        internal void RemoveReference(GPL owner, string key)
        {
            lock (ownerKeys)
            {
                // Each early return means the owner never registered this key, so no count is
                // released on its behalf and a foreign owner cannot lower another owner's count.
                if (!ownerKeys.ContainsKey(owner.Id))
                    return;
                if (ownerKeys[owner.Id] == null)
                    return;
                if (!ownerKeys[owner.Id].Contains(key))
                    return;
                ownerKeys[owner.Id].Remove(key);
                RemoveReference(key);
            }
        }

        internal void RemoveReference(string key)
        {
            lock (referenceCounts)
            {
                // Removing a key that was never added does nothing and does not create a negative
                // entry.
                if (referenceCounts.ContainsKey(key))
                {
                    referenceCounts[key] = referenceCounts[key] - 1;
                    // When the count reaches zero or below, WL is tried on the base; the count
                    // entry is dropped only if WL returns true, otherwise it stays at its current
                    // value and the next removal lowers it further.
                    if (referenceCounts[key] <= 0)
                    {
                        if (base.WL(key))
                        {
                            // The second value passed here is base.Count, taken after WL ran.
                            YK.U(OJK.N(14014), OJK.N(80827), (object)key, (object)base.Count);
                            referenceCounts.Remove(key);
                        }
                    }
                    else
                        YK.U(OJK.N(14014), OJK.N(80776), (object)key, (object)referenceCounts[key]);
                }
            }
        }

        internal void ReleaseAll(GPL owner)
        {
            lock (ownerKeys)
            {
                if (!ownerKeys.ContainsKey(owner.Id))
                    return;
                // Keys are collected and removed from the owner's list after the loop, because
                // removing them from the list while foreach enumerates it would throw
                // InvalidOperationException.
                List<string> stringList = new List<string>();
                foreach (string key in ownerKeys[owner.Id])
                {
                    RemoveReference(key);
                    stringList.Add(key);
                }
                stringList.ForEach((Action<string>)(key => ownerKeys[owner.Id].Remove(key)));
            }
        }

        /// <summary>
        /// Builds a path inside BaseDirectory from the id and the size; Thumb, Small and Raw share
        /// one format that includes the size name, Mobile uses only the id plus a fixed suffix, and
        /// any other size yields an empty string rather than a path.
        /// </summary>
        internal string GetFilePath(string id, Pelvedor.ImageRequestSize size)
        {
            PEL.Q(OJK.N(12341), id);

            switch(size)
            {
                case Pelvedor.ImageRequestSize.Thumb:
                case Pelvedor.ImageRequestSize.Small:
                case Pelvedor.ImageRequestSize.Raw:
                    return Path.Combine(BaseDirectory, string.Format(OJK.N(80908), id, size.ToString()));
                case Pelvedor.ImageRequestSize.Mobile:
                    // The suffix matches the one ImageDownloadRequest appends to its file name, so
                    // for the same id both name the same file.
                    return Path.Combine(BaseDirectory, id + OJK.N(49872));
                default:
                    return string.Empty;
            }
        }
    }
    sealed class ImageDownloadRequest : DownloadRequest
    {
        public ImageDownloadRequest(Guid id)
          : this(id.ToString())
        {
        }

        /// <summary>
        /// The file name is the id plus the same suffix GetFilePath uses for Mobile, and the empty
        /// directory leaves OutputPath as just that file name.
        /// </summary>
        public ImageDownloadRequest(string id)
          : base(id, UBL.IL(id, 0, new Guid?()), id + OJK.N(49872), "")
        {
        }
    }

    class DownloadRequest : global::Pelvedor.ICacheRequest<string>
    {
        /// <summary>
        /// Shared by all instances; starting at -1 makes the first request's RequestID 0, the
        /// second 1, and so on.
        /// </summary>
        private static int requestCounter = -1;
        private string url;
        private string history;
        private string id;
        private string outputPath;
        private string fallBackOutputPath;
        private global::Pelvedor.ICacheRequest<string> continueWith;
        private Dictionary<string, object> arguments;
        private WebHeaderCollection headers;
        private bool saveEncrypted;
        private string encryptionToken;
        private int requestId;
        private object result;
        /// <summary>
        /// Both are set when the object is created; lastStepAt then moves forward with each
        /// AddHistory call.
        /// </summary>
        private DateTime createdAt = DateTime.UtcNow;
        private DateTime lastStepAt = DateTime.UtcNow;
        private EventHandler<RequestEventArgs<string>> completed;
        private EventHandler<RequestEventArgs<string>> failed;

        public DownloadRequest(string id, string url, string fileName, string directory = "")
        {
            RequestID = ++requestCounter;
            ID = id;
            Url = url;
            // Argument keys ignore case, so "Key" and "key" read and write the same entry.
            Arguments = new Dictionary<string, object>((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase);
            SetOutputPath(fileName, directory);
        }

        public void AddHistory(string step)
        {
            // History starts out null, and concatenating null with a string gives just the string,
            // so the first call needs no special case; each entry is formatted with the time of
            // the previous step, and lastStepAt is then reset so the next entry measures from now.
            History = History + string.Format(OJK.N(80964), (object)TZL.Q(lastStepAt), (object)step);
            lastStepAt = DateTime.UtcNow;
        }

        public string History
        {
            get
            {
                return history;
            }
            set
            {
                history = value;
            }
        }

        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                string a = GSL.Q(value, string.Empty);
                // The value is first passed through GSL.Q; if the result starts with the checked
                // prefix, a fixed prefix is placed before it, otherwise the setter stores the
                // original value unchanged.
                if (a.StartsWith(OJK.N(80981), StringComparison.OrdinalIgnoreCase))
                {
                    YK.U(OJK.N(80990), OJK.N(80997), (object)a, (object)RequestID);
                    url = OJK.N(19757) + a;
                }
                else
                    url = value;
            }
        }

        public string OutputPath
        {
            get
            {
                return outputPath;
            }
            set
            {
                outputPath = value;
            }
        }

        public string FallBackOutputPath
        {
            get
            {
                return fallBackOutputPath;
            }
            set
            {
                fallBackOutputPath = value;
            }
        }

        public global::Pelvedor.ICacheRequest<string> ContinueWith
        {
            get
            {
                return continueWith;
            }
            set
            {
                continueWith = value;
            }
        }

        public Dictionary<string, object> Arguments
        {
            get
            {
                return arguments;
            }
            set
            {
                arguments = value;
            }
        }

        public WebHeaderCollection WebHeaderCollection
        {
            get
            {
                return headers;
            }
            set
            {
                headers = value;
            }
        }

        public bool SaveEncrypted
        {
            get
            {
                return saveEncrypted;
            }
            set
            {
                saveEncrypted = value;
            }
        }

        public string EncryptionToken
        {
            get
            {
                return encryptionToken;
            }
            set
            {
                encryptionToken = value;
            }
        }

        public int RequestID
        {
            get
            {
                return requestId;
            }
            private set
            {
                requestId = value;
            }
        }

        public object Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        /// <summary>
        /// With the default empty directory Path.Combine returns fileName alone; any fallback path
        /// set earlier is cleared so it cannot point at a file for the old output path.
        /// </summary>
        public void SetOutputPath(string fileName, string directory = "")
        {
            OutputPath = Path.Combine(directory, fileName);
            FallBackOutputPath = null;
        }

        public event EventHandler<RequestEventArgs<string>> Completed
        {
            // Synchronized accessors lock on the instance, so subscriptions added and removed from
            // different threads are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                completed = (EventHandler<RequestEventArgs<string>>)Delegate.Combine(completed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                completed = (EventHandler<RequestEventArgs<string>>)Delegate.Remove(completed, value);
            }
        }

        public event EventHandler<RequestEventArgs<string>> Failed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                failed = (EventHandler<RequestEventArgs<string>>)Delegate.Combine(failed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                failed = (EventHandler<RequestEventArgs<string>>)Delegate.Remove(failed, value);
            }
        }

        public void OnCompleted()
        {
            // The step is recorded in History before checking for subscribers, so it is logged
            // even when nobody listens.
            AddHistory(OJK.N(81096));
            if (completed == null)
                return;
            // If one handler throws, the remaining handlers in the invocation list are not called;
            // the exception is caught here so it never reaches the code that completed the
            // request.
            try
            {
                completed((object)this, new RequestEventArgs<string>((global::Pelvedor.ICacheRequest<string>)this, (Exception)null));
            }
            catch (Exception ex)
            {
                YK.G(OJK.N(80990), OJK.N(81113), (object)ex.Message, (object)ex);
            }
        }

        public void OnFailed(Exception error)
        {
            // As with OnCompleted, the failure step is recorded first and handler exceptions are
            // caught so they don't escape from the failure path.
            AddHistory(OJK.N(81166));
            if (failed == null)
                return;
            try
            {
                failed((object)this, new RequestEventArgs<string>((global::Pelvedor.ICacheRequest<string>)this, error));
            }
            catch (Exception ex)
            {
                YK.G(OJK.N(80990), OJK.N(81179), (object)ex.Message, (object)ex);
            }
        }

        public bool GetBoolArgument(string key, bool defaultValue)
        {
            // Returns defaultValue only when the key is absent; a present key is always passed to
            // BN.W, whatever its stored value.
            if (Arguments.ContainsKey(key))
                return BN.W(Arguments[key]);
            return defaultValue;
        }

        public T GetArgument<T>(string key, T defaultValue)
        {
            if (Arguments.ContainsKey(key))
            {
                try
                {
                    // This is an unboxing cast, which needs the exact stored type: a boxed int 5
                    // read as GetArgument<long> throws, is caught, and returns defaultValue, as
                    // does a stored null read as a value type.
                    return (T)Arguments[key];
                }
                catch (Exception ex)
                {
                    YK.G(OJK.N(80990), OJK.N(81226), (object)ex.Message, (object)ex);
                }
            }
            return defaultValue;
        }
    }
    sealed class ConnectivityChangedEventArgs : EventArgs
    {
        private bool isOnline;
        private PAL type;

        /// <summary>
        /// When no type is given, the default PAL.T is used, the same value Refresh assigns when
        /// there is no usable network.
        /// </summary>
        public ConnectivityChangedEventArgs(bool isOnline, PAL type = PAL.T)
        {
            IsOnline = isOnline;
            Type = type;
        }

        public bool IsOnline
        {
            get
            {
                return isOnline;
            }
            private set
            {
                isOnline = value;
            }
        }

        public PAL Type
        {
            get
            {
                return type;
            }
            private set
            {
                type = value;
            }
        }
    }
    static class ConnectivityMonitor
    {
        private static bool isOnline;
        private static PAL type;
        private static IAL changed;

        /// <summary>
        /// Runs once, on first access to the class, so IsOnline and Type already hold values before
        /// any caller reads them; no handler can be subscribed yet, so no Changed event is raised
        /// by this call.
        /// </summary>
        static ConnectivityMonitor()
        {
            Refresh();
        }

        static internal bool IsOnline
        {
            get
            {
                return isOnline;
            }
            private set
            {
                isOnline = value;
            }
        }

        static internal PAL Type
        {
            get
            {
                return type;
            }
            private set
            {
                type = value;
            }
        }

        private static Android.Net.ConnectivityManager ConnectivityManager
        {
            get
            {
                // The service is fetched again on every access; a failed lookup or cast throws and
                // is caught by Refresh.
                return (Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(OJK.N(81285));
            }
        }

        private static Android.Net.NetworkInfo ActiveNetworkInfo
        {
            get
            {
                return ConnectivityManager.ActiveNetworkInfo;
            }
        }

        static internal event IAL Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                changed = (IAL)Delegate.Combine(changed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                changed = (IAL)Delegate.Remove(changed, value);
            }
        }

        static internal void Refresh()
        {
            try
            {
                Android.Net.NetworkInfo activeNetworkInfo = ActiveNetworkInfo;
                // In this branch the state becomes offline with type PAL.T, and Changed is still
                // raised below.
                if (Pelvedor.AndroidExtensions.T(activeNetworkInfo))
                {
                    IsOnline = false;
                    Type = PAL.T;
                }
                else
                {
                    // IsConnectedOrConnecting also counts a network that is still connecting as
                    // online.
                    IsOnline = activeNetworkInfo.IsConnectedOrConnecting;
                    // The five mobile connection types map to PAL.N, Wi-Fi, WiMAX and Ethernet map
                    // to PAL.Q, and every other type falls back to PAL.T.
                    switch (activeNetworkInfo.Type)
                    {
                        case Android.Net.ConnectivityType.Mobile:
                        case Android.Net.ConnectivityType.MobileMms:
                        case Android.Net.ConnectivityType.MobileSupl:
                        case Android.Net.ConnectivityType.MobileDun:
                        case Android.Net.ConnectivityType.MobileHipri:
                            Type = PAL.N;
                            break;
                        case Android.Net.ConnectivityType.Wifi:
                        case Android.Net.ConnectivityType.Wimax:
                        case Android.Net.ConnectivityType.Ethernet:
                            Type = PAL.Q;
                            break;
                        default:
                            Type = PAL.T;
                            break;
                    }
                }
                // Changed is raised on every Refresh that gets this far, whether or not the values
                // differ from before.
                if (changed == null)
                    return;
                changed(new ConnectivityChangedEventArgs(IsOnline, Type));
            }
            catch (Exception ex)
            {
                // Any exception from reading the network state or from a Changed handler ends
                // here, so Refresh itself never throws.
                YK.G(OJK.N(81310), (object)ex.ToString());
            }
        }
    }
    sealed class FileDownloadRequest : CAL
    {
        private string url;
        private int progress;
        private string progressMessage;
        private NetworkCredential credential;
        private FileDownloadRequest continueWithOnFailed;
        private WebHeaderCollection headers;
        private int attempt;
        private string outputPath;
        private ProgressChangedHandler progressChanged;

        public FileDownloadRequest(string url, string fileName, string directory = "", NetworkCredential credential = null, WebHeaderCollection headers = null)
        {
            Url = url;
            // The output path always sits under JEL.Current.BaseDir; an empty directory argument
            // puts the file straight in that base folder.
            OutputPath = Path.Combine(JEL.Current.BaseDir, directory, fileName);
            string directoryName = Path.GetDirectoryName(OutputPath);
            // The target folder is created up front so the download can write to OutputPath
            // without failing on a missing directory.
            if (!Directory.Exists(directoryName))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(directoryName);
            }
            Credential = credential;
            if (headers != null)
                Headers = headers;
            attempt = 0;
        }

        /// <summary>
        /// Builds the next attempt of an earlier request: the attempt number goes up by one, and
        /// the credential, headers, progress message, fallback request and progress handlers carry
        /// over, while Progress starts again at zero.
        /// </summary>
        public FileDownloadRequest(FileDownloadRequest previous, string url)
        {
            attempt = previous.attempt + 1;
            Url = url;
            // The raw field is copied rather than the OutputPath getter, so the attempt suffix is
            // not stacked: the third attempt formats the raw path with "2", not a path that
            // already holds "1".
            outputPath = previous.outputPath;
            ProgressMessage = previous.ProgressMessage;
            Credential = previous.Credential;
            ContinueWithOnFailed = previous.ContinueWithOnFailed;
            progressChanged = previous.progressChanged;
            Headers = previous.Headers;
        }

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

        public NetworkCredential Credential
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

        public FileDownloadRequest ContinueWithOnFailed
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

        public WebHeaderCollection Headers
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
                // Attempt 0 returns the path unchanged; later attempts format the raw path with
                // the attempt number so each retry writes to its own file.
                if (attempt > 0)
                    return string.Format(OJK.N(81381), outputPath, attempt + "");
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

        public event ProgressChangedHandler ProgressChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                progressChanged = (ProgressChangedHandler)Delegate.Combine(progressChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                progressChanged = (ProgressChangedHandler)Delegate.Remove(progressChanged, value);
            }
        }

        public void ReportProgress(DownloadProgressChangedEventArgs e, string message = "")
        {
            // Progress always takes the new percentage, but an empty message keeps the previous
            // ProgressMessage, while handlers still receive the message exactly as given, empty or
            // not.
            Progress = e.ProgressPercentage;
            if (!string.IsNullOrEmpty(message))
                ProgressMessage = message;
            if (progressChanged == null)
                return;
            progressChanged(e, message);
        }

        public FileDownloadRequest CreateRetry(string url)
        {
            // The retry writes under the directory created for this request, since the copying
            // constructor does not create directories.
            return new FileDownloadRequest(this, url);
        }

        internal delegate void ProgressChangedHandler(DownloadProgressChangedEventArgs e, string message);
    }
    sealed class CustomDownloadRequest<T> : CAL
    {
        private string url;
        private string outputPath;
        private SAL<T> performRequestHandler;
        private Action<T, string> saveHandler;

        public CustomDownloadRequest(string url, string fileName, string directory)
        {
            // Unlike FileDownloadRequest, this constructor returns early when the folder exists
            // and only creates it otherwise.
            YK.H(OJK.N(81396));
            Url = url;
            OutputPath = Path.Combine(JEL.Current.BaseDir, directory, fileName);
            string directoryName = Path.GetDirectoryName(OutputPath);
            if (Directory.Exists(directoryName))
                return;
            DirectoryInfo directoryInfo = Directory.CreateDirectory(directoryName);
        }

        /// <summary>
        /// Chains to the three-argument constructor, so the path and folder are set up before the
        /// two handlers are stored.
        /// </summary>
        public CustomDownloadRequest(string url, string fileName, string directory, SAL<T> performRequestHandler, Action<T, string> saveHandler)
          : this(url, fileName, directory)
        {
            PerformRequestHandler = performRequestHandler;
            SaveHandler = saveHandler;
        }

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

        internal SAL<T> PerformRequestHandler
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

        internal Action<T, string> SaveHandler
        {
            get
            {
                return saveHandler;
            }
            set
            {
                saveHandler = value;
            }
        }
    }
}

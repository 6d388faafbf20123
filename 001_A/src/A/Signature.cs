namespace A
{

    /// <summary>
    /// Holds one request's settings: target id, URL, output path with an optional fallback path,
    /// the handler that performs the request, a follow-up item, named arguments, HTTP headers and
    /// encryption settings. Its two events report back to subscribers: A through C with no error, B
    /// through D with the error that occurred.
    /// </summary>
    internal sealed class UTB<T0, T1> : TTB <T0>
    {

        private T0 id;

        private object result;

        private string url;

        private string outputPath;

        private string fallBackOutputPath;

        private RTB<T1> performRequestHandler;

        private TTB<T0> continueWith;

        private System.Collections.Generic.Dictionary<string, object> arguments;

        private System.Net.WebHeaderCollection webHeaderCollection;

        private bool saveEncrypted;

        private string encryptionToken;

        /// <summary>
        /// Path.Combine with the default empty folder leaves just the file name, so folder "" and
        /// fileName "a.json" give "a.json", while folder "cache" gives "cache/a.json" on Unix. The
        /// arguments dictionary ignores case, so "Retry" and "retry" name the same entry.
        /// </summary>
        public UTB(T0 id, string url, RTB<T1> performRequestHandler, string fileName, string folder = "")
        {
            this.ID = id;
            this.URL = url;
            this.OutputPath = System.IO.Path.Combine(folder, fileName);
            this.PerformRequestHandler = performRequestHandler;
            this.Arguments = new System.Collections.Generic.Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
        }

        public T0 ID
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public object Result
        {
            get
            {
                return this.result;
            }

            set
            {
                this.result = value;
            }
        }

        public string URL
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

            set
            {
                this.outputPath = value;
            }
        }

        public string FallBackOutputPath
        {
            get
            {
                return this.fallBackOutputPath;
            }

            set
            {
                this.fallBackOutputPath = value;
            }
        }

        public RTB<T1> PerformRequestHandler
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

        public TTB<T0> ContinueWith
        {
            get
            {
                return this.continueWith;
            }

            set
            {
                this.continueWith = value;
            }
        }

        public System.Collections.Generic.Dictionary<string, object> Arguments
        {
            get
            {
                return this.arguments;
            }

            set
            {
                this.arguments = value;
            }
        }

        public System.Net.WebHeaderCollection WebHeaderCollection
        {
            get
            {
                return this.webHeaderCollection;
            }

            set
            {
                this.webHeaderCollection = value;
            }
        }

        public bool SaveEncrypted
        {
            get
            {
                return this.saveEncrypted;
            }

            set
            {
                this.saveEncrypted = value;
            }
        }

        public string EncryptionToken
        {
            get
            {
                return this.encryptionToken;
            }

            set
            {
                this.encryptionToken = value;
            }
        }

        /// <summary>
        /// Raised by C; subscribers get a QTB built from this request and a null error.
        /// </summary>
        public event System.EventHandler<QTB<T0>> A;

        /// <summary>
        /// Raised by D; subscribers get a QTB built from this request and the error passed to D.
        /// </summary>
        public event System.EventHandler<QTB<T0>> B;

        /// <summary>
        /// Exceptions thrown by a subscriber are caught and logged with their message, so the
        /// caller of C never sees them. Because a multicast delegate stops at the first exception,
        /// subscribers after the throwing one are not called.
        /// </summary>
        public void C()
        {
            // With no subscribers the event field is null, so nothing is raised.
            if (this.A != null)
            {
                try
                {
                    this.A(this, new QTB<T0>(this, null));
                }
                catch (System.Exception ex)
                {
                    JPC.C(LDD.A(196132), ex.Message);
                }
            }
        }

        /// <summary>
        /// Same pattern as C, except the QTB also carries the given error. A subscriber's exception
        /// is caught and logged, and no later subscribers run.
        /// </summary>
        public void D(System.Exception error)
        {
            if (this.B != null)
            {
                try
                {
                    this.B(this, new QTB<T0>(this, error));
                }
                catch (System.Exception ex)
                {
                    JPC.C(LDD.A(196191), ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads a flag from Arguments, where the key lookup ignores case. A stored value goes
        /// through ZZB.B for conversion, and a missing key returns defaultValue.
        /// </summary>
        public bool E(string key, bool defaultValue)
        {
            if (this.Arguments.ContainsKey(key))
            {
                return ZZB.B(this.Arguments[key]);
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the stored value cast to TValue, with a key lookup that ignores case. If the
        /// cast fails, the exception is logged and defaultValue is returned. For example, a stored
        /// boxed int 5 read as F&lt;long&gt; fails to unbox and gives the default. A stored null
        /// read as a value type throws on the cast and also gives the default.
        /// </summary>
        public TValue F<TValue>(string key, TValue defaultValue)
        {
            if (this.Arguments.ContainsKey(key))
            {
                try
                {
                    return (TValue)this.Arguments[key];
                }
                catch (System.Exception ex)
                {
                    JPC.C(LDD.A(196132), ex.Message);
                }
            }

            return defaultValue;
        }

    }

    /// <summary>
    /// Request whose output file sits under CTC.Current.BaseDir and which carries its own perform
    /// and save delegates. SUB.A sends requests of this type to RunHandlerRequest instead of the
    /// web download path.
    /// </summary>
    internal sealed class IUB<T0> : DUB
    {

        private string url;

        private string outputPath;

        private GUB<T0> performRequestHandler;

        private System.Action<T0, string> saveHandler;

        /// <summary>
        /// With BaseDir "/data", folder "img" and fileName "a.png", OutputPath is
        /// "/data/img/a.png". "/data/img" is created here, including any missing parents, so the
        /// file can later be written without further directory checks.
        /// </summary>
        public IUB(string url, string fileName, string folder)
        {
            this.Url = url;
            this.OutputPath = System.IO.Path.Combine(CTC.Current.BaseDir, folder, fileName);
            string directory = System.IO.Path.GetDirectoryName(this.OutputPath);
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Chains to the first constructor so the path is built and its directory created before
        /// the handlers are set.
        /// </summary>
        public IUB(string url, string fileName, string folder, GUB<T0> performRequestHandler, System.Action<T0, string> saveHandler)
        : this(url, fileName, folder)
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

            // Private, so the path stays the one whose directory the constructor created.
            private set
            {
                this.outputPath = value;
            }
        }

        internal GUB<T0> PerformRequestHandler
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

        internal System.Action<T0, string> SaveHandler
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

    internal sealed partial class SUB<O, P>
    {
        
        /// <summary>
        /// In-memory store sized by capacity. Every read and write takes a lock on this object, and
        /// the same lock guards each step of the lookup and insert.
        /// </summary>
        private IZ<O, P> cache;

        /// <summary>
        /// Lock object
        /// </summary>
        private object fileLock;

        /// <summary>
        /// Caps how many background downloads run at once (maxConcurrency, default 8). Any further
        /// tasks wait their turn.
        /// </summary>
        private Pelvedor.LimitedConcurrencyLevelTaskScheduler scheduler;

        /// <summary>
        /// All background work started by the main A goes through this factory, so it runs on the
        /// limited scheduler.
        /// </summary>
        private System.Threading.Tasks.TaskFactory taskFactory;

        /// <summary>
        /// Turns raw bytes, read from the file cache or from a download, into a value of type P.
        /// </summary>
        internal delegate P LUB(System.IO.MemoryStream stream);

        /// <summary>
        /// Receives the previously cached bytes and the newly fetched bytes as two streams.
        /// </summary>
        internal delegate bool MUB(System.IO.MemoryStream oldData, System.IO.MemoryStream newData);

        private LUB processData;

        private MUB compareData;

        private int capacity;

        /// <summary>
        /// Returned when input is invalid, when there is a memory miss in the lookup-only A, and
        /// when no cached file exists.
        /// </summary>
        private P defaultData;

        private string cacheName;

        /// <summary>
        /// Compared against the output file's creation time to decide whether the file cache is
        /// still fresh.
        /// </summary>
        private System.TimeSpan cacheTimeOut;

        /// <summary>
        /// Gets a value indicating the function to call to process the data downloaded
        /// </summary>
        /// <value>The process data.</value>
        public LUB ProcessData
        {
            get
            {
                return this.processData;
            }

            private set
            {
                this.processData = value;
            }
        }

        /// <summary>
        /// Gets a value indicating the function to call to compare the old cached data with the new downloded one
        /// </summary>
        /// <value>The compare data.</value>
        public MUB CompareData
        {
            get
            {
                return this.compareData;
            }

            private set
            {
                this.compareData = value;
            }
        }

        public int Capacity
        {
            get
            {
                return this.capacity;
            }

            private set
            {
                this.capacity = value;
            }
        }

        public P DefaultData
        {
            get
            {
                return this.defaultData;
            }

            private set
            {
                this.defaultData = value;
            }
        }

        /// <summary>
        /// Gets the name of the cache.
        /// This acts as a part of path to store the cache
        /// </summary>
        /// <value>The name of the cache.</value>
        public string CacheName
        {
            get
            {
                return this.cacheName;
            }

            private set
            {
                this.cacheName = value;
            }
        }

        /// <summary>
        /// Gets the duration till cache is considered valid.
        /// </summary>
        /// <value>The cache time out.</value>
        public System.TimeSpan CacheTimeOut
        {
            get
            {
                return this.cacheTimeOut;
            }

            private set
            {
                this.cacheTimeOut = value;
            }
        }

        /// <summary>
        /// Only processData is strictly needed for downloads, because the main A throws without it.
        /// compareData may be null.
        /// </summary>
        public SUB(int capacity, string cacheName, P defaultData, SUB<O, P>.LUB processData, System.TimeSpan cacheTimeOut, int maxConcurrency = 8, SUB<O, P>.MUB compareData = null)
        {
            this.fileLock = new object();
            this.Capacity = capacity;
            this.CacheName = cacheName;
            this.ProcessData = processData;
            this.CompareData = compareData;
            this.DefaultData = defaultData;
            this.CacheTimeOut = cacheTimeOut;
            this.scheduler = new Pelvedor.LimitedConcurrencyLevelTaskScheduler(maxConcurrency);
            this.taskFactory = new System.Threading.Tasks.TaskFactory(this.scheduler);
            this.cache = new IZ<O, P>(capacity);
        }

        /// <summary>
        /// Looks only in memory and never touches files or the network. On a miss it returns
        /// DefaultData and passes a new exception to onError. A failing lookup goes to onError as
        /// well. onError runs while the cache lock is still held.
        /// </summary>
        public P A(O key, KUB onError = null)
        {
            P result = this.DefaultData;
            lock (this.cache)
            {
                try
                {
                    if (this.cache.ContainsKey(key))
                    {
                        result = this.cache[key];
                    }
                    else if (onError != null)
                    {
                        onError(new System.Exception(LDD.A(197060)));
                    }
                }
                catch (System.Exception ex)
                {
                    if (onError != null)
                    {
                        onError(ex);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Memory-only presence check, taken under the cache lock.
        /// </summary>
        public bool A(O key)
        {
            lock (this.cache)
            {
                return this.cache.ContainsKey(key);
            }
        }

        /// <summary>
        /// Returns the creation time of the request's output file. It returns DateTime.MinValue
        /// when the request is null, when the file is missing, or when reading the time fails. It
        /// locks fileLock so the check never overlaps a file read in the main A.
        /// </summary>
        public System.DateTime A(DUB request)
        {
            if (request != null)
            {
                lock (this.fileLock)
                {
                    try
                    {
                        if (System.IO.File.Exists(request.OutputPath))
                        {
                            return System.IO.File.GetCreationTime(request.OutputPath);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return System.DateTime.MinValue;
        }

        /// <summary>
        /// The argument's static type only picks this overload. The DUB overload then dispatches on
        /// the runtime type to choose the download path.
        /// </summary>
        public P A(O key, FUB request, URB<O> onCompleted, bool forceDownload = false, JUB onError = null)
        {
            return this.A(key, (DUB)request, onCompleted, forceDownload, onError);
        }

        public P A(O key, IUB<P> request, URB<O> onCompleted, bool forceDownload = false, JUB onError = null)
        {
            return this.A(key, (DUB)request, onCompleted, forceDownload, onError);
        }

        /// <summary>
        /// Sequence: reject bad input, then (unless forceDownload) try memory, then the file cache.
        /// Next it checks whether a download may run and, if so, starts it in the background. The
        /// caller always gets an immediate value, which may be cached, stale or a default. Fresh
        /// results come later through the background task, which receives onCompleted and onError.
        /// </summary>
        public P A(O key, DUB request, URB<O> onCompleted, bool forceDownload = false, JUB onError = null)
        {
            // A null key or a blank URL or path returns DefaultData at once, with no callbacks.
            if (key == null || string.IsNullOrWhiteSpace(request.Url) || string.IsNullOrWhiteSpace(request.OutputPath))
            {
                return this.DefaultData;
            }

            // Checked only after the input test, so invalid input never throws here.
            if (this.ProcessData == null)
            {
                throw new System.Exception(LDD.A(197091));
            }

            // Passed to the background task. It stays null when forceDownload is set or no file
            // exists.
            byte[] cachedBytes = null;
            // With forceDownload, data stays default(P) rather than DefaultData, and that is the
            // value returned in the cases below.
            P data = default(P);
            if (!forceDownload)
            {
                lock (this.cache)
                {
                    if (this.cache.ContainsKey(key))
                    {
                        return this.cache[key];
                    }
                }

                lock (this.fileLock)
                {
                    if (System.IO.File.Exists(request.OutputPath))
                    {
                        try
                        {
                            // A file that fails to read or process is reported to onError, and
                            // data stays default(P).
                            cachedBytes = System.IO.File.ReadAllBytes(request.OutputPath);
                            data = this.ProcessData(new System.IO.MemoryStream(cachedBytes));
                        }
                        catch (System.Exception ex)
                        {
                            if (onError != null)
                            {
                                onError(ex, request);
                            }
                        }

                        // Only processed non-null data is copied into memory, so the next call
                        // returns it without touching the file.
                        if (data != null)
                        {
                            this.B(key, data);
                        }

                        try
                        {
                            // Fresh means younger than CacheTimeOut by creation time. With a
                            // one-hour timeout, a file created 20 minutes ago is returned with no
                            // network use. A file two hours old falls through to a download, but
                            // its data is still what this call returns.
                            if (System.DateTime.Now - System.IO.File.GetCreationTime(request.OutputPath) < this.CacheTimeOut && data != null)
                            {
                                return data;
                            }
                        }
                        catch
                        {
                            if (onError != null)
                            {
                                onError(new System.Exception(LDD.A(197150)), request);
                            }

                            return data;
                        }
                    }
                    else
                    {
                        // No file exists yet, so the caller gets DefaultData while the download
                        // proceeds.
                        data = this.DefaultData;
                    }
                }
            }

            try
            {
                // No download is started when CUB.IsOnline is false or CUB.A(request) is true.
                // onError gets a WebException, and the best data found so far is returned.
                if (!CUB.IsOnline || CUB.A(request))
                {
                    if (onError != null)
                    {
                        onError(new System.Net.WebException(LDD.A(194934)), request);
                    }

                    return data;
                }
            }
            catch (System.Exception ex)
            {
                if (onError != null)
                {
                    onError(ex, request);
                }

                return data;
            }

            // IUB<P> is tested first. A DUB of any other type starts no task, and the current data
            // is returned.
            if (request is IUB<P>)
            {
                IUB<P> handlerRequest = request as IUB<P>;
                // The task is not awaited, so this call returns at once. Any exception thrown
                // inside the task is not observed here.
                this.taskFactory.StartNew(() => this.RunHandlerRequest(key, handlerRequest, onCompleted, cachedBytes, onError)).ConfigureAwait(false);
            }
            else if (request is FUB)
            {
                FUB webRequest = request as FUB;
                this.taskFactory.StartNew(() => this.RunWebDownload(key, webRequest, onCompleted, cachedBytes, onError)).ConfigureAwait(false);
            }

            return data;
        }

        /// <summary>
        /// Forwards to B, so both names store through the same locked write.
        /// </summary>
        internal void A(O key, P value)
        {
            this.B(key, value);
        }

        /// <summary>
        /// Indexer assignment adds the entry or overwrites an existing value for the same key.
        /// </summary>
        internal void B(O key, P value)
        {
            lock (this.cache)
            {
                this.cache[key] = value;
            }
        }

        /// <summary>
        /// Passes a quarter of the current entry count to the cache's B, using integer division.
        /// Ten entries give 2, and three entries give 0.
        /// </summary>
        public void A()
        {
            lock (this.cache)
            {
                this.cache.B(this.cache.Count / 4);
            }
        }

    }

}

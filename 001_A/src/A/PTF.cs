/*
 * Caches values of type T1 keyed by T0 in a locked in-memory dictionary and as files under a base
 * directory, and downloads missing or outdated entries from each request's URL. C is the entry
 * point: it tries memory, then the output file, then an optional fallback file, and when nothing
 * is found or the disk copy is outdated it registers the request under its URL and queues a
 * download on a scheduler capped at the concurrency level. Later callers for the same URL join the
 * pending list instead of starting another download. The completion handlers convert the bytes,
 * fill the memory cache, write the file and hand the result to every waiting request. Failures,
 * timeouts and cancellation go through one handler that clears the URL's pending state and passes
 * the error to each waiting request; separate locks guard memory (fet), pending requests (fev),
 * started downloads (few) and file access (feq), and C takes fer around all of them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
    [DebuggerDisplay("{Count} images")]
    internal class PTF<T0, T1>
    {
        #region Fields
        /// <summary>
        /// 30000 ms, the same length as the literal 30-second waits in both download methods.
        /// </summary>
        protected const int feo = 30000;
        /// <summary>
        /// Default decompression for downloads; because it already includes GZip, the gzip retry in
        /// the completion handler is taken only when a caller passes a set without it.
        /// </summary>
        protected const DecompressionMethods fep = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        protected readonly object feq;
        /// <summary>
        /// Serialises the whole lookup in C, so checking for a pending URL and registering it
        /// happen as one step.
        /// </summary>
        protected readonly object fer;
        protected readonly LimitedConcurrencyLevelTaskScheduler fes;
        /// <summary>
        /// Memory cache from key to value; every access locks on the dictionary itself.
        /// </summary>
        protected readonly Dictionary<T0, T1> fet;
        protected readonly TaskFactory feu;
        /// <summary>
        /// Requests waiting on each URL, compared ignoring case, unlike few. The first entry is the
        /// request that started the download; later ones were appended by R.
        /// </summary>
        protected readonly Dictionary<string, List<STF<T0>>> fev;
        /// <summary>
        /// URLs whose HTTP GET has actually started; Y() keeps the pending lists of these URLs, and
        /// N won't remove requests from them.
        /// </summary>
        protected readonly HashSet<string> few;
        /// <summary>
        /// Paths of files and directories known to exist, used to skip disk checks; only the age
        /// sweep removes entries.
        /// </summary>
        protected readonly HashSet<string> fex;
        /// <summary>
        /// Token source and its token handed to queued downloads; Y() cancels the source and
        /// replaces both, so later downloads get a live token.
        /// </summary>
        protected CancellationTokenSource fey;
        protected CancellationToken fez;
        private string baseDirectory;
        private T1 defaultValue;
        private string identifier;
        private bool useMemoryCache;
        private bool waitForDiskCache;
        private ANF<T0, T1> byteConvertor;
        private DTF<T0, T1> fileConvertor;
        private QNF<T0, T1> preProcessor;
        private FTF<T0, T1> processFromFallback;
        /// <summary>
        /// Age at which a disk file counts as outdated. It is never set in the constructor, so it
        /// starts at zero and every existing file is then outdated.
        /// </summary>
        private TimeSpan timeout;
        #endregion

        /// <summary>
        /// Uses a random GUID string as identifier and a concurrency level of 6.
        /// </summary>
        public PTF(T1 defaultValue, ANF<T0, T1> byteConvertor, DTF<T0, T1> fileConvertor,
            string baseDirectory)
            : this(defaultValue,
            byteConvertor,
            fileConvertor,
            Guid.NewGuid().ToString(), baseDirectory, 6)
        {
        }

        /// <summary>
        /// byteConvertor is required because it converts downloaded bytes and, when fileConvertor
        /// is null, disk files too. A failure to create the base directory is logged, not thrown,
        /// and the path is still used.
        /// </summary>
        public PTF(T1 defaultValue, ANF<T0, T1> byteConvertor, DTF<T0, T1> fileConvertor, string identifier, string baseDirectory, int concurrencyLevel = 6)
        {
            if (null == byteConvertor) {
                throw new ArgumentNullException("byteConvertor");
            }
            DefaultValue = defaultValue;
            Identifier = identifier;
            ByteConvertor = byteConvertor;
            FileConvertor = fileConvertor;
            UseMemoryCache = true;
            fet = new Dictionary<T0, T1>();
            fev = new Dictionary<string, List<STF<T0>>>(StringComparer.InvariantCultureIgnoreCase);
            few = new HashSet<string>();
            fex = new HashSet<string>();
            fer = new object();
            feq = new object();
            // At most concurrencyLevel download tasks run at once; each holds its slot while it
            // waits for its download to finish.
            fes = new LimitedConcurrencyLevelTaskScheduler(concurrencyLevel);
            feu = new TaskFactory(fes);
            fey = new CancellationTokenSource();
            fez = fey.Token;
            BaseDirectory = baseDirectory;
            IIL.C("Cache:", "base directory for {0}: {1}", new object[] { Identifier, BaseDirectory });
            try {
                if (!Directory.Exists(baseDirectory)) {
                    Directory.CreateDirectory(baseDirectory);
                }
                // Recorded as known to exist; skipped when creating the directory throws.
                fex.Add(baseDirectory);
            }
            catch (Exception exception) {
                IIL.D(exception);
            }
        }

        public string BaseDirectory
        {
            get
            {
                return baseDirectory;
            }
            private set
            {
                baseDirectory = value;
            }
        }

        public T1 DefaultValue
        {
            get
            {
                return defaultValue;
            }
            private set
            {
                defaultValue = value;
            }
        }

        public string Identifier
        {
            get
            {
                return identifier;
            }
            private set
            {
                identifier = value;
            }
        }

        public bool UseMemoryCache
        {
            get
            {
                return useMemoryCache;
            }
            set
            {
                useMemoryCache = value;
            }
        }

        public bool WaitForDiskCache
        {
            get
            {
                return waitForDiskCache;
            }
            set
            {
                waitForDiskCache = value;
            }
        }

        [IndexerName("D")]
        public virtual T1 this[T0 key]
        {
            get
            {
                if (!UseMemoryCache) {
                    IIL.Z("Try Get key from InMemoryCahce, but no caching is use", new object[0]);
                    return default(T1);
                }
                lock (fet) {
                    if (fet.ContainsKey(key)) {
                        T1 value = fet[key];
                        return value;
                    }
                }
                return DefaultValue;
            }
            set
            {
                if (!UseMemoryCache) {
                    IIL.Z("Try Set key[value] into InMemoryCahce, but no caching is use", new object[0]);
                    return;
                }
                lock (fet) {
                    fet[key] = value;
                }
            }
        }

        [IndexerName("D")]
        internal virtual T1 this[STF<T0> request]
        {
            get
            {
                return C(request);
            }
        }

        public ANF<T0, T1> ByteConvertor
        {
            get
            {
                return byteConvertor;
            }
            private set
            {
                byteConvertor = value;
            }
        }

        public DTF<T0, T1> FileConvertor
        {
            get
            {
                return fileConvertor;
            }
            private set
            {
                fileConvertor = value;
            }
        }

        public QNF<T0, T1> PreProcessor
        {
            get
            {
                return preProcessor;
            }
            set
            {
                preProcessor = value;
            }
        }

        public FTF<T0, T1> ProcessFromFallback
        {
            get
            {
                return processFromFallback;
            }
            set
            {
                processFromFallback = value;
            }
        }

        public TimeSpan Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }

        /// <summary>
        /// Counts memory entries only, not files on disk.
        /// </summary>
        public int Count
        {
            get
            {
                lock (fet) {
                    return fet.Count;
                }
            }
        }

        public virtual T1 C(STF<T0> request)
        {
            return C(request, false);
        }

        /// <summary>
        /// Never waits for a download. The caller gets whatever memory or disk holds now, and a
        /// queued download delivers the fresh value to the request later through its Result.
        /// forceDownload queues a refresh even on a hit.
        /// </summary>
        public virtual T1 C(STF<T0> request, bool forceDownload)
        {
            if (null == request) {
                throw new ArgumentNullException("key");
            }
            // Starts as DefaultValue, but on a full miss the out parameter of TryReadFromDisk
            // overwrites it, so the final return then gives default(T1).
            T1 value = DefaultValue;
            bool isOutdated = true;
            lock (fer) {
                // R appends this request to the existing pending list, so it receives that
                // download's result; this caller only gets what memory already holds.
                if (R(request)) {
                    IIL.C("Wait for active Task", "an active task is currently setting - key[{0}]", new object[] { request.URL });
                    if (UseMemoryCache) {
                        V(request, out value);
                    }
                    return value;
                }
                if (UseMemoryCache) {
                    if (V(request, out value)) {
                        IIL.C("Wait for active Task(out true)", "Found object in InMemoCache key: {0}", new object[] { request.URL });
                        if (forceDownload) {
                            IIL.C("Wait for active Task(out true)", "donwloading on behalf - key: {0}", new object[] { request.URL });
                            // R returned false above under the same fer lock, so no entry exists
                            // for this URL when RegisterTask adds one.
                            RegisterTask(request);
                            O(request);
                        }
                        return value;
                    }
                }
                // A disk hit is copied into memory. A file older than Timeout is still returned,
                // but a refresh is queued.
                if (TryReadFromDisk(request.OutputPath, request, out isOutdated, out value)) {
                    IIL.C("Found local file", "key: {0}", new object[] { request.URL });
                    if (UseMemoryCache) {
                        this[request.ID] = value;
                    }
                    if (forceDownload || isOutdated) {
                        IIL.C("Found local file", "donwloading on behalf - key: {0}", new object[] { request.URL });
                        try {
                            RegisterTask(request);
                            O(request);
                        }
                        catch (Exception exception) {
                            IIL.Z(exception);
                        }
                    }
                    return value;
                }
                // The fallback file is read only when the primary file is missing or unreadable.
                // ProcessFromFallback can reshape its value before caching, and any download still
                // writes to OutputPath.
                if (!string.IsNullOrEmpty(request.FallBackOutputPath)) {
                    IIL.C("Use FallBack", "trying fallback output path", new object[0]);
                    if (TryReadFromDisk(request.FallBackOutputPath, request, out isOutdated, out value)) {
                        if (ProcessFromFallback != null) {
                            value = ProcessFromFallback(value, request);
                        }
                        if (UseMemoryCache) {
                            this[request.ID] = value;
                        }
                        if (forceDownload || isOutdated) {
                            IIL.C("Fallback found, donwloding on behalf", "donwloading on behalf - key: {0}", new object[] { request.URL });
                            RegisterTask(request);
                            O(request);
                        }
                        return value;
                    }
                }
                // Nothing found anywhere: register and queue the download; the caller gets
                // default(T1) for now.
                RegisterTask(request);
                O(request);
            }
            return value;
        }

        /// <summary>
        /// Starts a new pending list holding only this request. Dictionary.Add throws if the URL
        /// (ignoring case) is already registered, which is why C checks R first under fer.
        /// </summary>
        private void RegisterTask(STF<T0> request)
        {
            lock (fev) {
                List<STF<T0>> tasks = new List<STF<T0>>();
                tasks.Add(request);
                fev.Add(request.URL, tasks);
            }
        }

        /// <summary>
        /// Plain key lookup that ignores UseMemoryCache.
        /// </summary>
        public virtual bool Z(T0 key)
        {
            lock (fet) {
                return fet.ContainsKey(key);
            }
        }

        /// <summary>
        /// Checks the disk every time, without consulting or updating fex.
        /// </summary>
        public virtual bool G(STF<T0> request)
        {
            KTL.D("data", request);
            if (string.IsNullOrEmpty(request.OutputPath)) {
                return false;
            }
            lock (feq) {
                string path = Path.Combine(BaseDirectory, request.OutputPath);
                return File.Exists(path);
            }
        }

        /// <summary>
        /// A path already in fex counts as present without touching the disk; a confirmed file is
        /// added. fex is read here before feq is taken.
        /// </summary>
        internal virtual bool G(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath)) {
                return false;
            }
            string path = Path.Combine(BaseDirectory, relativePath);
            if (fex.Contains(path)) {
                return true;
            }
            lock (feq) {
                if (File.Exists(path)) {
                    fex.Add(path);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Joins an existing download: the request is appended to the URL's pending list and will
        /// receive that result. Returns false without registering anything when no list exists.
        /// </summary>
        public virtual bool R(STF<T0> request)
        {
            lock (fev) {
                if (fev.ContainsKey(request.URL)) {
                    fev[request.URL].Add(request);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Like R but only checks; it never appends.
        /// </summary>
        public virtual bool J(STF<T0> request)
        {
            lock (fev) {
                return fev.ContainsKey(request.URL);
            }
        }

        /// <summary>
        /// True only once the HTTP GET has started, not while the download is merely queued.
        /// </summary>
        public virtual bool U(STF<T0> request)
        {
            lock (few) {
                return few.Contains(request.URL);
            }
        }

        protected virtual bool V(STF<T0> request, out T1 value)
        {
            return V(request.ID, out value);
        }

        /// <summary>
        /// Z and the indexer lock fet again, which Monitor allows on the same thread. The indexer
        /// gives default(T1) when memory caching is off, so a hit then yields default(T1); a miss
        /// yields DefaultValue.
        /// </summary>
        protected virtual bool V(T0 key, out T1 value)
        {
            lock (fet) {
                if (Z(key)) {
                    value = this[key];
                    return true;
                }
            }
            value = DefaultValue;
            return false;
        }

        /// <summary>
        /// Returns a disk value only when it is fresh. A missing, unreadable or outdated file gives
        /// default(T1), not DefaultValue, and nothing is stored in memory.
        /// </summary>
        internal virtual T1 H(STF<T0> request)
        {
            T1 value;
            bool isOutdated;
            bool found = TryReadFromDisk(request.OutputPath, request, out isOutdated, out value);
            if (true == found) {
                if (!isOutdated) {
                    return value;
                }
            }
            return default(T1);
        }

        /// <summary>
        /// Loads the disk value into memory through the indexer, which drops it when memory caching
        /// is off. Returns true for outdated files too, leaving isOutdated to tell the caller.
        /// </summary>
        protected virtual bool X(STF<T0> request, out bool isOutdated)
        {
            T1 value;
            if (TryReadFromDisk(request.OutputPath, request, out isOutdated, out value)) {
                this[request.ID] = value;
                return true;
            }
            isOutdated = true;
            return false;
        }

        /// <summary>
        /// FileConvertor, when set, reads the file itself. Otherwise the bytes go to ByteConvertor,
        /// first passed through D.au into a memory buffer when SaveEncrypted is set. Any exception,
        /// including one thrown by a convertor, is logged and reported as a miss with isOutdated
        /// true.
        /// </summary>
        private bool TryReadFromDisk(string relativePath, STF<T0> request, out bool isOutdated, out T1 value)
        {
            try {
                string path = Path.Combine(BaseDirectory, relativePath);
                lock (feq) {
                    if (File.Exists(path)) {
                        if (!fex.Contains(path)) {
                            fex.Add(path);
                        }
                        if (FileConvertor != null) {
                            value = FileConvertor(path, request);
                        }
                        else {
                            if (request.SaveEncrypted) {
                                D cipher = new D(request.EncryptionToken);
                                byte[] outputBytes;
                                using (MemoryStream decrypted = new MemoryStream()) {
                                    using (FileStream input = File.OpenRead(path)) {
                                        cipher.au(input, decrypted);
                                    }
                                    decrypted.Position = 0;
                                    value = ByteConvertor(decrypted.ToArray(), request, out outputBytes);
                                }
                            }
                            else {
                                byte[] outputBytes;
                                value = ByteConvertor(File.ReadAllBytes(path), request, out outputBytes);
                            }
                        }
                        Java.IO.File file = new Java.IO.File(path);
                        // Java's lastModified is in milliseconds since the Unix epoch, so the
                        // current UTC time is put on the same scale. Example: a one-hour Timeout
                        // and a file modified 30 minutes ago give 1,800,000 < 3,600,000, so the
                        // file is not outdated. With the default zero Timeout every file is
                        // outdated.
                        isOutdated = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds - file.LastModified() >= Timeout.TotalMilliseconds;
                        return true;
                    }
                }
            }
            catch (Exception exception) {
                IIL.D(exception);
            }
            value = default(T1);
            isOutdated = true;
            return false;
        }

        public virtual void I(STF<T0> request, byte[] bytes)
        {
            I(request, bytes, true);
        }

        /// <summary>
        /// Writes bytes to OutputPath under the base directory, creating its directory if needed,
        /// and does nothing when OutputPath is empty. The write runs under feq, so it can't
        /// interleave with reads of the same file.
        /// </summary>
        public virtual void I(STF<T0> request, byte[] bytes, bool retryAfterCleanUp)
        {
            if (null == request) {
                throw new ArgumentNullException("key");
            }
            if (null == bytes) {
                throw new ArgumentNullException("bytes");
            }
            if (string.IsNullOrEmpty(request.OutputPath)) {
                return;
            }
            string path = Path.Combine(BaseDirectory, request.OutputPath);
            string directory = Path.GetDirectoryName(path);
            IIL.Z("Cache", "save bytes to disk: " + directory, new object[0]);
            lock (feq) {
                try {
                    // A directory that already exists but isn't in fex is checked again on every
                    // write, since only newly created directories are recorded.
                    if (!fex.Contains(directory)) {
                        if (!Directory.Exists(directory)) {
                            Directory.CreateDirectory(directory);
                            fex.Add(directory);
                        }
                    }
                    // Encrypted saves go through D.C straight into the file; TryReadFromDisk reads
                    // such files through D.au with the same EncryptionToken.
                    if (request.SaveEncrypted) {
                        using (MemoryStream input = new MemoryStream(bytes)) {
                            input.Position = 0;
                            D cipher = new D(request.EncryptionToken);
                            using (FileStream output = File.Create(path)) {
                                cipher.C(input, output);
                            }
                        }
                    }
                    else {
                        File.WriteAllBytes(path, bytes);
                    }
                    if (!fex.Contains(path)) {
                        fex.Add(path);
                    }
                }
                catch (IOException exception) {
                    IIL.Z("Cache", exception.ToString(), new object[0]);
                    // On a quota IOException the first attempt sweeps files not accessed for 7
                    // days and retries once with retryAfterCleanUp false. If that also fails, a
                    // sweep runs with 7 / 2, which is integer division and so 3 days, and the
                    // bytes stay unwritten. Other IOExceptions are only logged.
                    if (exception.Message.ToLower().Contains("diskquotausageexceed")) {
                        if (retryAfterCleanUp) {
                            Y(TimeSpan.FromDays(7), "*.*");
                            I(request, bytes, false);
                        }
                        else {
                            Y(TimeSpan.FromDays(7 / 2), "*.*");
                        }
                    }
                }
                catch (Exception exception) {
                    IIL.D(exception);
                }
            }
        }

        /// <summary>
        /// Queues the download for a registered request. Being offline, or failing the online
        /// check, fails every request pending on the URL at once. When the request has a
        /// ContinueWith request, C runs for it after this task ends, whatever the task's outcome.
        /// </summary>
        protected virtual void O(STF<T0> request)
        {
            try {
                if (!YTF.IsOnline) {
                    IIL.G("Aborting download because device is offline: {0}", new object[] { request.URL });
                    Y(request, new WebException("NetworkNotAvailable"));
                    return;
                }
            }
            catch (Exception exception) {
                Y(request, exception);
                return;
            }
            // JTF requests must first pass NBL.D; when it returns false, every pending request
            // fails with a WebException. Their task is started without fez, so only the checks
            // inside Y(JTF, token) see cancellation.
            JTF<T0, T1> youTubeRequest = request as JTF<T0, T1>;
            if (youTubeRequest != null) {
                string localYouTubeUrl = string.Empty;
                if (!NBL.D(youTubeRequest.URL, out localYouTubeUrl, false, true)) {
                    IIL.R("localYouTubeUrl: null or empty", new object[0]);
                    Y(request, new WebException("couldn't obtain localYouTubeUrl"));
                    return;
                }
                try {
                    Task task = feu.StartNew(delegate () {
                        Y(youTubeRequest, this.fez);
                    });
                    task.ConfigureAwait(false);
                    if (request.ContinueWith != null) {
                        Task<T1> continuation = task.ContinueWith(previous => this.C(request.ContinueWith));
                    }
                }
                catch (TaskCanceledException) {
                }
                catch (Exception exception) {
                    IIL.D("Failed to start Task: {0}", new object[] { exception.ToString() });
                    Y(request, exception);
                }
                return;
            }
            try {
                // Passing fez to StartNew lets a cancel from Y() drop the task before it runs.
                Task task = feu.StartNew(delegate () {
                    Y(request, this.fez);
                }, fez);
                task.ConfigureAwait(false);
                if (request.ContinueWith != null) {
                    Task<T1> continuation = task.ContinueWith(previous => this.C(request.ContinueWith));
                }
            }
            catch (TaskCanceledException) {
            }
            catch (Exception exception) {
                IIL.D("Failed to start Task: {0}", new object[] { exception.ToString() });
                Y(request, exception);
            }
        }

        /// <summary>
        /// Runs on the limited scheduler and blocks its slot until the PerformRequestHandler
        /// callback sets the handle or 30 seconds pass. A cancelled token, or a pending entry
        /// already removed by Y(), fails the requests before any request is made.
        /// </summary>
        protected void Y(JTF<T0, T1> request, CancellationToken cancellationToken)
        {
            AutoResetEvent waitHandle = new AutoResetEvent(false);
            if (cancellationToken.IsCancellationRequested) {
                Y(request, new TaskCanceledException("Task was canceled before it could start"));
                return;
            }
            lock (fev) {
                if (!fev.ContainsKey(request.URL)) {
                    Y(request, new TaskCanceledException("Task was canceled before it could start"));
                    return;
                }
            }
            request.PerformRequestHandler(result => Y(request, result.ByteArray, result.DBReturn, result.Exceptions, waitHandle));
            // On timeout the pending requests fail; a callback that arrives later finds no pending
            // entry for the URL and only logs.
            if (!waitHandle.WaitOne(30000)) {
                IIL.C("Wait for request to finish", new object[0]);
                Y(request, new TaskCanceledException("Parallel task has timed out"));
            }
        }

        /// <summary>
        /// Performs the HTTP GET. The URL is added to few only after the cancel and pending checks;
        /// from then on Y() leaves its pending list alone and N can't remove requests from it.
        /// </summary>
        protected void Y(STF<T0> request, CancellationToken cancellationToken, DecompressionMethods decompression = fep)
        {
            Uri uri;
            try {
                uri = new Uri(request.URL);
            }
            catch (Exception exception) {
                IIL.Z("Failed to get new Uri object for: {0}", new object[] { exception.ToString() });
                Y(request, exception);
                return;
            }
            AutoResetEvent waitHandle = new AutoResetEvent(false);
            if (cancellationToken.IsCancellationRequested) {
                Y(request, new TaskCanceledException("Task was canceled before it could start"));
                return;
            }
            lock (fev) {
                if (!fev.ContainsKey(request.URL)) {
                    Y(request, new TaskCanceledException("Task was canceled before it could start"));
                    return;
                }
            }
            IIL.C("Cache", "going to perform GET for: {0}", new object[] { request.URL });
            lock (few) {
                few.Add(request.URL);
            }
            // The completion handler receives the wait handle, token and decompression set, so a
            // gzip retry can restart the whole GET. User-Agent is added only when the headers lack
            // one.
            using (CVL client = new CVL()) {
                if (request.WebHeaderCollection != null) {
                    client.Headers = request.WebHeaderCollection;
                }
                if (client.Headers != null) {
                    if (!client.Headers.AllKeys.Contains("User-Agent")) {
                        client.Headers.Add("User-Agent", "Pelvedor");
                    }
                }
                client.AutomaticDecompression = decompression;
                client.DownloadDataCompleted += delegate (object sender, DownloadDataCompletedEventArgs args) {
                    Y(request, args, waitHandle, cancellationToken, decompression);
                };
                client.DownloadDataAsync(uri, request.WebHeaderCollection);
            }
            // Blocks this scheduler thread until the completion handler's finally sets the handle;
            // after 30 seconds the pending requests fail with a TaskCanceledException.
            if (!waitHandle.WaitOne(30000)) {
                IIL.Z("---- wait for webclient has timed out!!! ------", new object[0]);
                Y(request, new TaskCanceledException("Parallel task has timed out"));
            }
        }

        /// <summary>
        /// Withdraws one request from its URL's pending list and drops the URL when the list
        /// becomes empty. Once the GET has started, nothing is removed, so the request still
        /// receives the result. Locks fev then few, the same order Y() uses.
        /// </summary>
        internal void N(STF<T0> request)
        {
            lock (fev) {
                lock (few) {
                    if (few.Contains(request.URL)) {
                        return;
                    }
                }
                List<STF<T0>> tasks;
                if (fev.TryGetValue(request.URL, out tasks)) {
                    tasks.Remove(request);
                    if (tasks.Count() == 0) {
                        fev.Remove(request.URL);
                    }
                }
            }
        }

        /// <summary>
        /// Completion handler for the GET. Errors and cancellation fail every pending request, and
        /// an empty body fails them with ArgumentNullException. On success the whole pending list
        /// leaves fev before conversion, so requests that join afterwards start a new download. The
        /// finally releases the waiting GET thread on every path.
        /// </summary>
        protected void Y(STF<T0> request, DownloadDataCompletedEventArgs args, AutoResetEvent waitHandle, CancellationToken cancellationToken = default(CancellationToken), DecompressionMethods decompression = fep)
        {
            try {
                IIL.C("CMDCache", "Result for " + request.URL, new object[0]);
                if (null != args.Error) {
                    if (null != args.Error.InnerException) {
                        // A decompression error retries the GET with GZip added, but only when the
                        // current set lacks it. The retry runs synchronously inside this handler,
                        // and the finally then releases the original wait.
                        if ("Decompression data error" == args.Error.InnerException.Message) {
                            if (!decompression.HasFlag(DecompressionMethods.GZip)) {
                                Y(request, cancellationToken, decompression | DecompressionMethods.GZip);
                                return;
                            }
                        }
                    }
                }
                if (null != args.Error || args.Cancelled) {
                    Y(request, args.Error ?? new Exception("The given task has been marked as canceled!"));
                    return;
                }
                if (null == args.Result || args.Result.Length < 1) {
                    Y(request, new ArgumentNullException("bytes", "Result bytes are null or of length zero"));
                    return;
                }
                lock (few) {
                    few.Remove(request.URL);
                }
                List<STF<T0>> tasks;
                lock (fev) {
                    if (fev.TryGetValue(request.URL, out tasks)) {
                        fev.Remove(request.URL);
                    }
                    else {
                        IIL.Z("CacheMissingTaskInfo for: {0}", new object[] { request.URL });
                        return;
                    }
                }
                // Conversion is shared only between consecutive requests with equal IDs: for IDs
                // a, a, b the bytes are converted and written twice, and for a, b, a three times.
                // The first task always counts as new.
                T0 previousId = default(T0);
                bool hasPreviousId = false;
                object result = null;
                foreach (STF<T0> task in tasks) {
                    byte[] outputBytes = args.Result;
                    bool isNewId = !hasPreviousId || !object.Equals(task.ID, previousId);
                    hasPreviousId = true;
                    previousId = task.ID;
                    if (isNewId) {
                        // When PreProcessor is set it replaces ByteConvertor and the raw bytes are
                        // written. ByteConvertor can hand back different bytes through
                        // outputBytes, and those bytes are what goes to disk.
                        T1 item = PreProcessor != null ? PreProcessor(args.Result, task) : ByteConvertor(args.Result, task, out outputBytes);
                        if (UseMemoryCache) {
                            lock (fet) {
                                fet[task.ID] = item;
                            }
                        }
                        result = item;
                    }
                    task.Result = result;
                    // With memory caching on and WaitForDiskCache off, task.Z runs before the file
                    // is written; otherwise it runs after. Requests sharing an ID get the same
                    // result object and are not written again.
                    if (UseMemoryCache) {
                        if (!WaitForDiskCache) {
                            task.Z();
                        }
                    }
                    try {
                        if (isNewId) {
                            I(task, outputBytes);
                        }
                    }
                    catch (Exception exception) {
                        IIL.D(exception);
                    }
                    if (WaitForDiskCache || !UseMemoryCache) {
                        task.Z();
                    }
                }
            }
            finally {
                waitHandle.Set();
            }
        }

        /// <summary>
        /// Completion callback for the JTF path, where the value arrives already converted. An
        /// error, empty bytes or a default(T1) value fails every pending request. On success each
        /// pending request gets the same value and task.Z, and then the same bytes are written to
        /// its OutputPath, once per request rather than per ID.
        /// </summary>
        protected void Y(STF<T0> request, T1 value, byte[] bytes, Exception error, AutoResetEvent waitHandle)
        {
            try {
                if (null != error) {
                    Y(request, error);
                    return;
                }
                if (null == bytes || bytes.Length == 0) {
                    Y(request, new ArgumentNullException("bytes", "Result bytes are null or of length zero"));
                    return;
                }
                if (object.Equals(value, default(T1))) {
                    Y(request, new ArgumentException("Value", "Result object is null or of length zero"));
                    return;
                }
                lock (few) {
                    few.Remove(request.URL);
                }
                List<STF<T0>> tasks;
                lock (fev) {
                    if (fev.TryGetValue(request.URL, out tasks)) {
                        fev.Remove(request.URL);
                    }
                    else {
                        IIL.Z("CacheMissingTaskInfo for: {0}", new object[] { request.URL });
                        return;
                    }
                }
                foreach (STF<T0> task in tasks) {
                    if (UseMemoryCache) {
                        this[task.ID] = value;
                    }
                    task.Result = value;
                    task.Z();
                    try {
                        I(task, bytes);
                    }
                    catch (Exception exception) {
                        IIL.D(exception);
                    }
                }
            }
            finally {
                waitHandle.Set();
            }
        }

        /// <summary>
        /// Central failure path. It clears the URL from both sets and passes the error to each
        /// request in the pending list through G. When no list exists, for instance because a
        /// timeout already handled it, no request is touched.
        /// </summary>
        protected void Y(STF<T0> request, Exception error)
        {
            List<STF<T0>> tasks;
            lock (few) {
                few.Remove(request.URL);
            }
            lock (fev) {
                if (fev.TryGetValue(request.URL, out tasks)) {
                    fev.Remove(request.URL);
                }
            }
            if (tasks != null) {
                foreach (STF<T0> task in tasks) {
                    task.G(error);
                }
            }
        }

        /// <summary>
        /// Empties the memory cache and disposes every value that implements IDisposable, including
        /// values callers still hold. Disk files stay, and pending downloads stay unless
        /// cancelTasks is set, in which case Y() runs while fet is locked. A full garbage
        /// collection follows.
        /// </summary>
        internal void Y(bool cancelTasks = false)
        {
            lock (fet) {
                foreach (KeyValuePair<T0, T1> item in fet) {
                    if (null != item.Value) {
                        IDisposable disposable = item.Value as IDisposable;
                        if (disposable != null) {
                            disposable.Dispose();
                        }
                    }
                }
                fet.Clear();
                if (cancelTasks) {
                    Y();
                }
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Cancels the current token, so queued tasks started with it are dropped and download
        /// methods that have not yet reached their cancel check fail their requests. It then
        /// removes the pending lists of URLs whose GET has not started. Lists of downloads in
        /// progress stay, so their results still reach the waiting requests. A fresh token source
        /// serves later downloads.
        /// </summary>
        internal void Y()
        {
            lock (fev) {
                fey.Cancel();
                lock (few) {
                    foreach (string key in fev.Keys.Where(IsNotDownloading).ToList()) {
                        fev.Remove(key);
                    }
                }
                fey = new CancellationTokenSource();
                fez = fey.Token;
            }
        }

        /// <summary>
        /// Removes one memory entry, disposing its value when it implements IDisposable; returns
        /// false when the key is absent.
        /// </summary>
        public bool Y(T0 key)
        {
            bool removed = false;
            lock (fet) {
                if (fet.ContainsKey(key)) {
                    IDisposable disposable = fet[key] as IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                    removed = fet.Remove(key);
                }
            }
            return removed;
        }

        /// <summary>
        /// Absolute file path for the request; it does not check that the file exists.
        /// </summary>
        public string jsi(STF<T0> request)
        {
            KTL.D("data", request);
            return Path.Combine(BaseDirectory, request.OutputPath);
        }

        /// <summary>
        /// First tries OutputPath as given, which File resolves against the working directory when
        /// relative, then the path under BaseDirectory. Returns DateTime.MinValue when neither
        /// exists or access throws. The creation time is in local time.
        /// </summary>
        public DateTime jsj(STF<T0> request)
        {
            KTL.D("data", request);
            lock (feq) {
                try {
                    if (File.Exists(request.OutputPath)) {
                        return File.GetCreationTime(request.OutputPath);
                    }
                    if (File.Exists(jsi(request))) {
                        return File.GetCreationTime(jsi(request));
                    }
                }
                catch (Exception exception) {
                    IIL.Z(exception);
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Deletes files directly in BaseDirectory, without searching subdirectories, whose last
        /// access is at least maxAge ago in local time, and removes them from fex. Each file has
        /// its own try, so one failure doesn't stop the sweep, and feq is released between files.
        /// </summary>
        internal void Y(TimeSpan maxAge, string searchPattern = "*.*")
        {
            KTL.D("age", maxAge);
            KTL.C("searchPattern", searchPattern);
            string[] files = new string[0];
            lock (feq) {
                files = Directory.GetFiles(BaseDirectory, searchPattern);
            }
            foreach (string file in files) {
                try {
                    lock (feq) {
                        FileInfo fileInfo = new FileInfo(file);
                        if (null != fileInfo) {
                            // With a maxAge of 7 days, a file last accessed 8 days ago is deleted
                            // and one accessed 6 days ago is kept.
                            if (DateTime.Now - fileInfo.LastAccessTime >= maxAge) {
                                fileInfo.Delete();
                                fex.Remove(file);
                            }
                        }
                    }
                }
                catch (Exception exception) {
                    IIL.Z(exception.ToString(), new object[0]);
                }
            }
        }

        /// <summary>
        /// Reads few without locking; Y() calls it while holding few's lock.
        /// </summary>
        private bool IsNotDownloading(string url)
        {
            return !few.Contains(url);
        }
    }
}

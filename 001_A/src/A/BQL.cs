/*
 * Caches values built from downloaded bytes, keyed by request ID, in a memory dictionary and as
 * files under a base directory, and merges concurrent requests for one URL into a single HTTP
 * download. PL checks memory, then the output file, then the fallback file; when nothing is found,
 * the file is expired or a download is forced, it queues the request under its URL and starts the
 * download. OnDownloadCompleted converts the bytes, fills memory and disk and completes the
 * waiters, while a failure passes the error to them. Lock X is taken before Y wherever both are
 * held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    /// <summary>
    /// Generic cache where T0 is the request ID type and T1 the cached value type; the debugger
    /// shows the number of in-memory entries.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Count} images")]
    internal class HTL<T0, T1>
    {
        protected const int Q = 30000;

        protected const System.Net.DecompressionMethods N = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;

        /// <summary>
        /// Lock object taken around every file system access in this class.
        /// </summary>
        protected readonly object T;

        /// <summary>
        /// Lock that lets only one PL lookup run at a time, so checking the waiting lists and
        /// registering a new download happen as one step.
        /// </summary>
        protected readonly object J;

        /// <summary>
        /// In-memory cache from request ID to converted value, locked on itself.
        /// </summary>
        protected readonly Dictionary<T0, T1> I;

        /// <summary>
        /// Requests waiting on each URL, matched case-insensitively; an entry exists from the
        /// moment a download is queued until its result or error is handed out.
        /// </summary>
        protected readonly Dictionary<string, List<global::Pelvedor.ICacheRequest<T0>>> X;

        /// <summary>
        /// URLs whose HTTP transfer has actually started; unlike X it uses the default
        /// case-sensitive string comparison.
        /// </summary>
        protected readonly HashSet<string> Y;

        /// <summary>
        /// Full paths of directories and files known to exist, so repeated existence checks can
        /// skip the disk.
        /// </summary>
        protected readonly HashSet<string> D;

        /// <summary>
        /// Source of the token handed to each download; WL() cancels it and replaces it with a
        /// fresh one.
        /// </summary>
        protected CancellationTokenSource C;

        protected CancellationToken R;

        private string _baseDirectory;

        private T1 _defaultValue;

        private string _identifier;

        private bool _useMemoryCache;

        private bool _waitForDiskCache;

        private global::Pelvedor.DynamicConvertorDelegate<T0, T1> _byteConvertor;

        private global::Pelvedor.DynamicFromFileDelegate<T0, T1> _fileConvertor;

        private global::Pelvedor.DynamicPreProcessorDelegate<T0, T1> _preProcessor;

        private global::Pelvedor.DynamicProcessFromFallbackDelegate<T0, T1> _processFromFallback;

        private TimeSpan _timeout;

        public HTL(T1 defaultValue, global::Pelvedor.DynamicConvertorDelegate<T0, T1> byteConvertor, global::Pelvedor.DynamicFromFileDelegate<T0, T1> fileConvertor, string baseDirectory)
            : this(defaultValue, byteConvertor, fileConvertor, Guid.NewGuid().ToString(), baseDirectory, 6) { }
        /// <summary>
        /// A byte convertor is required, while the file convertor may be null. If creating the base
        /// directory fails, the error is only logged, and the directory is then left out of the
        /// known-paths set.
        /// </summary>
        public HTL(T1 defaultValue, global::Pelvedor.DynamicConvertorDelegate<T0, T1> byteConvertor, global::Pelvedor.DynamicFromFileDelegate<T0, T1> fileConvertor, string identifier, string baseDirectory, int reserved = 6)
        {
            if (byteConvertor == null)
            {
                throw new System.ArgumentNullException(OJK.N(80728));
            }
            DefaultValue = defaultValue;
            Identifier = identifier;
            ByteConvertor = byteConvertor;
            FileConvertor = fileConvertor;
            UseMemoryCache = true;
            this.I = new Dictionary<T0, T1>();
            this.X = new Dictionary<string, List<global::Pelvedor.ICacheRequest<T0>>>(StringComparer.OrdinalIgnoreCase);
            this.Y = new HashSet<string>();
            this.D = new HashSet<string>();
            this.J = new object();
            this.T = new object();
            this.C = new CancellationTokenSource();
            this.R = this.C.Token;
            BaseDirectory = baseDirectory;
            // Logs the identifier and base directory through YK.U.
            YK.U(OJK.N(3244), OJK.N(80747), new object[2] { Identifier, BaseDirectory });
            try
            {
                if (!System.IO.Directory.Exists(baseDirectory))
                {
                    System.IO.Directory.CreateDirectory(baseDirectory);
                }
                this.D.Add(baseDirectory);
            }
            catch (System.Exception ex)
            {
                YK.G(ex);
            }
        }

        public string BaseDirectory
        {
            get
            {
                return _baseDirectory;
            }
            private set
            {
                _baseDirectory = value;
            }
        }

        public T1 DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            private set
            {
                _defaultValue = value;
            }
        }

        public string Identifier
        {
            get
            {
                return _identifier;
            }
            private set
            {
                _identifier = value;
            }
        }

        public bool UseMemoryCache
        {
            get
            {
                return _useMemoryCache;
            }
            set
            {
                _useMemoryCache = value;
            }
        }

        public bool WaitForDiskCache
        {
            get
            {
                return _waitForDiskCache;
            }
            set
            {
                _waitForDiskCache = value;
            }
        }
        #region INDEXER

        [System.Runtime.CompilerServices.IndexerName("AL")]
        public virtual T1 this[T0 key]
        {
            // With the memory cache off this returns default(T1), not DefaultValue; a missing key
            // returns DefaultValue.
            get
            {
                T1 value;
                if (!UseMemoryCache)
                {
                    value = default(T1);
                    return value;
                }
                lock (I)
                {
                    if (I.ContainsKey(key))
                    {
                        value = I[key];
                        return value;
                    }
                }
                return DefaultValue;
            }
            // Writes are silently dropped while UseMemoryCache is false.
            set
            {
                if (UseMemoryCache)
                {
                    lock (I)
                    {
                        I[key] = value;
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.IndexerName("AL")]
        internal virtual T1 this[global::Pelvedor.ICacheRequest<T0> request] => PL(request);

        #endregion

        public global::Pelvedor.DynamicConvertorDelegate<T0, T1> ByteConvertor
        {
            get
            {
                return _byteConvertor;
            }
            private set
            {
                _byteConvertor = value;
            }
        }

        public global::Pelvedor.DynamicFromFileDelegate<T0, T1> FileConvertor
        {
            get
            {
                return _fileConvertor;
            }
            private set
            {
                _fileConvertor = value;
            }
        }

        public global::Pelvedor.DynamicPreProcessorDelegate<T0, T1> PreProcessor
        {
            get
            {
                return _preProcessor;
            }
            set
            {
                _preProcessor = value;
            }
        }

        public global::Pelvedor.DynamicProcessFromFallbackDelegate<T0, T1> ProcessFromFallback
        {
            get
            {
                return _processFromFallback;
            }
            set
            {
                _processFromFallback = value;
            }
        }

        public TimeSpan Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        public int Count
        {
            get
            {
                lock (this.I)
                {
                    return this.I.Count;
                }
            }
        }

        public virtual T1 PL(global::Pelvedor.ICacheRequest<T0> request)
        {
            return this.PL(request, false);
        }

        /// <summary>
        /// Returns the best value available right now and, when needed, starts a download whose
        /// result arrives later through the request's completion callback. download ends up true
        /// when nothing is found, the file read is expired, or forceDownload is set; the finally
        /// block then queues the request and starts the fetch. Example: a memory hit with
        /// forceDownload true returns the cached value and still downloads.
        /// </summary>
        public virtual T1 PL(global::Pelvedor.ICacheRequest<T0> request, bool forceDownload)
        {
            if (request == null)
            {
                throw new System.ArgumentNullException(OJK.N(80402));
            }
            T1 result = this.DefaultValue;
            bool download = false;
            lock (this.J)
            {
                try
                {
                    // If a download for this URL is already pending, the request joins its waiting
                    // list and only the memory value, or DefaultValue, is returned; no second
                    // download is started.
                    if (this.ML(request))
                    {
                        request.QL(OJK.N(80417));
                        this.SL(request, out result);
                        return result;
                    }
                    download = forceDownload;
                    if (this.SL(request, out result))
                    {
                        request.QL(OJK.N(80432));
                        return result;
                    }
                    download = true;
                    if (!string.IsNullOrEmpty(request.OutputPath))
                    {
                        // The out parameter receives the expired flag, so a file found but older
                        // than Timeout is returned now and still refreshed by a download.
                        if (this.TryReadFile(request.OutputPath, request, out download, out result))
                        {
                            this[request.ID] = result;
                            download |= forceDownload;
                            request.QL(OJK.N(80449));
                            return result;
                        }
                    }
                    if (!string.IsNullOrEmpty(request.FallBackOutputPath))
                    {
                        if (this.TryReadFile(request.FallBackOutputPath, request, out download, out result))
                        {
                            if (ProcessFromFallback != null)
                            {
                                // Values read from the fallback path may be reshaped by
                                // ProcessFromFallback before they are cached under the request ID.
                                result = ProcessFromFallback(result, request);
                            }
                            this[request.ID] = result;
                            download |= forceDownload;
                            request.QL(OJK.N(80458));
                            return result;
                        }
                    }
                }
                finally
                {
                    // This runs even after the early returns above, which is how a forced or
                    // expired result still triggers the download.
                    if (download)
                    {
                        request.QL(OJK.N(19287));
                        this.StartWaiting(request);
                        this.RL(request);
                    }
                    YK.H(OJK.N(80475), OJK.N(80482), new object[2] { request.History, request.LL });
                }
            }
            return result;
        }

        /// <summary>
        /// Withdraws one request from its URL's waiting list, but only while the transfer has not
        /// started; once the URL is in Y the request stays and is completed with the others. Empty
        /// lists are removed so the URL counts as not pending.
        /// </summary>
        internal void WL(global::Pelvedor.ICacheRequest<T0> request)
        {
            if (request.LL == null)
            {
                return;
            }
            lock (this.X)
            {
                lock (this.Y)
                {
                    if (this.Y.Contains(request.LL))
                    {
                        return;
                    }
                }
                List<global::Pelvedor.ICacheRequest<T0>> waiting;
                if (this.X.TryGetValue(request.LL, out waiting))
                {
                    waiting.Remove(request);
                    if (waiting.Count() == 0)
                    {
                        this.X.Remove(request.LL);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a waiting list only for a URL without one; the request is not added to an
        /// existing list here, because PL has already joined existing lists through ML.
        /// </summary>
        private void StartWaiting(global::Pelvedor.ICacheRequest<T0> request)
        {
            lock (this.X)
            {
                if (!this.X.ContainsKey(request.LL))
                {
                    this.X.Add(request.LL, new List<global::Pelvedor.ICacheRequest<T0>> { request });
                }
            }
        }

        public virtual bool JL(T0 key)
        {
            lock (this.I)
            {
                return this.I.ContainsKey(key);
            }
        }

        /// <summary>
        /// Checks the disk every time, unlike the string overload below, which remembers found
        /// files in D.
        /// </summary>
        public virtual bool IL(global::Pelvedor.ICacheRequest<T0> request)
        {
            PEL.Q(OJK.N(80402), request);
            if (string.IsNullOrEmpty(request.OutputPath))
            {
                return false;
            }
            lock (this.T)
            {
                return System.IO.File.Exists(System.IO.Path.Combine(BaseDirectory, request.OutputPath));
            }
        }

        /// <summary>
        /// Once a path is in D it counts as present without touching the disk, even if the file is
        /// deleted later by anything other than the age cleanup.
        /// </summary>
        internal virtual bool IL(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string fullPath = System.IO.Path.Combine(BaseDirectory, path);
            if (this.D.Contains(fullPath))
            {
                return true;
            }
            lock (this.T)
            {
                if (System.IO.File.Exists(fullPath))
                {
                    this.D.Add(fullPath);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the request to an existing waiting list and returns true, or returns false without
        /// registering anything when no download is pending for its URL.
        /// </summary>
        public virtual bool ML(global::Pelvedor.ICacheRequest<T0> request)
        {
            lock (this.X)
            {
                if (this.X.ContainsKey(request.LL))
                {
                    this.X[request.LL].Add(request);
                    return true;
                }
                return false;
            }
        }

        public virtual bool XL(global::Pelvedor.ICacheRequest<T0> request)
        {
            lock (this.X)
            {
                return this.X.ContainsKey(request.LL);
            }
        }

        public virtual bool YL(global::Pelvedor.ICacheRequest<T0> request)
        {
            lock (this.Y)
            {
                return this.Y.Contains(request.LL);
            }
        }

        protected virtual bool SL(global::Pelvedor.ICacheRequest<T0> request, out T1 value)
        {
            return this.SL(request.ID, out value);
        }

        protected virtual bool SL(T0 key, out T1 value)
        {
            if (UseMemoryCache)
            {
                lock (this.I)
                {
                    if (this.JL(key))
                    {
                        value = this[key];
                        return true;
                    }
                }
            }
            value = this.DefaultValue;
            return false;
        }

        /// <summary>
        /// Returns default(T1) rather than DefaultValue when the file is missing, unreadable or
        /// expired, and does not touch the memory cache.
        /// </summary>
        internal virtual T1 DL(global::Pelvedor.ICacheRequest<T0> request)
        {
            T1 value;
            bool expired;
            if (this.TryReadFile(request.OutputPath, request, out expired, out value))
            {
                if (!expired)
                {
                    return value;
                }
            }
            return default(T1);
        }

        /// <summary>
        /// Loads the file into the memory cache even when it is expired; expired is forced to true
        /// when nothing could be read.
        /// </summary>
        protected virtual bool BL(global::Pelvedor.ICacheRequest<T0> request, out bool expired)
        {
            T1 value;
            if (this.TryReadFile(request.OutputPath, request, out expired, out value))
            {
                this[request.ID] = value;
                return true;
            }
            expired = true;
            return false;
        }

        /// <summary>
        /// Returns true with the converted value whenever the file exists, and reports age
        /// separately through expired. Any exception is logged and treated as a missing file,
        /// giving default(T1) and expired true.
        /// </summary>
        private bool TryReadFile(string path, global::Pelvedor.ICacheRequest<T0> request, out bool expired, out T1 value)
        {
            try
            {
                string fullPath = System.IO.Path.Combine(BaseDirectory, path);
                lock (this.T)
                {
                    if (System.IO.File.Exists(fullPath))
                    {
                        if (!this.D.Contains(fullPath))
                        {
                            this.D.Add(fullPath);
                        }
                        Java.IO.File file;
                        // A file convertor, when set, reads the file itself; otherwise the bytes
                        // go through ByteConvertor, whose converted-bytes output is not used here.
                        if (FileConvertor != null)
                        {
                            value = FileConvertor(fullPath, request);
                        }
                        else
                        {
                            byte[] converted;
                            if (request.SaveEncrypted)
                            {
                                // When SaveEncrypted is set, the file is streamed through a JL
                                // built from the request's EncryptionToken into memory, and that
                                // buffer is what ByteConvertor receives.
                                JL cipher = new JL(request.EncryptionToken);
                                using (System.IO.MemoryStream decrypted = new System.IO.MemoryStream())
                                {
                                    using (System.IO.FileStream input = System.IO.File.OpenRead(fullPath))
                                    {
                                        cipher.J(input, decrypted);
                                    }
                                    decrypted.Position = 0L;
                                    value = ByteConvertor(decrypted.ToArray(), request, out converted);
                                }
                            }
                            else
                            {
                                value = this.ByteConvertor(System.IO.File.ReadAllBytes(fullPath), request, out converted);
                            }
                        }
                        file = new Java.IO.File(fullPath);
                        // Age is the current time in milliseconds since the Unix epoch minus the
                        // file's last-modified time, which Java's File reports on the same scale.
                        // Example: Timeout of 10 minutes and a file written 11 minutes ago gives
                        // 660000 >= 600000, so it is expired. With Timeout left at zero, every
                        // existing file counts as expired.
                        expired = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds - file.LastModified() >= Timeout.TotalMilliseconds;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
            value = default(T1);
            expired = true;
            return false;
        }

        public virtual void CL(global::Pelvedor.ICacheRequest<T0> request, byte[] data)
        {
            CL(request, data, true);
        }

        /// <summary>
        /// Writes the bytes to the request's output path, streamed through a JL when SaveEncrypted
        /// is set. A request without an output path is skipped. Errors are logged rather than
        /// thrown.
        /// </summary>
        public virtual void CL(global::Pelvedor.ICacheRequest<T0> request, byte[] data, bool retry)
        {
            if (request == null)
            {
                throw new System.ArgumentNullException(OJK.N(80402));
            }
            if (data == null)
            {
                throw new System.ArgumentNullException(OJK.N(80523));
            }
            if (string.IsNullOrEmpty(request.OutputPath))
            {
                return;
            }
            string filePath = System.IO.Path.Combine(BaseDirectory, request.OutputPath);
            string directory = System.IO.Path.GetDirectoryName(filePath);
            lock (this.T)
            {
                try
                {
                    // A directory is added to D only when it is created here, so an existing but
                    // unrecorded directory is checked with Directory.Exists on every write.
                    if (!this.D.Contains(directory))
                    {
                        if (!System.IO.Directory.Exists(directory))
                        {
                            System.IO.Directory.CreateDirectory(directory);
                            this.D.Add(directory);
                        }
                    }
                    if (request.SaveEncrypted)
                    {
                        using (System.IO.MemoryStream input = new System.IO.MemoryStream(data))
                        {
                            input.Position = 0L;
                            JL cipher = new JL(request.EncryptionToken);
                            using (System.IO.FileStream output = System.IO.File.Create(filePath))
                            {
                                cipher.I(input, output);
                            }
                        }
                    }
                    else
                    {
                        System.IO.File.WriteAllBytes(filePath, data);
                    }
                    if (!this.D.Contains(filePath))
                    {
                        this.D.Add(filePath);
                    }
                }
                catch (System.IO.IOException ex)
                {
                    YK.H(OJK.N(80536), ex.ToString(), new object[0]);
                    // For an IO error whose message contains the given text, files in the base
                    // directory not accessed for 7 days are deleted and the write is tried exactly
                    // once more; if that also fails, files idle for 3 days are deleted and no
                    // further attempt is made.
                    if (ex.Message.ToLower().Contains(OJK.N(54945)))
                    {
                        if (retry)
                        {
                            this.WL(System.TimeSpan.FromDays(7d), OJK.N(80557));
                            this.CL(request, data, false);
                        }
                        else
                        {
                            this.WL(System.TimeSpan.FromDays(3d), OJK.N(80557));
                        }
                    }
                }
                catch (Exception ex)
                {
                    YK.G(ex);
                }
            }
        }

        /// <summary>
        /// Starts the download without awaiting it. When offline, or if the online check throws,
        /// every waiter on the URL gets the error at once. Only exceptions thrown before the first
        /// await are caught here.
        /// </summary>
        protected virtual void RL(global::Pelvedor.ICacheRequest<T0> request)
        {
            try
            {
                if (!MAL.IsOnline)
                {
                    this.WL(request, new System.Net.WebException(OJK.N(80564)));
                    return;
                }
            }
            catch (Exception ex)
            {
                this.WL(request, ex);
                return;
            }
            try
            {
                // The continuation runs whether the download succeeded or failed, and then looks
                // up the chained request through PL.
                this.WL(request, this.R).ContinueWith(delegate (Task task)
                {
                    if (request.ContinueWith != null)
                    {
                        this.PL(request.ContinueWith);
                    }
                    return task;
                }).ConfigureAwait(false);
            }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                YK.G(OJK.N(80601), new object[] { ex.ToString() });
                this.WL(request, ex);
            }
        }

        /// <summary>
        /// Rejects cancelled requests, URLs that cannot be parsed, relative URLs and schemes not
        /// starting with the required prefix, in each case failing all waiters. It then marks the
        /// URL as active in Y, fetches the whole body with a new HttpClient carrying the request's
        /// headers, and hands the bytes or the error to the waiters.
        /// </summary>
        protected async Task WL(global::Pelvedor.ICacheRequest<T0> request, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                this.WL(request, new TaskCanceledException());
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(request.LL, UriKind.RelativeOrAbsolute, out uri))
            {
                this.WL(request, new TaskCanceledException());
                return;
            }
            if (!uri.IsAbsoluteUri || !uri.Scheme.StartsWith(OJK.N(31227), StringComparison.OrdinalIgnoreCase))
            {
                this.WL(request, new TaskCanceledException());
                return;
            }
            lock (this.Y)
            {
                this.Y.Add(request.LL);
            }
            DateTime started = DateTime.UtcNow;
            using (HttpClient client = HttpClientExtensions.WithHeaders(HttpClientExtensions.Create(default(TimeSpan)), request.WebHeaderCollection, false))
            {
                request.QL(OJK.N(562961));
                try
                {
                    try
                    {
                        byte[] data = await client.GetByteArrayAsync(request.LL);
                        request.QL(string.Format(OJK.N(562976), IU.T(data.LongLength)));
                        this.OnDownloadCompleted(request, data);
                    }
                    catch (HttpRequestException ex)
                    {
                        // The HTTP failure is logged to the request history with the status number
                        // VTL reads from the exception message.
                        request.QL(string.Format(OJK.N(562991), VTL.amj(ex)));
                        this.WL(request, ex);
                    }
                    catch (Exception ex)
                    {
                        request.QL(string.Format(OJK.N(563010), ex));
                        this.WL(request, ex);
                    }
                }
                finally
                {
                    request.QL(OJK.N(193785));
                    YK.H(OJK.N(80475), OJK.N(563027), new object[3] { uri.ToString(), request.History, TZL.Q(started) });
                }
            }
        }

        /// <summary>
        /// Hands one downloaded body to every request that was waiting on its URL. The URL leaves Y
        /// first, so new lookups start a fresh download instead of joining this batch.
        /// </summary>
        private void OnDownloadCompleted(global::Pelvedor.ICacheRequest<T0> request, byte[] data)
        {
            try
            {
                T0 lastId;
                object lastResult;
                lock (this.Y)
                {
                    this.Y.Remove(request.LL);
                }

                lastId = default(T0);
                bool hasLastId = false;
                lastResult = null;
                foreach (global::Pelvedor.ICacheRequest<T0> waiting in this.TakeWaiting(request.LL))
                {
                    // Conversion and disk write happen only when the ID differs from the previous
                    // waiter's. Example: IDs a, a, b convert twice and write twice, and the second
                    // a reuses the first result.
                    bool isNew = !hasLastId || !object.Equals(waiting.ID, lastId);
                    hasLastId = true;
                    lastId = waiting.ID;
                    if (isNew)
                    {
                        // ByteConvertor replaces data with its converted bytes, so later waiters
                        // and the disk write below receive those bytes rather than the raw
                        // download; the PreProcessor path leaves data unchanged.
                        T1 value = (this.PreProcessor != null) ? this.PreProcessor(data, waiting) : this.ByteConvertor(data, waiting, out data);
                        if (UseMemoryCache)
                        {
                            lock (this.I)
                            {
                                this.I[waiting.ID] = value;
                            }
                        }
                        lastResult = value;
                    }
                    waiting.Result = lastResult;
                    // KL is called exactly once per waiter: here, before the disk write, when the
                    // memory cache is on and disk writes need not be awaited; otherwise below,
                    // after the write.
                    if (UseMemoryCache)
                    {
                        if (!this.WaitForDiskCache)
                        {
                            waiting.KL();
                        }
                    }
                    try
                    {
                        if (isNew)
                        {
                            this.CL(waiting, data);
                        }
                    }
                    catch (Exception ex)
                    {
                        YK.G(ex);
                    }
                    if (this.WaitForDiskCache || !UseMemoryCache)
                    {
                        waiting.KL();
                    }
                }
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
        }

        /// <summary>
        /// Removes and returns the waiting list for the URL, so each waiter is completed by only
        /// one caller; returns null when none is registered.
        /// </summary>
        private System.Collections.Generic.IEnumerable<global::Pelvedor.ICacheRequest<T0>> TakeWaiting(string url)
        {
            System.Collections.Generic.List<global::Pelvedor.ICacheRequest<T0>> waiting = null;
            lock (this.X)
            {
                if (this.X.ContainsKey(url))
                {
                    this.X.TryGetValue(url, out waiting);
                    this.X.Remove(url);
                }
            }
            return waiting;
        }

        /// <summary>
        /// Clears the URL's active mark and takes its waiting list, then hands those requests to
        /// JDL.Q with a callback that reports the error to each through FL.
        /// </summary>
        protected void WL(global::Pelvedor.ICacheRequest<T0> request, System.Exception error)
        {
            lock (this.Y)
            {
                this.Y.Remove(request.LL);
            }
            JDL.Q<global::Pelvedor.ICacheRequest<T0>>(this.TakeWaiting(request.LL), delegate (global::Pelvedor.ICacheRequest<T0> waiting)
            {
                waiting.FL(error);
            });
        }

        /// <summary>
        /// Disposes every disposable cached value and empties the memory cache, optionally cancels
        /// downloads, and then forces a garbage collection.
        /// </summary>
        internal void WL(bool cancelDownloads = false)
        {
            lock (this.I)
            {
                foreach (KeyValuePair<T0, T1> entry in this.I)
                {
                    if (entry.Value != null)
                    {
                        System.IDisposable disposable = entry.Value as System.IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                this.I.Clear();
                if (cancelDownloads)
                {
                    this.WL();
                }
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Cancels the current token, so downloads not yet past their cancellation check stop, and
        /// drops waiting lists for URLs whose transfer has not started. Lists for active transfers
        /// stay so those requests still get a result. A fresh token is installed for later
        /// downloads.
        /// </summary>
        internal void WL()
        {
            lock (this.X)
            {
                this.C.Cancel();
                lock (this.Y)
                {
                    foreach (string url in this.X.Keys.Where(IsNotDownloading).ToList())
                    {
                        this.X.Remove(url);
                    }
                }
                this.C = new System.Threading.CancellationTokenSource();
                this.R = this.C.Token;
            }
        }

        /// <summary>
        /// Disposes the cached value if it is disposable before removing it; returns false when the
        /// key was not cached.
        /// </summary>
        public bool WL(T0 key)
        {
            bool removed = false;
            lock (this.I)
            {
                if (this.I.ContainsKey(key))
                {
                    System.IDisposable disposable = this.I[key] as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                    removed = this.I.Remove(key);
                }
            }
            return removed;
        }

        /// <summary>
        /// Combines the base directory with the request's output path without checking that the
        /// file exists.
        /// </summary>
        public string amg(global::Pelvedor.ICacheRequest<T0> request)
        {
            PEL.Q(OJK.N(80402), request);
            return System.IO.Path.Combine(BaseDirectory, request.OutputPath);
        }

        /// <summary>
        /// Tries the output path as given first, which resolves relative paths against the
        /// process's current directory, then the path under the base directory. Returns
        /// DateTime.MinValue when neither exists or an error occurs.
        /// </summary>
        public System.DateTime amh(global::Pelvedor.ICacheRequest<T0> request)
        {
            PEL.Q(OJK.N(80402), request);
            lock (this.T)
            {
                try
                {
                    if (System.IO.File.Exists(request.OutputPath))
                    {
                        return System.IO.File.GetCreationTime(request.OutputPath);
                    }
                    if (System.IO.File.Exists(this.amg(request)))
                    {
                        return System.IO.File.GetCreationTime(this.amg(request));
                    }
                }
                catch (System.Exception ex)
                {
                    YK.H(ex);
                }
            }
            return System.DateTime.MinValue;
        }

        /// <summary>
        /// Deletes files directly in the base directory, without subdirectories, that match the
        /// pattern and were last accessed at least maxAge ago by local time, and forgets them in D.
        /// A file that fails is logged and the rest are still processed.
        /// </summary>
        internal void WL(System.TimeSpan maxAge, string searchPattern = "*.*")
        {
            PEL.Q(OJK.N(80680), maxAge);
            PEL.N(OJK.N(80701), searchPattern);
            string[] files = new string[0];
            lock (this.T)
            {
                files = System.IO.Directory.GetFiles(this.BaseDirectory, searchPattern);
            }
            foreach (string file in files)
            {
                try
                {
                    lock (this.T)
                    {
                        System.IO.FileInfo info = new System.IO.FileInfo(file);
                        if (info != null)
                        {
                            if (System.DateTime.Now - info.LastAccessTime >= maxAge)
                            {
                                info.Delete();
                                this.D.Remove(file);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    YK.H(ex.ToString(), new object[0]);
                }
            }
        }
        /// <summary>
        /// Called only while Y is locked by WL().
        /// </summary>
        private bool IsNotDownloading(string url)
        {
            return !this.Y.Contains(url);
        }
    }

    internal static class VTL
    {
        /// <summary>
        /// Builds a WebException whose status is the integer before the first space of the message,
        /// cast to WebExceptionStatus. Example: a message starting with "404" followed by a space
        /// gives status 404. With no space, IndexOf returns -1, the substring is empty, parsing
        /// fails and ServerProtocolViolation is used.
        /// </summary>
        public static System.Net.WebException Q(this System.Net.Http.HttpRequestException exception)
        {
            string message = exception.Message;
            int space = message.IndexOf(' ');
            int status = 0;
            if (int.TryParse(message.Substring(0, System.Math.Max(0, space)), out status))
            {
                return new System.Net.WebException(message, exception, (System.Net.WebExceptionStatus)status, (System.Net.WebResponse)null);
            }
            return new System.Net.WebException(message, exception, System.Net.WebExceptionStatus.ServerProtocolViolation, (System.Net.WebResponse)null);
        }

        /// <summary>
        /// Same parsing as Q, but returns the number itself, or 0 when the message does not start
        /// with one.
        /// </summary>
        public static int amj(this System.Net.Http.HttpRequestException exception)
        {
            string message = exception.Message;
            int space = message.IndexOf(' ');
            int status = 0;
            int.TryParse(message.Substring(0, System.Math.Max(0, space)), out status);
            return status;
        }
    }
}

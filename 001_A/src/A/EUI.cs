/*
 * Caches values of type V by key in memory, on disk and from the network, fetching in the
 * background through a task factory whose scheduler caps concurrency. The main D overload tries
 * the in-memory MHI first, then the request's output file parsed by ProcessData. When that file is
 * missing or older than CacheTimeOut, it starts a download task and returns whatever it already
 * has without waiting. The background task writes a fresh value back into the cache only when a
 * completion callback was supplied and Ivc.IVH.H accepts it. One lock guards the cache and another
 * guards file access.
 */
namespace A
{
    using System;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Pelvedor;

    internal sealed class EUI<N, V>
    {
        private MHI<N, V> cache;
        private object fileLock = new object();
        private LimitedConcurrencyLevelTaskScheduler scheduler;
        private TaskFactory taskFactory;
        private SUI processData;
        private CUI compareData;
        private int capacity;
        private V defaultData;
        private string cacheName;
        private TimeSpan cacheTimeOut;

        /// <summary>
        /// maxConcurrency bounds how many refresh tasks run at once (8 by default); the same
        /// capacity is given to the MHI store.
        /// </summary>
        public EUI(int capacity, string cacheName, V defaultData, SUI processData, TimeSpan cacheTimeOut, int maxConcurrency = 8, CUI compareData = null)
        {
            this.Capacity = capacity;
            this.CacheName = cacheName;
            this.ProcessData = processData;
            this.CompareData = compareData;
            this.DefaultData = defaultData;
            this.CacheTimeOut = cacheTimeOut;
            this.scheduler = new LimitedConcurrencyLevelTaskScheduler(maxConcurrency);
            this.taskFactory = new TaskFactory(this.scheduler);
            this.cache = new MHI<N, V>(capacity);
        }

        public SUI ProcessData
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

        public CUI CompareData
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

        public V DefaultData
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

        public TimeSpan CacheTimeOut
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
        /// Reads memory only, never disk or network. A hit returns the cached value, and a miss
        /// returns DefaultData and reports an exception to onError. Any error inside the lookup
        /// also goes to onError instead of the caller.
        /// </summary>
        public V D(N key, AUI onError = null)
        {
            V value = this.DefaultData;
            lock (this.cache)
            {
                try
                {
                    if (this.cache.ContainsKey(key))
                    {
                        value = this.cache[key];
                    }
                    else
                    {
                        if (onError != null)
                        {
                            onError(new Exception(ZCM.D(217297)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (onError != null)
                    {
                        onError(ex);
                    }
                }
            }
            return value;
        }

        public bool D(N key)
        {
            lock (this.cache)
            {
                return this.cache.ContainsKey(key);
            }
        }

        /// <summary>
        /// Returns the creation time of the request's output file. It returns DateTime.MinValue
        /// when the request is null, the file is missing or the file system call throws.
        /// </summary>
        public DateTime D(UVI request)
        {
            if (request != null)
            {
                lock (this.fileLock)
                {
                    try
                    {
                        if (File.Exists(request.OutputPath))
                        {
                            return File.GetCreationTime(request.OutputPath);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// The cast to UVI selects the general overload; without it the call would resolve back to
        /// this method and recurse until the stack overflows.
        /// </summary>
        public V D(N key, PVI request, ETI<N> completed, bool forceRefresh = false, MUI onError = null)
        {
            return this.D(key, (UVI) request, completed, forceRefresh, onError);
        }

        public V D(N key, HUI<V> request, ETI<N> completed, bool forceRefresh = false, MUI onError = null)
        {
            return this.D(key, (UVI) request, completed, forceRefresh, onError);
        }

        /// <summary>
        /// A value-type key is never null, so for it only the URL and output-path checks apply; a
        /// blank URL or path returns DefaultData without touching any cache.
        /// </summary>
        public V D(N key, UVI request, ETI<N> completed, bool forceRefresh = false, MUI onError = null)
        {
            if (key == null || string.IsNullOrWhiteSpace(request.Url) || string.IsNullOrWhiteSpace(request.OutputPath))
            {
                return this.DefaultData;
            }
            // Checked before any cache read, so a missing parser makes every call throw, memory
            // hits included.
            if (this.ProcessData == null)
            {
                throw new Exception(ZCM.D(217328));
            }
            byte[] data = null;
            V result = default(V);
            // forceRefresh skips both memory and disk, so result stays default(V), and that is
            // what returns if the device is offline or while the download runs.
            if (!forceRefresh)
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
                    if (File.Exists(request.OutputPath))
                    {
                        try
                        {
                            data = File.ReadAllBytes(request.OutputPath);
                            MemoryStream stream = new MemoryStream(data);
                            result = this.ProcessData(stream);
                        }
                        catch (Exception ex)
                        {
                            if (onError != null)
                            {
                                onError(ex, request);
                            }
                        }
                        // A parsed file value is cached even when it is stale, so the next call
                        // returns it from memory without re-checking the file age.
                        if (result != null)
                        {
                            this.I(key, result);
                        }
                        try
                        {
                            // Example: with a CacheTimeOut of one hour, a file created 20 minutes
                            // ago returns here. One created three hours ago falls through to a
                            // network refresh, while the stale value is still what this call
                            // returns.
                            if (DateTime.Now - File.GetCreationTime(request.OutputPath) < this.CacheTimeOut && result != null)
                            {
                                return result;
                            }
                        }
                        catch
                        {
                            if (onError != null)
                            {
                                onError(new Exception(ZCM.D(217387)), request);
                            }
                            return result;
                        }
                    }
                    else
                    {
                        result = this.DefaultData;
                    }
                }
            }
            try
            {
                // If the connectivity check reports offline or throws, the call ends with the disk
                // value, DefaultData or default(V), and a WebException or the thrown exception
                // goes to onError.
                if (!VVI.IsOnline)
                {
                    if (onError != null)
                    {
                        onError(new WebException(ZCM.D(217504)), request);
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                if (onError != null)
                {
                    onError(ex, request);
                }
                return result;
            }
            if (request is HUI<V>)
            {
                // The method does not wait for this task, so the value the task produces reaches
                // later callers only through the cache write below.
                this.taskFactory.StartNew(() =>
                {
                    try
                    {
                        HUI<V> fileRequest = request as HUI<V>;
                        // The completed callback is handed to the request's own handler together
                        // with 0; this class only checks it for null and never calls it.
                        result = fileRequest.PerformRequestHandler(fileRequest.Url, 0, completed);
                    }
                    catch (Exception ex)
                    {
                        if (onError != null)
                        {
                            onError(ex, request);
                        }
                    }
                    // Unlike the download branch, a null result is not filtered out here; whether
                    // it is stored depends on Ivc.IVH.H.
                    if (completed != null && Ivc.IVH.H(key, result))
                    {
                        this.D(key, result);
                    }
                }).ConfigureAwait(false);
            }
            else
            {
                if (request is PVI)
                {
                    this.taskFactory.StartNew(() =>
                    {
                        PVI downloadRequest = request as PVI;
                        byte[] downloaded = null;
                        // The event lets this worker thread block until WebClient reports
                        // completion. Each download therefore holds one of the scheduler's
                        // concurrency slots for its whole length.
                        AutoResetEvent done = new AutoResetEvent(false);
                        try
                        {
                            using (WebClient client = new WebClient())
                            {
                                client.DownloadProgressChanged += (sender, args) =>
                                {
                                    downloadRequest.D(args, "");
                                }
                                ;
                                client.DownloadDataCompleted += (sender, args) =>
                                {
                                    // Cancellation and errors only release the wait: downloaded
                                    // stays null, nothing is parsed and args.Error is not passed
                                    // to onError.
                                    if (args.Cancelled)
                                    {
                                        done.Set();
                                    }
                                    else
                                    {
                                        if (args.Error != null)
                                        {
                                            done.Set();
                                        }
                                        else
                                        {
                                            downloaded = args.Result;
                                            done.Set();
                                        }
                                    }
                                }
                                ;
                                client.DownloadDataAsync(new Uri(downloadRequest.Url));
                                done.WaitOne();
                            }
                            if (downloaded != null)
                            {
                                MemoryStream stream = new MemoryStream(downloaded);
                                result = this.ProcessData(stream);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (onError != null)
                            {
                                onError(ex, request);
                            }
                        }
                        if (completed != null && result != null && Ivc.IVH.H(key, result))
                        {
                            this.D(key, result);
                        }
                    }).ConfigureAwait(false);
                }
            }
            return result;
        }

        internal void D(N key, V value)
        {
            this.I(key, value);
        }

        internal void I(N key, V value)
        {
            lock (this.cache)
            {
                this.cache[key] = value;
            }
        }

        public void D()
        {
            lock (this.cache)
            {
                this.cache.I(this.cache.Count / 4);
            }
        }

        internal delegate bool CUI(MemoryStream oldData, MemoryStream newData);

        /// <summary>
        /// The parser that every disk read and download goes through; it receives a MemoryStream
        /// over the raw bytes and returns the value to cache.
        /// </summary>
        internal delegate V SUI(MemoryStream stream);
    }
}

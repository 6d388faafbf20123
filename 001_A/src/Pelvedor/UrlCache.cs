using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pelvedor
{
    /// <summary>
    /// Caches the contents of a datasource.
    /// Capacity 0 means no limit. (memory- and disk-space only>
    /// String is the identifier for the cache
    /// </summary>
    internal class UrlCache<TKey, TData>
    {
        /// <summary>
        /// Delegate for processing data. The implementing method should get the correct byte representation from the filesystem and process it.
        /// It is ok to throw exceptions. Exceptions are passed to the error handler.
        /// </summary>
        internal delegate TData ProcessDataDelegate(MemoryStream stream);

        /// <summary>
        /// Delegate for comparing data. Returns true if the current data is different.
        /// If there <b>is</b> old data it is passed in the oldData parameter.
        /// </summary>
        internal delegate bool DataCompareDelegate(MemoryStream oldData, MemoryStream newData);

        /// <summary>
        /// In-memory tier, always accessed under lock(cache).
        /// </summary>
        private LRUCache<TKey, TData> cache;

        /// <summary>
        /// Refresh delegate that is called when the disk cache is expired.
        /// </summary>
        public ProcessDataDelegate ProcessData
        {
            get;
            private set;
        }

        /// <summary>
        /// Compare delegate that is called after the disk cache is expired.
        /// It is used to compare the old content with the new content from the internet.
        /// </summary>
        public DataCompareDelegate CompareData
        {
            get;
            private set;
        }

        /// <summary>
        /// Maximum number of items in this cache.
        /// </summary>
        public int Capacity
        {
            get;
            private set;
        }

        /// <summary>
        /// Default data to use when the cache does not contain any data.
        /// </summary>
        public TData DefaultData
        {
            get;
            private set;
        }

        /// <summary>
        /// The unique name for this cache.
        /// </summary>
        public string CacheName
        {
            get;
            private set;
        }

        /// <summary>
        /// The timespan before a file is considered old and the data will be refreshed from the internet.
        /// </summary>
        public TimeSpan CacheTimeOut
        {
            get;
            private set;
        }

        TaskFactory taskFactory;
        LimitedConcurrencyLevelTaskScheduler taskScheduler;

        /// <summary>
        /// Looks in memory only and never reads disk or network. A miss returns DefaultData and
        /// reports "Item not found."; the handler runs while the cache lock is held.
        /// </summary>
        public TData GetData(TKey id, GetDataErrorHandler onErrorHandler = null)
        {
            var result = this.DefaultData;
            lock (cache)
            {
                try
                {
                    if (cache.ContainsKey(id))
                        result = cache[id];
                    else
                    {
                        if (onErrorHandler != null)
                            onErrorHandler(new Exception("Item not found."));
                    }
                }
                catch (Exception ex)
                {
                    if (onErrorHandler != null)
                        onErrorHandler(ex);
                }
            }

            return result;
        }

        public bool Exists(TKey id)
        {
            lock (cache)
            {
                return cache.ContainsKey(id);
            }
        }

        /// <summary>
        /// Serializes this instance's disk access. The cache lock may be taken while this lock is
        /// held, but no path takes this lock inside the cache lock, which keeps the lock order
        /// fixed.
        /// </summary>
        private object filelock = new object();
        /// <summary>
        /// Creates a UrlCache
        /// </summary>
        /// <param name="capacity">Maximum number of items in this cache.</param>
        /// <param name="cacheName">The unique name for this cache.</param>
        /// <param name="defaultData">Default data to use when the cache does not contain any data.</param>
        /// <param name="processData">Delegate called when the disk cache is expired.</param>
        /// <param name="cacheTimeout">Timespan before a file is considered old and the data will be refreshed from the internet.</param>
        /// <param name="maxConcurrency">The amount of tasks that can run simultaniously to request data.</param>
        /// <param name="compareDataDelegate">Compare delegate that is called after the disk cache is expired. It is used to compare the old content with the new content from the internet.</param>
        public UrlCache(int capacity, string cacheName, TData defaultData, ProcessDataDelegate processData, TimeSpan cacheTimeout, int maxConcurrency = 8, DataCompareDelegate compareDataDelegate = null)
        {
            this.Capacity = capacity;
            this.CacheName = cacheName;
            this.ProcessData = processData;
            this.CompareData = compareDataDelegate;
            this.DefaultData = defaultData;
            this.CacheTimeOut = cacheTimeout;

            // Each cache has its own scheduler, so at most maxConcurrency (default 8) of its
            // queued tasks run at once.
            taskScheduler = new LimitedConcurrencyLevelTaskScheduler(maxConcurrency);
            taskFactory = new TaskFactory(taskScheduler);

            cache = new LRUCache<TKey, TData>(capacity);
        }

        /// <summary>
        /// Creates a UrlCache whose files are refreshed from the internet once they are older than an hour,
        /// the timeout most feeds of the app use.
        /// </summary>
        public UrlCache(int capacity, string cacheName, TData defaultData, ProcessDataDelegate processData)
            : this(capacity, cacheName, defaultData, processData, TimeSpan.FromHours(1))
        {
        }

        /// <summary>
        /// Age is the file's creation time. A null request, a missing file or any IO error gives
        /// DateTime.MinValue, so such data always looks oldest.
        /// </summary>
        public DateTime DataAge(IDataRequest request)
        {
            if (request != null)
            {
                lock (filelock)
                {
                    try
                    {
                        if (File.Exists(request.OutputPath))
                            return File.GetCreationTime(request.OutputPath);
                    }
                    catch //whatever...
                    {
                    }
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Requests the data from the cache.
        /// This should <u>always</u> return something. Default data or cached data.
        /// 
        /// The process-delegate is called when the time is expired.
        /// </summary>
        /// <param name="id">The key for the data. Actual localsource/internet data is retrieved through the info-provider.</param>
        public TData RequestData(TKey id, NetworkRequest request, IUrlDataUpdated<TKey> notify, bool forceUpdate = false, RequestDataErrorHandler onErrorHandler = null)
        {
            return RequestData(id, (IDataRequest)request, notify, forceUpdate, onErrorHandler);
        }

        /// <summary>
        /// Requests the data from the cache.
        /// This should <u>always</u> return something. Default data or cached data.
        /// 
        /// The process-delegate is called when the time is expired.
        /// </summary>
        /// <param name="id">The key for the data. Actual localsource/internet data is retrieved through the info-provider.</param>
        public TData RequestData(TKey id, ExternalRequest<TData> request, IUrlDataUpdated<TKey> notify, bool forceUpdate = false, RequestDataErrorHandler onErrorHandler = null)
        {
            return RequestData(id, (IDataRequest)request, notify, forceUpdate, onErrorHandler);
        }

        /// <summary>
        /// Requests the data from the cache.
        /// This should <u>always</u> return something. Default data or cached data.
        /// 
        /// The process-delegate is called when the time is expired.
        /// </summary>
        /// <param name="id">The key for the data. Actual localsource/internet data is retrieved through the info-provider.</param>
        public TData RequestData(TKey id, IDataRequest request, IUrlDataUpdated<TKey> notify, bool forceUpdate = false, RequestDataErrorHandler onErrorHandler = null)
        {
            // Unusable input returns DefaultData without calling the error handler.
            if (id == null ||
                string.IsNullOrWhiteSpace(request.Url) ||
                string.IsNullOrWhiteSpace(request.OutputPath))
            {
                return DefaultData;
            }

            // Checked before any lookup, so a cache without a processor fails on every call.
            if (this.ProcessData == null)
                throw new Exception("Process data handler expected");

            // Raw disk bytes are kept for CompareData. They stay null on forceUpdate or when there
            // is no disk file, and then any download is accepted.
            byte[] oldData = null;

            TData returnable = default(TData);

            if (!forceUpdate)
            {
                lock (cache)
                {
                    // A memory hit is returned without any age check; only forceUpdate refreshes
                    // an entry that is already in memory.
                    if (cache.ContainsKey(id))
                        return cache[id];
                }

                lock (filelock)
                {
                    if (File.Exists(request.OutputPath))
                    {
                        try
                        {
                            // The assignment inside the constructor call keeps the raw bytes for
                            // the later comparison.
                            using (var fileStream = new MemoryStream(oldData = File.ReadAllBytes(request.OutputPath)))
                            {
                                returnable = this.ProcessData(fileStream);
                            }
                        }
                        catch (Exception processEx)
                        {
                            if (onErrorHandler != null)
                                onErrorHandler(processEx, request);
                        }

                        // Stale disk data is cached as well, so later calls hit memory while this
                        // call goes on to download.
                        if (returnable != null)
                            AddToCache(id, returnable);

                        try
                        {
                            // Fresh data returns here. With a one-hour timeout, a file created 30
                            // minutes ago is returned without a download. Data that failed to
                            // process is downloaded even when the file is fresh.
                            if (DateTime.Now - File.GetCreationTime(request.OutputPath) < this.CacheTimeOut && returnable != null)
                                return returnable;
                        }
                        catch //whatever...
                        {
                            if (onErrorHandler != null)
                                onErrorHandler(new Exception("Failed to compare the local file with the timeout timespan"), request);

                            // The decoded value, possibly null, is returned without downloading.
                            return returnable;
                        }
                    }
                    else
                    {
                        returnable = DefaultData;
                    }
                }
            }

            // When offline, or when reading the state fails, an error is reported and the memory
            // or disk value is returned without starting a request.
            try
            {
                //not online, doesn't really matter which one we ask.
                if (!NetworkManager.IsOnline)
                {
                    if (onErrorHandler != null)
                        onErrorHandler(new WebException("Network is offline"), request);

                    return returnable;
                }
            }
            catch (Exception ex)
            {
                if (onErrorHandler != null)
                    onErrorHandler(ex, request);

                return returnable;
            }

            if (request is ExternalRequest<TData>)
            {
                var externalRequest = (ExternalRequest<TData>)request;

                // The callback may run later on another thread; by then this method has already
                // returned returnable.
                taskFactory.StartNew(() =>
                {
                    var itemId = id;
                    var itemRequest = request as ExternalRequest<TData>;

                    try
                    {
                        externalRequest.PerformRequestHandler((data, error) =>
                        {
                            if (onErrorHandler != null)
                            {
                                if (error != null)
                                    onErrorHandler(error, itemRequest);
                                else if (object.Equals(data, default(TData)))
                                    onErrorHandler(new Exception("Result is empty"), itemRequest);

                            }
                            else if (error != null)
                                Log.Error(error);

                            // Memory is updated before notify, so a listener calling GetData sees
                            // the new value; the disk write follows.
                            if (!object.Equals(data, default(TData)))
                            {
                                AddToCache(itemId, data);

                                if (notify != null)
                                    notify.UrlDataUpdated(itemId);

                                lock (filelock)
                                {
                                    try
                                    {
                                        if (!Directory.Exists(Path.GetDirectoryName(itemRequest.OutputPath)))
                                            Directory.CreateDirectory(Path.GetDirectoryName(itemRequest.OutputPath));

                                        // The SaveHandler always receives a path to a file that
                                        // already exists.
                                        if (!File.Exists(itemRequest.OutputPath))
                                            File.Create(itemRequest.OutputPath).Close();

                                        if (itemRequest.SaveHandler != null)
                                            itemRequest.SaveHandler(data, itemRequest.OutputPath);
                                        else if (data is string)
                                            File.WriteAllText(itemRequest.OutputPath, data as string);
                                        else if (data is byte[])
                                            File.WriteAllBytes(itemRequest.OutputPath, data as byte[]);
                                        else
                                            Log.Warning("Failed to save external data...");
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed write is only logged; the memory cache keeps
                                        // the new data.
                                        Log.Debug("Error while requesting data: {0}", ex.ToString());
                                    }
                                }
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        if (onErrorHandler != null)
                            onErrorHandler(ex, request);

                        returnable = DefaultData;
                    }
                });
            }
            else if (request is NetworkRequest)
            {
                var networkRequest = (NetworkRequest)request;

                // The caller gets DefaultData now, even when stale disk data was found. That data
                // already sits in memory until the download replaces it and notifies.
                returnable = DefaultData;

                taskFactory.StartNew(() =>
                {
                    //every task has their own copy of these variables.
                    var itemId = id;
                    var itemRequest = request;
                    var itemNotify = notify;

                    Task.Run(async () =>
                    {
                        try
                        {
                            using (var client = HttpClientExtensions.Create(default(TimeSpan)).WithHeaders(networkRequest.Headers, false))
                            {
                                var fileData = await client.GetByteArrayAsync(networkRequest.Url);
                                using (var stream = new MemoryStream(fileData))
                                {
                                    // Defaults to accepting: without a comparer or old bytes,
                                    // every download is processed and saved.
                                    bool compareRes = true;
                                    if (CompareData != null && oldData != null && stream != null)
                                    {
                                        using (var oldstream = new MemoryStream(oldData))
                                        {
                                            // CompareData returns true when the content differs.
                                            // Unchanged content skips processing, the disk write
                                            // and the notification.
                                            compareRes = CompareData(oldstream, stream);
                                        }
                                    }

                                    if (compareRes)
                                    {
                                        // Rewound because CompareData may have read the new stream
                                        // to its end.
                                        stream.Position = 0;
                                        // If ProcessData throws, memory and disk stay untouched
                                        // and the exception goes to the error handler.
                                        AddToCache(itemId, ProcessData(stream));
                                        lock (filelock)
                                        {
                                            if (!Directory.Exists(Path.GetDirectoryName(itemRequest.OutputPath)))
                                                Directory.CreateDirectory(Path.GetDirectoryName(itemRequest.OutputPath));

                                            if (!File.Exists(itemRequest.OutputPath))
                                                File.Create(itemRequest.OutputPath).Close();

                                            // The raw bytes are stored, not the processed value,
                                            // so the disk read path can run ProcessData on them
                                            // again.
                                            File.WriteAllBytes(itemRequest.OutputPath, fileData);
                                        }

                                        if (itemNotify != null)
                                            itemNotify.UrlDataUpdated(itemId);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (onErrorHandler != null)
                                onErrorHandler(ex, request);
                        }
                    }).Wait();
                });
            }

            return returnable;
        }

        internal void AddToCache(TKey id, TData data)
        {
            lock (cache)
            {
                cache[id] = data;
            }
        }

        public void ReclaimMemory()
        {
            lock (cache)
            {
                // Passes a quarter of the current count, rounded down: 40 entries give 10, and
                // fewer than 4 give 0.
                cache.ReclaimLRU(cache.Count / 4);
            }
        }
    }
}

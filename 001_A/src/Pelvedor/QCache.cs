using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pelvedor
{
    /// <summary>
    /// Fast Cache Manager
    /// </summary>
    /// <typeparam name="TKey">Type of dictionary key</typeparam>
    /// <typeparam name="TValue">Type of Dictionary value</typeparam>
    internal sealed class QCache<TKey, TValue>
    {
        private QZ<TKey, TValue> ItemCache;

        /// <summary>The task scheduler with a limited thread count</summary>
        private LimitedConcurrencyLevelTaskScheduler TaskScheduler;
        /// <summary>
        /// Background fetches are queued on this factory, so at most the concurrency level given to
        /// the constructor run at the same time.
        /// </summary>
        private TaskFactory TaskFactory;
        // Guards the access to the cache files
        private object FileLock = new object();

        public ProcessDataHandler ProcessData { get; private set; }

        public CompareDataHandler CompareData { get; private set; }

        /// <summary>
        /// Delegate that processes cached (byte array) data and returns it as the actual data
        /// </summary>
        /// <param name="stream">byte[] stream that needs processing.</param>
        /// <returns>Cached data</returns>
        internal delegate TValue ProcessDataHandler(MemoryStream stream);

        /// <summary>
        /// Delegate that compares two memory streams
        /// </summary>
        /// <param name="oldData">The stored data</param>
        /// <param name="newData">The new fetched data</param>
        /// <returns>true if newData is deemed different from the oldData, false if they are the same</returns>
        internal delegate bool CompareDataHandler(MemoryStream oldData, MemoryStream newData);
        
        private int _capacity;

        /// <summary>
        /// Maximum number of items allowed in cache
        /// </summary>
        public int Capacity
        {
            get { return _capacity; }
            private set { _capacity = value; }
        }

        private TValue _defaultData;
        /// <summary>
        /// Data to be returned in the failure of caching procedure. For Object texts, it may be text indicating that cache failed.
        /// </summary>
        public TValue DefaultData
        {
            get { return _defaultData; }
            private set { _defaultData = value; }
        }

        private string _cacheName;
        /// <summary>
        /// Name of the cache object, which the cache entities use to register mapping.
        /// </summary>
        public string CacheName
        {
            get { return _cacheName; }
            private set { _cacheName = value; }
        }

        private TimeSpan _cacheTimeOut;
        /// <summary>
        /// Duration before a file in the cache is deemed old
        /// </summary>
        public TimeSpan CacheTimeOut
        {
            get { return _cacheTimeOut; }
            private set { _cacheTimeOut = value; }
        }
        
        /// <summary>
        /// Instantiate a QCache object
        /// </summary>
        /// <param name="capacity">Count of items the cache will hold</param>
        /// <param name="cacheName">Name of this type of object that is being cached, i.e "LargeImage" or "NewsArticle"</param>
        /// <param name="defaultData">Object to be returned in the case of failure, such as connection unavailable etc.</param>
        /// <param name="processData">Delegate that processes the data from a byte[]</param>
        /// <param name="cacheTimeOut">Duration before a cached file is deemed stale and needs fetching again</param>
        /// <param name="threadSchedulerConcurrencyLevel">defaults to 8, may be changed for special cases</param>
        /// <param name="compareData">Delegate that determines if we have updated data through the cache procedure. Defaults to null: always update</param>
        public QCache(int capacity, string cacheName, TValue defaultData, ProcessDataHandler processData, TimeSpan cacheTimeOut, int threadSchedulerConcurrencyLevel = 8, CompareDataHandler compareData = null)
        {
            Capacity = capacity;
            CacheName = cacheName;
            ProcessData = processData;
            CompareData = compareData;
            DefaultData = defaultData;
            CacheTimeOut = cacheTimeOut;
            // The concurrency level is passed through unchanged; it defaults to 8 in the
            // constructor signature.
            TaskScheduler = new LimitedConcurrencyLevelTaskScheduler(threadSchedulerConcurrencyLevel);
            TaskFactory = new TaskFactory(TaskScheduler);
            // The in-memory store is sized with the same capacity value that is exposed through
            // Capacity.
            ItemCache = new QZ<TKey, TValue>(capacity);
        }

        /// <summary>
        /// Retrieves an object from the cache memory if it exists. Otherwise, it returns default item
        /// </summary>
        /// <param name="item">Key, i.e. filename</param>
        /// <param name="errorCallBack">Method to call in the case of some error along the way</param>
        /// <returns>Data that was mapped with key if it exists, otherwise default item</returns>
        public TValue Get(TKey item, WAL errorCallBack = null)
        {
            // Starts as DefaultData, so a missing key or an exception thrown by the store both end
            // up returning DefaultData.
            TValue ret = DefaultData;
            lock (ItemCache) {
                try {
                    if (ItemCache.ContainsKey(item)) 
                        ret = ItemCache[item];
                    else {
                        // A miss is reported through the callback only; this overload never
                        // fetches, it only reads memory.
                        if (errorCallBack != null) errorCallBack(new Exception("Key is not in the cache, try to use one of the cache methods."));
                    }
                } catch (Exception ex) {
                    if (errorCallBack != null) errorCallBack(ex);
                }
            }
            return ret;
        }

        /// <summary>
        /// WHether the item exists in the caceh
        /// </summary>
        /// <param name="item">Item in the cache.</param>
        /// <returns>Whether the item exists in the cache</returns>
        public bool ContainsKey(TKey item)
        {
            lock (ItemCache)
                return ItemCache.ContainsKey(item);
        }

        /// <summary>
        /// Last modification time of the given item.
        /// </summary>
        /// <returns>The last modified time.</returns>
        /// <param name="item">Item.</param>
        public DateTime GetLastModifiedTime(CAL item)
        {

            // A null item, a missing file or any file system exception all fall through to
            // DateTime.MinValue, so callers can treat MinValue as "no cached file".
            if (item != null)  {
                lock (FileLock) {
                    try {
                        if (File.Exists(item.OutputPath)) 
                            return File.GetCreationTime(item.OutputPath);
                    } catch { }
                }
            }

            // If any of the above is hit, return
            return DateTime.MinValue;
        }

        /// <summary>
        /// Retrieve an item. If it exists in memory, use that, if a file exists already, fetch from there, and upon failure, make the request from the internet.
        /// </summary>
        /// <returns>RemoteItem from memory or from the internet, in that order of priority. DefaultData on failure</returns>
        /// <param name="item">Item.</param>
        /// <param name="request">Request.</param>
        /// <param name="saveHandler">Save handler.</param>
        /// <param name="forced">Forced request, meaning query internet and replace existing cache every time,
        /// whether the cached data is available or not.</param>
        /// <param name="errorCallBack">Error call back.</param>
        public TValue Get(TKey item, NetworkRequest request, OAL<TKey> saveHandler, bool forced = false, RAL errorCallBack = null)
        {
            return HandleCache (item, request, saveHandler, forced, errorCallBack);
        }

        /// <summary>
        /// Retrieve an item with a delegate that performs the request.
        /// If it exists in memory, use that, if a file exists already, fetch from there, and upon failure, make the request through the delegate.
        /// </summary>
        /// <returns>RemoteItem from memory or from the internet, in that order of priority. DefaultData on failure</returns>
        /// <param name="item">Item.</param>
        /// <param name="request">Request.</param>
        /// <param name="saveHandler">Save handler.</param>
        /// <param name="forced">Forced request, meaning query internet and replace existing cache every time,
        /// whether the cached data is available or not.</param>
        /// <param name="errorCallBack">Error call back.</param>
        public TValue Get(TKey item, BAL<TValue> request, OAL<TKey> saveHandler, bool forced = false, RAL errorCallBack = null)
        {
            return HandleCache (item, request, saveHandler, forced, errorCallBack);
        }

        /// <summary>
        /// Lookup order is memory, then the cache file, then a background fetch. The value returned
        /// right away can be the cached value, DefaultData, or a value read from an expired file; a
        /// fresh result only reaches memory and disk later through Set and the save handler.
        /// </summary>
        public TValue HandleCache(TKey item, CAL request, OAL<TKey> saveHandler, bool forced = false, RAL errorCallBack = null)
        {
            // A null key or a request without a URL or output path returns DefaultData before
            // anything is read or queued.
            if (item == null || string.IsNullOrWhiteSpace(request.Url) || string.IsNullOrWhiteSpace(request.OutputPath))
                return DefaultData;
            
            if (ProcessData == null)
                throw new Exception("Cache can't work without the definition of process data how to handle data from cache: use constructor Cache(int capacity, string cacheName, string urlString, Action<object> defaultDataAction, Func<MemoryStream, object> processData)");

            // Holds the raw file bytes so the background download can compare them with the new
            // bytes through CompareData. It stays null when forced is true or when no file exists,
            // and then the download is always treated as changed.
            byte[] __oldData = null;
            TValue newData = default(TValue);

            // With forced set, memory and disk are skipped entirely and newData stays
            // default(TValue) until the request branch below sets it.
            if (!forced) {
                lock (ItemCache) {
                    if (ItemCache.ContainsKey(item)) 
                        return ItemCache[item];
                }

                lock (FileLock) {
                    if (File.Exists(request.OutputPath)) {
                        
                        try {
                            // Try to process the data
                            using (var __memoryStreamerToByteToReRead = new MemoryStream(__oldData = File.ReadAllBytes(request.OutputPath))) {
                                newData = ProcessData(__memoryStreamerToByteToReRead);
                            }
                        } catch (Exception ex) {
                            // If it doesn't process for whatever reason, call the error callback
                            // so the manager can know what happened.
                            if (errorCallBack != null)
                                errorCallBack(ex, request);
                                       
                        }
                        
                        // If it processed fine, cache the handled object
                        if (newData != null)
                            Set(item, newData);
                        
                        try
                        {
                            // If the cache file isn't outdated, return the processed object. 
                            // Otherwise, fetch required data from internet
                            if (DateTime.Now - File.GetCreationTime(request.OutputPath) < CacheTimeOut && newData != null)
                                return newData;
                        }
                        catch
                        {
                            // There was a problem reading the blob
                            if (errorCallBack != null)
                                errorCallBack(new Exception("File not cached properly"), request);
                            // If the file's creation time can't be read, whatever was processed is
                            // returned and no fetch is started.
                            return newData;
                        }
                    } else
                        // File doesn't exist
                        newData = DefaultData;
                }
            }
            
            try {
                // if the device isn't online, we don't need to do anything further, but return early
                if (!MAL.IsOnline) {
                    if (errorCallBack != null) errorCallBack (new WebException ("The device is not online!"), request);
                    return newData;
                }
            }
            catch (Exception ex)
            {
                if (errorCallBack != null)
                    errorCallBack(ex, request);
                return newData;
            }

            // If its a delegate request type, call its request handler with the appropriate parameters
            if (request is BAL<TValue>) {
                var __delegateRequest = request as BAL<TValue>;
                // Fire and forget: the task is not awaited, so HandleCache returns newData before
                // the delegate completes.
                TaskFactory.StartNew (() => {
                    try {
                        __delegateRequest.PerformRequestHandler ((newItem, ex) => {
                            if (errorCallBack != null) {
                                if (ex != null)
                                    errorCallBack(ex, __delegateRequest);
                                else if (EqualityComparer<TValue>.Default.Equals(newItem, default(TValue)))
                                    errorCallBack(new Exception("Get: Bearing data NULL, processing failed!"), __delegateRequest);
                            }
                            else 
                            if (ex != null) 
                                YK.G(ex);
                            // Only non-default results are stored in memory, reported to the save
                            // handler and written to disk; a default result leaves the existing
                            // cache untouched.
                            if (!EqualityComparer<TValue>.Default.Equals(newItem, default(TValue))) {
                                Set (item, newItem);
                                if (saveHandler != null)
                                    saveHandler.WFN (item);
                                lock (FileLock)
                                {
                                    try
                                    {
                                        // The directory and an empty file are created first, so
                                        // the save handler always receives a path that exists.
                                        if (!Directory.Exists(Path.GetDirectoryName(__delegateRequest.OutputPath)))
                                        {
                                            Directory.CreateDirectory(Path.GetDirectoryName(__delegateRequest.OutputPath));
                                        }
                                        if (!File.Exists(__delegateRequest.OutputPath))
                                        {
                                            File.Create(__delegateRequest.OutputPath).Close();
                                        }
                                        // If the delegate has specified a save handler, use it
                                        if (__delegateRequest.SaveHandler != null)
                                        {
                                            __delegateRequest.SaveHandler(newItem, __delegateRequest.OutputPath);
                                        }
                                        else if (newItem is string)
                                        {
                                            File.WriteAllText(__delegateRequest.OutputPath, newItem as string);
                                        }
                                        else if (newItem is byte[])
                                        {
                                            File.WriteAllBytes(__delegateRequest.OutputPath, newItem as byte[]);
                                        }
                                        else
                                        {
                                            YK.U("Data of this type can't be saved without a save handler.");
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        YK.H("There's a problem writing the data! Reason: {0}", ex1.ToString());
                                    }
                                }
                            }
                        });
                    } catch (Exception ex) {
                        if (errorCallBack != null)
                            errorCallBack(ex, request);
                        // This assignment happens inside the queued task, after HandleCache has
                        // already returned, so it does not change the value the caller received.
                        newData = DefaultData;
                    }
                }).ConfigureAwait(false);
            }
            else if (request is NetworkRequest) {
                var __request = request as NetworkRequest;

                // By default we clear the existing data
                newData = DefaultData;
                TaskFactory.StartNew (() => {
                    Task.Run (async () => {
                        // A default(TimeSpan) timeout is passed to Create; the request headers are
                        // attached to this client only.
                        using (var __httpClient = HttpClientExtensions.Create(default(TimeSpan)).WithHeaders(__request.Headers, false))
                        {
                            try {
                                byte[] __webResult = null;

                                __webResult = await __httpClient.GetByteArrayAsync(__request.Url);
                                using (var resultMS = new MemoryStream(__webResult))
                                {
                                    bool differenceFromLocalCache = true; 

                                    // CompareData returns true when the data differs. When it is
                                    // missing, or there were no old bytes, the result counts as
                                    // changed and is stored.
                                    if (CompareData != null && __oldData != null && resultMS != null)
                                        using (var __oldMS = new MemoryStream(__oldData))
                                            differenceFromLocalCache = CompareData(__oldMS, resultMS);

                                    if (differenceFromLocalCache)
                                    {
                                        // Prepare to read again from the beginning
                                        resultMS.Position = 0;
                                        // Set the new data to the new result from the processing
                                        Set(item, ProcessData(resultMS));

                                        lock (FileLock)
                                        {
                                            if (!Directory.Exists(Path.GetDirectoryName(request.OutputPath)))
                                            {
                                                Directory.CreateDirectory(Path.GetDirectoryName(request.OutputPath));
                                            }
                                            if (!File.Exists(request.OutputPath))
                                            {
                                                File.Create(request.OutputPath).Close();
                                            }
                                            // Save the original raw data to a file
                                            File.WriteAllBytes(request.OutputPath, __webResult);
                                        }
                                        // Inform the save handler about it.
                                        if (saveHandler != null) saveHandler.WFN(item);
                                    }
                                }
                            } catch (Exception ex) {
                                if (errorCallBack != null)
                                    errorCallBack(ex, request);
                            }
                        }
                    }).ConfigureAwait(false);
                });
            }
            
            // This returns before any queued fetch completes; callers must read again later to see
            // refreshed data.
            return newData;
        }
        /// <summary>
        /// Stores the given item in the cache memory, so that it can be fetched again with the specified key 
        /// </summary>
        /// <param name="item">Key, i.e. filename</param>
        /// <param name="value">
        /// object with which we want to map given key
        /// </param>
        internal void Set(TKey item, TValue value)
        {
            // This overwrites any existing value for the key.
            lock (ItemCache)
                ItemCache[item] = value;
        }

        /// <summary>
        /// Removes a quarter of the cache's elements
        /// </summary>
        public void FlushCache()
        {
            lock (ItemCache) {
                // Integer division: with fewer than 4 items, Count / 4 is 0.
                ItemCache.Y(ItemCache.Count / 4);
            }
        }
    }
}

/*
 * Caches values of type GJ under keys of type O in an LRU store. Each request also has a file at
 * its OutputPath, and background downloads refresh both. The long Q overload looks in memory
 * first, then parses the file through ProcessData and caches the result, returning it when the
 * file is younger than CacheTimeOut. Otherwise, when online, it schedules a fetch and returns at
 * once. Fetches run on a scheduler limited to the constructor's concurrency; they update the
 * cache, rewrite the file and call finishHandler. The cache is guarded by locking on itself and
 * file access by fileLock.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace A
{
    internal sealed class MLJ<O, GJ>
    {
        /// <summary>
        /// Turns the bytes of a file or download, given as a stream, into the cached value; the
        /// long Q overload throws if ProcessData is null.
        /// </summary>
        internal delegate GJ DLJ(MemoryStream stream);

        /// <summary>
        /// Every read and write goes through lock(this.cache), since background fetch tasks store
        /// into it while callers read.
        /// </summary>
        private Pelvedor.LRUCache<O, GJ> cache;

        /// <summary>
        /// Returns true when newData differs from oldData; a false result leaves the cache, the
        /// file and finishHandler untouched after a download.
        /// </summary>
        internal delegate bool ALJ(
          MemoryStream oldData,
          MemoryStream newData);

        /// <summary>
        /// Capacity sizes the LRU store, and concurrency (8 by default) bounds the scheduler behind
        /// the task factory that runs background fetches. CompareData may be null, in which case
        /// every download counts as changed.
        /// </summary>
        public MLJ(int Capacity, string CacheName, GJ DefaultData, MLJ<O, GJ>.DLJ ProcessData, TimeSpan CacheTimeOut, int concurrency = 8, MLJ<O, GJ>.ALJ CompareData = null)
        {
            this.cache = new Pelvedor.LRUCache<O, GJ>(Capacity);
            this.ProcessData = ProcessData;
            this.CompareData = CompareData;
            this.Capacity = Capacity;
            this.DefaultData = DefaultData;
            this.CacheName = CacheName;
            this.CacheTimeOut = CacheTimeOut;
            this.scheduler = new Pelvedor.LimitedConcurrencyLevelTaskScheduler(concurrency);
            this.taskFactory = new TaskFactory(this.scheduler);
        }

        public MLJ<O, GJ>.DLJ ProcessData { get; private set; }

        public MLJ<O, GJ>.ALJ CompareData { get; private set; }

        public int Capacity { get; private set; }

        public GJ DefaultData { get; private set; }

        public string CacheName { get; private set; }

        public TimeSpan CacheTimeOut { get; private set; }

        private TaskFactory taskFactory;
        private Pelvedor.LimitedConcurrencyLevelTaskScheduler scheduler;
        /// <summary>
        /// Serialises reads, creation-time checks and writes of OutputPath files within this
        /// instance only; other instances or processes using the same path are not covered.
        /// </summary>
        private object fileLock = new object();

        /// <summary>
        /// Returns the cached value for tempData or DefaultData on a miss; both a miss and any
        /// exception from the store are passed to errorCallback instead of thrown.
        /// </summary>
        public GJ Q(O tempData, Pelvedor.GetDataErrorHandler errorCallback = null)
        {
            GJ result = this.DefaultData;
            lock (this.cache)
            {
                try
                {
                    if (this.cache.ContainsKey(tempData))
                        result = this.cache[tempData];
                    else if (errorCallback != null)
                        errorCallback(new Exception(BWU.J(219794)));
                }
                catch (Exception ex)
                {
                    if (errorCallback != null)
                        errorCallback(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Answers only whether tempData is cached right now; it never reads files or starts a
        /// fetch.
        /// </summary>
        public bool Q(O tempData)
        {
            lock (this.cache)
            {
                return this.cache.ContainsKey(tempData);
            }
        }

        /// <summary>
        /// Gives the creation time of the request's output file, or DateTime.MinValue when the
        /// request is null, the file is missing or reading its time fails.
        /// </summary>
        public DateTime Q(Pelvedor.IDataRequest requestparam)
        {
            if (requestparam != null)
            {
                lock (this.fileLock)
                {
                    try
                    {
                        if (File.Exists(requestparam.OutputPath))
                            return File.GetCreationTime(requestparam.OutputPath);
                    }
                    catch
                    {
                    }
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Both typed overloads forward to the IDataRequest overload, which picks the fetch path by
        /// the request's runtime type.
        /// </summary>
        public GJ Q(O tempData, Pelvedor.NetworkRequest requestparam, Pelvedor.IUrlDataUpdated<O> finishHandler, bool forceNewData = false, Pelvedor.RequestDataErrorHandler errorCallBack = null)
        {
            return this.Q(tempData, (Pelvedor.IDataRequest) requestparam, finishHandler, forceNewData, errorCallBack);
        }

        public GJ Q(O tempData, Pelvedor.ExternalRequest<GJ> requestparam, Pelvedor.IUrlDataUpdated<O> finishHandler, bool forceNewData = false, Pelvedor.RequestDataErrorHandler errorCallBack = null)
        {
            return this.Q(tempData, (Pelvedor.IDataRequest) requestparam, finishHandler, forceNewData, errorCallBack);
        }

        /// <summary>
        /// Returns what is at hand now and may refresh in the background: a cached value, a parsed
        /// file, DefaultData or default(GJ). requestparam must not be null, since its Url is read
        /// before any check.
        /// </summary>
        public GJ Q(
          O tempData,
          Pelvedor.IDataRequest requestparam,
          Pelvedor.IUrlDataUpdated<O> finishHandler,
          bool forceNewData = false,
          Pelvedor.RequestDataErrorHandler errorCallBack = null)
        {
            // A null key or a blank Url or OutputPath returns DefaultData without touching cache,
            // file or network.
            if (tempData == null || string.IsNullOrWhiteSpace(requestparam.Url) || string.IsNullOrWhiteSpace(requestparam.OutputPath))
                return this.DefaultData;
            if (ProcessData == null)
                throw new Exception(BWU.J(219825));
            // Kept so the background Pelvedor.NetworkRequest fetch can compare the file's old bytes with the new ones.
            byte[] oldBytes = null;
            GJ result = default(GJ);
            // With forceNewData the cache and file are skipped, so oldBytes stays null,
            // CompareData is never called and result stays default(GJ) rather than DefaultData.
            if (!forceNewData)
            {
                lock (this.cache)
                {
                    // A cache hit returns without checking the file's age, so a value is served
                    // until it is evicted or replaced by a fetch.
                    if (this.cache.ContainsKey(tempData))
                        return this.cache[tempData];
                }
                lock (this.fileLock)
                {
                    if (File.Exists(requestparam.OutputPath))
                    {
                        try
                        {
                            oldBytes = File.ReadAllBytes(requestparam.OutputPath);
                            using (MemoryStream memoryStream = new MemoryStream(oldBytes))
                                result = this.ProcessData(memoryStream);
                        }
                        catch (Exception ex)
                        {
                            if (errorCallBack != null)
                                errorCallBack(ex, requestparam);
                        }
                        // A value parsed from a stale file is still cached here, so later calls
                        // hit the cache while the refresh runs.
                        if (result != null)
                            this.Q(tempData, result);
                        try
                        {
                            // Example: with a CacheTimeOut of one hour, a file created 20 minutes
                            // ago returns here; one created two hours ago falls through to a fetch
                            // while result keeps the stale value. A null result from a failed
                            // parse also falls through.
                            if (DateTime.Now - File.GetCreationTime(requestparam.OutputPath) < this.CacheTimeOut && result != null)
                                return result;
                        }
                        catch
                        {
                            // If the creation time cannot be read, the parsed value is returned
                            // and no fetch is started.
                            if (errorCallBack != null)
                                errorCallBack(new Exception(BWU.J(219884)), requestparam);
                            return result;
                        }
                    }
                    else
                    {
                        // No file yet, so a skipped or failed fetch below leaves the caller with
                        // DefaultData.
                        result = this.DefaultData;
                    }
                }
            }
            try
            {
                // Offline, the caller gets result as it stands (stale file value, DefaultData, or
                // default(GJ) when forced) and errorCallBack gets a WebException.
                if (!Pelvedor.NetworkManager.IsOnline)
                {
                    if (errorCallBack != null)
                        errorCallBack(new WebException(BWU.J(218908)), requestparam);
                    return result;
                }
            }
            catch (Exception ex)
            {
                if (errorCallBack != null)
                    errorCallBack(ex, requestparam);
                return result;
            }
            // TLJ requests fetch through their own handler and may save through SaveHandler; Pelvedor.NetworkRequest
            // requests are fetched here as raw bytes.
            if (requestparam is Pelvedor.ExternalRequest<GJ>)
            {
                Pelvedor.ExternalRequest<GJ> tljPerformRequest = requestparam as Pelvedor.ExternalRequest<GJ>;
                // The fetch is queued on the limited scheduler and not awaited, so Q returns
                // result before the handler runs.
                this.taskFactory.StartNew(() =>
                {
                    try
                    {
                        // When errorCallBack is given, an error or a default NewData is reported
                        // to it; in every case a default NewData stops here, while a non-default
                        // NewData is stored even if an error came with it.
                        tljPerformRequest.PerformRequestHandler((NewData, error) =>
                        {
                            if (errorCallBack != null)
                            {
                                if (error != null)
                                    errorCallBack(error, tljPerformRequest);
                                else if (object.Equals(NewData, default(GJ)))
                                    errorCallBack(new Exception(BWU.J(592390)), tljPerformRequest);
                            }
                            else if (error != null)
                            {
                                PET pet = PET.V(error);
                            }
                            if (object.Equals(NewData, default(GJ)))
                                return;
                            // The cache is updated and finishHandler told before the file is
                            // written, so a failed write still leaves the new value in memory.
                            this.Q(tempData, NewData);
                            if (finishHandler != null)
                                finishHandler.UrlDataUpdated(tempData);
                            lock (this.fileLock)
                            {
                                try
                                {
                                    string directoryName = Path.GetDirectoryName(tljPerformRequest.OutputPath);
                                    if (!Directory.Exists(directoryName))
                                    {
                                        DirectoryInfo directoryInfo = Directory.CreateDirectory(Path.GetDirectoryName(tljPerformRequest.OutputPath));
                                    }
                                    // The file is created empty first, so SaveHandler and the
                                    // writes below find it at OutputPath.
                                    if (!File.Exists(tljPerformRequest.OutputPath))
                                        File.Create(tljPerformRequest.OutputPath).Close();
                                    // SaveHandler, when given, decides how the value is stored;
                                    // otherwise a string is written as text and a byte[] as bytes,
                                    // and any other type is only logged.
                                    if (tljPerformRequest.SaveHandler != null)
                                    {
                                        tljPerformRequest.SaveHandler(NewData, tljPerformRequest.OutputPath);
                                    }
                                    else
                                    {
                                        if (NewData is string)
                                            File.WriteAllText(tljPerformRequest.OutputPath, NewData as string);
                                        else if (NewData is byte[])
                                        {
                                            File.WriteAllBytes(tljPerformRequest.OutputPath, NewData as byte[]);
                                        }
                                        else
                                        {
                                            string str = BWU.J(592421);
                                            PET pet = PET.O(str, new object[0]);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Write failures are logged and never reach errorCallBack.
                                    string str = BWU.J(592484);
                                    PET pet = PET.GJ(str, new object[] { ex.ToString() });
                                }
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // Catches exceptions thrown by the PerformRequestHandler call itself;
                        // failures inside its callback are handled there.
                        if (errorCallBack != null)
                            errorCallBack(ex, requestparam);
                        result = this.DefaultData;
                    }
                }).ConfigureAwait(false);
            }
            else if (requestparam is Pelvedor.NetworkRequest)
            {
                Pelvedor.NetworkRequest osjRequest = requestparam as Pelvedor.NetworkRequest;
                // Pelvedor.NetworkRequest callers always get DefaultData on this path; the fetched value reaches them
                // only through the cache and finishHandler.
                result = this.DefaultData;
                // The outer task, run on the limited scheduler, blocks on Wait until the inner
                // download and processing end, so each download keeps one of the scheduler's tasks
                // busy for its whole length.
                this.taskFactory.StartNew(() =>
                {
                    Task.Run(async () =>
                    {
                        // A new client is built for each fetch with the request's headers and
                        // disposed when the fetch ends.
                        using (HttpClient client = HttpClientExtensions.WithHeaders(HttpClientExtensions.Create(default(TimeSpan)), osjRequest.Headers, false))
                        {
                            try
                            {
                                byte[] newBytes = await client.GetByteArrayAsync(osjRequest.Url);
                                using (MemoryStream memoryStream1 = new MemoryStream(newBytes))
                                {
                                    bool dataChanged = true;
                                    // Comparison needs both a CompareData delegate and the old
                                    // file bytes; when forced, or when no file was read, the
                                    // download always counts as changed.
                                    if (this.CompareData != null && oldBytes != null && memoryStream1 != null)
                                    {
                                        using (MemoryStream memoryStream2 = new MemoryStream(oldBytes))
                                            dataChanged = this.CompareData(memoryStream2, memoryStream1);
                                    }
                                    if (dataChanged)
                                    {
                                        // Rewinds the stream, which CompareData may have read,
                                        // before ProcessData parses it.
                                        memoryStream1.Position = 0L;
                                        // The order here is cache, then file, then finishHandler,
                                        // so the handler runs after the new bytes are on disk.
                                        this.Q(tempData, this.ProcessData(memoryStream1));
                                        lock (this.fileLock)
                                        {
                                            if (!Directory.Exists(Path.GetDirectoryName(requestparam.OutputPath)))
                                            {
                                                DirectoryInfo directoryInfo = Directory.CreateDirectory(Path.GetDirectoryName(requestparam.OutputPath));
                                            }
                                            if (!File.Exists(requestparam.OutputPath))
                                                File.Create(requestparam.OutputPath).Close();
                                            File.WriteAllBytes(requestparam.OutputPath, newBytes);
                                        }
                                        if (finishHandler != null)
                                            finishHandler.UrlDataUpdated(tempData);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Download, parse and file-write failures all land here; if
                                // ProcessData throws, nothing is cached or written.
                                if (errorCallBack != null)
                                    errorCallBack(ex, requestparam);
                            }
                        }
                    }).Wait();
                });
            }
            return result;
        }

        /// <summary>
        /// Inserts or overwrites the entry for o; the long Q overload stores every value it obtains
        /// through here.
        /// </summary>
        internal void Q(O o, GJ r)
        {
            lock (this.cache)
            {
                this.cache[o] = r;
            }
        }

        /// <summary>
        /// Passes a quarter of the current entry count to ReclaimLRU on the store; with 100 entries that is
        /// 25.
        /// </summary>
        public void Q()
        {
            lock (this.cache)
            {
                // Integer division: with 3 entries, 3 / 4 gives 0.
                this.cache.ReclaimLRU(this.cache.Count / 4);
            }
        }
    }
}

/*
 * Keeps values of type T in an in-memory CacheDictionary, backed by a file per entry on disk and
 * refreshed from the network in the background. GetDataAsync answers from memory first, then from
 * the disk file decoded through ProcessData. When that file is missing or older than CacheTimeOut,
 * it queues a download on a scheduler with limited concurrency and returns the value it already
 * has right away. Downloads write the new value into memory and back to the file, then call
 * downloadHelper.NotifyDataChanged. The dictionary is guarded by locking data itself, and file
 * access by cachingLocker.
 */
namespace netfx.cache2
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Pelvedor;

    internal sealed class Cache<TKey, T>
    {
        /// <summary>
        /// Accessed only under lock(this.data) in this class; capacity is handed to it in the
        /// constructor.
        /// </summary>
        private CacheDictionary<TKey, T> data;
        /// <summary>
        /// Caps how many background refreshes run at once (8 unless given). Simple downloads hold
        /// their task until the transfer completes, so each in-flight download counts against this
        /// cap.
        /// </summary>
        private LimitedConcurrencyLevelTaskScheduler TaskScheduler;
        private TaskFactory TaskFactory;

        /// <summary>
        /// Only stores settings and builds the scheduler; no disk or network work happens until
        /// GetDataAsync.
        /// </summary>
        public Cache(
            int capacity,
            string name,
            T defaultData,
            ProcessDataDelegate processData,
            TimeSpan timeOut,
            int concurrency = 8,
            CompareDataDelegate compareData = null)
        {
            this.Capacity = capacity;
            this.CacheName = name;
            this.ProcessData = processData;
            this.CompareData = compareData;
            this.DefaultData = defaultData;
            this.CacheTimeOut = timeOut;

            this.TaskScheduler = new LimitedConcurrencyLevelTaskScheduler(concurrency);
            this.TaskFactory = new TaskFactory(this.TaskScheduler);

            this.data = new CacheDictionary<TKey, T>(capacity);
        }

        /// <summary>
        /// Turns raw bytes, from disk or network, into the cached value; GetDataAsync refuses to
        /// run without it.
        /// </summary>
        internal delegate T ProcessDataDelegate(MemoryStream stream);

        /// <summary>
        /// Its result is used as the 'changed' flag for a simple download; false leaves memory and
        /// disk untouched and sends no notification.
        /// </summary>
        internal delegate bool CompareDataDelegate(MemoryStream oldData, MemoryStream newData);

        public ProcessDataDelegate ProcessData { get; private set; }

        public CompareDataDelegate CompareData { get; private set; }

        public int Capacity { get; private set; }

        public T DefaultData { get; private set; }

        public string CacheName { get; private set; }

        public TimeSpan CacheTimeOut { get; private set; }

        /// <summary>
        /// Serializes file-system work on cache files separately from the dictionary lock, so
        /// memory lookups don't wait on disk reads.
        /// </summary>
        private object cachingLocker = new object();

        /// <summary>
        /// Memory-only lookup: on a miss or any error the handler, if given, receives an exception,
        /// and DefaultData is returned. Nothing is read from disk or downloaded, and the handler
        /// runs while the data lock is held.
        /// </summary>
        public T GetCachedObject(TKey key, GenericExceptionDelegate exceptionHandler = null)
        {
            lock (this.data)
            {
                try
                {
                    if (this.data.ContainsKey(key))
                    {
                        return this.data[key];
                    }

                    if (exceptionHandler != null)
                    {
                        exceptionHandler(new Exception("Could not find cached data."));
                    }
                }
                catch (Exception exception)
                {
                    if (exceptionHandler != null)
                    {
                        exceptionHandler(exception);
                    }
                }
            }

            return this.DefaultData;
        }

        /// <summary>
        /// Checks memory only, not the file on disk.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            lock (this.data)
            {
                return this.data.ContainsKey(key);
            }
        }

        /// <summary>
        /// Returns the file's creation time. It returns DateTime.MinValue when the provider is
        /// null, the file does not exist, or reading the time fails.
        /// </summary>
        public DateTime GetLocalModifiedDate(PathsProvider pathsProvider)
        {
            if (pathsProvider != null)
            {
                lock (this.cachingLocker)
                {
                    try
                    {
                        if (File.Exists(pathsProvider.OutputPath))
                        {
                            return File.GetCreationTime(pathsProvider.OutputPath);
                        }
                    }
                    catch { }
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Both typed overloads cast to PathsProvider and share one implementation, which picks the
        /// download path from the operation's runtime type.
        /// </summary>
        public T GetDataAsync(
            TKey key,
            SimpleDownloadOperation downloadOperation,
            DownloadHelperBase<TKey> downloadHelper,
            bool bypassCache = false,
            ProcessExceptionDelegate processException = null)
        {
            return GetDataAsync(key, (PathsProvider)downloadOperation, downloadHelper, bypassCache, processException);
        }

        public T GetDataAsync(
            TKey key,
            FileDownloadOperation<T> downloadOperation,
            DownloadHelperBase<TKey> downloadHelper,
            bool bypassCache = false,
            ProcessExceptionDelegate processException = null)
        {
            return GetDataAsync(key, (PathsProvider)downloadOperation, downloadHelper, bypassCache, processException);
        }

        public T GetDataAsync(
            TKey key,
            PathsProvider pathsProvider,
            DownloadHelperBase<TKey> downloadHelper,
            bool bypassCache = false,
            ProcessExceptionDelegate processException = null)
        {
            // A missing key, URL or output path returns DefaultData without touching memory, disk
            // or network. For a value-type TKey the null check never matches.
            if (key == null || string.IsNullOrWhiteSpace(pathsProvider.Url) || string.IsNullOrWhiteSpace(pathsProvider.OutputPath))
            {
                return this.DefaultData;
            }

            // Checked before the memory lookup, so a cache without ProcessData throws even for
            // keys it already holds.
            if (this.ProcessData == null)
            {
                throw new Exception("Can not load image without ProcessLoadedData(Type t) to process load data.");
            }

            byte[] remoteData = null;
            byte[] localData = null;
            // Stays default(T) when bypassCache is set, so a bypassing call returns default(T)
            // rather than DefaultData. localData also stays null, so CompareData is never
            // consulted.
            T processedData = default(T);

            if (!bypassCache)
            {
                // Obtain cached data.

                lock (this.data)
                {
                    if (this.data.ContainsKey(key))
                    {
                        return this.data[key];
                    }
                }

                // Obtain local data.
                lock (cachingLocker)
                {
                    // A readable, decodable file is put into memory even when it is stale. Later
                    // calls then return it from the memory check above and do not reach the
                    // download steps.
                    if (File.Exists(pathsProvider.OutputPath))
                    {
                        try
                        {
                            localData = File.ReadAllBytes(pathsProvider.OutputPath);
                            // A decoding failure is reported but not rethrown; processedData stays
                            // default(T), the age test below fails, and a download is attempted.
                            processedData = this.ProcessData(new MemoryStream(localData));
                        }
                        catch (Exception exception)
                        {
                            if (processException != null)
                            {
                                processException(exception, pathsProvider);
                            }
                        }

                        if (processedData != null)
                        {
                            this.SetUpData(key, processedData);
                        }

                        try
                        {
                            // Age is measured from the file's creation time. With a one-hour
                            // CacheTimeOut, a file created 30 minutes ago is returned here; one
                            // created two hours ago is also returned, but only after a refresh has
                            // been queued below.
                            if ((DateTime.Now - File.GetCreationTime(pathsProvider.OutputPath)) < this.CacheTimeOut
                                && processedData != null)
                            {
                                return processedData;
                            }
                        }
                        catch
                        {
                            // If the creation time can't be read, the decoded value is returned
                            // and no download is queued.
                            if (processException != null)
                            {
                                processException(new Exception("Can not get file creation time."), pathsProvider);
                            }
                            return processedData;
                        }
                    }
                    else
                    {
                        // No file on disk: the caller gets DefaultData now, and a download may
                        // fill memory and disk later.
                        processedData = this.DefaultData;
                    }
                }
            }

            // Try to obtain remote data, and update local data, passing cached data to the new data.
            try
            {
                // If offline, or if the check itself throws, no refresh is queued; the caller
                // keeps the local or default value.
                if (!NetDroid.IsOnline)
                {
                    if (processException != null)
                    {
                        processException(new WebException("There is no online connection!"), pathsProvider);
                    }

                    return processedData;
                }
            }
            catch (Exception exception)
            {
                if (processException != null)
                {
                    processException(exception, pathsProvider);
                }

                return processedData;
            }

            // Dispatches on runtime type; a PathsProvider of neither type queues nothing and just
            // returns processedData.
            if (pathsProvider is FileDownloadOperation<T>)
            {
                var fileOperation = pathsProvider as FileDownloadOperation<T>;

                // The task is not awaited, so this method returns before the request finishes.
                this.TaskFactory.StartNew(
                    () =>
                    {
                        try
                        {
                            // The callback treats a result equal to default(T) as no data. Errors
                            // go to processException when one is given, otherwise to the logger.
                            fileOperation.PerformRequestHandler(
                                (result, error) =>
                                {
                                    if (processException != null)
                                    {
                                        if (error != null)
                                        {
                                            processException(error, fileOperation);
                                        }
                                        else if (Equals(result, default(T)))
                                        {
                                            processException(new Exception("No data was received."), fileOperation);
                                        }
                                    }
                                    else if (error != null)
                                    {
                                        Logger.Error(error);
                                    }

                                    // Memory is updated and listeners notified before the file is
                                    // written, so a failed save still leaves the new value in
                                    // memory.
                                    if (!Equals(result, default(T)))
                                    {
                                        this.SetUpData(key, result);

                                        if (downloadHelper != null)
                                        {
                                            downloadHelper.NotifyDataChanged(key);
                                        }

                                        lock (this.cachingLocker)
                                        {
                                            try
                                            {
                                                if (!Directory.Exists(Path.GetDirectoryName(fileOperation.OutputPath)))
                                                {
                                                    Directory.CreateDirectory(Path.GetDirectoryName(fileOperation.OutputPath));
                                                }

                                                if (!File.Exists(fileOperation.OutputPath))
                                                {
                                                    File.Create(fileOperation.OutputPath).Close();
                                                }

                                                // A SaveHandler takes precedence; without one, only
                                                // string and byte[] values are persisted, and other
                                                // types stay in memory only. Save failures are
                                                // logged, not passed to processException.
                                                if (fileOperation.SaveHandler != null)
                                                {
                                                    fileOperation.SaveHandler(result, fileOperation.OutputPath);
                                                }
                                                else if (result is string)
                                                {
                                                    File.WriteAllText(fileOperation.OutputPath, result as string);
                                                }
                                                else if (result is byte[])
                                                {
                                                    File.WriteAllBytes(fileOperation.OutputPath, result as byte[]);
                                                }
                                                else
                                                {
                                                    Logger.Warning("Can not save data of this type without a save handler.");
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                Logger.Info("Could not save cached data: {0}", e.ToString());
                                            }
                                        }
                                    }
                                });
                        }
                        catch (Exception exception)
                        {
                            if (processException != null)
                            {
                                processException(exception, pathsProvider);
                            }

                            processedData = this.DefaultData;
                        }
                    });
            }
            else if (pathsProvider is SimpleDownloadOperation)
            {
                var simpleOperation = pathsProvider as SimpleDownloadOperation;

                this.TaskFactory.StartNew(
                    () =>
                    {
                        // Keeps the task open until DownloadDataCompleted fires, so the using
                        // block does not dispose the WebClient while the transfer runs.
                        AutoResetEvent completedSignal = new AutoResetEvent(false);

                        try
                        {
                            using (ExtendedWebClient webClient = new ExtendedWebClient())
                            {
                                if (simpleOperation.Credential != null)
                                {
                                    webClient.Credentials = (ICredentials)simpleOperation.Credential;
                                }

                                if (simpleOperation.Headers != null)
                                {
                                    // Copies the operation's headers that the client lacks.
                                    // Multiple values for one name are joined with no separator,
                                    // so 'a' and 'b' become 'ab'.
                                    foreach (var headerKey in simpleOperation.Headers.AllKeys)
                                    {
                                        if (!webClient.Headers.AllKeys.Contains(headerKey))
                                        {
                                            webClient.Headers.Add(
                                                headerKey,
                                                string.Join(null, simpleOperation.Headers.GetValues(headerKey)));
                                        }
                                    }
                                }

                                // Adds a default User-Agent only when none was copied from the
                                // operation.
                                if (webClient.Headers != null)
                                {
                                    if (!webClient.Headers.AllKeys.Contains("User-Agent"))
                                    {
                                        webClient.Headers.Add("User-Agent", "Pelvedor-Client");
                                    }
                                }

                                webClient.DownloadProgressChanged +=
                                    delegate (object sender, DownloadProgressChangedEventArgs args)
                                        {
                                            simpleOperation.ReportProgress(args, "");
                                        };

                                webClient.DownloadDataCompleted +=
                                    delegate (object sender, DownloadDataCompletedEventArgs args)
                                        {
                                            // An error, cancellation or null result is reported to
                                            // processException if one is given, and otherwise
                                            // dropped; memory and disk stay as they were.
                                            if (args.Error != null || args.Cancelled || args.Result == null)
                                            {
                                                if (processException != null)
                                                {
                                                    if (args.Error != null)
                                                    {
                                                        processException(args.Error, pathsProvider);
                                                    }
                                                    else
                                                    {
                                                        if (args.Cancelled)
                                                        {
                                                            processException(new OperationCanceledException("Operation cancelled (...maybe...)"), pathsProvider);
                                                        }
                                                        else
                                                        {
                                                            if (args.Result == null)
                                                            {
                                                                processException(new NullReferenceException("Null result"), pathsProvider);
                                                            }
                                                            else
                                                            {
                                                                processException(new Exception("Could receive data from target"), pathsProvider);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (args.Result != null)
                                                {
                                                    remoteData = args.Result;
                                                    // Counted as changed unless CompareData exists and
                                                    // both the local file bytes and the download are
                                                    // there to compare.
                                                    bool changed = true;

                                                    if (this.CompareData != null && localData != null && remoteData != null)
                                                    {
                                                        changed = this.CompareData(new MemoryStream(localData), new MemoryStream(remoteData));
                                                    }

                                                    if (changed)
                                                    {
                                                        this.SetUpData(key, this.ProcessData(new MemoryStream(remoteData)));

                                                        lock (cachingLocker)
                                                        {
                                                            if (!Directory.Exists(Path.GetDirectoryName(pathsProvider.OutputPath)))
                                                            {
                                                                Directory.CreateDirectory(Path.GetDirectoryName(pathsProvider.OutputPath));
                                                            }

                                                            if (!File.Exists(pathsProvider.OutputPath))
                                                            {
                                                                File.Create(pathsProvider.OutputPath).Close();
                                                            }

                                                            // The raw downloaded bytes are stored, not the
                                                            // decoded value, so the next disk read decodes them
                                                            // again through ProcessData.
                                                            File.WriteAllBytes(pathsProvider.OutputPath, args.Result);
                                                        }

                                                        if (downloadHelper != null)
                                                        {
                                                            downloadHelper.NotifyDataChanged(key);
                                                        }
                                                    }
                                                }
                                            }

                                            // Releases the waiting task once the result has been
                                            // handled, whether the download succeeded or not.
                                            completedSignal.Set();
                                        };

                                // The operation's headers object is passed as the user-state
                                // token; the headers actually sent are those copied onto the
                                // client above.
                                webClient.DownloadDataAsync(new Uri(pathsProvider.Url), simpleOperation.Headers);

                                bool signalResult = completedSignal.WaitOne();
                            }
                        }
                        catch (Exception exception)
                        {
                            if (processException != null)
                            {
                                processException(exception, pathsProvider);
                            }

                            processedData = this.DefaultData;
                        }
                    });
            }

            return processedData;
        }

        /// <summary>
        /// Same as SetUpData.
        /// </summary>
        internal void AddToData(TKey key, T newValue)
        {
            SetUpData(key, newValue);
        }

        /// <summary>
        /// Stores through the dictionary indexer under the data lock; used for disk loads,
        /// completed downloads and AddToData.
        /// </summary>
        internal void SetUpData(TKey key, T newValue)
        {
            lock (this.data)
            {
                this.data[key] = newValue;
            }
        }

        /// <summary>
        /// Passes a quarter of the current entry count to DoDataCleanUp, using integer division:
        /// 100 entries give 25, and fewer than 4 give 0.
        /// </summary>
        public void Clean()
        {
            lock (this.data)
            {
                var capacityLimit = this.data.Count / 4;

                this.data.DoDataCleanUp(capacityLimit);
            }
        }
    }
}

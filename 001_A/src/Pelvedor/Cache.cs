using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MitaDex;
using Java.IO;

using AndroidNet = Android.Net;
using File = System.IO.File;
using KEY = System.String;
using Path = System.IO.Path;
using Stream = System.IO.Stream;

namespace Pelvedor
{
    /// <summary>
    /// Generic two-level cache: memory dictionary keyed by TKey, disk files under BaseDirectory,
    /// and HTTP downloads merged per URL through the pending list so one download serves every
    /// waiting request.
    /// </summary>
    [DebuggerDisplay("{Count} items")]
    class Cache<TKey, TData>
    {
        protected const int MAXWAITTIME = 30000;
        protected const DecompressionMethods DefaultDecompression =
            DecompressionMethods.GZip | DecompressionMethods.Deflate;

        protected readonly object fileLock;
        protected readonly object requestLock;
        protected readonly Dictionary<TKey, TData> cache;
        /// <summary>
        /// Pending lists are keyed case-insensitively by URL, so requests whose URLs differ only in
        /// case share one download and one listener list.
        /// </summary>
        protected readonly Dictionary<string, List<ICacheRequest<TKey>>> pending;
        /// <summary>
        /// URLs whose download is in flight; CancelRequest and CancelPending leave these entries
        /// alone so their listeners still get a result.
        /// </summary>
        protected readonly HashSet<string> running;
        /// <summary>
        /// Paths already seen to exist, used to skip File.Exists and Directory.Exists checks;
        /// entries are removed only by ClearFilesOlderThan, so a file deleted by other means still
        /// counts as present.
        /// </summary>
        protected readonly HashSet<string> knownFiles;

        /// <summary>
        /// Replaced by CancelPending after each cancel, so new requests get a fresh, uncancelled
        /// token.
        /// </summary>
        protected CancellationTokenSource cancelationTokenSource;
        protected CancellationToken cancelationToken;

        /// <summary>
        /// Cache base directory
        /// </summary>
        public string BaseDirectory { get; private set; }

        /// <summary>
        /// Fallback data for when no caching is possible
        /// </summary>
        public TData DefaultValue { get; private set; }

        /// <summary>
        /// The identifier of this cache (for debugging purposes) 
        /// </summary>
        public string Identifier { get; private set; }

        /// <summary>
        /// Whether or not to use in-memory cache
        /// </summary>
        public bool UseMemoryCache { get; set; }

        /// <summary>
        /// When copied to memory then also save to file
        /// </summary>
        public bool WaitForDiskCache { get; set; }

        /// <summary>
        /// Indexer for the cache.
        /// </summary>
        /// <param name="id"></param>
        public virtual TData this[TKey id]
        {
            get
            {
                // With memory caching off this returns default, not DefaultValue, unlike the miss
                // case below.
                if (!UseMemoryCache) return default;
                lock (cache)
                {
                    if (cache.ContainsKey(id))
                        return cache[id];
                }

                return DefaultValue;
            }
            set
            {
                if (UseMemoryCache)
                {
                    lock (cache)
                    {
                        cache[id] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Indexer for the cache
        /// </summary>
        /// <param name="request"></param>
        internal virtual TData this[ICacheRequest<TKey> request] => RequestData(request);

        public DynamicConvertorDelegate<TKey, TData> ByteConvertor { get; private set; }
        public DynamicFromFileDelegate<TKey, TData> FileConvertor { get; private set; }
        public DynamicPreProcessorDelegate<TKey, TData> PreProcessor { get; set; }
        public DynamicProcessFromFallbackDelegate<TKey, TData> ProcessFromFallback { get; set; }

        /// <summary>
        /// The period to wait before the file is considered expired
        /// </summary>
        public TimeSpan Timeout { get; set; }

        public int Count
        {
            get
            {
                lock (cache) return cache.Count;
            }
        }

        /// <summary>
        /// Uses a random GUID as identifier and allows at most 6 concurrent requests by default.
        /// </summary>
        public Cache(TData defaultValue, DynamicConvertorDelegate<TKey, TData> convertor, DynamicFromFileDelegate<TKey, TData> fileConvertor,
            string baseDirectory)
            : this(defaultValue, convertor, fileConvertor, Guid.NewGuid().ToString(), baseDirectory, 6)
        { }

        /// <param name="defaultValue">Default data object</param>
        /// <param name="convertor">Handler that converts a byte array to the cache item type</param>
        /// <param name="baseDirectory">Where the cache puts its files</param>
        /// <param name="identifier">Identifier for debugging purposes</param>
        /// <param name="maxConcurencyLevel">Most amount of concurrent requests allowed</param>
        public Cache(TData defaultValue, DynamicConvertorDelegate<TKey, TData> convertor, DynamicFromFileDelegate<TKey, TData> fileConvertor,
            string identifier, string baseDirectory, int maxConcurencyLevel = 6)
        {
            Arg.NotNull(convertor);
            DefaultValue = defaultValue;
            Identifier = identifier;

            ByteConvertor = convertor;
            FileConvertor = fileConvertor;

            UseMemoryCache = true;
            cache = new Dictionary<TKey, TData>();
            pending = new Dictionary<string, List<ICacheRequest<TKey>>>(StringComparer.OrdinalIgnoreCase);
            running = new HashSet<string>();
            knownFiles = new HashSet<string>();

            requestLock = new object();
            fileLock = new object();

            cancelationTokenSource = new CancellationTokenSource();
            cancelationToken = cancelationTokenSource.Token;

            BaseDirectory = baseDirectory;
            Log.TraceWithCategory("data", "Cache {0}: {1}", Identifier, BaseDirectory);

            try
            {
                if (!Directory.Exists(baseDirectory))
                {
                    Directory.CreateDirectory(baseDirectory);
                }

                // Recording the base directory lets WriteToDisk skip the existence check for files
                // placed directly in it.
                knownFiles.Add(baseDirectory);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Request data from the cache by using the cache request.
        /// </summary>
        /// <param name="request">The settings to request the data.
        /// <returns>The requested data.</returns>
        public virtual TData RequestData(ICacheRequest<TKey> request)
        {
            return RequestData(request, false);
        }

        /// <summary>
        /// Request data from the Cache.
        /// </summary>
        /// <param name="request">The settings to request the data.
        /// <returns>The requested data.</returns>
        public virtual TData RequestData(ICacheRequest<TKey> request, bool forceUpdate)
        {
            Arg.NotNull(request);
            var result = DefaultValue;
            var forceRefresh = false;

            lock (requestLock)
            {
                try
                {
                    // A request joining a running download gets whatever memory holds now, and the
                    // final result through its completed or failed event.
                    if (SubscribeWhenPending(request))
                    {
                        request.Mark("pending");
                        TryGetFromMemoryCache(request, out result);
                        return result;
                    }

                    // Set before the memory lookup, so a memory hit with forceUpdate still
                    // triggers a download in the finally block.
                    forceRefresh = forceUpdate;
                    if (TryGetFromMemoryCache(request, out result))
                    {
                        request.Mark("memcache");
                        return result;
                    }

                    if (!string.IsNullOrEmpty(request.OutputPath)
                        && TryGetFromFile(request.OutputPath, request, out forceRefresh, out result))
                    {
                        this[request.ID] = result;
                        forceRefresh |= forceUpdate;
                        request.Mark("disk");
                        return result;
                    }

                    if (!string.IsNullOrEmpty(request.FallBackOutputPath)
                        && TryGetFromFile(request.FallBackOutputPath, request, out forceRefresh, out result))
                    {
                        // The fallback result is transformed before being stored in memory, so
                        // later memory hits return the processed value.
                        if (ProcessFromFallback != null)
                            result = ProcessFromFallback(result, request);

                        this[request.ID] = result;
                        forceRefresh |= forceUpdate;
                        request.Mark("fallback");
                        return result;
                    }

                    forceRefresh = true;
                }
                finally
                {
                    // Runs on every exit path, including the early returns above. The download is
                    // registered as pending before it starts, so requests that arrive while it
                    // runs join it instead of starting a second one.
                    if (forceRefresh)
                    {
                        request.Mark("updating");
                        AddPending(request);
                        StartNewRequest(request);
                    }

                    Log.InfoWithCategory("Web", "RequestData: {0} {1}", request.History, request.URL);
                }
            }

            // Reached when nothing was found; returns DefaultValue while the download runs.
            return result;
        }

        /// <summary>
        /// Only detaches a request whose download has not started; once the URL is running, the
        /// request stays subscribed and will be notified.
        /// </summary>
        internal void CancelRequest(ICacheRequest<TKey> request)
        {
            // Requests without a URL were never added to the pending list, so there is nothing to
            // detach.
            if (request.URL == null)
                return;
            // Locks are taken in the order pending then running, the same order CancelPending
            // uses.
            lock (pending)
            {
                lock (running)
                {
                    if (running.Contains(request.URL))
                        return;
                }
                if (pending.TryGetValue(request.URL, out var requests))
                {
                    requests.Remove(request);
                    if (requests.Count() == 0)
                    {
                        pending.Remove(request.URL);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the listener list only when none exists; if one is already pending, this request
        /// is not added again by this method.
        /// </summary>
        private void AddPending(ICacheRequest<TKey> request)
        {
            lock (pending)
            {
                if (!pending.ContainsKey(request.URL))
                {
                    pending.Add(request.URL, new List<ICacheRequest<TKey>>()
                    {   request  });
                }
            }
        }

        public virtual bool Exists(TKey id)
        {
            lock (cache)
            {
                return cache.ContainsKey(id);
            }
        }

        /// <summary>
        /// Checks if a file has been written to disk.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual bool ExistsOnDisk(ICacheRequest<TKey> request)
        {
            Arg.NotNull(nameof(request), request);
            if (string.IsNullOrEmpty(request.OutputPath))
                return false;
            lock (fileLock)
            {
                return File.Exists(Path.Combine(BaseDirectory, request.OutputPath));
            }
        }

        /// <summary>
        /// Checks if a file has been stored on disk.
        /// </summary>
        /// <param name="filename">Directory of the file.</param>
        /// <returns>True if file exists, false otherwise.</returns>
        internal virtual bool ExistsOnDisk(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return false;
            var targetFile = Path.Combine(BaseDirectory, filename);

            // knownFiles is read here without fileLock while other threads may change it under
            // that lock.
            if (knownFiles.Contains(targetFile))
                return true;

            lock (fileLock)
            {
                if (File.Exists(targetFile))
                {
                    knownFiles.Add(targetFile);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the request to a list of listeners if an identical (Same service location) request is running
        /// </summary>
        /// <param name="request"></param>
        /// <returns>True if there was an identical request running</returns>
        public virtual bool SubscribeWhenPending(ICacheRequest<TKey> request)
        {
            lock (pending)
            {
                if (pending.ContainsKey(request.URL))
                {
                    pending[request.URL].Add(request);
                    return true;
                }
                else { return false; }
            }
        }

        /// <summary>
        ///  Returns true when a request is currently pending.
        /// </summary>
        /// <param name="request"></param>
        public virtual bool IsPending(ICacheRequest<TKey> request)
        {
            lock (pending)
            {
                return pending.ContainsKey(request.URL);
            }
        }

        /// <summary>
        ///  Returns true when a request is currently running.
        /// </summary>
        /// <param name="request"></param>
        public virtual bool IsRunning(ICacheRequest<TKey> request)
        {
            lock (running)
            {
                return running.Contains(request.URL);
            }
        }

        /// <summary>
        /// Fetch data from the memory cache if the requested item has been stored there.
        /// </summary>
        /// <param name="request">The request with the requested item's id on it.</param>
        /// <param name="result">Will contain the fetched data when the data was in the cache, and 
        /// will contain the default value when it wasn't.</param>
        /// <returns>True or false. True on success, false otherwise.</returns>
        protected virtual bool TryGetFromMemoryCache(ICacheRequest<TKey> request, out TData result)
        { return TryGetFromMemoryCache(request.ID, out result); }

        /// <summary>
        /// Fetch data from the memory cache if the requested item has been stored there.
        /// </summary>
        /// <param name="id">Id of the item to get.</param>
        /// <param name="result">Will contain the fetched data when the data was in the cache, and 
        /// will contain the default value when it wasn't.</param>
        /// <returns>True or false. True on success, false otherwise.</returns>
        protected virtual bool TryGetFromMemoryCache(TKey id, out TData result)
        {
            if (UseMemoryCache)
            {
                lock (cache)
                {
                    // Exists locks cache again; the lock is re-entrant, so this nested lock is
                    // allowed.
                    if (Exists(id))
                    {
                        result = this[id];
                        return true;
                    }
                }
            }

            result = DefaultValue;
            return false;
        }

        /// <summary>
        /// Gets a data blob from an item that was written to file with the cache.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        internal virtual TData GetFromFile(ICacheRequest<TKey> request)
        {
            // Returns default (not DefaultValue) both when the file is missing or unreadable and
            // when it has expired.
            if (TryGetFromFile(request.OutputPath, request, out var shouldUpdate, out var data)
                && !shouldUpdate)
                return data;

            return default;
        }

        /// <summary>
        /// Tries to fetch the data from a file.
        /// </summary>
        /// <param name="request">The request describing the file.</param>
        /// <param name="shouldUpdate">True if the file is expired or could not be read.</param>
        /// <returns>True if no exceptions occured during the file reading.</returns>
        protected virtual bool TryGetFromFile(ICacheRequest<TKey> request, out bool shouldUpdate)
        {
            if (TryGetFromFile(request.OutputPath, request, out shouldUpdate, out var data))
            {
                this[request.ID] = data;
                return true;
            }

            shouldUpdate = true;
            return false;
        }

        /// <summary>
        /// Returns true when the file exists and was converted; on any exception it logs and
        /// returns false with shouldUpdate true. It never touches the network.
        /// </summary>
        private bool TryGetFromFile(string filename, ICacheRequest<TKey> request, out bool shouldUpdate, out TData result)
        {
            try
            {
                var existingFile = Path.Combine(BaseDirectory, filename);
                lock (fileLock)
                {
                    if (File.Exists(existingFile))
                    {
                        if (!knownFiles.Contains(existingFile))
                            knownFiles.Add(existingFile);

                        // A FileConvertor bypasses decryption, so it must handle encrypted files
                        // itself.
                        if (FileConvertor != null)
                        {
                            result = FileConvertor(existingFile, request);
                        }
                        else
                        {
                            if (request.SaveEncrypted)
                            {
                                var c = new CoffeeEncryption(request.EncryptionToken);
                                using (var decrypted = new MemoryStream())
                                {
                                    using (var inStream = File.OpenRead(existingFile))
                                    {
                                        c.DecryptStream(inStream, decrypted);
                                    }

                                    decrypted.Position = 0;

                                    // The convertor's byte output is discarded here; only the
                                    // converted value is used.
                                    result = ByteConvertor(decrypted.ToArray(), request, out var _);
                                }
                            }
                            else
                            {
                                result = ByteConvertor(File.ReadAllBytes(existingFile), request, out _);
                            }
                        }

                        var t = new Java.IO.File(existingFile);

                        // Returns true if file is not up-to-date
                        // Or if file doesn't exist
                        shouldUpdate = (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds - t.LastModified()) >= Timeout.TotalMilliseconds;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            result = DefaultValue;
            shouldUpdate = true;
            return false;
        }

        /// <summary>
        /// Save a byte array to the local disk.
        /// </summary>
        /// <param name="request">The request holding the file path, relative to the Cache directory.</param>
        /// <param name="buffer">The byte array to store.</param>
        public virtual void WriteToDisk(ICacheRequest<TKey> request, byte[] buffer)
        {
            WriteToDisk(request, buffer, true);
        }

        /// <summary>
        /// Save a byte array to the local disk.
        /// </summary>
        /// <param name="request">The request holding the file path, relative to the Cache directory.</param>
        /// <param name="buffer">The byte array to store.</param>
        public virtual void WriteToDisk(ICacheRequest<TKey> request, byte[] buffer, bool retryOnIOException)
        {
            Arg.NotNull(request, buffer);

            if (string.IsNullOrEmpty(request.OutputPath))
                return;

            var targetFile = Path.Combine(BaseDirectory, request.OutputPath);
            var directory = Path.GetDirectoryName(targetFile);

            lock (fileLock)
            {
                try
                {
                    // The directory is recorded only when this code creates it; an existing
                    // directory is checked again on each write.
                    if (!knownFiles.Contains(directory)
                        && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                        knownFiles.Add(directory);
                    }

                    if (request.SaveEncrypted)
                    {
                        using (var ms = new MemoryStream(buffer))
                        {
                            ms.Position = 0;

                            var c = new CoffeeEncryption(request.EncryptionToken);
                            using (var fil = File.Create(targetFile))
                            {
                                c.EncryptStream(ms, fil);
                            }
                        }
                    }
                    else
                    {
                        File.WriteAllBytes(targetFile, buffer);
                    }

                    if (!knownFiles.Contains(targetFile))
                        knownFiles.Add(targetFile);
                }
                catch (System.IO.IOException ioe)
                {
                    Log.InfoWithCategory("imagecache", ioe.ToString());
                    // Detects a full disk by matching the exception message text, so it only
                    // triggers when the message contains "disk full".
                    if (ioe.Message.ToLower().Contains("disk full"))
                    {
                        if (retryOnIOException)
                        {
                            // Re-entering WriteToDisk while still holding fileLock works because
                            // the lock is re-entrant; ClearFilesOlderThan also takes fileLock.
                            ClearFilesOlderThan(TimeSpan.FromDays(7), "*.*");
                            WriteToDisk(request, buffer, false);
                        }
                        else
                        {
                            ClearFilesOlderThan(TimeSpan.FromDays(3), "*.*");
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
        }

        /// <summary>
        /// Handler to create a webrequest and setup the continuation to processing the result.
        /// </summary>
        /// <param name="request"></param>
        protected virtual void StartNewRequest(ICacheRequest<TKey> request)
        {
            try
            {
                if (!NetworkManager.IsOnline)
                {
                    Fail(request, new WebException("Network is offline"));
                    return;
                }
            }
            catch (Exception ex)
            {
                Fail(request, ex);
                return;
            }

            try
            {
                // The task is not awaited, so exceptions thrown later inside it never reach the
                // catch blocks below; StartRequestAsync reports failures through Fail itself.
                StartRequestAsync(request, cancelationToken)
                    .ContinueWith(t =>
                    {
                        if (request.ContinueWith != null)
                            RequestData(request.ContinueWith);
                        return t;
                    }).ConfigureAwait(false);
            }
            catch (TaskCanceledException) { /* Do nothing */ }
            catch (Exception e)
            {
                Log.Error("Error during internal request task: {0}", e);
                Fail(request, e);
            }
        }

        protected async Task StartRequestAsync(ICacheRequest<TKey> request, CancellationToken cancelationToken)
        {
            // Cancellation, an unparsable URL and a non-http scheme are all reported to listeners
            // as TaskCanceledException.
            if (cancelationToken.IsCancellationRequested)
            {
                Fail(request, new TaskCanceledException());
                return;
            }

            if (!Uri.TryCreate(request.URL, UriKind.RelativeOrAbsolute, out var uri))
            {
                Fail(request, new TaskCanceledException());
                return;
            }

            // Relative URIs have no scheme, so they fail like a rejected scheme.
            if (!uri.IsAbsoluteUri || !uri.Scheme.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                Fail(request, new TaskCanceledException());
                return;
            }

            lock (running)
                running.Add(request.URL);
            var started = DateTime.UtcNow;
            using (var http = HttpClientExtensions.Create().WithHeaders(request.WebHeaderCollection, false))
            {
                request.Mark("calling");
                try
                {
                    var result = await http.GetByteArrayAsync(request.URL);
                    request.Mark($"dl({Util.BytesSize(result.Length)})");

                    ProcessResponse(request, result);
                }
                catch (HttpRequestException e)
                {
                    request.Mark($"fail[{e.GetStatusCode()}]");
                    Fail(request, e);
                }
                catch (Exception ssl)
                {
                    // An IOException is retried once with compression discouraged. If that retry
                    // fails for any reason, the original exception is reported.
                    if (ssl is System.IO.IOException)
                    {
                        try
                        {
                            // Forcefully remove any accept-encoding header values
                            http.DefaultRequestHeaders.Remove("Accept-Encoding");

                            // Try to read the webpage without accepting compression
                            http.DefaultRequestHeaders.Add("Accept-Encoding", "gzip;q=0,deflate;q=0.9,identity");
                            var buffer = await http.GetByteArrayAsync(request.URL);

                            request.Mark($"retry({Util.BytesSize(buffer.Length)})");
                            ProcessResponse(request, buffer);
                            return;
                        }
                        catch { /* Ignored, this is a last ditch attempt */ }
                    }

                    request.Mark($"ssl[{ssl}]");
                    Fail(request, ssl);
                }
                finally
                {
                    request.Mark("done");
                    Log.InfoWithCategory("Web", "Async [{0} {1}] {2}", SharedUtil.DurationSince(started), request.History, uri.ToString());
                }
            }
        }

        /// <summary>
        /// Converts the blob once per distinct ID and shares the result among consecutive listeners
        /// with the same ID. With memory caching on and WaitForDiskCache off, listeners are
        /// notified before the disk write; otherwise after it.
        /// </summary>
        private void ProcessResponse(ICacheRequest<TKey> request, byte[] blob)
        {
            try
            {

                // The URL is removed from running before the listeners are released, so a new
                // RequestData on this URL in between starts a new pending entry and download.
                lock (running)
                    running.Remove(request.URL);

                TKey previous = default;
                var hasPrevious = false;
                TData result = default;
                // ReleasePending returns null when no listener list exists, which makes this
                // foreach throw; the exception is logged by the outer catch.
                foreach (var waiting in ReleasePending(request.URL))
                {
                    // Only neighbouring duplicates are detected. With IDs A, B, A, the blob is
                    // converted three times.
                    var isFirst = !hasPrevious || !Equals(waiting.ID, previous);
                    previous = waiting.ID;
                    hasPrevious = true;
                    var output = blob;
                    if (isFirst)
                    {
                        try
                        {
                            result = PreProcessor != null
                                ? PreProcessor(blob, waiting)
                                : ByteConvertor(blob, waiting, out output);
                        }
                        catch (Exception exception)
                        {
                            Log.Error(exception);
                            hasPrevious = false;
                            waiting.FireFailed(exception);
                            continue;
                        }

                        if (UseMemoryCache)
                            lock (cache)
                                cache[waiting.ID] = result;
                    }

                    waiting.Result = result;

                    if (UseMemoryCache && !WaitForDiskCache)
                        waiting.FireCompleted();

                    try
                    {
                        if (isFirst)
                            WriteToDisk(waiting, output);
                    }
                    catch (Exception exception)
                    {
                        Log.Error(exception);
                    }

                    if (WaitForDiskCache || !UseMemoryCache)
                        waiting.FireCompleted();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Removes and returns the whole listener list for the key, so each listener is released
        /// only once; returns null when the key is not pending.
        /// </summary>
        private IEnumerable<ICacheRequest<TKey>> ReleasePending(string key)
        {
            List<ICacheRequest<TKey>> result = null;
            lock (pending)
            {
                if (pending.ContainsKey(key))
                {
                    pending.TryGetValue(key, out result);
                    pending.Remove(key);
                }
            }
            return result;
        }

        protected void Fail(ICacheRequest<TKey> request, Exception exception)
        {
            lock (running)
                running.Remove(request.URL);
            // ForEach on the result of ReleasePending throws when no listeners are pending for
            // this URL.
            ReleasePending(request.URL).ForEach(waiting =>
            {
                waiting.FireFailed(exception);
            });
        }

        /// <summary>
        /// Clear the memory cache completely.
        /// </summary>
        internal void ClearMemoryCache(bool abortPending = false)
        {
            // Values that implement IDisposable are disposed before removal, so callers must not
            // keep using items taken from the cache.
            lock (cache)
            {
                foreach (var item in cache)
                {
                    if (item.Value != null)
                    {
                        (item.Value as IDisposable)?.Dispose();
                    }
                }

                cache.Clear();

                if (abortPending)
                    CancelPending();
            }

            GC.Collect();
        }

        /// <summary>
        /// Stops all pending requests for this cache.
        /// </summary>
        internal void CancelPending()
        {
            // Cancelling the shared token affects every download that already received it.
            // Downloads still running keep their pending listeners, so those listeners are still
            // notified. The listeners of the removed entries fail with a TaskCanceledException.
            var dropped = new List<ICacheRequest<TKey>>();
            lock (pending)
            {
                cancelationTokenSource.Cancel();

                lock (running)
                {
                    foreach (var key in pending.Keys
                        .Where(key => !running.Contains(key)).ToList())
                    {
                        dropped.AddRange(pending[key]);
                        pending.Remove(key);
                    }
                }

                cancelationTokenSource = new CancellationTokenSource();
                cancelationToken = cancelationTokenSource.Token;
            }

            dropped.ForEach(waiting => waiting.FireFailed(new TaskCanceledException()));
        }

        /// <summary>
        /// Removes an item from the cache
        /// </summary>
        /// <param name="id"></param>
        public bool Remove(TKey id)
        {
            var result = false;
            lock (cache)
            {
                if (cache.ContainsKey(id))
                {
                    (cache[id] as IDisposable)?.Dispose();
                    result = cache.Remove(id);
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the path to a local file described in the request
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string LocalFile(ICacheRequest<TKey> request)
        {
            Arg.NotNull(nameof(request), request);

            return Path.Combine(BaseDirectory, request.OutputPath);
        }

        /// <summary>
        /// Gets the creation time of a cache item file.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public DateTime GetDataAge(ICacheRequest<TKey> request)
        {
            Arg.NotNull(nameof(request), request);
            lock (fileLock)
            {
                try
                {
                    if (File.Exists(request.OutputPath))
                        return File.GetCreationTime(request.OutputPath);
                    if (File.Exists(LocalFile(request)))
                        return File.GetCreationTime(LocalFile(request));
                }
                catch (Exception e)
                {
                    Log.Debug(e);
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Deletes all files that have not been accessed for longer than the given maximum age.
        /// </summary>
        internal void ClearFilesOlderThan(TimeSpan maximumAge, string searchPattern = "*.*")
        {
            Arg.NotNull(nameof(maximumAge), maximumAge);
            Arg.NotNullOrWhiteSpace(nameof(searchPattern), searchPattern);

            string[] paths = new string[0];
            // The file list is a snapshot; each deletion then locks fileLock again, one file at a
            // time.
            lock (fileLock)
            {
                paths = Directory.GetFiles(BaseDirectory, searchPattern);
            }

            foreach (var path in paths)
            {
                try
                {
                    lock (fileLock)
                    {
                        var fi = new FileInfo(path);
                        if (fi != null
                            && (DateTime.Now - fi.LastAccessTime) >= maximumAge)
                        {
                            fi.Delete();
                            knownFiles.Remove(path);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Debug(e.ToString());
                }
            }
        }

        bool bof(string key) => !running.Contains(key);
    }

    static class HttpRequestExceptionExtensions
    {
        /// <summary>
        /// Eats the message and inner exceptions of the http request exception and converts it to a 
        /// webexception about the same problem.
        /// </summary>
        /// <param name="exception">The error to convert</param>
        /// <returns>The converted webexception</returns>
        public static WebException AsWebException(this HttpRequestException exception)
        {
            string statuscodeMessage = exception.Message;
            var firstSpace = statuscodeMessage.IndexOf(' ');

            int statuscode = 0;
            // Parses a leading number before the first space of the message; the number is cast
            // straight to WebExceptionStatus. With no space the substring is empty and parsing
            // fails.
            if (int.TryParse(statuscodeMessage.Substring(0, Math.Max(0, firstSpace)), out statuscode))
                return new WebException(statuscodeMessage, exception, (WebExceptionStatus)statuscode, null);
            return new WebException(statuscodeMessage, exception, WebExceptionStatus.ServerProtocolViolation, null);
        }

        public static int GetStatusCode(this HttpRequestException exception)
        {
            string statuscodeMessage = exception.Message;
            var firstSpace = statuscodeMessage.IndexOf(' ');

            int statuscode = 0;
            int.TryParse(statuscodeMessage.Substring(0, Math.Max(0, firstSpace)), out statuscode);
            return statuscode;
        }
    }
}

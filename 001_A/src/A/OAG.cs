using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
    /// <summary>
    /// In-memory and on-disk cache keyed by T0 that yields T1 values. Requests for the same URL are
    /// merged into one queue entry, and one download or plugin call completes every item in that
    /// entry.
    /// </summary>
    [DebuggerDisplay("{Count} images")]
    internal class OAG<T0, T1>
    {

        #region timeout and decompression defaults

        /// <summary>
        /// defines a hard limit in milliseconds when waiting for a request.
        /// </summary>
        protected const int timeout_miliseconds = 30000;

        /// <summary>
        /// defines the default decompression method for http requests.
        /// </summary>
        protected const System.Net.DecompressionMethods http_request_decompression_methods = DecompressionMethods.GZip | DecompressionMethods.Deflate;

        #endregion


        #region private read-only image related fields

        /// <summary>
        /// filesystem operatations use this lock
        /// </summary>
        protected readonly object file_system_lock;

        /// <summary>
        /// this lock is used by the cache lookup operations
        /// </summary>
        protected readonly object http_request_handler_lock;



        /// <summary>
        /// defines the threading limitation of the scheduler
        /// </summary>
        protected readonly LimitedConcurrencyLevelTaskScheduler scheduler;

        /// <summary>
        /// this dictionary defines the in memory cache of our image cache system
        /// </summary>
        protected readonly Dictionary<T0, T1> cached_results;

        /// <summary>
        /// defines the new task factory
        /// </summary>
        protected readonly TaskFactory file_task_factory;


        /// <summary>
        /// a string hashmap that contains the queued/ongoing requests per url
        /// </summary>
        protected readonly Dictionary <string, List <BAG <T0>>> queued_requests;



        /// <summary>
        /// hashset that contains the urls of the currently ongoing requests.
        /// </summary>
        protected readonly HashSet<string> ongoing_request_cache;

        /// <summary>
        /// directory cache contains the known directories and files of the cache.
        /// by tracking our created directories we dont need to check if the directory is there every time
        /// </summary>
        protected readonly HashSet <string> directory_cache;


        /// <summary>
        /// cancellation token source. Same as cancellation token - must be always independent from the request or the result
        /// </summary>
        protected CancellationTokenSource cancellation_token_source;

        /// <summary>
        /// cancellations token for our task operations
        /// </summary>
        protected CancellationToken cancellation_token;

        #endregion




        /// <summary>
        /// constructor which will automatically set the pseudo identifier field used for debugging
        /// </summary>
        public OAG
        (
            T1 default_value,
                AEG <T0, T1> byte_convertor_function,
                    ZEG <T0, T1> file_convertor_function,
                        string subdirectory
        ) : this (default_value, byte_convertor_function, file_convertor_function, System.Guid.NewGuid ().ToString (), subdirectory)
        {
        }


        /// <summary>
        /// max_integration_count caps how many fetch tasks run at once on the private scheduler. It
        /// defaults to 6.
        /// </summary>
        public OAG 
        (
          T1 default_value,
            AEG <T0, T1> byte_convertor_function,
              ZEG <T0, T1> file_convertor_function,
                string identifier,
                  string subdirectory,
                    int max_integration_count = 6
        )
        {
            // 05.05.16 - enforce non-null convertor

            if (byte_convertor_function == null)
            {
                // Only the byte convertor is required. The file convertor, preprocessor and
                // fallback processor may stay null.
                throw new ArgumentNullException("byte_convertor");
            }

        
            this.DefaultValue   = default_value;
            this.Identifier     = identifier;
            this.ByteConvertor  = byte_convertor_function;
            this.FileConvertor  = file_convertor_function;
            this.UseMemoryCache = true;
            this.cached_results = new Dictionary<T0, T1>();
            // URLs are merged case-insensitively here. The ongoing_request_cache set uses the
            // default case-sensitive comparer, so URLs that differ only in case are treated as the
            // same request here but as different requests there.
            this.queued_requests = new Dictionary<string, List<BAG<T0>>>(StringComparer.InvariantCultureIgnoreCase);
            this.ongoing_request_cache = new HashSet<string>();
            this.directory_cache = new HashSet<string>();
            this.http_request_handler_lock = new object();
            this.file_system_lock = new object();

            // limit our synchronization to 6 simultanous threads when running on tasks
            this.scheduler = new LimitedConcurrencyLevelTaskScheduler(max_integration_count);
            // Every fetch is started through this factory, so at most max_integration_count
            // fetches block a thread at the same time. Each blocked thread waits up to
            // timeout_miliseconds.
            this.file_task_factory = new TaskFactory(this.scheduler);


            // enable cancellation when the app is currently exiting or something like this
            this.cancellation_token_source = new CancellationTokenSource();
            // The token is copied into a field so that tasks keep the token they were started
            // with. The parameterless I() swaps both the source and the token when it cancels.
            this.cancellation_token = this.cancellation_token_source.Token;


            this.BaseDirectory = subdirectory;

            FNK.G("OAG", "cache {0} uses directory {1}", new object[] { this.Identifier, this.BaseDirectory });

            // make sure the base directory exists
            try
            {
                // A failure to create the base directory is only logged. The constructor still
                // finishes, and later disk reads and writes fail inside their own catch blocks.
                if (!Directory.Exists(subdirectory))
                {
                    var dir_info = Directory.CreateDirectory(subdirectory);
                }

                // directory_cache holds directories and file paths in one set. Both are used as
                // "known to exist" markers, and neither is re-checked against the disk.
                bool added_folder = this.directory_cache.Add(subdirectory);
            }
            catch (Exception e)
            {
                FNK.T(e);
            }
        }



        /// <summary>
        /// gets the base directory of the image or resource cache system
        /// </summary>
        public string BaseDirectory
        {
            get; private set;
        }

       
        /// <summary>
        /// Default invalidation value used as return value when our cache invalidates
        /// </summary>
        public T1 DefaultValue
        {
            get; private set;
        }


         /// <summary>
              /// the cache identifier
              /// </summary>
         public string Identifier 
         {
                get; private set; 
         }

        /// <summary>
        /// enables the top key-value memory cache - can be active or disabled
        /// </summary>
        public bool UseMemoryCache
        {
            get;
            set;
        }

        /// <summary>
        /// defines if the system should wait until the data has been written to disk before the items are completed
        /// </summary>
        public bool WaitForDiskCache
        {
            get;
            set;
        }

        /// <summary>
        /// This indexer will always return the default value or the cached value to have a guaranteed not null return value
        /// This should be used as function to just lookup if something is currently cached or not; use G() when requesting the item
        /// </summary>
        /// <param name="id">the id of the cached item</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.IndexerName("T")]
        public virtual T1 this [T0 id]
        {
            get
            {
                // When the memory cache is off, this returns default(T1), not DefaultValue. This
                // differs from a cache miss, which returns DefaultValue.
                if (!this.UseMemoryCache)
                {
                    FNK.Q("top is disabled - cannot access top", new object[0]);
                    return default(T1);
                }

                // The indexer locks cached_results. D already holds that lock when it calls Q and
                // this indexer, and this is fine because Monitor locks are re-entrant.
                lock (cached_results)
                {
                    if (this.cached_results.ContainsKey(id))
                    {
                        return this.cached_results[id];
                    }
                }


                return this.DefaultValue;
            }

            set
            {
                if (!this.UseMemoryCache)
                {
                    FNK.Q("Cache is disabled - cannot access cache", new object[0]);
                    return;
                }

                lock (cached_results)
                {
                    this.cached_results[id] = value;
                }
            }
        }


        /// <summary>
        /// internal default indexer - requests the item by G
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.IndexerName("T")]
        internal virtual T1 this [BAG <T0> id]
        {
            get
            {
                return this.G (id);
            }
        }


        /// <summary>
        /// accessor to the byte convertor function that converts the raw data into the cached result
        /// </summary>
        public AEG<T0, T1> ByteConvertor
        {
            get; private set;
        }


        /// <summary>
        /// optional file convertor service. if the file convertor is set, cached files are converted from their path instead of their bytes
        /// </summary>
        public ZEG<T0, T1> FileConvertor
        {
            get; private set;
        }


        /// <summary>
        /// optional preprocessor that converts downloaded data instead of the byte convertor
        /// </summary>
        public XEG <T0, T1> PreProcessor
        {
            get; set;
        }

        /// <summary>
        /// sets an external function that should be called when processing an item from a fallback location
        /// </summary>
        public REG<T0, T1> ProcessFromFallback
        {
            get; set;
        }


        /// <summary>
        /// sets the time span after which a cached file expires and is downloaded again.
        /// </summary>
        public TimeSpan Timeout  
        {
            // Timeout starts as TimeSpan.Zero. With zero, any file read from disk counts as
            // expired, because its age is always at least 0 ms, so every disk hit also starts a
            // refresh download.
            get; set;
        }


        /// <summary>
        /// gets the number of items in the memory cache
        /// </summary>
        public int Count
        {
            get
            {
                lock (cached_results)
                {
                    return this.cached_results.Count;
                }
            }
        }


        /// <summary>
        /// accesses the cache and execute the lookup logic
        /// </summary>
        public virtual T1 G(BAG<T0> id)
        {
            return this.G(id, false);
        }


        /// <summary>
        /// accesses the cache and execute the lookup logic
        /// </summary>
        /// <param name="id"></param>
        /// <param name="force_url_update"></param>
        /// <returns></returns>
        public virtual T1 G(BAG<T0> id, bool force_url_update)
        {
            // The flow is: join a pending request, then memory, then disk, then the fallback path,
            // then a new download. All of it runs under http_request_handler_lock, so two callers
            // cannot both register the same URL.
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            // default return value in case of cache miss
            T1 result_value = this.DefaultValue;

            // the disk lookup reports if the stored result has expired
            bool l_result_expired = true;

            // This ordering matters. H must run before RegisterRequest, because RegisterRequest
            // uses Dictionary.Add and throws on a URL that is already queued.
            lock (this.http_request_handler_lock)
            {
                // if the url is already queued, attach the item to the pending request
                if (this.H(id)) 
                {
                    // The item is now attached to the running request and will be completed by it.
                    // The returned value is only whatever is already in memory, or DefaultValue.
                    FNK.G("OAG", "sync_process > synchronization completed > {0}", new object[] { id.URL });

                    if (this.UseMemoryCache)
                    {
                        this.D(id, out result_value);
                    }

                    return result_value;
                }

                // first perform a memory cache hit
                if (this.UseMemoryCache)
                {
                    // On a memory hit the queued item is not completed through Q. The caller must
                    // take the returned value directly.
                    if (this.D(id, out result_value))
                    {
                        FNK.G("OAG", "fast handled - data from memory", new object[] { id.URL });

                        // if there was a request to only get a update of the url handle request
                        if (force_url_update)
                        {
                            FNK.G("OAG", "forced update - cache miss - start to download and store data (async)", new object[] { id.URL });

                            // run the asynchronous request in a task - this will remove the datafetching from the main thread
                            this.RegisterRequest(id);
                            // N may finish synchronously, for example when offline, by calling
                            // I(id, e). That removes the queue entry RegisterRequest just added
                            // and fails the items through O.
                            this.N(id);
                        }

                        return result_value;
                    }
                }

                // second step - see if we have a disk cache to look for
                if (this.ReadFromDisk(id.OutputPath, id, out l_result_expired, out result_value))
                {
                    FNK.G("OAG", "file resource from disk", new object[] { id.URL });

                    // if the memory cache should be used save the value in internal memory
                    if (this.UseMemoryCache)
                    {
                        // A disk hit is promoted into memory so the next lookup skips file I/O and
                        // conversion.
                        this[id.ID] = result_value;
                    }

                    // force invokation is used sometimes and will start the internal http downloader again
                    if (force_url_update || l_result_expired)
                    {
                        FNK.G("OAG", "forced update - cache miss - start to download and store data (async)", new object[] { id.URL });

                        // run the asynchronous request in a task - this will remove the datafetching from the main thread
                        try
                        {
                            this.RegisterRequest(id);
                            // Only this branch guards the refresh. The memory and fallback
                            // branches let an exception from RegisterRequest or N escape G.
                            this.N(id);
                        }
                        catch (Exception e)
                        {
                            FNK.Q(e);
                        }
                    }

                    // finally return the value if we found something
                    return result_value;
                }

                
                // third step - look in the fallback location

                if (!string.IsNullOrEmpty(id.FallBackOutputPath))
                {
                    FNK.G("OAG", "try to get file from fallback location.", new object[0]);

                    // see if we have a fallback location for this content
                    if (this.ReadFromDisk(id.FallBackOutputPath, id, out l_result_expired, out result_value))
                    {
                        // process the data by an external processor
                        if (this.ProcessFromFallback != null)
                        {
                            // The fallback processor runs only on values read from the fallback
                            // path. It runs before the memory write, so memory holds the processed
                            // value.
                            result_value = this.ProcessFromFallback(result_value, id);
                        }

                        if (this.UseMemoryCache)
                        {
                            this[id.ID] = result_value;
                        }

                        if (force_url_update || l_result_expired)
                        {
                            FNK.G("OAG", "forced update - cache miss - start to download and store data (async)", new object[] { id.URL });

                            // run the asynchronous request in a task - this will remove the datafetching from the main thread
                            this.RegisterRequest(id);
                            this.N(id);
                        }

                        return result_value;
                    }
                }

                // default
                this.RegisterRequest(id);
                this.N(id);
            }

            // On a full miss this is DefaultValue. The real value arrives later through the queued
            // item's completion.
            return result_value;
        }




        /// <summary>
        /// registers a cache item in the new queued requests dictionary
        /// </summary>
        /// <param name="input"></param>
        private void RegisterRequest(BAG<T0> input)
        {
            lock (this.queued_requests)
            {
                // Add throws if the URL is already a key. Callers must make sure H or V returned
                // false inside the same http_request_handler_lock section.
                this.queued_requests.Add(input.URL, new List<BAG<T0>>()
                {
                    input,
                });
            }
        }


        /// <summary>
        /// checks if the top key value memory cache contains the id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool Q(T0 id)
        {
            lock (cached_results)
            {
                return this.cached_results.ContainsKey (id);
            }
        }

        /// <summary>
        /// assumes a default URL based file cache hit 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool O(BAG<T0> id)
        {
            BAK.T("id", id);

            if (string.IsNullOrEmpty(id.OutputPath))
            {
                return false;
            }

            var joined = string.Empty;

            lock (this.file_system_lock)
            {
                joined = Path.Combine(this.BaseDirectory, id.OutputPath);
                
                return File.Exists(joined);
            }
        }

        /// <summary>
        /// assumes a default URL based file cache hit 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal virtual bool O(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // A path found in directory_cache returns true without touching the disk. A file
            // deleted by other code than I(TimeSpan, string) still counts as present.
            var actual_path = Path.Combine(this.BaseDirectory, path);

            // cache directory to quickly raise this case > fast access
            if (this.directory_cache.Contains(actual_path))
            {
                return true;
            }

            lock (this.file_system_lock)
            {

                if (File.Exists(actual_path))
                {
                    // add the file to the volume
                    this.directory_cache.Add(actual_path);
                    
                    return true;
                }
            }

            return false;
        }

       
        /// <summary>
        /// checks if a the Queued requests dictionary is already holding up a pipeline request task and attaches the item to it
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool H(BAG<T0> id)
        {
            // H changes state as well as checking it. When it returns true, id has been appended
            // to the pending list and must not be registered again.
            lock (this.queued_requests)
            {
                if (this.queued_requests.ContainsKey(id.URL))
                {
                    this.queued_requests[id.URL].Add(id);
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// function checks if a request for the url of the item is queued
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool V(BAG<T0> id)
        {
            lock (this.queued_requests)
            {
                return this.queued_requests.ContainsKey(id.URL);
            }
        }


        /// <summary>
        /// tests for ongoing requests
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool Y(BAG<T0> id)
        {
            lock (this.ongoing_request_cache)
            {
                return this.ongoing_request_cache.Contains(id.URL);
            }
        }


        #region file and top based invokations


        /// <summary>
        /// first search the top
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resource"></param>
        /// <returns></returns>
        protected virtual bool D(BAG<T0> id, out T1 resource)
        {
            return this.D(id.ID, out resource);
        }

        /// <summary>
        /// function executes the top lookup method
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resource"></param>
        /// <returns></returns>
        protected virtual bool D(T0 id, out T1 resource)
        {
            // Q takes the cached_results lock again. This is allowed because Monitor locks are
            // re-entrant. Holding the lock keeps the check and the read atomic.
            lock (this.cached_results)
            {
                if (this.Q(id))
                {
                    resource = this[id];
                    return true;
                }
            }
            resource = this.DefaultValue;
            return false;
        }

        /// <summary>
        /// gets a value from file cache if it has not expired
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal virtual T1 C(BAG<T0> id)
        {
            bool result_expired = false;
            T1 result_value;

            // This returns default(T1), not DefaultValue, both for expired files and for files
            // that are missing.
            if (this.ReadFromDisk(id.OutputPath, id, out result_expired, out result_value))
            {
                if (!result_expired)
                {
                    return result_value;
                }
            }
            return default(T1);
        }



        /// <summary>
        /// gets a value from file cache and stores the value in the top cache
        /// </summary>
        /// <param name="id"></param>
        /// <param name="result_expired"></param>
        /// <returns></returns>
        protected virtual bool W(BAG<T0> id, out bool result_expired)
        {
            T1 ret;
            if (this.ReadFromDisk(id.OutputPath, id, out result_expired, out ret))
            {
                // store the result inside the top cache 

                this[id.ID] = ret;
                return true;
            }
            result_expired = true;
            return false;
        }



        /// <summary>
        /// Reads the file off the disk
        /// </summary>
        /// <param name="path"></param>
        /// <param name="id"></param>
        /// <param name="result_expired"></param>
        /// <param name="output_result"></param>
        /// <returns></returns>
        private bool ReadFromDisk(string path, BAG<T0> id, out bool result_expired, out T1 output_result)
        {
            try
            {
                // path is relative to BaseDirectory. If path is absolute, Path.Combine returns
                // path alone, so the file is read from outside the base directory.
                var actual_path = Path.Combine(this.BaseDirectory, path);

                // first step, check if the file exists and run execution
                lock (this.file_system_lock)
                {
                    // Conversion runs while file_system_lock is held, so a slow convertor blocks
                    // every other disk read and write.
                    if (File.Exists(actual_path))
                    {
                        // remember the file in the directory cache
                        if (!this.directory_cache.Contains(actual_path))
                        {
                            this.directory_cache.Add(actual_path);
                        }

                        byte[] converted_data;

                        // convert the data into the desired format
                        if (this.FileConvertor != null)
                        {
                            // When a FileConvertor is set, it takes priority over decryption.
                            // Encrypted files would then be passed to it still encrypted.
                            output_result = this.FileConvertor(actual_path, id);
                        }
                        // For Bitmap based caches we can now ass optional encryption from the get-go
                        else if (id.SaveEncrypted)
                        {
                            var k = new T(id.EncryptionToken);
                            using (var decrypted = new MemoryStream())
                            {
                                using (FileStream input = File.OpenRead(actual_path))
                                {
                                    k.au(input, decrypted);
                                }

                                // Setting Position has no effect on ToArray, which always copies
                                // the whole buffer.
                                decrypted.Position = 0;
                                output_result = this.ByteConvertor(decrypted.ToArray(), id, out converted_data);
                            }
                        }
                        else
                        {
                            // just read the damn thing
                            output_result = this.ByteConvertor(File.ReadAllBytes(actual_path), id, out converted_data);
                        }

                        // the file has expired when its age reaches the timeout
                        var file             = new Java.IO.File(actual_path);
                        // Java's lastModified is in milliseconds since the Unix epoch, so the age
                        // is compared in the same unit. Example: a Timeout of 1 hour equals
                        // 3,600,000 ms, so a file modified 3,600,000 ms ago or more is expired.
                        result_expired       = (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds - file.LastModified()) >= this.Timeout.TotalMilliseconds;

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FNK.T(e);
            }
            output_result = default(T1);
            result_expired = true;
            return false;
        }



        /// <summary>
        /// stores the object onto disk, with a cleanup and retry on low disk space
        /// </summary>
        /// <param name="id"></param>
        /// <param name="result"></param>
        public virtual void U(BAG<T0> id, byte[] result)
        {
            this.U(id, result, true);
        }


        /// <summary>
        /// stores the object onto disk
        /// </summary>
        /// <param name="id"></param>
        /// <param name="result"></param>
        /// <param name="retry"></param>
        public virtual void U(BAG<T0> id, byte[] result, bool retry)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            // Items without an OutputPath are never stored on disk. This is a silent no-op.
            if (string.IsNullOrEmpty(id.OutputPath))
            {
                return;
            }

            var path = Path.Combine(this.BaseDirectory, id.OutputPath);
            var dir = Path.GetDirectoryName(path);
            FNK.Q("OAG", "save resource data onto disk in directory: " + dir, new object[0]);

            lock (this.file_system_lock)
            {
                try
                {
                    // This is a cost expensive operation, write access to a directory. Now we check this only when our internal volume (directory cache knowledge) knows that the directory is not there...
                    if (!this.directory_cache.Contains(dir))
                    {
                        
                        // if the directory not already has a to-be created directory in the root folder
                        if (!Directory.Exists(dir))
                        {
                            var dir_info = Directory.CreateDirectory(dir);

                            // add this directory to the cache for the current volume
                            bool added_folder = this.directory_cache.Add(dir);
                        }
                    }


                    // The encryption choice here must match the id.SaveEncrypted check in
                    // ReadFromDisk, or stored files will not read back.
                    if (id.SaveEncrypted)
                    {
                        // create a stream of this result because we dont want to touch the generated data
                        using (MemoryStream memory_stream = new MemoryStream(result))
                        {
                            // load the memory buffer at the beginning
                            memory_stream.Position = 0;

                            var k = new T(id.EncryptionToken);

                            // feed the encrypted data onto the disk, file is automatically closed and flushed.
                            using (var output = File.Create(path))
                            {
                                k.G(memory_stream, output);
                            }
                        }
                    }
                    else
                    {
                        // just write the image data to that location
                        File.WriteAllBytes(path, result);
                    }

                    // add the file to the cache on write success
                    if (!this.directory_cache.Contains(path))
                    {
                        bool added_file = this.directory_cache.Add(path);
                    }
                }
                     
                catch (System.IO.IOException e)
                {
                    FNK.Q("OAG", e.ToString(), new object[0]);

                    // Low-space detection depends on the exception message text, which can vary by
                    // platform or locale.
                    if (e.Message.ToLower().Contains("not enough space"))
                    {
                        // cleanup logic
                        if (retry)
                        {
                            // The first failure deletes files not accessed for 7 days and retries
                            // once, with retry set to false so the recursion stops. A second
                            // failure only deletes files older than 3 days and drops this write.
                            this.I(TimeSpan.FromDays(7), "*.*");
                            // This recursive call runs inside file_system_lock. It works because
                            // the lock is re-entrant and I(TimeSpan, string) takes the same lock.
                            this.U(id, result, false);
                        }
                        else
                        {
                            this.I(TimeSpan.FromDays(3), "*.*");
                        }
                    }
                }
                catch (Exception e)
                {
                    FNK.T(e);
                }
            }
        }

        #endregion





        /// <summary>
        /// this method starts a new task on the current thread pool to write data to our cache system
        /// </summary>
        /// <param name="id"></param>
        protected virtual void N (BAG<T0> id)
        {
            // check for no internet connection
            try
            {
                // Offline is reported by failing every queued item of the URL. No task is started.
                if (!NAG.IsOnline)
                {
                    FNK.O("OAG, no internet connection - cannot execute web request for url: {0}", new object[] { id.URL });

                    // no internet connection - set up the invokation that the cache miss could not be filled
                    this.I (id, new System.Net.WebException("no internet connection"));

                    // abort task operations
                    return;
                }
            }
            catch (Exception e)
            {
                this.I (id, e);

                // abort task operations
                return;
            }

            // optional plugin request
            if (id is SAG <T0, T1>)
            {
                // get a reference to the SAG
                var urlBag = (id as SAG <T0, T1>);

                // retrieve the WORD to execute the application plugin request
                string word = string.Empty;
                // Plugin URLs must parse into a WORD. If they do not, the queued items fail with a
                // WebException.
                if (!ALK.T(urlBag.URL, out word, false, true))
                {
                    FNK.H("DataGateWay is enabled, but the apluginprotocol does not contain the \"apdevinv://word/\" pattern in the URL", new object[0]);

                    // donbt continue and exit...
                    this.I(id, new System.Net.WebException("Grammartical Error in apdevinv schema"));

                    return;
                }

                Task task = null;

                try
                {
                    // the direct call to perform the requested process...
                    task = this.file_task_factory.StartNew(() => this.I(urlBag, this.cancellation_token));

                    // ConfigureAwait is not awaited, so this line has no effect. The task is
                    // fire-and-forget, and exceptions thrown inside it are not observed.
                    var continuation = task.ConfigureAwait(false);

                    if (id.ContinueWith != null)
                    {
                        // The follow-up lookup runs whatever the outcome of the task, including
                        // failure or a timeout.
                        Task<T1> processor = task.ContinueWith(t => this.G(id.ContinueWith));
                    }
                }

                catch(TaskCanceledException)
                {
                    // nothing to do with this exception
                }

                catch(Exception e)
                {
                    FNK.T("OAG, exception within WORD process request > {0}", new object[] { e.ToString () });
                    this.I(id, e);
                }
                
            }
            // default - http requests
            else
            {

                try
                {
                    // request the image / resource
                    var task = this.file_task_factory.StartNew(() => this.I(id, this.cancellation_token), this.cancellation_token);

                    var continuation = task.ConfigureAwait(false);

                    if (id.ContinueWith != null)
                    {
                        Task<T1> processor = task.ContinueWith(t => this.G(id.ContinueWith));
                    }
                }
                catch(TaskCanceledException)
                {
                    // nothing to do with this exception
                }
                catch(Exception e)
                {
                    FNK.T("OAG, exception within HTTP task method > {0}", new object[] { e.ToString() });

                    // update callback functions
                    this.I(id, e);
                }
            }
        }




        
        /// <summary>
        /// executes a plugin request and waits for its completion
        /// </summary>
        /// <param name="item"></param>
        /// <param name="token"></param>
        protected void I (SAG <T0, T1> item, CancellationToken token)
        {
            // One event is used per fetch. The completion callback calls Set in its finally block,
            // so WaitOne returns as soon as any completion path runs.
            var handle = new AutoResetEvent (false);

            if (token.IsCancellationRequested)
            {
                this.I (item, new TaskCanceledException ("Execution cancelled by user."));

                return;
            }

            lock (this.queued_requests)
            {
                // If the queue entry was removed by I() or X before this task ran, this is treated
                // as cancelled, and nothing is fetched.
                if (!this.queued_requests.ContainsKey (item.URL))
                {
                    this.I (item, new System.Threading.Tasks.TaskCanceledException ("Execution cancelled because no underlying dataset was provided."));

                    return;
                }
            }

            // execute the plugin request - the completion updates the cache and signals the handle
            item.PerformRequestHandler(new MAG<T1>((result, data, exception) => this.I(item, result, data, exception, handle)));

            // 05.05.16 - plugin timeout issue
            if (!handle.WaitOne (timeout_miliseconds))
            {
                FNK.G ("<time-out> WAG, Waiting for WORD plugin timed out", new object[0]);

                // After a timeout the items are failed, but the plugin may still complete later.
                // By then the queue entry is gone, so the late result only logs and returns.
                this.I (item, new TaskCanceledException ("Limited Time Limit is reached. Cannot handle execution in time."));
            }
        }



        /// <summary>
        /// starts the http download of the resource and waits for its completion.
        /// </summary>
        /// <param name="id">the identifier bag that contains additional data</param>
        /// <param name="token"></param>
        /// <param name="methods">the decompression methods of the request</param>
        protected void I(BAG<T0> id, CancellationToken token, System.Net.DecompressionMethods methods = http_request_decompression_methods)
        {
            // start the request as soon as possible
            System.Uri                  uri;

            try
            {
                uri = new System.Uri(id.URL);
            }
            catch(Exception x)
            {
                FNK.Q("<malformed_url_error> Uri:: {0}", new object[] { x.ToString() });

                // update callbacks
                this.I(id, x);

                return;
            }

            var handle = new AutoResetEvent(false);


            // we have to quit this task without handling requests - pass
            if (token.IsCancellationRequested)
            {
                this.I (id, new TaskCanceledException ("Execution cancelled by user."));

                return;
            }

            // check for removed Queued Request Task Bags which indiciates that this pipelined execubtion task was stopped by the user.
            lock (this.queued_requests) 
            {
                if (!this.queued_requests.ContainsKey (id.URL))
                {
                    this.I (id, new TaskCanceledException ("Execution cancelled because no underlying dataset was provided."));

                    return;
                }
            }

            FNK.G("OAG", "data > requesting: {0}", new object[] { id.URL });


            // The URL is marked ongoing before the download starts. X refuses to remove items of
            // ongoing URLs, and I() keeps their queue entries.
            lock (this.ongoing_request_cache)
            {
                this.ongoing_request_cache.Add (id.URL);
            }


            KPK client = null;
            
            try
            {
                client = new KPK();
                
                // insert custom headers if provided
                if (id.WebHeaderCollection != null)
                {
                    client.Headers = id.WebHeaderCollection;
                }


                // standardizes request header injection if the underlying plugin does not provide proper header fields
                if (client.Headers != null)
                {
                    // AllKeys.Contains is case-sensitive. A header named "User-Agent" is not
                    // matched, so a second user-agent header is added.
                    if (!client.Headers.AllKeys.Contains ("user-agent"))
                    {
                        client.Headers.Add ("user-agent", "ResourceClient");
                    }
                }

                client.AutomaticDecompression = methods;

                // the completion handler updates the cache and signals the handle
                client.DownloadDataCompleted += (sender, args) => this.I(id, args, handle, token, methods);
                
                // The second argument is the user token handed back in the completion args. It is
                // not sent as headers.
                client.DownloadDataAsync(uri, id.WebHeaderCollection);
            }

                finally
            {
                if (client != null)
                {
                    // The client is disposed right after the async download starts, and the wait
                    // happens after disposal.
                    client.Dispose();
                    client = null;
                }

            }

            

            // After a timeout the items fail with TaskCanceledException. A late
            // DownloadDataCompleted then finds no queue entry and makes no cache update.
            if (!handle.WaitOne (timeout_miliseconds))
            {
                FNK.Q("<time_out> WAG, Waiting for Http client timed out", new object[0]);

                this.I(id, new TaskCanceledException("Limited Time Limit is reached. Cannot handle execution in time."));
            }
        }


        /// <summary>
        /// removes the item from the waiting queue
        /// </summary>
        /// <param name="id"></param>
        internal void X (BAG<T0> id)
        {
            // The lock order is queued_requests first, then ongoing_request_cache. I() uses the
            // same order, and keeping it avoids deadlock between them.
            lock (this.queued_requests)
            {
                lock (this.ongoing_request_cache)
                {
                    // Items of a URL that is already downloading stay attached and will still be
                    // completed.
                    if (this.ongoing_request_cache.Contains (id.URL))
                    {
                        return;
                    }
                }

                List <BAG <T0>> ret;
                if (this.queued_requests.TryGetValue (id.URL, out ret))
                {
                    // Remove uses BAG equality. The whole entry is dropped only once its last item
                    // is removed.
                    ret.Remove (id);

                    if (ret.Count () == 0)
                    {
                        this.queued_requests.Remove (id.URL);
                    }
                }
            }
        }




        /// <summary>
        /// handles the completed http download and updates all queued items of the url
        /// </summary>
        /// <param name="id"></param>
        /// <param name="args"></param>
        /// <param name="handle"></param>
        /// <param name="token"></param>
        /// <param name="methods"></param>
        protected void I (BAG<T0> id, DownloadDataCompletedEventArgs args, AutoResetEvent handle, CancellationToken token = new CancellationToken(), System.Net.DecompressionMethods methods = http_request_decompression_methods)
        {
            try
            {
                FNK.G("OAG", "OAG, submitted data from network > " + id.URL, new object[0]);

                // download failed
                if (args.Error != null)
                {
                    if (args.Error.InnerException != null)
                    {
                        // malformed chunked responses get a one-time retry with gzip decompression
                        if (args.Error.InnerException.Message == "malformed header chunk")
                        {
                            // The retry happens at most once, because the second call already has
                            // GZip set. With the default methods, GZip is always set, so the retry
                            // never happens.
                            if (!methods.HasFlag(DecompressionMethods.GZip))
                            {
                                // The retry runs on this callback's thread and calls Set on the
                                // original handle only in this outer finally. The inner call waits
                                // on its own handle.
                                this.I(id, token, methods | DecompressionMethods.GZip);
                                return;
                            }
                        }
                    }
                }

                // cancelled
                if (args.Error != null || args.Cancelled)
                {
                    // Failure and cancellation both fail every item queued for the URL, through
                    // I(id, e).
                    this.I (id, args.Error?? new Exception ("http operation aborted by user."));
                    return;
                }

                // no results
                if ((args.Result == null) || (args.Result.Length < 1))
                {
                    this.I(id, new ArgumentNullException("args.Result", "result passed but was null."));
                    return;
                }
            
                // synchronize access to the request cache dictionary only after success....
                lock (this.ongoing_request_cache) 
                {
                    // The ongoing mark is cleared before the queue entry is taken, so X can detach
                    // items again from here on.
                    this.ongoing_request_cache.Remove (id.URL);
                }

        

                // resultSet contains information from any asynchronous request that has already been pipelined when the callback was called...
                List <BAG <T0>> result_set;

                // access the resultset
                lock (this.queued_requests) 
                {
                    // check it out
                    if (this.queued_requests.TryGetValue (id.URL, out result_set)) 
                    {
                        // The whole list is taken out under the lock. Items that arrive after this
                        // start a new request, and do not join this one.
                        this.queued_requests.Remove (id.URL);
                    }
                    else
                    {
                        FNK.Q("OAG, queued request has been removed in the mean time by the user - no cache update is made.", new object[] { id.URL });
                        return;
                    }
                }


                BAG<T0> input;
                byte[] result_byte_area;

                T0 last_id = default(T0);
                bool has_last_id = false;

                object value = null;


                // update all entries in the result set; the data is converted once per id
                 foreach (var _idenfier in result_set)
                 {
                    input = _idenfier;
                    result_byte_area = args.Result;
                    // Conversion is skipped only when consecutive items share an ID. Equal IDs
                    // that are not next to each other are converted again. The first item is
                    // always converted.
                    var process_item = !has_last_id || !object.Equals (input.ID, last_id);


                    // update the last key id that we processed.
                    last_id = input.ID;
                    has_last_id = true;


                    // convert the datastream if the previous item did not have the same id
                    if (process_item)
                    {
                        // call the preprocessor if we are directed so by the plugin
                        var output_result = 
                        (
                            this.PreProcessor != null ? 
                                this.PreProcessor (args.Result, input) :
                                this.ByteConvertor (args.Result, input, out result_byte_area)
                        );

                        if (this.UseMemoryCache)
                        {
                            lock (this.cached_results) 
                            {                        
                                this.cached_results [input.ID] = output_result;
                            }
                        }

                        // value carries the last converted result on to the following items that
                        // share the same ID.
                        value = output_result;
                    }


                    input.Result = value;


                    // complete the item upfront if the disk write does not need to be awaited
                    if (this.UseMemoryCache)
                        {
                            if (!this.WaitForDiskCache)
                            {
                                // With the memory cache on and no disk wait, items complete before
                                // the file is written. A read straight after completion may still
                                // miss on disk.
                                input.Q();
                            }
                        }


                        // save the file
                        try
                        {
                            if (process_item)
                            {
                                // The disk is written once per converted ID, using the bytes from
                                // that item's conversion.
                                this.U (input, result_byte_area);
                            }
                        }
                        catch (Exception e)
                        {
                            FNK.T(e); 
                        }

                        // Each item is completed exactly once: either before the write in the
                        // branch above, or here after the write.
                        if (this.WaitForDiskCache || !this.UseMemoryCache)
                        {
                            input.Q();
                        }
                }
                
                value = null;
            }
            finally
            {
                // Set must run on every path, including the early returns, or the fetch thread
                // blocks until timeout_miliseconds.
                handle.Set ();
            }
        }


        /// <summary>
        /// used for the WORD plugin implementation because the signature is different
        /// </summary>
        protected void I(BAG<T0> id, T1 result_decoded_object, byte[] result_encoded_object, System.Exception exception, AutoResetEvent handle)
        {
            try
            {
                if (exception != null)
                {
                    this.I(id, exception);
                    return;
                }

                // no results
                if (result_encoded_object == null || result_encoded_object.Length == 0)
                {
                    this.I(id, new ArgumentNullException("args.Result", "result passed but was null."));
                    return;
                }


                // A plugin must return both the decoded value and the encoded bytes. A decoded
                // value equal to default(T1) is treated as an error.
                if (object.Equals (result_decoded_object, default (T1)))
                {
                    this.I (id, new ArgumentException ("result_decoded_object", "A plugin queried the cache system with an custom submission call but did not supply the decoded_result_object"));
                    return;
                }

                // synchronize access to the request cache dictionary only after success....
                lock (this.ongoing_request_cache) 
                {
                    this.ongoing_request_cache.Remove (id.URL);
                }

        
                List <BAG <T0>> result_set;

                // access the resultset
                lock (this.queued_requests) 
                {
                    // check it out
                    if (this.queued_requests.TryGetValue (id.URL, out result_set)) 
                    {
                        this.queued_requests.Remove (id.URL);
                    }
                    else
                    {
                        FNK.Q("event: cache hit -> BUT item was previously removed for url > {0}", new object[] { id.URL });
                        return;
                    }
                }


                // loop over the results and set the object
                BAG <T0> input;

                foreach (var ident in result_set)
                {
                    input = ident;

                    if (this.UseMemoryCache)
                    {
                        this[input.ID] = result_decoded_object;
                    }

                    input.Result = result_decoded_object;
                    
                    // Items complete before their disk write here, whatever WaitForDiskCache says.
                    input.Q();

                    // write
                    try
                    {
                        this.U (input, result_encoded_object);
                    }
                    catch (Exception e)
                    {
                        FNK.T(e); 
                    }
                }
            }

            finally
            {
                handle.Set ();
            }
        }


        /// <summary>
        /// used if an error would occour while reading the cache data from system services
        /// </summary>
        /// <param name="id"></param>
        /// <param name="e"></param>
        protected void I(BAG<T0> id, System.Exception e)
        {
            lock (this.ongoing_request_cache)
            {
                // Clearing the ongoing mark and the queue entry lets a later G call start a fresh
                // request for this URL.
                this.ongoing_request_cache.Remove(id.URL);
            }

            List<BAG<T0>> resultset;
            lock (this.queued_requests)
            {
                if (this.queued_requests.TryGetValue(id.URL, out resultset))
                {
                    this.queued_requests.Remove(id.URL);
                }
            }

            // resultset is null when the entry was already removed. In that case there is nothing
            // to notify.
            if (resultset != null)
            {
                foreach (var itm in resultset)
                {
                    itm.O(e);
                }
            }
        }



        /// <summary>
        /// CLears the in-memory cache and optionally the queued requests
        /// </summary>
        internal void I(bool also_clear_disk_cache = false)
        {
            lock (this.cached_results)
            {
                foreach (var kvp in this.cached_results)
                {
                    if (kvp.Value != null)
                    {
                        // Cached values are disposed on clear, so callers that still hold a
                        // reference get a disposed object.
                        var disp = kvp.Value as IDisposable;
                        if (disp != null)
                        {
                            disp.Dispose();
                        }
                    }
                }

                this.cached_results.Clear();


                if (also_clear_disk_cache)
                {
                    // Despite the parameter name, this calls I(), which cancels tasks and drops
                    // non-ongoing queue entries. It does not delete files.
                    this.I();
                }
            }

            System.GC.Collect();
        }




        /// <summary>
        /// cancels the running tasks and removes the queued requests that are not ongoing
        /// </summary>
        internal void I()
        {
            // Queue entries for ongoing URLs stay, so those downloads still complete their items.
            // Items of the removed entries fail with a TaskCanceledException.
            var dropped = new List<BAG<T0>>();
            lock (this.queued_requests)
            {
                this.cancellation_token_source.Cancel(); 

                lock (this.ongoing_request_cache)
                {
                    // remove all queued requests which are not ongoing
                    foreach (var key in this.queued_requests.Keys.Where (this.IsNotOngoing).ToList ())
                    {
                        dropped.AddRange (this.queued_requests[key]);
                        this.queued_requests.Remove (key);
                    }
                }

                // renew the token
                this.cancellation_token_source = new CancellationTokenSource();
                this.cancellation_token = this.cancellation_token_source.Token;
            }

            foreach (var itm in dropped)
            {
                itm.O(new TaskCanceledException("Execution cancelled by user."));
            }
        }


        /// <summary>
        /// removes and disposes an item of the memory cache
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool I(T0 id)
        {
            var ret = false;

            lock (this.cached_results)
            {
                // remove item from dictionary
                if (this.cached_results.ContainsKey(id))
                {
                    // The item is disposed before removal, so any caller still holding this value
                    // gets a disposed object.
                    var disp = this.cached_results[id] as IDisposable;
                    if (disp != null)
                    {
                        disp.Dispose();
                    }

                    ret = this.cached_results.Remove (id);
                }
            }

            return ret;
        }


        /// <summary>
        /// gets the full output path of the item inside the base directory
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string jsj (BAG <T0> id)
        {
            BAK.T ("url", id);
            return Path.Combine (this.BaseDirectory, id.OutputPath);
        }

        /// <summary>
        /// gets the creation time of the cached file or DateTime.MinValue if the file does not exist
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DateTime jsk (BAG <T0> id)
        {
            BAK.T ("url", id);
            {
                lock (this.file_system_lock)
                {
                    try
                    {
                        // id.OutputPath is first tried as given, which resolves against the
                        // current directory. Only then is it tried under BaseDirectory.
                        if (System.IO.File.Exists (id.OutputPath)) 
                        {
                            // GetCreationTime returns local time.
                            return System.IO.File.GetCreationTime (id.OutputPath);
                        }
                        
                        if (System.IO.File.Exists (jsj (id))) 
                        {
                            return System.IO.File.GetCreationTime (jsj (id));
                        }
                    }
                    catch (Exception e)
                    {
                        FNK.Q (e);
                    }

                }
            }
            return DateTime.MinValue;
        }



        /// <summary>
        /// deletes the files of the base directory which were not accessed within the time span
        /// </summary>
        /// <param name="time_span"></param>
        /// <param name="filter_pattern"></param>
        internal void I (TimeSpan time_span, string filter_pattern = "*.*")
        {
            BAK.T ("time_span", time_span);

            BAK.G ("filter_pattern", filter_pattern);

            // start the disk cache clean up logic
            string[] files = new string[] { };

            lock (this.file_system_lock)
            {
                // Only the top level of BaseDirectory is scanned. Files in subdirectories created
                // by U are never removed here.
                files = Directory.GetFiles (this.BaseDirectory, filter_pattern);
            }

            foreach (var file in files)
            {
                try
                {
                    lock (this.file_system_lock)
                    {
                        
                        FileInfo fi = new FileInfo (file);
                        if (fi != null)
                        {
                            // Eviction uses the last access time in local time, not the
                            // modification time that ReadFromDisk uses for expiry. Example: with 7
                            // days, a file last accessed 8 days ago is deleted.
                            if (DateTime.Now - fi.LastAccessTime >= time_span)
                            {
                                fi.Delete ();

                                // remove the item from the directory cache afterwards
                                bool existance_test = this.directory_cache.Remove (file);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FNK.Q(e.ToString(), new object[0]);
                }
            }
        }


        /// <summary>
        /// This is called only while the ongoing_request_cache lock is held, because it reads the
        /// set without its own lock.
        /// </summary>
        private bool IsNotOngoing(string filename)
        {
            return ! this.ongoing_request_cache.Contains (filename);
        }
    }
}

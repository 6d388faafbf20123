/*
 * Serves values from a two-level cache: an in-memory dictionary first, then files under
 * BaseDirectory, and finally an HTTP fetch whose bytes are converted, kept in memory and written
 * back to disk. Load is the entry point; when it needs a download it calls AddPending and then
 * StartDownload, which runs DownloadAsync in the background. DownloadAsync ends in
 * OnDownloadCompleted or OnDownloadFailed, and both of these use TakePending to hand the outcome
 * to every request queued for the same URL string. Requests for a URL that is already pending join
 * its list instead of starting a second fetch. Shared state is guarded by separate locks: loadLock
 * serializes Load, fileLock covers disk access and knownPaths, and memoryCache, pendingRequests
 * and activeDownloads are each locked on themselves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using A;

namespace PelveDor {
	[DebuggerDisplay("{Count} images")]
	class ImageCache<TKey, TValue>
	{
		#region Const Fields

		protected const int RequestTimeout = 30000;

		protected const DecompressionMethods Decompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

		#endregion

		#region Fields

		protected readonly object fileLock;

		protected readonly object loadLock;

		protected readonly Dictionary<TKey, TValue> memoryCache;

		/// <summary>
		/// Maps a request's JJ string to every request waiting on that fetch; keys compare
		/// case-insensitively, so URLs differing only in case share one download.
		/// </summary>
		protected readonly Dictionary<string, List<global::Pelvedor.ICacheRequest<TKey>>> pendingRequests;

		/// <summary>
		/// Holds the JJ strings whose HTTP fetch has started; CancelRequest and CancelPending leave
		/// these entries alone.
		/// </summary>
		protected readonly HashSet<string> activeDownloads;

		/// <summary>
		/// Remembers paths that have been seen on disk or created, so FileExists and SaveToDisk can
		/// skip repeated filesystem checks.
		/// </summary>
		protected readonly HashSet<string> knownPaths;

		/// <summary>
		/// Replaced by CancelPending after each cancel, so downloads started later get a fresh,
		/// uncancelled token.
		/// </summary>
		protected CancellationTokenSource cancellationSource;

		protected CancellationToken cancellationToken;

		string baseDirectory;

		TValue defaultValue;

		string identifier;
		bool useMemoryCache;
		bool waitForDiskCache;
		CSJ<TKey, TValue> byteConvertor;
		DSJ<TKey, TValue> fileConvertor;
		TSJ<TKey, TValue> preProcessor;
		ASJ<TKey, TValue> processFromFallback;
		TimeSpan timeout;

		#endregion

		#region Constructors

		public ImageCache(TValue defaultValue, CSJ<TKey, TValue> byteConvertor, DSJ<TKey, TValue> fileConvertor, string baseDirectory)
			: this(defaultValue, byteConvertor, fileConvertor, Guid.NewGuid().ToString(), baseDirectory, 6) {
		}

		/// <summary>
		/// byteConvertor is required, but fileConvertor may be null, in which case TryLoadFromFile
		/// reads the bytes itself. If the base directory cannot be created, the error is logged and
		/// construction still succeeds.
		/// </summary>
		public ImageCache(TValue defaultValue, CSJ<TKey, TValue> byteConvertor, DSJ<TKey, TValue> fileConvertor, string identifier, string baseDirectory, int workerCount = 6) {
			if(byteConvertor == null) {
				throw new ArgumentNullException(BWU.J(219072));
			}
			DefaultValue = defaultValue;
			Identifier = identifier;
			ByteConvertor = byteConvertor;
			FileConvertor = fileConvertor;
			UseMemoryCache = true;
			//Memory Cache
			memoryCache = new Dictionary<TKey, TValue>();
			pendingRequests = new Dictionary<string, List<global::Pelvedor.ICacheRequest<TKey>>>(StringComparer.OrdinalIgnoreCase);
			activeDownloads = new HashSet<string>();
			knownPaths = new HashSet<string>();
			loadLock = new object();
			fileLock = new object();
			cancellationSource = new CancellationTokenSource();
			cancellationToken = cancellationSource.Token;

			BaseDirectory = baseDirectory;
			PET.O(BWU.J(112040), BWU.J(219091), Identifier, BaseDirectory);
			try {
				if(!Directory.Exists(baseDirectory)) {
					Directory.CreateDirectory(baseDirectory);
				}
				knownPaths.Add(baseDirectory);
			} catch(Exception ex) {
				PET.V(ex);
			}
		}

		#endregion

		#region Properties

		public string BaseDirectory {
			get { return baseDirectory; }
			private set { baseDirectory = value; }
		}

		public TValue DefaultValue {
			get { return defaultValue; }
			private set { defaultValue = value; }
		}

		public string Identifier {
			get { return identifier; }
			private set { identifier = value; }
		}

		public bool UseMemoryCache {
			get {
				return useMemoryCache;
			}
			set {
				useMemoryCache = value;
			}
		}

		public bool WaitForDiskCache {
			get {
				return waitForDiskCache;
			}
			set {
				waitForDiskCache = value;
			}
		}

		/// <summary>
		/// With the memory cache off, the getter returns default(TValue) rather than DefaultValue,
		/// and the setter silently ignores writes; with it on, a missing key yields DefaultValue.
		/// </summary>
		public virtual TValue this[TKey key] {
			get {
				if(!UseMemoryCache) {
					return default(TValue);
				}
				lock(memoryCache) {
					if(memoryCache.ContainsKey(key)) {
						return memoryCache[key];
					}
				}
				return DefaultValue;
			}
			set {
				if(UseMemoryCache) {
					lock(memoryCache) {
						memoryCache[key] = value;
					}
				}
			}
		}

		internal virtual TValue this[global::Pelvedor.ICacheRequest<TKey> options] {
			get {
				return Load(options);
			}
		}

		public CSJ<TKey, TValue> ByteConvertor {
			get {
				return byteConvertor;
			}
			private set {
				byteConvertor = value;
			}
		}

		public DSJ<TKey, TValue> FileConvertor {
			get {
				return fileConvertor;
			}
			private set {
				fileConvertor = value;
			}
		}

		public TSJ<TKey, TValue> PreProcessor {
			get {
				return preProcessor;
			}
			set {
				preProcessor = value;
			}
		}

		public ASJ<TKey, TValue> ProcessFromFallback {
			get {
				return processFromFallback;
			}
			set {
				processFromFallback = value;
			}
		}


		public TimeSpan Timeout {
			get {
				return timeout;
			}
			set {
				timeout = value;
			}
		}

		public int Count {
			get {
				int count;
				lock(memoryCache) {
					count = memoryCache.Count;
				}
				return count;
			}
		}

		#endregion


		#region Methods

		public virtual TValue Load(global::Pelvedor.ICacheRequest<TKey> options) {
			return Load(options, false);
		}

		/// <summary>
		/// Always returns right away, with a cached value or DefaultValue; a download, if needed,
		/// runs in the background, and its result reaches the request later. The finally block runs
		/// on every return, so any path that left download true queues a fetch. For example, with
		/// refresh set and a memory hit, the cached value is returned and a download is still
		/// started. A disk hit also triggers a download when the file is expired.
		/// </summary>
		public virtual TValue Load(global::Pelvedor.ICacheRequest<TKey> options, bool refresh) {
			if(options == null) {
				throw new ArgumentNullException(BWU.J(218753));
			}
			var value = DefaultValue;
			bool download = false;
			lock(loadLock) {
				try {
					// A request that joins an existing pending fetch is completed by
					// OnDownloadCompleted; here it only gets whatever memory holds now, or
					// DefaultValue.
					if(TryJoinPending(options)) {
						options.GJ(BWU.J(218768));
						TryGetFromMemory(options, out value);
						return value;
					} else {
						download = refresh;
						if(TryGetFromMemory(options, out value)) {
							options.GJ(BWU.J(218783));
							return value;
						} else {
							download = true;
							if(!string.IsNullOrEmpty(options.OutputPath)) {
								// The out argument reuses download for the expired flag. A failed
								// read sets it true, so a miss on both paths still falls through
								// to a download.
								if(TryLoadFromFile(options.OutputPath, options, out download, out value)) {
									this[options.ID] = value;
									download |= refresh;

									options.GJ(BWU.J(218800));

									return value;
								}
							}
							if(!string.IsNullOrEmpty(options.FallBackOutputPath)) {
								if(TryLoadFromFile(options.FallBackOutputPath, options, out download, out value)) {

									if(ProcessFromFallback != null) {
										value = ProcessFromFallback(value, options);
									}
									this[options.ID] = value;
									download |= refresh;

									options.GJ(BWU.J(218809));

									return value;
								}
							}
						}
					}
				} finally {
					if(download) {
						options.GJ(BWU.J(91957));
						AddPending(options);
						StartDownload(options);
					}
					PET.GJ(BWU.J(218826), BWU.J(218833), options.History, options.JJ);
				}
			}
			return value;
		}

		/// <summary>
		/// Once the fetch is active the request stays queued and will be notified. Otherwise it is
		/// dropped from its list, and an emptied list is removed so a later Load starts a new
		/// download.
		/// </summary>
		internal void CancelRequest(global::Pelvedor.ICacheRequest<TKey> options) {
			if(options.JJ == null) {
				return;
			}
			lock(pendingRequests) {
				lock(activeDownloads) {
					if(activeDownloads.Contains(options.JJ)) {
						return;
					}
				}
				List<global::Pelvedor.ICacheRequest<TKey>> requests;
				if(pendingRequests.TryGetValue(options.JJ, out requests)) {
					requests.Remove(options);
					if(requests.Count() == 0) {
						pendingRequests.Remove(options.JJ);
					}
				}
			}
		}
		/// <summary>
		/// Only creates a list when none exists. Load has already tried TryJoinPending under
		/// loadLock, so the new request is normally the list's first member.
		/// </summary>
		void AddPending(global::Pelvedor.ICacheRequest<TKey> options) {
			lock(pendingRequests) {
				if(!pendingRequests.ContainsKey(options.JJ)) {
					pendingRequests.Add(options.JJ, new List<global::Pelvedor.ICacheRequest<TKey>> { options });
				}
			}
		}

		public virtual bool IsInMemory(TKey key) {
			bool contains;
			lock(memoryCache) {
				contains = memoryCache.ContainsKey(key);
			}
			return contains;
		}

		public virtual bool ExistsOnDisk(global::Pelvedor.ICacheRequest<TKey> options) {
			LST.G(BWU.J(218753), options);
			if(string.IsNullOrEmpty(options.OutputPath)) {
				return false;
			}
			string path;
			bool exists;
			lock(fileLock) {
				path = Path.Combine(BaseDirectory, options.OutputPath);
				exists = File.Exists(path);
			}
			return exists;
		}

		/// <summary>
		/// The knownPaths check is a fast path taken without fileLock; only a miss touches the
		/// filesystem, and a found file is remembered.
		/// </summary>
		internal virtual bool FileExists(string relativePath) {
			if(string.IsNullOrEmpty(relativePath)) {
				return false;
			}

			string path = Path.Combine(BaseDirectory, relativePath);
			if(knownPaths.Contains(path)) {
				return true;
			}

			lock(fileLock) {
				if(File.Exists(path)) {
					knownPaths.Add(path);
					return true;
				}
			}
			return false;
		}

		public virtual bool TryJoinPending(global::Pelvedor.ICacheRequest<TKey> options) {
			lock(pendingRequests) {
				if(pendingRequests.ContainsKey(options.JJ)) {
					pendingRequests[options.JJ].Add(options);
					return true;
				} else {
					return false;
				}
			}
		}

		public virtual bool IsPending(global::Pelvedor.ICacheRequest<TKey> options) {
			lock(pendingRequests) {
				return pendingRequests.ContainsKey(options.JJ);
			}
		}

		public virtual bool IsDownloading(global::Pelvedor.ICacheRequest<TKey> options) {
			lock(activeDownloads) {
				return activeDownloads.Contains(options.JJ);
			}
		}

		protected virtual bool TryGetFromMemory(global::Pelvedor.ICacheRequest<TKey> options, out TValue value) {
			return TryGetFromMemory(options.ID, out value);
		}

		/// <summary>
		/// IsInMemory and the indexer lock memoryCache again. Monitor locks are re-entrant, and
		/// holding the outer lock keeps the check and the read together.
		/// </summary>
		protected virtual bool TryGetFromMemory(TKey key, out TValue value) {
			if(UseMemoryCache) {
				lock(memoryCache) {
					if(IsInMemory(key)) {
						value = this[key];
						return true;
					}
				}
			}

			value = DefaultValue;
			return false;
		}

		/// <summary>
		/// Returns default(TValue) when the file is missing, unreadable or expired, and does not
		/// put the value into the memory cache, unlike TryLoadFromDisk.
		/// </summary>
		internal virtual TValue LoadFromDiskIfCurrent(global::Pelvedor.ICacheRequest<TKey> options) {
			TValue value;
			bool expired;

			if(TryLoadFromFile(options.OutputPath, options, out expired, out value)) {
				if(!expired) {
					return value;
				}
			}
			return default(TValue);
		}

		protected virtual bool TryLoadFromDisk(global::Pelvedor.ICacheRequest<TKey> options, out bool expired) {
			TValue value;
			if(TryLoadFromFile(options.OutputPath, options, out expired, out value)) {
				this[options.ID] = value;
				return true;
			} else {
				expired = true;
			}
			return false;
		}

		/// <summary>
		/// Uses FileConvertor on the full path when one is set; otherwise it reads the bytes,
		/// routing them through G when SaveEncrypted is set, and passes them to ByteConvertor,
		/// discarding its byte output. Any exception is logged and reported as a miss with expired
		/// set to true.
		/// </summary>
		bool TryLoadFromFile(string relativePath, global::Pelvedor.ICacheRequest<TKey> options, out bool expired, out TValue value) {
			try {
				string path = Path.Combine(BaseDirectory, relativePath);
				lock(fileLock) {
					if(File.Exists(path)) {
						if(!knownPaths.Contains(path)) {
							knownPaths.Add(path);
						}
						if(FileConvertor != null) {
							value = FileConvertor(path, options);
						} else {
							if(options.SaveEncrypted) {
								G cipher = new G(options.EncryptionToken);
								using(MemoryStream decrypted = new MemoryStream()) {
									using(FileStream fileStream = File.OpenRead(path)) {
										cipher.U(fileStream, decrypted);
									}
									decrypted.Position = 0;
									byte[] output;
									value = ByteConvertor(decrypted.ToArray(), options, out output);
								}
							} else {
								byte[] output;
								value = ByteConvertor(File.ReadAllBytes(path), options, out output);
							}
						}
						Java.IO.File file = new Java.IO.File(path);
						// Age is milliseconds since the Unix epoch minus the file's LastModified.
						// For example, with Timeout at one hour (3,600,000 ms), a file written two
						// hours ago has an age of 7,200,000, which makes it expired. A Timeout
						// left at zero marks every existing file as expired.
						expired = (DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds - file.LastModified()) >= Timeout.TotalMilliseconds;
						return true;
					}
				}
			} catch(Exception ex) {
				PET.V(ex);
			}
			value = default(TValue);
			expired = true;
			return false;
		}

		public virtual void SaveToDisk(global::Pelvedor.ICacheRequest<TKey> options, byte[] data) {
			SaveToDisk(options, data, true);
		}

		/// <summary>
		/// A missing OutputPath means the request is not meant to be stored, so the call returns
		/// without writing. Everything runs under fileLock, so reads from TryLoadFromFile cannot
		/// interleave with a half-written file.
		/// </summary>
		public virtual void SaveToDisk(global::Pelvedor.ICacheRequest<TKey> options, byte[] data, bool retry) {
			if(options == null) {
				throw new ArgumentNullException(BWU.J(218753));
			}
			if(data == null) {
				throw new ArgumentNullException(BWU.J(218874));
			}
			if(string.IsNullOrEmpty(options.OutputPath)) {
				return;
			}

			string path = Path.Combine(BaseDirectory, options.OutputPath);
			string directory = Path.GetDirectoryName(path);
			lock(fileLock) {
				try {
					// A directory is added to knownPaths only when this call creates it; an
					// already existing directory is checked again on later saves.
					if(!knownPaths.Contains(directory)) {
						if(!Directory.Exists(directory)) {
							Directory.CreateDirectory(directory);
							knownPaths.Add(directory);
						}
					}
					if(options.SaveEncrypted) {
						using(MemoryStream source = new MemoryStream(data)) {
							source.Position = 0;
							G cipher = new G(options.EncryptionToken);
							using(FileStream target = File.Create(path)) {
								cipher.C(source, target);
							}
						}
					} else {
						File.WriteAllBytes(path, data);
					}
					if(!knownPaths.Contains(path)) {
						knownPaths.Add(path);
					}
				} catch(IOException ioException) {
					PET.GJ(BWU.J(218887), ioException.ToString());
					// When the lowercased message contains the matched text and retry is set,
					// files matching the pattern and idle for 7 days are removed, then the save is
					// tried once more with retry false. If that attempt fails the same way,
					// 3-day-old files are removed and the data is not written.
					if(ioException.Message.ToLower().Contains(BWU.J(146031))) {
						if(retry) {
							DeleteOlderThan(TimeSpan.FromDays(7), BWU.J(137781));
							SaveToDisk(options, data, false);
						} else {
							DeleteOlderThan(TimeSpan.FromDays(3), BWU.J(137781));
						}
					}
				} catch(Exception ex) {
					PET.V(ex);
				}
			}
		}

		/// <summary>
		/// Being offline, or a failing online check, fails all pending requests for the URL at once
		/// without any network call.
		/// </summary>
		protected virtual void StartDownload(global::Pelvedor.ICacheRequest<TKey> options) {
			try {
				if(!VSJ.IsOnline) {
					OnDownloadFailed(options, new WebException(BWU.J(218908)));
					return;
				}
			} catch(Exception ex) {
				OnDownloadFailed(options, ex);
				return;
			}
			try {
				var download = DownloadAsync(options, cancellationToken);
				// The continuation runs after the download task ends, whether it completed or
				// failed, and then chains a Load for options.ContinueWith.
				download.ContinueWith(task =>
				{
					if(options.ContinueWith != null) {
						Load(options.ContinueWith);
					}
					return task;
				}).ConfigureAwait(false);
			} catch(TaskCanceledException) {
			} catch(Exception ex) {
				PET.V(BWU.J(218945), ex.ToString());
				OnDownloadFailed(options, ex);
			}
		}

		/// <summary>
		/// Returns without a result; outcomes flow only through OnDownloadCompleted or
		/// OnDownloadFailed, which notify every queued request. A cancelled token, an unparsable
		/// string, a relative URI or a scheme not starting with the expected prefix each end in
		/// OnDownloadFailed, with TaskCanceledException as the error.
		/// </summary>
		protected async Task DownloadAsync(global::Pelvedor.ICacheRequest<TKey> options, CancellationToken token) {
			if(token.IsCancellationRequested) {
				OnDownloadFailed(options, new TaskCanceledException());
				return;
			}

			Uri uri;
			if(!Uri.TryCreate(options.JJ, UriKind.RelativeOrAbsolute, out uri)) {
				OnDownloadFailed(options, new TaskCanceledException());
				return;
			}

			if(!uri.IsAbsoluteUri || !uri.Scheme.StartsWith(BWU.J(108445), StringComparison.OrdinalIgnoreCase)) {
				OnDownloadFailed(options, new TaskCanceledException());
				return;
			}

			// Marked active before the fetch, so CancelRequest and CancelPending stop removing its
			// waiters from this point on.
			lock(activeDownloads) {
				activeDownloads.Add(options.JJ);
			}

			var start = DateTime.UtcNow;

			using(var client = HttpClientExtensions.WithHeaders(HttpClientExtensions.Create(default(TimeSpan)), options.WebHeaderCollection, false)) {
				options.GJ(BWU.J(592302));
				try {
					try {
						byte[] data = await client.GetByteArrayAsync(options.JJ);
						options.GJ(string.Format(BWU.J(592317), QAJ.D(data.LongLength)));
						OnDownloadCompleted(options, data);
					} catch(HttpRequestException ex) {
						options.GJ(string.Format(BWU.J(592332), NSJ.ajs(ex)));
						OnDownloadFailed(options, ex);
					} catch(Exception ex) {
						OnDownloadFailed(options, ex);
					}
				} finally {
					options.GJ(BWU.J(480592));
					PET.GJ(BWU.J(218826), BWU.J(592351), uri.ToString(), options.History, RYT.G(start));
				}
			}
		}

		/// <summary>
		/// Converts the data once for each run of consecutive requests with the same ID. IDs A, A,
		/// B convert twice (A, then B); A, B, A convert three times, because only the previous ID
		/// is compared.
		/// </summary>
		void OnDownloadCompleted(global::Pelvedor.ICacheRequest<TKey> options, byte[] data) {
			try {
				lock(activeDownloads) {
					activeDownloads.Remove(options.JJ);
				}
				TKey lastKey = default(TKey);
				bool hasLastKey = false;
				object result = null;
				foreach(global::Pelvedor.ICacheRequest<TKey> request in TakePending(options.JJ)) {
					bool isNewKey = !hasLastKey || !Equals(request.ID, lastKey);
					hasLastKey = true;
					lastKey = request.ID;
					if(isNewKey) {
						var value = (PreProcessor != null)
							? PreProcessor(data, request)
							: ByteConvertor(data, request, out data);
						if(UseMemoryCache) {
							lock(memoryCache) {
								memoryCache[request.ID] = value;
							}
						}
						result = value;
					}
					// A repeated ID reuses the previous result object and skips both the
					// conversion and the disk write.
					request.Result = result;
					if(UseMemoryCache) {
						// With memory caching on and WaitForDiskCache off, the request is notified
						// before its file is written; otherwise notification waits until after
						// SaveToDisk.
						if(!WaitForDiskCache) {
							request.TJ();
						}
					}

					try {
						if(isNewKey) {
							SaveToDisk(request, data);
						}
					} catch(Exception ex) {
						PET.V(ex);
					}


					if(WaitForDiskCache || !UseMemoryCache) {
						request.TJ();
					}
				}
				result = null;
			} catch(Exception ex) {
				PET.V(ex);
			}
		}

		/// <summary>
		/// Removes the list at the same moment it is read, so each queued request is handed to
		/// exactly one completion or failure path. Returns null when no list exists for the URL.
		/// </summary>
		private IEnumerable<global::Pelvedor.ICacheRequest<TKey>> TakePending(string url) {
			List<global::Pelvedor.ICacheRequest<TKey>> requests = null;
			lock(pendingRequests) {
				if(pendingRequests.ContainsKey(url)) {
					pendingRequests.TryGetValue(url, out requests);
					pendingRequests.Remove(url);
				}
			}
			return requests;
		}


		protected void OnDownloadFailed(global::Pelvedor.ICacheRequest<TKey> options, Exception error) {
			lock(activeDownloads) {
				activeDownloads.Remove(options.JJ);
			}

			// Every request still queued for the URL receives the error through UJ.
			EHT.G(TakePending(options.JJ), request => request.UJ(error));
		}

		/// <summary>
		/// Values that implement IDisposable are disposed before the dictionary is cleared, so
		/// callers must not keep using values they got earlier.
		/// </summary>
		internal void ClearMemory(bool cancelPending = false) {
			lock(memoryCache) {
				foreach(var entry in memoryCache) {
					if(entry.Value != null) {
						IDisposable disposable = entry.Value as IDisposable;
						if(disposable != null) {
							disposable.Dispose();
							disposable = null;
						}
					}
				}
				memoryCache.Clear();
				if(cancelPending) {
					CancelPending();
				}
			}
			GC.Collect();
		}

		/// <summary>
		/// Cancels the shared token, then drops the pending lists that are not yet downloading; a
		/// snapshot with ToList is taken because removing keys while enumerating the dictionary
		/// throws. Fetches already in progress keep their waiters.
		/// </summary>
		internal void CancelPending() {
			lock(pendingRequests) {
				cancellationSource.Cancel();
				lock(activeDownloads) {
					foreach(string url in pendingRequests.Keys.Where(IsNotDownloading).ToList()) {
						pendingRequests.Remove(url);
					}
				}
				cancellationSource = new CancellationTokenSource();
				cancellationToken = cancellationSource.Token;
			}
		}

		/// <summary>
		/// The value is disposed before it is removed, so references obtained earlier become
		/// unusable.
		/// </summary>
		public bool Remove(TKey key) {
			bool removed = false;
			lock(memoryCache) {
				if(memoryCache.ContainsKey(key)) {
					IDisposable disposable = memoryCache[key] as IDisposable;
					if(disposable != null) {
						disposable.Dispose();
						disposable = null;
					}
					removed = memoryCache.Remove(key);
				}
			}
			return removed;
		}

		public string GetFilePath(global::Pelvedor.ICacheRequest<TKey> options) {
			LST.G(BWU.J(218753), options);
			return Path.Combine(BaseDirectory, options.OutputPath);
		}

		/// <summary>
		/// Tries OutputPath as given first (absolute, or relative to the working directory), then
		/// under BaseDirectory; returns DateTime.MinValue when neither exists or an error is
		/// logged.
		/// </summary>
		public DateTime GetCreationTime(global::Pelvedor.ICacheRequest<TKey> options) {
			LST.G(BWU.J(218753), options);

			lock(fileLock) {
				try {
					if(File.Exists(options.OutputPath)) {
						return File.GetCreationTime(options.OutputPath);
					} else if(File.Exists(GetFilePath(options))) {
						return File.GetCreationTime(GetFilePath(options));
					}
				} catch(Exception ex) {
					PET.GJ(ex);
				}
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Age is measured from the last access time, not the write time. fileLock is taken once
		/// per file, so other disk work can interleave, and a failed delete is logged without
		/// stopping the loop.
		/// </summary>
		internal void DeleteOlderThan(TimeSpan olderThan, String searchPattern = "*.*") {
			LST.G(BWU.J(219024), olderThan);
			LST.J(BWU.J(219045), searchPattern);
			string[] files = new string[] { };
			lock(fileLock) {
				files = Directory.GetFiles(BaseDirectory, searchPattern);
			}
			foreach(string file in files) {
				try {
					lock(fileLock) {
						FileInfo info = new FileInfo(file);
						if(info != null) {
							if((DateTime.Now - info.LastAccessTime) >= olderThan) {
								info.Delete();
								knownPaths.Remove(file);
							}
						}
					}
				} catch(Exception ex) {
					PET.GJ(ex.ToString());
				}
			}
		}
		/// <summary>
		/// Called only from CancelPending, while it holds the activeDownloads lock.
		/// </summary>
		private bool IsNotDownloading(string url) {
			return !activeDownloads.Contains(url);
		}
		#endregion
	}
}

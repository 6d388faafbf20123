/*
 * Caches values fetched by URL at three levels: an in-memory dictionary keyed by request ID, files
 * under a base directory, and network fetches queued on a task scheduler built with a concurrency
 * limit. Get answers from memory or disk when it can. Otherwise it registers the request in
 * pendingRequests under its URL, starts a fetch and returns DefaultValue, and later callers for
 * the same URL join that waiter list instead of starting another fetch. When the download or
 * custom handler completes, the completion method takes the URL's waiter list, converts, stores
 * and saves the result, and sets each waiter's Result. Errors, timeouts, being offline and
 * cancellation route through FailRequest or CancelPending, which drop the URL's waiters. Shared
 * collections are guarded by locks on themselves or on fileLock, and requestLock makes Get's
 * check-and-register step atomic.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using A;

namespace Pelvedor.Caching
{
	/// <summary>
	/// The debugger view shows only the number of values held in memory, not pending fetches or
	/// disk files.
	/// </summary>
	[DebuggerDisplay("{Count} images")]
	internal class DownloadCache<TKey, TValue>
	{
		/// <summary>
		/// Download and PerformCustomRequest block their scheduler thread for at most this many
		/// milliseconds waiting for the completion event, then fail the URL's waiters.
		/// </summary>
		protected const int RequestTimeoutMilliseconds = 30000;

		/// <summary>
		/// Because these flags already include Deflate, the Deflate retry in OnDownloadCompleted
		/// only happens when a caller passed flags without it.
		/// </summary>
		protected const DecompressionMethods DefaultDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

		/// <summary>
		/// Guards file-system checks, reads, writes and deletes, and most updates of knownPaths.
		/// </summary>
		protected readonly object fileLock;

		/// <summary>
		/// Held for the whole of Get so that checking pendingRequests and registering a URL are one
		/// step; without it two callers could both find the URL absent, and the second
		/// RegisterPending would throw on the duplicate key.
		/// </summary>
		protected readonly object requestLock;

		/// <summary>
		/// Built with maxConcurrency; taskFactory queues every fetch task on it.
		/// </summary>
		protected readonly LimitedConcurrencyLevelTaskScheduler scheduler;

		/// <summary>
		/// Values by request ID, locked on itself; Remove and Clear dispose values that implement
		/// IDisposable.
		/// </summary>
		protected readonly Dictionary<TKey, TValue> memoryCache;

		protected readonly TaskFactory taskFactory;

		/// <summary>
		/// Maps a URL, compared case-insensitively, to the requests waiting on it, the first being
		/// the one that started the fetch. An entry lives from RegisterPending until completion,
		/// failure, cancellation or removal of its last waiter.
		/// </summary>
		protected readonly Dictionary<string, List<CJE<TKey>>> pendingRequests;

		/// <summary>
		/// URLs for which Download has issued a web request; it uses the default case-sensitive
		/// comparer. CancelRequest and CancelPending leave the waiters of these URLs in place.
		/// </summary>
		protected readonly HashSet<string> activeDownloads;

		/// <summary>
		/// Full paths known to exist, so FileExists can answer without touching the disk;
		/// PurgeOldFiles removes the files it deletes.
		/// </summary>
		protected readonly HashSet<string> knownPaths;

		/// <summary>
		/// CancelPending cancels and replaces this; each task captures cancellationToken when it is
		/// queued, so it keeps the token it was given.
		/// </summary>
		protected CancellationTokenSource cancellationSource;

		protected CancellationToken cancellationToken;

		private string baseDirectory;

		private TValue defaultValue;

		private string identifier;

		private bool useMemoryCache;

		private bool waitForDiskCache;

		private JTE<TKey, TValue> byteConvertor;

		private GTE<TKey, TValue> fileConvertor;

		private RTE<TKey, TValue> preProcessor;

		private ZTE<TKey, TValue> processFromFallback;

		/// <summary>
		/// TryLoadFromDisk marks a file expired when its age in milliseconds is at least this. Left
		/// at zero, every loaded file is expired, so Get returns the disk value and also refetches
		/// it.
		/// </summary>
		private TimeSpan timeout;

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

		/// <summary>
		/// What Get returns when no value is available yet, including while a fetch is in flight.
		/// </summary>
		public TValue DefaultValue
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

		/// <summary>
		/// When false, Get skips memory lookups, completions skip storing, and the key indexer logs
		/// instead of reading or writing.
		/// </summary>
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

		/// <summary>
		/// When true, download waiters are notified only after their data is saved; with
		/// UseMemoryCache off they are notified after saving regardless.
		/// </summary>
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

		public virtual TValue this[TKey key]
		{
			get
			{
				// With the cache off this returns default(TValue), but a missing key with the
				// cache on returns DefaultValue, so the two cases can differ.
				if (!UseMemoryCache)
				{
					QXL.HE(GPO.O(217828));
					return default(TValue);
				}
				lock (memoryCache)
				{
					if (memoryCache.ContainsKey(key))
					{
						return memoryCache[key];
					}
				}
				return DefaultValue;
			}
			set
			{
				// Writes are logged and dropped when the cache is off, which also makes the store
				// in the TryLoadFromDisk overload a no-op.
				if (!UseMemoryCache)
				{
					QXL.HE(GPO.O(218002));
					return;
				}
				lock (memoryCache)
				{
					memoryCache[key] = value;
				}
			}
		}

		/// <summary>
		/// Unlike the key indexer, this goes through Get and may start a fetch.
		/// </summary>
		internal virtual TValue this[CJE<TKey> request]
		{
			get
			{
				return Get(request);
			}
		}

		public JTE<TKey, TValue> ByteConvertor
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

		public GTE<TKey, TValue> FileConvertor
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

		public RTE<TKey, TValue> PreProcessor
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

		public ZTE<TKey, TValue> ProcessFromFallback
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

		public int Count
		{
			get
			{
				lock (memoryCache)
				{
					return memoryCache.Count;
				}
			}
		}

		/// <summary>
		/// Each instance gets a new GUID string as its identifier and the default concurrency of
		/// six.
		/// </summary>
		public DownloadCache(TValue defaultValue, JTE<TKey, TValue> byteConvertor, GTE<TKey, TValue> fileConvertor, string baseDirectory) : this(defaultValue, byteConvertor, fileConvertor, Guid.NewGuid().ToString(), baseDirectory)
		{
		}

		/// <summary>
		/// Only byteConvertor is required; with fileConvertor null, disk reads go through
		/// byteConvertor too. Memory caching starts on and Timeout stays zero.
		/// </summary>
		public DownloadCache(TValue defaultValue, JTE<TKey, TValue> byteConvertor, GTE<TKey, TValue> fileConvertor, string identifier, string baseDirectory, int maxConcurrency = 6)
		{
			if (byteConvertor == null)
			{
				throw new ArgumentNullException(GPO.O(220037));
			}
			DefaultValue = defaultValue;
			Identifier = identifier;
			ByteConvertor = byteConvertor;
			FileConvertor = fileConvertor;
			UseMemoryCache = true;
			memoryCache = new Dictionary<TKey, TValue>();
			pendingRequests = new Dictionary<string, List<CJE<TKey>>>(StringComparer.InvariantCultureIgnoreCase);
			activeDownloads = new HashSet<string>();
			knownPaths = new HashSet<string>();
			requestLock = new object();
			fileLock = new object();
			scheduler = new LimitedConcurrencyLevelTaskScheduler(maxConcurrency);
			taskFactory = new TaskFactory(scheduler);
			cancellationSource = new CancellationTokenSource();
			cancellationToken = cancellationSource.Token;
			BaseDirectory = baseDirectory;
			QXL.Z(GPO.O(112120), GPO.O(220056), new object[] { Identifier, BaseDirectory });
			// A failure to create the base directory is logged and swallowed, so construction
			// still succeeds but the directory is not recorded in knownPaths.
			try
			{
				if (!Directory.Exists(baseDirectory))
				{
					Directory.CreateDirectory(baseDirectory);
				}
				knownPaths.Add(baseDirectory);
			}
			catch (Exception exception)
			{
				QXL.G(exception);
			}
		}

		public virtual TValue Get(CJE<TKey> request)
		{
			return Get(request, false);
		}

		/// <summary>
		/// Looks in order at an in-flight fetch for the same URL, memory, OutputPath on disk,
		/// FallBackOutputPath on disk, and finally the network. A join returns whatever memory
		/// holds for the ID or DefaultValue, and a new fetch returns DefaultValue; the fetched
		/// value arrives later through the request's Result.
		/// </summary>
		public virtual TValue Get(CJE<TKey> request, bool forceRefresh)
		{
			if (request == null)
			{
				throw new ArgumentNullException(GPO.O(218134));
			}
			TValue value = DefaultValue;
			bool expired = true;
			lock (requestLock)
			{
				// Joining appends this request to the URL's waiter list, so it completes together
				// with the request already in flight.
				if (TryJoinPending(request))
				{
					QXL.Z(GPO.O(218149), GPO.O(218170), new object[] { request.URL });
					if (UseMemoryCache)
					{
						TryGetFromMemory(request, out value);
					}
					return value;
				}
				if (UseMemoryCache)
				{
					if (TryGetFromMemory(request, out value))
					{
						QXL.Z(GPO.O(218149), GPO.O(218376), new object[] { request.URL });
						// A forced refresh still returns the memory value now and replaces it when
						// the new download completes.
						if (forceRefresh)
						{
							QXL.Z(GPO.O(218149), GPO.O(218437), new object[] { request.URL });
							RegisterPending(request);
							StartDownload(request);
						}
						return value;
					}
				}
				if (TryLoadFromDisk(request.OutputPath, request, out expired, out value))
				{
					QXL.Z(GPO.O(218149), GPO.O(218520), new object[] { request.URL });
					if (UseMemoryCache)
					{
						this[request.ID] = value;
					}
					// The stale disk value is returned at once while a refetch runs. Example: with
					// Timeout at one hour and a file modified two hours ago, expired is true, so
					// the value is returned and a download is registered.
					if (forceRefresh || expired)
					{
						QXL.Z(GPO.O(218149), GPO.O(218437), new object[] { request.URL });
						try
						{
							RegisterPending(request);
							StartDownload(request);
						}
						catch (Exception exception)
						{
							QXL.HE(exception);
						}
					}
					return value;
				}
				// The fallback file is read only when OutputPath did not load;
				// ProcessFromFallback, if set, transforms its value before it is cached under the
				// request's ID.
				if (!string.IsNullOrEmpty(request.FallBackOutputPath))
				{
					QXL.Z(GPO.O(218149), GPO.O(218597), new object[0]);
					if (TryLoadFromDisk(request.FallBackOutputPath, request, out expired, out value))
					{
						if (ProcessFromFallback != null)
						{
							value = ProcessFromFallback(value, request);
						}
						if (UseMemoryCache)
						{
							this[request.ID] = value;
						}
						if (forceRefresh || expired)
						{
							QXL.Z(GPO.O(218149), GPO.O(218437), new object[] { request.URL });
							RegisterPending(request);
							StartDownload(request);
						}
						return value;
					}
				}
				// Nothing cached anywhere, so this request becomes the first waiter for its URL
				// and a fetch is started while requestLock is still held.
				RegisterPending(request);
				StartDownload(request);
			}
			return value;
		}

		/// <summary>
		/// Dictionary.Add throws if the URL is already present; Get calls this only after
		/// TryJoinPending found no entry under requestLock.
		/// </summary>
		private void RegisterPending(CJE<TKey> request)
		{
			lock (pendingRequests)
			{
				List<CJE<TKey>> waiting = new List<CJE<TKey>>();
				waiting.Add(request);
				pendingRequests.Add(request.URL, waiting);
			}
		}

		public virtual bool ContainsKey(TKey key)
		{
			lock (memoryCache)
			{
				return memoryCache.ContainsKey(key);
			}
		}

		/// <summary>
		/// Always checks the disk under fileLock and, unlike FileExists, neither reads nor updates
		/// knownPaths.
		/// </summary>
		public virtual bool IsCachedOnDisk(CJE<TKey> request)
		{
			Guard.NotNull(GPO.O(218134), request);
			if (string.IsNullOrEmpty(request.OutputPath))
			{
				return false;
			}
			lock (fileLock)
			{
				string path = Path.Combine(BaseDirectory, request.OutputPath);
				return File.Exists(path);
			}
		}

		/// <summary>
		/// Once a path is seen to exist it is remembered, and later calls answer true from the set
		/// without checking the disk.
		/// </summary>
		internal virtual bool FileExists(string relativePath)
		{
			if (string.IsNullOrEmpty(relativePath))
			{
				return false;
			}
			string path = Path.Combine(BaseDirectory, relativePath);
			if (knownPaths.Contains(path))
			{
				return true;
			}
			lock (fileLock)
			{
				if (File.Exists(path))
				{
					knownPaths.Add(path);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false without changing anything when the URL is not pending; the caller must
		/// then register it.
		/// </summary>
		public virtual bool TryJoinPending(CJE<TKey> request)
		{
			lock (pendingRequests)
			{
				if (pendingRequests.ContainsKey(request.URL))
				{
					pendingRequests[request.URL].Add(request);
					return true;
				}
				return false;
			}
		}

		public virtual bool IsPending(CJE<TKey> request)
		{
			lock (pendingRequests)
			{
				return pendingRequests.ContainsKey(request.URL);
			}
		}

		/// <summary>
		/// True only between Download adding the URL and its completion or failure; custom requests
		/// never add their URL.
		/// </summary>
		public virtual bool IsDownloading(CJE<TKey> request)
		{
			lock (activeDownloads)
			{
				return activeDownloads.Contains(request.URL);
			}
		}

		protected virtual bool TryGetFromMemory(CJE<TKey> request, out TValue value)
		{
			return TryGetFromMemory(request.ID, out value);
		}

		/// <summary>
		/// ContainsKey and the key indexer lock memoryCache again; C# locks are re-entrant on the
		/// same thread, so holding it here makes the check and read one step.
		/// </summary>
		protected virtual bool TryGetFromMemory(TKey key, out TValue value)
		{
			lock (memoryCache)
			{
				if (ContainsKey(key))
				{
					value = this[key];
					return true;
				}
			}
			value = DefaultValue;
			return false;
		}

		/// <summary>
		/// Returns default(TValue), not DefaultValue, both when the file is missing or unreadable
		/// and when it is expired, so an expired file counts as absent here.
		/// </summary>
		internal virtual TValue LoadFromDisk(CJE<TKey> request)
		{
			TValue value;
			bool expired;
			if (TryLoadFromDisk(request.OutputPath, request, out expired, out value))
			{
				if (!expired)
				{
					return value;
				}
			}
			return default(TValue);
		}

		/// <summary>
		/// Stores the loaded value in memory even if it is expired and leaves acting on expired to
		/// the caller.
		/// </summary>
		protected virtual bool TryLoadFromDisk(CJE<TKey> request, out bool expired)
		{
			TValue value;
			if (TryLoadFromDisk(request.OutputPath, request, out expired, out value))
			{
				this[request.ID] = value;
				return true;
			}
			expired = true;
			return false;
		}

		/// <summary>
		/// FileConvertor, when set, reads the path itself; otherwise the bytes, decrypted first
		/// when SaveEncrypted, go to ByteConvertor, whose converted-bytes output is ignored here.
		/// Any exception, including one from a convertor, is logged and reported as a miss with
		/// DefaultValue and expired true.
		/// </summary>
		private bool TryLoadFromDisk(string relativePath, CJE<TKey> request, out bool expired, out TValue value)
		{
			byte[] converted;
			try
			{
				string path = Path.Combine(BaseDirectory, relativePath);
				lock (fileLock)
				{
					if (File.Exists(path))
					{
						if (!knownPaths.Contains(path))
						{
							knownPaths.Add(path);
						}
						if (FileConvertor != null)
						{
							value = FileConvertor(path, request);
						}
						else if (request.SaveEncrypted)
						{
							CoffeeEncryption encryption = new CoffeeEncryption(request.EncryptionToken);
							using (MemoryStream memoryStream = new MemoryStream())
							{
								using (FileStream fileStream = File.OpenRead(path))
								{
									encryption.DecryptStream(fileStream, memoryStream);
								}
								memoryStream.Position = 0L;
								value = ByteConvertor(memoryStream.ToArray(), request, out converted);
							}
						}
						else
						{
							value = ByteConvertor(File.ReadAllBytes(path), request, out converted);
						}
						Java.IO.File file = new Java.IO.File(path);
						// Java's lastModified is milliseconds since the Unix epoch, so this gives
						// the file's age. Example: modified 90,000 ms ago with a 60-second Timeout
						// gives 90,000 >= 60,000, so expired.
						expired = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds - file.LastModified() >= Timeout.TotalMilliseconds;
						return true;
					}
				}
			}
			catch (Exception exception)
			{
				QXL.G(exception);
			}
			value = DefaultValue;
			expired = true;
			return false;
		}

		public virtual void SaveToDisk(CJE<TKey> request, byte[] data)
		{
			SaveToDisk(request, data, true);
		}

		/// <summary>
		/// Does nothing for an empty OutputPath and logs and swallows every error. An IOException
		/// whose message contains the tested text purges matching files unused for seven days and
		/// retries once with retryAfterPurge false; if that retry fails the same way, it purges
		/// files unused for three days and stops.
		/// </summary>
		public virtual void SaveToDisk(CJE<TKey> request, byte[] data, bool retryAfterPurge)
		{
			if (request == null)
			{
				throw new ArgumentNullException(GPO.O(218134));
			}
			if (data == null)
			{
				throw new ArgumentNullException(GPO.O(218656));
			}
			if (string.IsNullOrEmpty(request.OutputPath))
			{
				return;
			}
			string path = Path.Combine(BaseDirectory, request.OutputPath);
			string directoryName = Path.GetDirectoryName(path);
			QXL.HE(GPO.O(218149), string.Concat(GPO.O(218669), directoryName));
			lock (fileLock)
			{
				try
				{
					// A directory that already existed is not added to knownPaths, so it is
					// checked again on each save; only directories created here are remembered.
					if (!knownPaths.Contains(directoryName))
					{
						if (!Directory.Exists(directoryName))
						{
							Directory.CreateDirectory(directoryName);
							knownPaths.Add(directoryName);
						}
					}
					if (request.SaveEncrypted)
					{
						using (MemoryStream memoryStream = new MemoryStream(data))
						{
							memoryStream.Position = 0L;
							CoffeeEncryption encryption = new CoffeeEncryption(request.EncryptionToken);
							using (FileStream fileStream = File.Create(path))
							{
								encryption.EncryptStream(memoryStream, fileStream);
							}
						}
					}
					else
					{
						File.WriteAllBytes(path, data);
					}
					if (!knownPaths.Contains(path))
					{
						knownPaths.Add(path);
					}
				}
				catch (IOException ioException)
				{
					QXL.HE(GPO.O(218149), ioException.ToString());
					if (ioException.Message.ToLower().Contains(GPO.O(145832)))
					{
						if (retryAfterPurge)
						{
							PurgeOldFiles(TimeSpan.FromDays(7), GPO.O(137561));
							// The nested call re-enters fileLock on the same thread, which lock
							// allows; passing false stops further recursion.
							SaveToDisk(request, data, false);
						}
						else
						{
							PurgeOldFiles(TimeSpan.FromDays(3), GPO.O(137561));
						}
					}
				}
				catch (Exception exception)
				{
					QXL.G(exception);
				}
			}
		}

		/// <summary>
		/// Being offline, or the check throwing, fails every waiter on the URL. Requests of the BJE
		/// subtype need a URL that Validation.TryParseUrl accepts and run PerformCustomRequest;
		/// others run Download. If ContinueWith is set, Get is called for that chained request once
		/// the task ends, whether or not it succeeded.
		/// </summary>
		protected virtual void StartDownload(CJE<TKey> request)
		{
			try
			{
				if (!NetworkManager.IsOnline)
				{
					QXL.EE(GPO.O(218680), new object[] { request.URL });
					FailRequest(request, new WebException(GPO.O(218896)));
					return;
				}
			}
			catch (Exception exception)
			{
				FailRequest(request, exception);
				return;
			}
			BJE<TKey, TValue> customRequest = request as BJE<TKey, TValue>;
			if (customRequest != null)
			{
				string resolvedUrl = string.Empty;
				if (!Validation.TryParseUrl(customRequest.URL, out resolvedUrl, false, true))
				{
					QXL.LE(GPO.O(219058));
					FailRequest(request, new WebException(GPO.O(219117)));
					return;
				}
				try
				{
					// Here the token goes only to the method, not to StartNew, so the task is
					// queued even after cancellation and PerformCustomRequest then fails it.
					Task task = taskFactory.StartNew(() => PerformCustomRequest(customRequest, cancellationToken));
					task.ConfigureAwait(false);
					if (request.ContinueWith != null)
					{
						task.ContinueWith<TValue>(previous => Get(request.ContinueWith));
					}
				}
				catch (TaskCanceledException)
				{
				}
				catch (Exception exception)
				{
					QXL.G(GPO.O(219188), new object[] { exception.ToString() });
					FailRequest(request, exception);
				}
				return;
			}
			try
			{
				Task task = taskFactory.StartNew(() => Download(request, cancellationToken, DefaultDecompression), cancellationToken);
				task.ConfigureAwait(false);
				if (request.ContinueWith != null)
				{
					task.ContinueWith<TValue>(previous => Get(request.ContinueWith));
				}
			}
			catch (TaskCanceledException)
			{
			}
			catch (Exception exception)
			{
				QXL.G(GPO.O(219267), new object[] { exception.ToString() });
				FailRequest(request, exception);
			}
		}

		/// <summary>
		/// Blocks its scheduler thread until the handler's callback signals completed or 30 seconds
		/// pass. It bails out first if the token is cancelled or the URL is no longer pending. A
		/// callback arriving after a timeout with a valid value finds no pending entry and only
		/// logs.
		/// </summary>
		protected void PerformCustomRequest(BJE<TKey, TValue> request, CancellationToken token)
		{
			AutoResetEvent completed = new AutoResetEvent(false);
			if (token.IsCancellationRequested)
			{
				FailRequest(request, new TaskCanceledException(GPO.O(219346)));
				return;
			}
			lock (pendingRequests)
			{
				if (!pendingRequests.ContainsKey(request.URL))
				{
					FailRequest(request, new TaskCanceledException(GPO.O(219346)));
					return;
				}
			}
			request.PerformRequestHandler(new VJE<TValue>((value, data, error) => OnCustomRequestCompleted(request, value, data, error, completed)));
			if (!completed.WaitOne(RequestTimeoutMilliseconds))
			{
				QXL.Z(GPO.O(219373));
				FailRequest(request, new TaskCanceledException(GPO.O(219428)));
			}
		}

		/// <summary>
		/// An invalid URL, a cancelled token or a missing pending entry fails the waiters before
		/// any request is made. The URL is marked active just before the request, so from then on
		/// CancelRequest and CancelPending leave its waiters alone.
		/// </summary>
		protected void Download(CJE<TKey> request, CancellationToken token, DecompressionMethods decompression = DefaultDecompression)
		{
			Uri uri;
			try
			{
				uri = new Uri(request.URL);
			}
			catch (Exception exception)
			{
				QXL.HE(GPO.O(219459), new object[] { exception.ToString() });
				FailRequest(request, exception);
				return;
			}
			AutoResetEvent completed = new AutoResetEvent(false);
			if (token.IsCancellationRequested)
			{
				FailRequest(request, new TaskCanceledException(GPO.O(219346)));
				return;
			}
			lock (pendingRequests)
			{
				if (!pendingRequests.ContainsKey(request.URL))
				{
					FailRequest(request, new TaskCanceledException(GPO.O(219346)));
					return;
				}
			}
			QXL.Z(GPO.O(218149), GPO.O(219500), new object[] { request.URL });
			lock (activeDownloads)
			{
				activeDownloads.Add(request.URL);
			}
			using (PelvedorWebClient client = new PelvedorWebClient())
			{
				// The request's header collection, when present, replaces the client's; the fixed
				// header is added only if absent.
				if (request.WebHeaderCollection != null)
				{
					client.Headers = request.WebHeaderCollection;
				}
				if (client.Headers != null)
				{
					if (!client.Headers.AllKeys.Contains<string>(GPO.O(138060)))
					{
						client.Headers.Add(GPO.O(138060), GPO.O(138081));
					}
				}
				client.AutomaticDecompression = decompression;
				client.DownloadDataCompleted += (sender, e) => OnDownloadCompleted(request, e, completed, token, decompression);
				// DownloadDataAsync returns at once; the wait below keeps this task in its
				// scheduler slot until the handler sets completed.
				client.DownloadDataAsync(uri, request.WebHeaderCollection);
			}
			if (!completed.WaitOne(RequestTimeoutMilliseconds))
			{
				QXL.HE(GPO.O(219547));
				FailRequest(request, new TaskCanceledException(GPO.O(219428)));
			}
		}

		/// <summary>
		/// Removes one waiter and drops the URL entry when it was the last; the removed request
		/// gets no callback. Does nothing once the URL is actively downloading. Locks
		/// pendingRequests before activeDownloads, the same order as CancelPending.
		/// </summary>
		internal void CancelRequest(CJE<TKey> request)
		{
			lock (pendingRequests)
			{
				lock (activeDownloads)
				{
					if (activeDownloads.Contains(request.URL))
					{
						return;
					}
				}
				List<CJE<TKey>> waiting;
				if (pendingRequests.TryGetValue(request.URL, out waiting))
				{
					waiting.Remove(request);
					if (waiting.Count == 0)
					{
						pendingRequests.Remove(request.URL);
					}
				}
			}
		}

		/// <summary>
		/// Errors, cancellation and empty bodies fail every waiter. Otherwise the waiter list is
		/// taken out under the locks, and each waiter is converted, cached, saved and notified
		/// outside them. The finally block sets completed even on early return or exception, so
		/// Download stops waiting.
		/// </summary>
		protected void OnDownloadCompleted(CJE<TKey> request, DownloadDataCompletedEventArgs e, AutoResetEvent completed, CancellationToken token = default(CancellationToken), DecompressionMethods decompression = DefaultDecompression)
		{
			try
			{
				QXL.Z(GPO.O(218149), string.Concat(GPO.O(219602), request.URL));
				if (e.Error != null)
				{
					if (e.Error.InnerException != null)
					{
						// One specific inner error message triggers a retry with Deflate added;
						// the retry runs Download synchronously inside this handler, and the
						// original wait is released when this method returns.
						if (e.Error.InnerException.Message == GPO.O(219641))
						{
							if (!decompression.HasFlag(DecompressionMethods.Deflate))
							{
								Download(request, token, decompression | DecompressionMethods.Deflate);
								return;
							}
						}
					}
				}
				if (e.Error != null || e.Cancelled)
				{
					FailRequest(request, e.Error ?? new Exception(GPO.O(219696)));
					return;
				}
				if (e.Result == null || e.Result.Length < 1)
				{
					FailRequest(request, new ArgumentNullException(GPO.O(218656), GPO.O(219729)));
					return;
				}
				lock (activeDownloads)
				{
					activeDownloads.Remove(request.URL);
				}
				List<CJE<TKey>> waiting;
				lock (pendingRequests)
				{
					if (pendingRequests.TryGetValue(request.URL, out waiting))
					{
						pendingRequests.Remove(request.URL);
					}
					else
					{
						// No pending entry means the URL was already failed or cancelled, so a
						// late result is neither cached nor saved.
						QXL.HE(GPO.O(219758), new object[] { request.URL });
						return;
					}
				}
				TKey previousId = default(TKey);
				bool hasPreviousId = false;
				object result = null;
				foreach (CJE<TKey> waitingRequest in waiting)
				{
					byte[] data = e.Result;
					// Conversion and saving run only when the ID differs from the previous
					// waiter's. Consecutive waiters with the same ID share the first one's result.
					bool isNewId = !hasPreviousId || !object.Equals(waitingRequest.ID, previousId);
					previousId = waitingRequest.ID;
					hasPreviousId = true;
					if (isNewId)
					{
						TValue value;
						try
						{
							// When PreProcessor is set it replaces ByteConvertor, and data keeps
							// the raw downloaded bytes for saving; ByteConvertor may return
							// different bytes through its out parameter, and those are what get
							// written.
							value = PreProcessor != null ? PreProcessor(e.Result, waitingRequest) : ByteConvertor(e.Result, waitingRequest, out data);
						}
						catch (Exception exception)
						{
							QXL.G(exception);
							// Resetting hasPreviousId makes the next waiter convert afresh even
							// with the same ID. Example with IDs A, A, B where the first A throws:
							// that waiter gets HE, the second A converts again, and B converts.
							hasPreviousId = false;
							waitingRequest.HE(exception);
							continue;
						}
						if (UseMemoryCache)
						{
							lock (memoryCache)
							{
								memoryCache[waitingRequest.ID] = value;
							}
						}
						result = value;
					}
					waitingRequest.Result = result;
					// With memory caching on and WaitForDiskCache off, Z is called before the disk
					// write; otherwise below, after it. Each waiter that gets a result has Z
					// called exactly once.
					if (UseMemoryCache)
					{
						if (!WaitForDiskCache)
						{
							waitingRequest.Z();
						}
					}
					try
					{
						// Only waiters that converted write to disk, each to its own OutputPath.
						if (isNewId)
						{
							SaveToDisk(waitingRequest, data);
						}
					}
					catch (Exception exception)
					{
						QXL.G(exception);
					}
					if (WaitForDiskCache || !UseMemoryCache)
					{
						waitingRequest.Z();
					}
				}
			}
			finally
			{
				completed.Set();
			}
		}

		/// <summary>
		/// An error, empty data, or a value equal to default(TValue) counts as failure. Every
		/// waiter gets the same value in memory and Result, has Z called before its save, and is
		/// saved regardless of repeated IDs, unlike OnDownloadCompleted.
		/// </summary>
		protected void OnCustomRequestCompleted(CJE<TKey> request, TValue value, byte[] data, Exception error, AutoResetEvent completed)
		{
			try
			{
				if (error != null)
				{
					FailRequest(request, error);
					return;
				}
				if (data == null || data.Length == 0)
				{
					FailRequest(request, new ArgumentNullException(GPO.O(218656), GPO.O(219729)));
					return;
				}
				if (object.Equals(value, default(TValue)))
				{
					FailRequest(request, new ArgumentException(GPO.O(112120), GPO.O(219861)));
					return;
				}
				lock (activeDownloads)
				{
					activeDownloads.Remove(request.URL);
				}
				List<CJE<TKey>> waiting;
				lock (pendingRequests)
				{
					if (pendingRequests.TryGetValue(request.URL, out waiting))
					{
						pendingRequests.Remove(request.URL);
					}
					else
					{
						QXL.HE(GPO.O(219886), new object[] { request.URL });
						return;
					}
				}
				foreach (CJE<TKey> waitingRequest in waiting)
				{
					if (UseMemoryCache)
					{
						this[waitingRequest.ID] = value;
					}
					waitingRequest.Result = value;
					waitingRequest.Z();
					try
					{
						SaveToDisk(waitingRequest, data);
					}
					catch (Exception exception)
					{
						QXL.G(exception);
					}
				}
			}
			finally
			{
				completed.Set();
			}
		}

		/// <summary>
		/// Takes the waiter list out under the lock and calls HE on each waiter outside it. When
		/// the URL is no longer pending, TryGetValue leaves waiting null, so a second failure for
		/// the same URL notifies nobody.
		/// </summary>
		protected void FailRequest(CJE<TKey> request, Exception error)
		{
			lock (activeDownloads)
			{
				activeDownloads.Remove(request.URL);
			}
			List<CJE<TKey>> waiting;
			lock (pendingRequests)
			{
				if (pendingRequests.TryGetValue(request.URL, out waiting))
				{
					pendingRequests.Remove(request.URL);
				}
			}
			if (waiting != null)
			{
				foreach (CJE<TKey> waitingRequest in waiting)
				{
					waitingRequest.HE(error);
				}
			}
		}

		/// <summary>
		/// Disposes each value implementing IDisposable before emptying memory, so callers still
		/// holding those values get disposed objects. With cancelPending, CancelPending runs while
		/// memoryCache is still locked. Disk files are not touched.
		/// </summary>
		internal void Clear(bool cancelPending = false)
		{
			lock (memoryCache)
			{
				foreach (KeyValuePair<TKey, TValue> entry in memoryCache)
				{
					if (entry.Value != null)
					{
						IDisposable disposable = entry.Value as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
				memoryCache.Clear();
				if (cancelPending)
				{
					CancelPending();
				}
			}
			GC.Collect();
		}

		/// <summary>
		/// The token is cancelled and then replaced, so only tasks already holding the old token
		/// see cancellation. Active downloads keep their pending lists; the requests of the
		/// removed lists fail with a TaskCanceledException.
		/// </summary>
		internal void CancelPending()
		{
			List<CJE<TKey>> dropped = new List<CJE<TKey>>();
			lock (pendingRequests)
			{
				cancellationSource.Cancel();
				lock (activeDownloads)
				{
					// ToList snapshots the keys, because removing from the dictionary while
					// enumerating its Keys would throw.
					foreach (string url in pendingRequests.Keys.Where(IsNotDownloading).ToList())
					{
						dropped.AddRange(pendingRequests[url]);
						pendingRequests.Remove(url);
					}
				}
				cancellationSource = new CancellationTokenSource();
				cancellationToken = cancellationSource.Token;
			}
			foreach (CJE<TKey> waitingRequest in dropped)
			{
				waitingRequest.HE(new TaskCanceledException());
			}
		}

		/// <summary>
		/// Disposes the value if it implements IDisposable before removing it; returns false for an
		/// absent key and leaves disk files in place.
		/// </summary>
		public bool Remove(TKey key)
		{
			bool removed = false;
			lock (memoryCache)
			{
				if (memoryCache.ContainsKey(key))
				{
					IDisposable disposable = memoryCache[key] as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
					removed = memoryCache.Remove(key);
				}
			}
			return removed;
		}

		/// <summary>
		/// Does not check existence; an absolute OutputPath makes Path.Combine return it unchanged.
		/// </summary>
		public string GetFilePath(CJE<TKey> request)
		{
			Guard.NotNull(GPO.O(218134), request);
			return Path.Combine(BaseDirectory, request.OutputPath);
		}

		/// <summary>
		/// Tries OutputPath as given first, which a relative path resolves against the current
		/// directory, then the path under BaseDirectory. Returns DateTime.MinValue when neither
		/// exists or an error is logged.
		/// </summary>
		public DateTime GetCreationTime(CJE<TKey> request)
		{
			Guard.NotNull(GPO.O(218134), request);
			lock (fileLock)
			{
				try
				{
					if (File.Exists(request.OutputPath))
					{
						return File.GetCreationTime(request.OutputPath);
					}
					if (File.Exists(GetFilePath(request)))
					{
						return File.GetCreationTime(GetFilePath(request));
					}
				}
				catch (Exception exception)
				{
					QXL.HE(exception);
				}
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Deletes files directly in BaseDirectory matching searchPattern whose last access, in
		/// local time, was at least maxAge ago. Example: seven days deletes a file last accessed
		/// eight days ago and keeps one accessed six days ago. A failure on one file is logged and
		/// the rest are still processed.
		/// </summary>
		internal void PurgeOldFiles(TimeSpan maxAge, string searchPattern = "*.*")
		{
			Guard.NotNull(GPO.O(219989), maxAge);
			Guard.NotNullOrEmpty(GPO.O(220010), searchPattern);
			string[] files = new string[0];
			lock (fileLock)
			{
				files = Directory.GetFiles(BaseDirectory, searchPattern);
			}
			foreach (string file in files)
			{
				try
				{
					lock (fileLock)
					{
						FileInfo fileInfo = new FileInfo(file);
						if (DateTime.Now - fileInfo.LastAccessTime >= maxAge)
						{
							fileInfo.Delete();
							knownPaths.Remove(file);
						}
					}
				}
				catch (Exception exception)
				{
					QXL.HE(exception.ToString());
				}
			}
		}

		/// <summary>
		/// Only CancelPending uses this, while holding the activeDownloads lock, so it reads the
		/// set without locking.
		/// </summary>
		private bool IsNotDownloading(string url)
		{
			return !activeDownloads.Contains(url);
		}
	}
}

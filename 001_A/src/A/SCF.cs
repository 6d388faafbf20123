/*
 * Caches values built from downloaded data in three tiers: a locked in-memory dictionary keyed by
 * view ID, files under BaseDirectory (optionally encrypted), and downloads run on a scheduler
 * capped at a fixed number of concurrent tasks. N looks in memory, then the view's output path,
 * then its fallback path. Failing all three, it records the view in the pending map under its URL
 * and queues a download through Q. Views that later ask for a URL already pending join that URL's
 * list, so one download serves them all. Completion handlers convert the bytes, fill the memory
 * cache, write to disk through U and notify every waiting view. Where fev and few are locked
 * together, fev is always taken first.
 */
namespace A

{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Threading;
	using System.Threading.Tasks;
	using Pelvedor;


	[DebuggerDisplay("{Count} images")]
	internal class SCF<T0, T1>
	{
		/// <summary>
		/// 30000, the same millisecond figure the download paths below wait before giving up on a
		/// response.
		/// </summary>
		protected const int feo = 30000;


		/// <summary>
		/// The same flag set that the download method H uses as its default decompression argument.
		/// </summary>
		protected const DecompressionMethods fep = DecompressionMethods.Deflate | DecompressionMethods.GZip;


		/// <summary>
		/// Guards all file-system work and the fex set. Monitor locks are reentrant, so U retrying
		/// itself or calling H(TimeSpan) while holding it does not deadlock.
		/// </summary>
		protected readonly object feq;


		/// <summary>
		/// Held for the whole of N(view, update), so lookups and request registration from
		/// different callers run one at a time.
		/// </summary>
		protected readonly object fer;


		/// <summary>
		/// Limits how many queued download tasks run at once; the constructor sizes it from
		/// concurrencyLevel, which is 6 by default.
		/// </summary>
		protected readonly LimitedConcurrencyLevelTaskScheduler fes;


		/// <summary>
		/// The memory cache, keyed by view ID; every read and write locks on the dictionary itself.
		/// </summary>
		protected readonly Dictionary<T0, T1> fet;


		/// <summary>
		/// Starts every download task on fes, so the concurrency cap applies to all of them.
		/// </summary>
		protected readonly TaskFactory feu;


		// requests with same url
		protected readonly Dictionary<string, List<WCF<T0>>> fev;


		// urls currently being downloaded
		protected readonly HashSet<string> few;


		/// <summary>
		/// Directories and files this instance has seen or created, so repeated existence checks
		/// can skip the disk; entries leave only through H(TimeSpan).
		/// </summary>
		protected readonly HashSet<string> fex;


		/// <summary>
		/// Replaced by a new source every time H() cancels, so later downloads start with an
		/// uncancelled token.
		/// </summary>
		protected CancellationTokenSource fey;


		protected CancellationToken fez;


		string baseDirectory;
		public string BaseDirectory
		{
			get { return baseDirectory; }
			private set { baseDirectory = value; }
		}


		T1 defaultValue;
		/// <summary>
		/// Gets the default value if no cache item found for key.
		/// </summary>
		/// <value>The default value.</value>
		public T1 DefaultValue
		{
			get { return defaultValue; }
			private set { defaultValue = value; }
		}


		string identifier;
		public string Identifier
		{
			get { return identifier; }
			private set { identifier = value; }
		}


		bool useMemoryCache;
		/// <summary>
		/// A flag indicating whether this instance will use the memory cache.
		/// </summary>
		/// <value><c>true</c> to use memory cache; otherwise, <c>false</c>.</value>
		public bool UseMemoryCache
		{
			get { return useMemoryCache; }
			set { useMemoryCache = value; }
		}


		bool waitForDiskCache;
		/// <summary>
		/// Gets or sets a value indicating that the views will first be notified
		/// once the value has been written to the disk cache.
		/// </summary>
		/// <value><c>true</c> if wait for disk cache; otherwise, <c>false</c>.</value>
		public bool WaitForDiskCache
		{
			get { return waitForDiskCache; }
			set { waitForDiskCache = value; }
		}


		GCF<T0, T1> byteConvertor;
		/// <summary>
		/// Converter after result is finished downloading. Gives the result a chance
		/// to be pre processed before putting into cache. The output bytes are written to the disk cache.
		/// <br />
		/// Ex. Convert raw image data to <see cref="Android.Graphics.Bitmap"/>.
		/// <br />
		/// Output of this method will be put in cache and
		/// will be the value of <see cref="WCF{T0}.Result"/>.
		/// </summary>
		/// <value>The convertor.</value>
		public GCF<T0, T1> ByteConvertor
		{
			get { return byteConvertor; }
			private set { byteConvertor = value; }
		}


		FCF<T0, T1> fileConvertor;
		/// <summary>
		/// Converter after result is retrieved from disk. Gives the result a chance
		/// to be pre processed before putting into cache. The input is the path of the cached file.
		/// <br />
		/// Ex. Convert raw image data to <see cref="Android.Graphics.Bitmap"/>.
		/// <br />
		/// Output of this method will be put in cache and
		/// will be the value of <see cref="WCF{T0}.Result"/>.
		/// </summary>
		/// <value>The convertor.</value>
		public FCF<T0, T1> FileConvertor
		{
			get { return fileConvertor; }
			private set { fileConvertor = value; }
		}


		YDF<T0, T1> preProcessor;
		/// <summary>
		/// The processor after the data has been downloaded, used instead of <see cref="ByteConvertor"/>.
		/// </summary>
		/// <value>The pre processor.</value>
		public YDF<T0, T1> PreProcessor
		{
			get { return preProcessor; }
			set { preProcessor = value; }
		}


		NCF<T0, T1> processFromFallback;
		public NCF<T0, T1> ProcessFromFallback
		{
			get { return processFromFallback; }
			set { processFromFallback = value; }
		}


		TimeSpan timeout;
		/// <summary>
		/// Gets or sets the age after which a disk cached item is considered outdated
		/// and is downloaded again.
		/// </summary>
		/// <value>The timeout.</value>
		public TimeSpan Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}


		/// <summary>
		/// Current number of objects in this cache.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get
			{
				// Locks so the count is not read while another thread is changing the dictionary.
				lock (fet)
					return fet.Count;
			}
		}


		/// <summary>
		/// Uses a fresh GUID as the identifier and allows six concurrent downloads.
		/// </summary>
		public SCF(T1 defaultValue, GCF<T0, T1> byteConvertor, FCF<T0, T1> fileConvertor, string baseDirectory)
		: this(defaultValue, byteConvertor, fileConvertor, Guid.NewGuid().ToString(), baseDirectory, 6)
		{
		}


		public SCF(T1 defaultValue, GCF<T0, T1> byteConvertor, FCF<T0, T1> fileConvertor, string identifier, string baseDirectory, int concurrencyLevel = 6)
		{
			// Only byteConvertor is checked here, because every download and every
			// non-FileConvertor disk read depends on it.
			if (byteConvertor == null)
				throw new ArgumentNullException(XVA.G(214298));


			DefaultValue = defaultValue;
			Identifier = identifier;
			ByteConvertor = byteConvertor;
			FileConvertor = fileConvertor;
			// Memory caching starts on. Timeout keeps its zero default until set, and with zero
			// every file read from disk counts as outdated.
			UseMemoryCache = true;
			fet = new Dictionary<T0, T1>();
			fev = new Dictionary<string, List<WCF<T0>>>(StringComparer.InvariantCultureIgnoreCase);
			few = new HashSet<string>();
			fex = new HashSet<string>();
			fer = new object();
			feq = new object();
			fes = new LimitedConcurrencyLevelTaskScheduler(concurrencyLevel);
			feu = new TaskFactory(fes);
			fey = new CancellationTokenSource();
			fez = fey.Token;
			BaseDirectory = baseDirectory;

			var created = LLN.N(XVA.G(113312), XVA.G(214317),
				Identifier,
				BaseDirectory);
			try
			{
				// A failure while creating the directory is only logged, so construction still
				// succeeds; later disk writes then fail inside U's own catch.
				if (!Directory.Exists(baseDirectory))
				{
					var info = Directory.CreateDirectory(baseDirectory);
				}
				var add = fex.Add(baseDirectory);
			}
			catch (Exception ex)
			{
				var logEx = LLN.G(ex);
			}
		}




		public virtual T1 this[T0 key]
		{
			get
			{
				// With the memory cache off this returns default(T1), not DefaultValue; a key that
				// is simply missing returns DefaultValue.
				if (!UseMemoryCache)
				{
					var log = LLN.O(XVA.G(212089));
					return default(T1);
				}


				lock (fet)
				{
					if (fet.ContainsKey(key))
						return fet[key];
					else
						return DefaultValue;
				}
			}


			set
			{
				// Writes are dropped silently when memory caching is off, so callers can store
				// results without checking the flag.
				if (UseMemoryCache == false)
				{
					var log = LLN.O(XVA.G(212263));


					return;
				}


				lock (fet)
				{
					fet[key] = value;
				}
			}
		}


		internal virtual T1 this[WCF<T0> view]
		{
			get { return N(view); }
		}


		/// <summary>
		/// Get or create an updated version of the view.
		/// </summary>
		/// <returns>The result of the view.</returns>
		/// <param name="view">The view to load.</param>
		public virtual T1 N(WCF<T0> view)
		{
			return N(view, false);
		}


		/// <summary>
		/// Get or create an updated version of the view.
		/// </summary>
		/// <returns>The result of the view.</returns>
		/// <param name="view">The view to load.</param>
		/// <param name="update">Request a fresh copy even if the item is cached.</param>
		public virtual T1 N(WCF<T0> view, bool update)
		{
			// Control falls through in this order: pending URL, memory, output file, fallback
			// file, then a new download. Every refresh returns the stale value at once, and the
			// fresh one reaches the view later through its Result and O().
			if (view == null)
				throw new ArgumentNullException(XVA.G(212395));


			var outData = DefaultValue;
			bool outdated;


			lock (fer)
			{
				// url already being processed
				if (V(view))
				{
					var pending = LLN.N(XVA.G(212410), XVA.G(212431), view.URL);


					// use memory cache if available
					if (UseMemoryCache)
						W(view, out outData);


					return outData;
				}
				else if (UseMemoryCache)
				{
					if (W(view, out outData))
					{
						var fromMemory = LLN.N(XVA.G(212410), XVA.G(212637), view.URL);


						// if we need to update cache
						if (update == true)
						{
							var updating = LLN.N(XVA.G(212410), XVA.G(212698), view.URL);


							// V has just reported no pending entry for this URL, and fer keeps
							// other N calls out, so the Add in AddRequest meets a free key.
							AddRequest(view);


							Q(view);
						}


						return outData;
					}
				}


				// get saved view
				if (ReadFromDisk(view.OutputPath, view, out outdated, out outData))
				{
					var fromDisk = LLN.N(XVA.G(212410), XVA.G(212781), view.URL);


					// add to memory cache
					if (UseMemoryCache)
						this[view.ID] = outData;


					if ((update == true) || (outdated == true))
					{
						var updating = LLN.N(XVA.G(212410), XVA.G(212698), view.URL);


						try
						{
							AddRequest(view);


							Q(view);
						}
						catch (Exception ex)
						{
							var logEx = LLN.O(ex);
						}
					}


					return outData;
				}


				// The fallback file only supplies a placeholder value, which ProcessFromFallback
				// may transform. It is cached under the view's own ID, and a download is queued
				// for the real output whenever update or outdated is set.
				if (!string.IsNullOrEmpty(view.FallBackOutputPath))
				{
					var fallback = LLN.N(XVA.G(212410), XVA.G(212858));


					if (ReadFromDisk(view.FallBackOutputPath, view, out outdated, out outData))
					{
						if (ProcessFromFallback != null)
							outData = ProcessFromFallback(outData, view);


						// add to memory cache
						if (UseMemoryCache)
							this[view.ID] = outData;


						if ((update == true) || (outdated == true))
						{
							var updating = LLN.N(XVA.G(212410), XVA.G(212698), view.URL);


							AddRequest(view);


							Q(view);
						}


						return outData;
					}
				}


				// Nothing was found anywhere, so outData still holds what the failed lookups left
				// in it; the downloaded value arrives later through the view.
				AddRequest(view);


				Q(view);
			}


			return outData;
		}


		void AddRequest(WCF<T0> view)
		{
			// Dictionary.Add throws on an existing key, so this must only run when no request for
			// the URL is pending.
			lock (fev)
				fev.Add(view.URL, new List<WCF<T0>> { view });
		}




		public virtual bool O(T0 key)
		{
			lock (fet)
				return fet.ContainsKey(key);
		}




		/// <summary>
		/// Determines whether the file associated with request is in the disc cache.
		/// </summary>
		/// <returns><c>true</c> if this instance has disk cache the specified view; otherwise, <c>false</c>.</returns>
		/// <param name="view">The view.</param>
		public virtual bool I(WCF<T0> view)
		{
			// view.OutputPath is used only after this call.
			ZCN.G(XVA.G(212395), view);


			if (string.IsNullOrEmpty(view.OutputPath))
				return false;


			string path;
			bool iret;
			lock (feq)
			{
				path = Path.Combine(BaseDirectory, view.OutputPath);
				iret = File.Exists(path);
			}
			return iret;
		}




		/// <summary>
		/// Determines whether the file associated with request is in the disc cache.
		/// </summary>
		/// <returns><c>true</c> if this instance has disk cache the specified path; otherwise, <c>false</c>.</returns>
		/// <param name="relativePath">The path relative to the base directory.</param>
		internal virtual bool I(string relativePath)
		{
			if (string.IsNullOrEmpty(relativePath))
				return false;


			var path = Path.Combine(BaseDirectory, relativePath);
			// A path found in fex is answered without touching the disk; a file found on disk is
			// recorded so the next check is a set lookup.
			if (fex.Contains(path))
				return true;


			lock (feq)
			{
				if (File.Exists(path))
				{
					var added = fex.Add(path);


					return true;
				}
			}


			return false;
		}




		/// <summary>
		/// Has a side effect: when the URL is pending, the view joins its list and will be notified
		/// by whichever handler finishes that URL.
		/// </summary>
		public virtual bool V(WCF<T0> view)
		{
			lock (fev)
			{
				if (fev.ContainsKey(view.URL))
				{
					fev[view.URL].Add(view);


					return true;
				}


				return false;
			}
		}


		/// <summary>
		/// Determines whether a request for the view's url is pending.
		/// </summary>
		/// <param name="view">The view.</param>
		public virtual bool J(WCF<T0> view)
		{
			lock (fev)
				return fev.ContainsKey(view.URL);
		}


		/// <summary>
		/// Determines whether this instance is being processed.
		/// </summary>
		/// <returns><c>true</c> if this instance being processed; otherwise, <c>false</c>.</returns>
		/// <param name="view">The view.</param>
		public virtual bool Z(WCF<T0> view)
		{
			lock (few)
				return few.Contains(view.URL);
		}




		/// <summary>
		/// Gets the item from memory cache if it exists.
		/// If it does not exist, don't do anything.
		/// </summary>
		/// <returns><c>true</c> if the item is in the memory cache; otherwise, <c>false</c>.</returns>
		/// <param name="view">The view.</param>
		/// <param name="value">The cached value.</param>
		protected virtual bool W(WCF<T0> view, out T1 value)
		{
			return W(view.ID, out value);
		}




		/// <summary>
		/// Gets the item from memory cache if it exists.
		/// If it does not exist, don't do anything.
		/// </summary>
		/// <returns><c>true</c> if the item is in the memory cache; otherwise, <c>false</c>.</returns>
		/// <param name="key">The key.</param>
		/// <param name="value">The cached value.</param>
		protected virtual bool W(T0 key, out T1 value)
		{
			// O and the indexer lock fet again on the same thread, which is allowed because the
			// lock is reentrant.
			lock (fet)
			{
				if (O(key))
				{
					value = this[key];


					return true;
				}
			}


			value = DefaultValue;


			return false;
		}

		internal virtual T1 R(WCF<T0> view) {
			T1 outData;
			bool isOutdated;
			// A fresh disk value is returned; a missing, unreadable or outdated file gives
			// default(T1). Nothing is put into memory and no download is started.
			if (ReadFromDisk(view.OutputPath, view, out isOutdated, out outData)) {
				if (!isOutdated) {
					return outData;
				}
			}
			return default(T1);
		}


		/// <summary>
		/// Fetch the item from the file system.<br />
		/// The out flag indicates whether the item is outdated.
		/// </summary>
		protected virtual bool T(WCF<T0> view, out bool outdated)
		{
			T1 value;
			if (ReadFromDisk(view.OutputPath, view, out outdated, out value))
			{
				// Goes through the indexer, so the value is dropped when UseMemoryCache is off,
				// although true is still returned.
				this[view.ID] = value;
				return true;
			}


			outdated = true;


			return false;
		}




		/// <summary>
		/// Fetch the item from the file system.<br />
		/// The out flag indicates whether the item is outdated.
		/// </summary>
		bool ReadFromDisk(string relativePath, WCF<T0> view, out bool outdated, out T1 value)
		{
			try
			{
				// The whole read, including the converter calls, runs under feq, so reads and U's
				// writes never overlap. Any exception, including one thrown by a converter, ends
				// in the catch below and reports a miss.
				var path = Path.Combine(BaseDirectory, relativePath);


				lock (feq)
				{
					if (File.Exists(path))
					{
						if (!fex.Contains(path))
							fex.Add(path);


						// FileConvertor takes precedence and receives the path itself, so
						// encrypted files are not decrypted for it.
						if (FileConvertor != null)
						{
							value = FileConvertor(path, view);
						}
						else
						{
							if (view.SaveEncrypted)
							{
								// The file is decrypted into memory first, and the plain bytes go
								// to ByteConvertor; its output bytes are not needed on this path.
								var crypto = new G(view.EncryptionToken);
								using (var decrypted = new MemoryStream())
								{
									using (var file = File.OpenRead(path))
										crypto.au(file, decrypted);


									decrypted.Position = 0;


									byte[] outBytes;
									value = ByteConvertor(decrypted.ToArray(), view, out outBytes);
								}
							}
							else
							{
								byte[] outBytes;
								value = ByteConvertor(File.ReadAllBytes(path), view, out outBytes);
							}
						}


						var jf = new Java.IO.File(path);


						// Both sides are milliseconds since the Unix epoch, which is what the Java
						// file's LastModified returns. Example: a file written 10 minutes ago
						// against a one-hour Timeout gives 600000 < 3600000, so it is not
						// outdated.
						outdated = (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds - jf.LastModified() >=
						Timeout.TotalMilliseconds;


						return true;
					}
				}
			}
			catch (Exception ex)
			{
				var logEx = LLN.G(ex);
			}


			// A failed read always reports outdated, so callers treat a missing file like a stale
			// one.
			value = default(T1);
			outdated = true;


			return false;
		}




		/// <summary>
		/// Write a response to the file system.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="data">The byte array.</param>
		public virtual void U(WCF<T0> view, byte[] data)
		{
			U(view, data, true);
		}




		/// <summary>
		/// Write a response to the file system.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="data">The byte array.</param>
		/// <param name="retry">Whether to free space and retry once when the disk is full.</param>
		public virtual void U(WCF<T0> view, byte[] data, bool retry)
		{
			if (view == null)
				throw new ArgumentNullException(XVA.G(212395));


			if (data == null)
				throw new ArgumentNullException(XVA.G(212917));


			// Views without an output path are never written to disk.
			if (string.IsNullOrEmpty(view.OutputPath))
				return;


			var path = Path.Combine(BaseDirectory, view.OutputPath);


			string dirName = Path.GetDirectoryName(path);
			var v1 = LLN.O(XVA.G(212410), XVA.G(212930) + dirName);


			lock (feq)
			{
				try
				{
					// fex only spares the Directory.Exists check; a directory that already existed
					// is not added to it.
					if (!fex.Contains(dirName))
					{
						if (!Directory.Exists(dirName))
						{
							var je = Directory.CreateDirectory(dirName);
							fex.Add(dirName);
						}
					}


					// encrypt before writing
					if (view.SaveEncrypted)
					{
						// When SaveEncrypted is set, the bytes on disk are the output of G's N,
						// and ReadFromDisk reverses them with the same token.
						using (var source = new MemoryStream(data))
						{
							source.Position = 0;


							var crypto = new G(view.EncryptionToken);
							using (var file = File.Create(path))
							{
								crypto.N(source, file);
							}
						}
					}
					else
						File.WriteAllBytes(path, data);


					if (!fex.Contains(path))
						fex.Add(path);
				}
				catch (IOException ioEx)
				{
					var logIOEx = LLN.O(XVA.G(212410), ioEx.ToString());


					// Only IOExceptions whose message contains this text trigger cleanup; other IO
					// errors are just logged.
					if (ioEx.Message.ToLower().Contains(XVA.G(144655)))
					{
						// remove week old
						if (retry)
						{
							// First failure: files not accessed for 7 days that match the pattern
							// are deleted, then the write is tried once more with retry false. A
							// second failure deletes files 3 days old and gives up, so the
							// recursion is at most one level deep.
							H(TimeSpan.FromDays(7), XVA.G(138906));


							U(view, data, false);
						}
						else
							H(TimeSpan.FromDays(3), XVA.G(138906));
					}
				}
				catch (Exception exws)
				{
					var logEx2 = LLN.G(exws);
				}
			}
		}


		protected virtual void Q(WCF<T0> view)
		{
			try
			{
				// When offline, every view waiting on the URL is failed at once through H(view,
				// error) instead of queuing a task.
				if (!DCF.IsOnline)
				{
					var offline = LLN.I(XVA.G(212941), new object[] { view.URL });
					H(view, new WebException(XVA.G(213157)));
					return;
				}
			}
			catch (Exception ex)
			{
				H(view, ex);
				return;
			}


			// Views that are RCF requests are fetched through their own handler rather than the
			// built-in web client, after their URL passes the CSN.G check.
			var request = view as RCF<T0, T1>;
			if (request != null)
			{
				string decodedUrl;
				if (!CSN.G(request.URL, out decodedUrl, false, true))
				{
					var invalid = LLN.V(XVA.G(213319));
					H(view, new WebException(XVA.G(213378)));
					return;
				}


				try
				{
					// The lambda reads the fez field when it runs, so after H() has replaced the
					// source it sees the new token. It is the missing fev entry that makes the
					// task stop.
					var task = feu.StartNew(() => H(request, fez));
					if (view.ContinueWith != null)
						task.ContinueWith(t => N(view.ContinueWith));
				}
				catch (TaskCanceledException)
				{
				}
				catch (Exception ex)
				{
					var logEx = LLN.G(XVA.G(213449), new object[] { ex.ToString() });
					H(view, ex);
				}


				return;
			}


			try
			{
				// The token passed here is the one current at queue time; if H() cancels it before
				// the task starts, the scheduler never runs the task.
				var task = feu.StartNew(() => H(view, fez), fez);
				if (view.ContinueWith != null)
					task.ContinueWith(t => N(view.ContinueWith));
			}
			catch (TaskCanceledException)
			{
			}
			catch (Exception ex)
			{
				var logEx = LLN.G(XVA.G(213528), new object[] { ex.ToString() });
				H(view, ex);
			}
		}


		/// <summary>
		/// Performs the request through the request's own handler and waits for its response.
		/// Always performed on a non-ui thread.
		/// </summary>
		protected void H(RCF<T0, T1> request, CancellationToken token)
		{
			// The callback may arrive on another thread; it sets this handle through the result
			// handler's finally.
			var waitHandle = new AutoResetEvent(false);


			if (token.IsCancellationRequested)
			{
				H(request, new TaskCanceledException(XVA.G(213607)));
				return;
			}


			lock (fev)
			{
				// A missing entry means H() or a failure handler already dropped this URL, so the
				// queued work is abandoned.
				if (!fev.ContainsKey(request.URL))
				{
					H(request, new TaskCanceledException(XVA.G(213607)));
					return;
				}
			}


			request.PerformRequestHandler(new PCF<T1>(
			(result, bytes, error) =>
			{
				H(request, result, bytes, error, waitHandle);
			}
			));


			// After 30 seconds every pending view is failed. A callback arriving later finds no
			// fev entry and only logs.
			if (!waitHandle.WaitOne(30000))
			{
				var timedOut = LLN.N(XVA.G(213634));


				H(request, new TaskCanceledException(XVA.G(213689)));
			}
		}




		/// <summary>
		/// Downloads the view's url and waits for the response.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="token">The cancellation token.</param>
		/// <param name="decompression">The decompression methods.</param>
		protected void H(WCF<T0> view, CancellationToken token, DecompressionMethods decompression = DecompressionMethods.Deflate | DecompressionMethods.GZip)
		{
			Uri uri;
			try
			{
				uri = new Uri(view.URL);
			}
			catch (Exception ex)
			{
				var logEx = LLN.O(XVA.G(213720), new object[] { ex.ToString() });


				H(view, ex);


				return;
			}


			var waitHandle = new AutoResetEvent(false);


			if (token.IsCancellationRequested)
			{
				H(view, new TaskCanceledException(XVA.G(213607)));
				return;
			}


			lock (fev)
			{
				if (!fev.ContainsKey(view.URL))
				{
					H(view, new TaskCanceledException(XVA.G(213607)));
					return;
				}
			}


			var begin = LLN.N(XVA.G(212410), XVA.G(213761),
				view.URL);


			// Marked in-flight before the request starts, so X and H() stop removing the URL's
			// pending views from this point on.
			lock (few)
				few.Add(view.URL);


			// DownloadDataAsync returns at once, so the client's using block ends before the
			// response arrives; the thread then waits on the handle below.
			using (var wc = new NTN())
			{
				if(view.WebHeaderCollection != null)
				{
					wc.Headers = view.WebHeaderCollection;
				}


				if(wc.Headers != null) {
					if (!wc.Headers.AllKeys.Contains(XVA.G(139376))) {
						wc.Headers.Add(XVA.G(139376), XVA.G(139397));
					}
				}


				wc.AutomaticDecompression = decompression;


				wc.DownloadDataCompleted += (object sender, DownloadDataCompletedEventArgs e) =>
				{
					H(view, e, waitHandle, token, decompression);
				};


				wc.DownloadDataAsync(uri, view.WebHeaderCollection);
			}


			if (!waitHandle.WaitOne(30000))
			{
				var timedOut = LLN.O(XVA.G(213808));


				H(view, new TaskCanceledException(XVA.G(213689)));
			}
		}


		/// <summary>
		/// Withdraws a single view from its URL's pending list, and drops the URL once its list is
		/// empty. This is skipped when the download has already started.
		/// </summary>
		internal void X(WCF<T0> view)
		{
			lock (fev)
			{
				lock (few)
				{
					if (few.Contains(view.URL))
						return;
				}


				List<WCF<T0>> list;
				if (fev.TryGetValue(view.URL, out list))
				{
					list.Remove(view);


					if (list.Count() == 0)
						fev.Remove(view.URL);
				}
			}
		}




		/// <summary>
		/// Handles http call after async response.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="args">The download result.</param>
		/// <param name="waitHandle">Signaled when handling is done.</param>
		/// <param name="token">The cancellation token.</param>
		/// <param name="decompression">The decompression methods.</param>
		protected void H(WCF<T0> view, DownloadDataCompletedEventArgs args, AutoResetEvent waitHandle, CancellationToken token = default(CancellationToken), DecompressionMethods decompression = DecompressionMethods.Deflate | DecompressionMethods.GZip)
		{
			try
			{
				var finished = LLN.N(XVA.G(212410), XVA.G(213863) + view.URL);


				if (args.Error != null)
				{
					if (args.Error.InnerException != null)
					{
						// Only an inner error with this exact message is retried, and only when
						// GZip was missing from the flags. The retry runs inside this handler with
						// its own wait handle, and this handle is set afterwards by the finally.
						if (args.Error.InnerException.Message == XVA.G(213902))
						{
							if (!decompression.HasFlag(DecompressionMethods.GZip))
							{
								// retry once with gzip decompression
								H(view, token, decompression | DecompressionMethods.GZip);


								return;
							}
						}
					}
				}


				// Errors and cancellations fail every view on the URL; a cancellation without an
				// error gets a generic exception.
				if ((args.Error != null) || (args.Cancelled))
				{
					H(view, args.Error ?? new Exception(XVA.G(213957)));


					return;
				}


				if ((args.Result == null) || (args.Result.Length < 1))
				{
					H(view, new ArgumentNullException(XVA.G(212917), XVA.G(213990)));


					return;
				}


				// remove item from dict
				lock (few)
				{
					few.Remove(view.URL);
				}


				List<WCF<T0>> all_views_to_deal_with;


				lock (fev)
				{
					// The list is taken out of fev before conversion, so views asking for this URL
					// from now on start a new request instead of joining.
					if (fev.TryGetValue(view.URL, out all_views_to_deal_with))
					{
						fev.Remove(view.URL);
					}
					else
					{
						var notFound = LLN.O(XVA.G(214019), new object[] { view.URL });


						return;
					}
				}


				T0 lastViewId = default(T0);
				bool hasLastViewId = false;
				object result = null;


				foreach (var current in all_views_to_deal_with)
				{
					// get input
					var outBytes = args.Result;


					// Conversion runs only when the ID differs from the previous view's ID.
					// Example: IDs a, a, b convert twice; the second a reuses the first result and
					// does not write to disk again.
					var is_different_id = !hasLastViewId || !Equals(current.ID, lastViewId);

					hasLastViewId = true;


					lastViewId = current.ID;


					// convert
					if (is_different_id)
					{
						// PreProcessor replaces ByteConvertor. With it, outBytes stays the raw
						// download, so the raw bytes are what go to disk.
						var outObj = PreProcessor != null ? PreProcessor(args.Result, current) : ByteConvertor(args.Result, current, out outBytes);


						// add to cache
						if (UseMemoryCache)
							lock (fet) fet[current.ID] = outObj;


						result = outObj;
					}


					current.Result = result;


					// With the memory cache on and WaitForDiskCache off, the view is notified
					// before its file is written; otherwise it is notified only after U.
					if (UseMemoryCache)
						if (WaitForDiskCache == false)
							current.O();


					try
					{
						if (is_different_id)
							U(current, outBytes);
					}
					catch (Exception io)
					{
						var ex2 = LLN.G(io);
					}


					if ((WaitForDiskCache == true) || (UseMemoryCache == false))
						current.O();
				}
				result = null;
			}
			finally
			{
				// Always runs, so the downloading thread stops waiting even after an early return
				// or an exception.
				waitHandle.Set();
			}
		}




		/// <summary>
		/// Handles the response of a request for one or more views.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="result">The converted result.</param>
		/// <param name="bytes">The raw response.</param>
		/// <param name="error">The error, if any.</param>
		/// <param name="waitHandle">Signaled when handling is done.</param>
		protected void H(WCF<T0> view, T1 result, byte[] bytes, Exception error, AutoResetEvent waitHandle)
		{
			try {
				if (error != null)
				{
					H(view, error);


					return;
				}


				if (bytes == null || bytes.Length == 0)
				{
					H(view, new ArgumentNullException(XVA.G(212917), XVA.G(213990)));


					return;
				}


				// invalid object
				var empty = default(T1);
				// A result equal to default(T1), such as null for reference types, counts as a
				// failed conversion and fails every view.
				if (Equals(result, empty))
				{
					H(view, new ArgumentException(XVA.G(113312), XVA.G(214122)));


					return;
				}


				// remove item from dict
				lock (few)
				{
					few.Remove(view.URL);
				}


				List<WCF<T0>> all_views_to_deal_with;


				lock (fev)
				{
					if (fev.TryGetValue(view.URL, out all_views_to_deal_with))
					{
						fev.Remove(view.URL);
					}
					else
					{
						var notFound = LLN.O(XVA.G(214147), new object[] { view.URL });


						return;
					}
				}


				// add view results
				foreach (var current in all_views_to_deal_with)
				{
					// memory
					if (UseMemoryCache)
						this[current.ID] = result;


					current.Result = result;
					current.O();


					try
					{
						U(current, bytes);
					}
					catch (Exception io)
					{
						var ex2 = LLN.G(io);
					}
				}
			}
			finally
			{
				waitHandle.Set();
			}
		}




		/// <summary>
		/// Fails all views waiting on the URL and clears both tracking entries; if the URL was no
		/// longer pending, no view is notified.
		/// </summary>
		protected void H(WCF<T0> view, Exception error)
		{
			lock (few)
				few.Remove(view.URL);


			List<WCF<T0>> all_with_same_request;


			lock (fev)
			{
				if (fev.TryGetValue(view.URL, out all_with_same_request))
				{
					fev.Remove(view.URL);
				}
			}


			if (all_with_same_request != null)
				foreach (var single_with_same_request in all_with_same_request)
				{
					single_with_same_request.I(error);
				}
		}


		/// <summary>
		/// Clear Memory Cache in this reference. This will just remove
		/// all strong references to the items held within the cache.
		/// The GC will take care of the rest.
		/// </summary>
		/// <param name="cancelRequests">If set to <c>true</c> pending requests are canceled too.</param>
		internal void H(bool cancelRequests = false)
		{
			// Cached values that implement IDisposable are disposed here, so callers must not keep
			// using values taken from the cache.
			lock (fet)
			{
				foreach (var entry in fet)
				{
					var inner = entry.Value as IDisposable;
					if (inner != null)
					{
						inner.Dispose();
					}
				}
				fet.Clear();


				if (cancelRequests)
					H();
			}


			GC.Collect();
		}




		/// <summary>
		/// Cancels the current token and drops pending lists for URLs not yet downloading.
		/// In-flight downloads keep their lists and still notify their views.
		/// </summary>
		internal void H()
		{
			lock (fev)
			{
				fey.Cancel();


				lock (few)
				{
					// ToList copies the keys first, so entries can be removed from fev during the
					// loop.
					foreach (var url in fev.Keys.Where(IsNotProcessing).ToList())
					{
						var removed = fev.Remove(url);
					}
				}
				fey = new CancellationTokenSource();


				fez = fey.Token;
			}
		}




		/// <summary>
		/// Deletes the value at key.
		/// </summary>
		/// <param name="key">The key.</param>
		public bool H(T0 key)
		{
			var removed = false;


			// The removed value is disposed if it is IDisposable; false means the key was not
			// cached.
			lock (fet)
				if (fet.ContainsKey(key))
				{
					var inner = fet[key] as IDisposable;
					if (inner != null)
					{
						inner.Dispose();
					}
					removed = fet.Remove(key);
				}


			return removed;
		}




		public string jsj(WCF<T0> view)
		{
			ZCN.G(XVA.G(212395), view);


			return Path.Combine(BaseDirectory, view.OutputPath);
		}




		public DateTime jsk(WCF<T0> view)
		{
			ZCN.G(XVA.G(212395), view);


			lock (feq)
			{
				try
				{
					// view.OutputPath is first checked as given, relative to the working
					// directory, and then under BaseDirectory. DateTime.MinValue means neither
					// file exists or reading failed.
					if (File.Exists(view.OutputPath))
					{
						var created = File.GetCreationTime(view.OutputPath);


						return created;
					}
					else if (File.Exists(jsj(view)))
					{
						var created = File.GetCreationTime(jsj(view));


						return created;
					}
				}
				catch (Exception ex)
				{
					var logEx3 = LLN.O(ex);
				}
			}


			return DateTime.MinValue;
		}




		/// <summary>
		/// Deletes disc cache items that are older than age.
		/// </summary>
		/// <param name="age">The minimum age since last access.</param>
		/// <param name="searchPattern">The file search pattern.</param>
		internal void H(TimeSpan age, string searchPattern = "*.*")
		{
			ZCN.G(XVA.G(214250), age);


			ZCN.N(XVA.G(214271), searchPattern);
			string[] files;
			// Only files directly in BaseDirectory are listed, not files in subdirectories.
			lock (feq)
				files = Directory.GetFiles(BaseDirectory, searchPattern);


			foreach (var filePath in files)
			{
				try
				{
					lock (feq)
					{
						var info = new FileInfo(filePath);


						if (info != null)
						{
							// Age is measured from last access time in local time. Example: with
							// age 7 days, a file last opened 8 days ago is deleted and dropped
							// from fex.
							if ((DateTime.Now - info.LastAccessTime) >= age)
							{
								info.Delete();
								var removed = fex.Remove(filePath);
							}
						}
					}
				}
				catch (Exception ex)
				{
					var logEx5 = LLN.O(ex.ToString());
				}
			}
		}


		bool IsNotProcessing(string url)
		{
			// Called from H() while few is locked.
			return few.Contains(url) == false;
		}
	}
}

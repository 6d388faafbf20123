/*
 * Caches values of type T1 by key T0, looking first in an in-memory dictionary, then in files
 * under BaseDirectory, then fetching the request's URL over HTTP. EC is the entry point. Under the
 * G lock it does one of three things: it joins a fetch already pending for the same URL, returns a
 * memory or disk hit, or registers the request in the per-URL table H and starts a fetch through
 * XC. When the fetch ends, OnDownloaded converts the bytes, stores them in memory and on disk, and
 * completes each waiter. A failure instead reaches every waiter through PC(request, exception).
 * Where H and T are both locked, H is always taken first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using File = System.IO.File;

namespace A
{
	[DebuggerDisplay("{Count} images")]
	internal class AOC<T0, T1>
	{	
		protected const int I = 30000;
		protected const DecompressionMethods C = DecompressionMethods.GZip | DecompressionMethods.Deflate;
		/// <summary>
		/// Lock taken around file-system reads, writes, listings and deletes under BaseDirectory.
		/// </summary>
		protected readonly object D;
		/// <summary>
		/// Held for the whole of EC, so lookup and pending registration for different requests
		/// never interleave.
		/// </summary>
		protected readonly object G;
		protected readonly Dictionary<T0, T1> Q;
		/// <summary>
		/// Requests waiting on each URL, keyed case-insensitively; an entry lives from registration
		/// until TakePendingRequests removes it.
		/// </summary>
		protected readonly Dictionary<string, List<LOC<T0>>> H;
		/// <summary>
		/// URLs whose HTTP fetch has started and has not yet finished or failed.
		/// </summary>
		protected readonly HashSet<string> T;
		/// <summary>
		/// Full paths of files and directories known to exist, used to skip repeated File.Exists
		/// and Directory.Exists checks.
		/// </summary>
		protected readonly HashSet<string> V;
		/// <summary>
		/// Replaced together with X by PC() after cancelling; X goes to each new fetch and is
		/// checked only before it starts.
		/// </summary>
		protected CancellationTokenSource N;
        protected CancellationToken X;
        
		private string baseDirectory;
		private T1 defaultValue;
		private string identifier;
		private bool useMemoryCache;
		private bool waitForDiskCache;
		private FOC<T0, T1> byteConvertor;
		private GOC<T0, T1> fileConvertor;
		private DOC<T0, T1> preProcessor;
		private EOC<T0, T1> processFromFallback;
		private TimeSpan timeout;

        public AOC(T1 defaultValue, FOC<T0, T1> byteConvertor, GOC<T0, T1> fileConvertor, string baseDirectory): this(defaultValue, byteConvertor, fileConvertor, Guid.NewGuid().ToString(), baseDirectory, 6)
		{
		}
		/// <summary>
		/// The byte convertor is required, while the file convertor may be null. If creating the
		/// base directory fails, the error is logged and construction still succeeds, but V then
		/// lacks the base directory.
		/// </summary>
		public AOC(T1 defaultValue, FOC<T0, T1> byteConvertor, GOC<T0, T1> fileConvertor, string identifier, string baseDirectory, int concurrency = 6)
		{
			if (byteConvertor == null)
			{
				throw new ArgumentNullException(RMB.C(219072));
			}
			DefaultValue = defaultValue;
			Identifier = identifier;
			ByteConvertor = byteConvertor;
			FileConvertor = fileConvertor;
			UseMemoryCache = true;
			this.Q = new Dictionary<T0, T1>();
			this.H = new Dictionary<string, List<LOC<T0>>>(StringComparer.OrdinalIgnoreCase);
			T = new HashSet<string>();
			V = new HashSet<string>();
			this.G = new object();
			this.D = new object();
			N = new CancellationTokenSource();
			X = N.Token;
			BaseDirectory = baseDirectory;
			QKD.U(RMB.C(112040), RMB.C(219091), new object[]
			{
				Identifier, BaseDirectory
			});
			try
			{
				if (!Directory.Exists(baseDirectory))
				{
					Directory.CreateDirectory(baseDirectory);
				}
				V.Add(baseDirectory);
			}
			catch (Exception ex)
			{
				QKD.W(ex);
			}
		}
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
		public T1 DefaultValue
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
		[IndexerName("GC")]
		public virtual T1 this[T0 key]
		{
			// With memory caching off this returns default(T1), while a miss with it on returns
			// DefaultValue; the two differ once DefaultValue is set to something else.
			get
			{
				if (!UseMemoryCache)
				{
					return default(T1);
				}
				lock (Q)
				{
					if (Q.ContainsKey(key))
					{
						return Q[key];
					}
				}
				return DefaultValue;
			}
			// With memory caching off, an assignment is silently dropped.
			set
			{
				if (!UseMemoryCache)
				{
					return;
				}
				lock (Q)
				{
					Q[key] = value;
				}
			}
		}
		/// <summary>
		/// Reading by request goes through EC, so it can register the request and start a fetch.
		/// </summary>
		[IndexerName("GC")]
		internal virtual T1 this[LOC<T0> request]
		{
			get
			{
				return EC(request);
			}
		}

		public FOC<T0, T1> ByteConvertor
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
		public GOC<T0, T1> FileConvertor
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
		public DOC<T0, T1> PreProcessor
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
		public EOC<T0, T1> ProcessFromFallback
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
				lock (Q)
				{
					return Q.Count;
				}
			}
		}
		public virtual T1 EC(LOC<T0> request)
		{
			return EC(request, false);
		}
        public virtual T1 EC(LOC<T0> request, bool forceRefresh)
		{
			if (request == null)
			{
				throw new ArgumentNullException(RMB.C(218753));
			}
			T1 result = DefaultValue;
			bool download = false;
			lock (G)
			{
				try
				{
					// The URL is already in H, so a fetch is underway; HC has appended this
					// request to its waiters, and download stays false so no second fetch starts.
					if (HC(request))
					{
						request.IC(RMB.C(218768));
						VC(request, out result);
						return result;
					}
					// On a memory hit, forceRefresh alone decides whether the finally block
					// refetches.
					download = forceRefresh;
					if (VC(request, out result))
					{
						request.IC(RMB.C(218783));
						return result;
					}
					if (!string.IsNullOrEmpty(request.OutputPath))
					{
						// TryReadFile reports expiry through download, so a stale file is still
						// returned while a refresh starts. For example, with Timeout one hour and
						// a file two hours old, download becomes true.
						if (TryReadFile(request.OutputPath, request, out download, out result))
						{
							this[request.ID] = result;
							download |= forceRefresh;
							request.IC(RMB.C(218800));
							return result;
						}
					}
					if (!string.IsNullOrEmpty(request.FallBackOutputPath))
					{
						// Values read from the fallback path go through ProcessFromFallback before
						// being cached under the request's ID.
						if (TryReadFile(request.FallBackOutputPath, request, out download, out result))
						{
							if (ProcessFromFallback != null)
							{
								result = ProcessFromFallback(result, request);
							}
							this[request.ID] = result;							
							download |= forceRefresh;							
							request.IC(RMB.C(218809));							
							return result;
						}
					}
					// Reached only when memory and both file paths missed.
					download = true;
				}
				finally
				{
					// Runs on each return from the try, so registration and fetch start happen
					// while G is still held.
					if (download)
					{
						request.IC(RMB.C(91957));
						AddPendingRequest(request);
						XC(request);
					}
					QKD.IC(RMB.C(218826), RMB.C(218833), new object[]
					{
						request.History, request.CC
					});
				}
			}
			return result;
		}
		/// <summary>
		/// Drops one waiter from its URL's list and removes the list once empty. Waiters for a URL
		/// still in T are left alone, so an in-flight fetch still finds them.
		/// </summary>
		internal void PC(LOC<T0> request)
		{
			if (request.CC == null)
			{
				return;
			}
			List<LOC<T0>> list;
			lock (H)
			{
				lock (T)
				{
					if (T.Contains(request.CC))
					{
						return;
					}
				}
				if (H.TryGetValue(request.CC, out list))
				{
					list.Remove(request);
					if (list.Count<LOC<T0>>() == 0)
					{
						H.Remove(request.CC);
					}
				}
			}
		}
		/// <summary>
		/// Creates the list only when the URL has none; if H already holds the URL, the request is
		/// not added here.
		/// </summary>
		private void AddPendingRequest(LOC<T0> request)
		{
			List<LOC<T0>> list;
			lock (H)
			{
				if (!H.ContainsKey(request.CC))
				{
                    var pending = H;
					string url = request.CC;
					list = new List<LOC<T0>>();
					list.Add(request);
					pending.Add(url, list);
				}
			}
		}
		public virtual bool QC(T0 key)
		{
			lock (Q)
			{
				return Q.ContainsKey(key);
			}
		}
		public virtual bool MC(LOC<T0> request)
		{
			CWD.I(RMB.C(218753), request);
			if (string.IsNullOrEmpty(request.OutputPath))
			{
				return false;
			}
			string path;
			lock (D)
			{
				path = System.IO.Path.Combine(BaseDirectory, request.OutputPath);
				return File.Exists(path);
			}
		}
		/// <summary>
		/// A path found once is remembered in V, so later calls skip File.Exists until PC(maxAge)
		/// deletes the file.
		/// </summary>
		internal virtual bool MC(string relativePath)
		{
			if (string.IsNullOrEmpty(relativePath))
			{
				return false;
			}
			string text = System.IO.Path.Combine(BaseDirectory, relativePath);
			if (V.Contains(text))
			{
				return true;
			}
			lock (D)
			{
				if (File.Exists(text))
				{
					V.Add(text);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// When the URL is pending, the request is appended to that URL's waiters, not just tested.
		/// </summary>
		public virtual bool HC(LOC<T0> request)
		{
			lock (H)
			{
				if (H.ContainsKey(request.CC))
				{
					H[request.CC].Add(request);
					return true;
				}
				return false;
			}
		}
		public virtual bool AC(LOC<T0> request)
		{
			lock (H)
			{
				return H.ContainsKey(request.CC);
			}
		}
		public virtual bool TC(LOC<T0> request)
		{
			lock (T)
			{
				return T.Contains(request.CC);
			}
		}
		protected virtual bool VC(LOC<T0> request, out T1 value)
		{
			return VC(request.ID, out value);
		}
		/// <summary>
		/// QC and the indexer lock Q again inside this lock, which Monitor allows because its locks
		/// are re-entrant on the same thread.
		/// </summary>
		protected virtual bool VC(T0 key, out T1 value)
		{
			if (UseMemoryCache)
			{
				lock (Q)
				{
					if (QC(key))
					{
						value = this[key];
						return true;
					}
				}
			}
			value = DefaultValue;
			return false;
		}
		/// <summary>
		/// Returns default(T1) both when the file is missing and when it has expired.
		/// </summary>
		internal virtual T1 SC(LOC<T0> request)
		{
			bool flag;
			T1 result;
			if (TryReadFile(request.OutputPath, request, out flag, out result))
			{
				return flag ? default(T1) : result;
			}
			return default(T1);
		}
		/// <summary>
		/// Unlike SC, this stores a hit in memory and returns true whatever its age, leaving the
		/// caller to act on expired.
		/// </summary>
		protected virtual bool LC(LOC<T0> request, out bool expired)
		{
			T1 value;
			if (TryReadFile(request.OutputPath, request, out expired, out value))
			{
				this[request.ID] = value;
				return true;
			}
			expired = true;
			return false;
		}

		/// <summary>
		/// FileConvertor gets the full path when set. Otherwise the file's bytes go to
		/// ByteConvertor, passed through I.G first when SaveEncrypted is set. Any exception is
		/// logged and reported as a miss with expired true.
		/// </summary>
		private bool TryReadFile(string relativePath, LOC<T0> request, out bool expired, out T1 value)
		{
			try
			{
				string path = System.IO.Path.Combine(BaseDirectory, relativePath);
				lock (D)
				{
					if (File.Exists(path))
					{
						if (!V.Contains(path))
						{
							V.Add(path);
						}
						if (FileConvertor != null)
						{
							value = FileConvertor(path, request);
						}
						else
						{
							if (request.SaveEncrypted)
							{
								I encryptionHelper = new I(request.EncryptionToken);
								using (MemoryStream inStream = new MemoryStream())
								{
									using (Stream inStream2 = File.OpenRead(path))
									{
										encryptionHelper.G(inStream2, inStream);
									}
									inStream.Position = 0L;
									byte[] converted;
									value = ByteConvertor(inStream.ToArray(), request, out converted);
								}
							}
							else
							{
								byte[] converted;
								value = ByteConvertor(File.ReadAllBytes(path), request, out converted);
							}
						}
						Java.IO.File file = new Java.IO.File(path);
						// Java.IO.File.LastModified gives milliseconds since the Unix epoch, so
						// the subtraction yields the file's age in milliseconds. With Timeout left
						// at zero, any file not dated in the future counts as expired.
						expired = (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds - file.LastModified() >= Timeout.TotalMilliseconds);
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				QKD.W(ex);
			}
			value = default(T1);
			expired = true;
			return false;
		}
		public virtual void NC(LOC<T0> request, byte[] data)
		{
			NC(request, data, true);
		}
		/// <summary>
		/// Nothing is written when OutputPath is empty. The directory is added to V only when this
		/// call creates it.
		/// </summary>
		public virtual void NC(LOC<T0> request, byte[] data, bool retry)
		{
			if (request == null)
			{
				throw new ArgumentNullException(RMB.C(218753));
			}
			if (data == null)
			{
				throw new ArgumentNullException(RMB.C(218874));
			}
			if (string.IsNullOrEmpty(request.OutputPath))
			{
				return;
			}
			string path = System.IO.Path.Combine(BaseDirectory, request.OutputPath);
			string directoryName = System.IO.Path.GetDirectoryName(path);
			lock (D)
			{
				try
				{
					if (!V.Contains(directoryName))
					{
						if (!Directory.Exists(directoryName))
						{
							Directory.CreateDirectory(directoryName);
							V.Add(directoryName);
						}
					}
					if (request.SaveEncrypted)
					{
						using (MemoryStream memoryStream = new MemoryStream(data))
						{
							memoryStream.Position = 0L;
							I encryptionHelper = new I(request.EncryptionToken);
							using (Stream destination = File.Create(path))
							{
								encryptionHelper.Q(memoryStream, destination);
							}
						}
					}
					else
					{
						File.WriteAllBytes(path, data);
					}
					if (!V.Contains(path))
					{
						V.Add(path);
					}
				}
				catch (IOException ex)
				{
					QKD.IC(RMB.C(218887), ex.ToString(), new object[0]);
					// For an IOException whose message holds a fixed text, files older than seven
					// days that match a pattern are purged and the write is retried once with
					// retry false. A second such failure purges files older than three days and
					// does not retry.
					if (ex.Message.ToLower().Contains(RMB.C(146031)))
					{
						if (retry)
						{
							PC(TimeSpan.FromDays(7.0), RMB.C(137781));
							NC(request, data, false);
						}
						else
						{
							PC(TimeSpan.FromDays(3.0), RMB.C(137781));
	                    }
					}
				}
				catch (Exception ex)
				{
					QKD.W(ex);
				}
			}
		}
		/// <summary>
		/// When ZOC.IsOnline is false, or reading it throws, all waiters for the URL fail at once.
		/// Otherwise PC(request, X) runs without being awaited, and after it ends any
		/// request.ContinueWith goes through EC. The catch blocks here see only exceptions raised
		/// while starting the task.
		/// </summary>
		protected virtual void XC(LOC<T0> request)
		{
			try
			{
				if (!ZOC.IsOnline)
				{
                    PC(request, new WebException(RMB.C(218908)));
					return;
				}
			}
			catch (Exception ex)
			{
				PC(request, ex);
				return;
			}
			try
			{
				this.PC(request, X).ContinueWith(delegate (Task task) {
					if (request.ContinueWith != null) {
						EC(request.ContinueWith);
					}
					return task;
				}).ConfigureAwait(false);
			}
			catch (TaskCanceledException)
			{
			}
			catch (Exception ex)
			{
				QKD.W(RMB.C(218945), new object[]
				{
					ex.ToString()
				});
				PC(request, ex);
			}
		}
		/// <summary>
		/// These checks run before the URL is marked as downloading. A cancelled token, an
		/// unparsable URL, or a scheme not starting with a fixed prefix each fails the waiters with
		/// TaskCanceledException. The token is not consulted again after the URL enters T.
		/// </summary>
		protected async Task PC(LOC<T0> request, CancellationToken token)
		{
		    if (token.IsCancellationRequested)
		    {
		        PC(request, new TaskCanceledException());
		        return;
		    }
		    Uri uri;
		    if (!Uri.TryCreate(request.CC, UriKind.RelativeOrAbsolute, out uri))
		    {
		        PC(request, new TaskCanceledException());
		        return;
		    }
		    if (!uri.Scheme.StartsWith(RMB.C(108445), StringComparison.OrdinalIgnoreCase))
		    {
		        PC(request, new TaskCanceledException());
		        return;
		    }
		    lock (T)
		    {
		        T.Add(request.CC);
		    }
		    DateTime utcNow = DateTime.UtcNow;
		    using (HttpClient httpClient = HttpClientExtensions.WithHeaders(HttpClientExtensions.Create(default(TimeSpan)), request.WebHeaderCollection, false))
		    {
		        request.IC(RMB.C(592302));
		        try
		        {
		            try
		            {
		                // On success OnDownloaded clears T and serves the waiters; on any failure
		                // PC(request, exception) clears T and fails them.
		                byte[] array = await httpClient.GetByteArrayAsync(request.CC);
		                request.IC(string.Format(RMB.C(592317), LEC.H(array.Length)));
		                OnDownloaded(request, array);
		            }
		            catch (HttpRequestException ex)
		            {
		                request.IC(string.Format(RMB.C(592332), TOC.ajs(ex)));
		                PC(request, ex);
		            }
		            catch (Exception ex)
		            {
		                PC(request, ex);
		            }
		        }
		        finally
		        {
		            request.IC(RMB.C(480592));
		            QKD.IC(RMB.C(218826), RMB.C(592351), new object[]
		            {
		                uri.ToString(), request.History, JRD.I(utcNow)
		            });
		        }
		    }
		}
		/// <summary>
		/// Removing the URL from T first lets PC(LOC) and PC() treat it as no longer downloading.
		/// Only consecutive waiters with equal IDs share one conversion and one disk write. For IDs
		/// A, A, B, A and B are each converted and written once; for A, B, A, A is converted twice.
		/// </summary>
		private void OnDownloaded(LOC<T0> request, byte[] data)
		{
			try
			{
				lock (T)
				{
					T.Remove(request.CC);
				}
				T0 lastId = default(T0);
				bool hasLast = false;
				object result = null;
				foreach (LOC<T0> pending in TakePendingRequests(request.CC))
				{
					bool isNew = !hasLast || !Equals(pending.ID, lastId);
					lastId = pending.ID;
					hasLast = true;
					if (isNew)
					{
						T1 value;
						try
						{
							// ByteConvertor may replace data through its out parameter, and the
							// replaced bytes are what NC writes and what later conversions in this
							// loop receive.
							value = ((PreProcessor != null) ? PreProcessor(data, pending) : ByteConvertor(data, pending, out data));
						}
						catch (Exception convertEx)
						{
							QKD.W(convertEx);
							// Clearing hasLast makes the next waiter, even one with the same ID,
							// attempt its own conversion.
							hasLast = false;
							pending.BC(convertEx);
							continue;
						}
					    if (UseMemoryCache)
					    {
					        lock (Q)
					        {
					            Q[pending.ID] = value;
					        }
					    }
					    result = value;
					}
					pending.Result = result;
					// With memory caching on and WaitForDiskCache off, DC is called before the
					// file write; in every other case it is called after.
					if (UseMemoryCache)
					{
						if (!WaitForDiskCache)
						{
							pending.DC();
						}
					}
					try
					{
						if (isNew)
						{
							NC(pending, data);
						}
					}
					catch (Exception ex)
					{
						QKD.W(ex);
					}
					if (WaitForDiskCache || !UseMemoryCache)
					{
						pending.DC();
					}
				}
			}
			catch (Exception ex)
			{
				QKD.W(ex);
			}
		}
		/// <summary>
		/// Removes and returns the URL's waiters in one step under lock(H), so each list is handed
		/// out once; returns null when none is registered.
		/// </summary>
		private IEnumerable<LOC<T0>> TakePendingRequests(string url)
		{
			List<LOC<T0>> result = null;
			lock (H)
			{
				if (H.ContainsKey(url))
				{
					H.TryGetValue(url, out result);
					H.Remove(url);
				}
			}
			return result;
		}
		/// <summary>
		/// Clears the downloading flag, then hands every waiter for the URL to KAD.I together with
		/// a delegate that calls BC with the error.
		/// </summary>
		protected void PC(LOC<T0> request, Exception exception)
		{
			lock (T)
			{
				T.Remove(request.CC);
			}
			KAD.I<LOC<T0>>(TakePendingRequests(request.CC), delegate (LOC<T0> pending)
			{
				pending.BC(exception);
			});
		}
		/// <summary>
		/// Disposes each IDisposable value before clearing memory, so values still held by callers
		/// may be disposed. It then optionally drops pending work and forces a garbage collection.
		/// </summary>
		internal void PC(bool cancelPending = false)
		{
			lock (Q)
			{
				using (Dictionary<T0, T1>.Enumerator enumerator = Q.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<T0, T1> keyValuePair = enumerator.Current;
						if (keyValuePair.Value != null)
						{
							IDisposable disposable = keyValuePair.Value as IDisposable;
							if (disposable != null)
							{
								disposable.Dispose();
								disposable = null;
							}
						}
					}
				}
				Q.Clear();
				if (cancelPending)
				{
					PC();
				}
			}
			GC.Collect();
		}
		/// <summary>
		/// Cancels the current token, then drops pending entries for URLs not in T, so fetches
		/// already running keep their waiters. A fresh token source replaces N, so later fetches
		/// are not cancelled at start.
		/// </summary>
		internal void PC()
		{
			lock (H)
			{
				N.Cancel();
				lock (T)
				{
					using (List<string>.Enumerator enumerator = (from url in H.Keys
					where IsNotDownloading(url)
					select url).ToList<string>().GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							string text = enumerator.Current;
							H.Remove(text);
						}
					}
				}
				N = new CancellationTokenSource();
                X = N.Token;
			}
		}
		/// <summary>
		/// Disposes the value when it is disposable and returns whether the key was removed, which
		/// is false when the key is absent.
		/// </summary>
		public bool PC(T0 key)
		{
			bool result = false;
			lock (Q)
			{
				if (Q.ContainsKey(key))
				{
					IDisposable disposable = Q[key] as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
						disposable = null;
					}
					result = Q.Remove(key);
				}
			}
			return result;
		}
        public string ajp(LOC<T0> request)
		{
			CWD.I(RMB.C(218753), request);
			return System.IO.Path.Combine(BaseDirectory, request.OutputPath);
		}
        /// <summary>
        /// OutputPath is tried as given before being combined with BaseDirectory. DateTime.MinValue
        /// means neither path exists or the check failed; found times are local creation times.
        /// </summary>
        public DateTime ajq(LOC<T0> request)
		{
			CWD.I(RMB.C(218753), request);
			DateTime minValue;
			lock (D)
			{
				try
				{
					if (File.Exists(request.OutputPath))
					{
						minValue = File.GetCreationTime(request.OutputPath);
					}
					else if (File.Exists(ajp(request)))
					{
						minValue = File.GetCreationTime(ajp(request));
					}
					else
					{
						minValue = DateTime.MinValue;
					}
				}
				catch (Exception ex)
				{
					QKD.IC(ex);
					minValue = DateTime.MinValue;
				}
			}
			return minValue;
		}
		/// <summary>
		/// Scans only the top level of BaseDirectory and deletes files last accessed at least
		/// maxAge ago, dropping them from V. With seven days, a file last accessed eight days ago
		/// is deleted. A failure on one file is logged and the loop moves on.
		/// </summary>
		internal void PC(TimeSpan maxAge, string searchPattern = "*.*")
		{
			CWD.I(RMB.C(219024), maxAge);
			CWD.C(RMB.C(219045), searchPattern);
			string[] array = new string[0];
			lock (D)
			{
				array = Directory.GetFiles(BaseDirectory, searchPattern);
			}
			string[] array2 = array;
			int i = 0;
			while (i < array2.Length)
			{
				string text = array2[i];
				try
				{
					lock (D)
					{
						FileInfo fileInfo = new FileInfo(text);
						if (DateTime.Now - fileInfo.LastAccessTime >= maxAge)
						{
							fileInfo.Delete();
							V.Remove(text);
						}
					}
				}
				catch (Exception ex)
				{
					QKD.IC(ex.ToString(), new object[0]);
				}
				i++;
			}
		}
		/// <summary>
		/// Called by PC() while T is already locked.
		/// </summary>
		private bool IsNotDownloading(string url)
		{
			return !T.Contains(url);
		}
	}
}

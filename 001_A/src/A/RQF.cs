/*
 * Two-level cache that maps keys of type T to values of type Q. One level is an in-memory AFF<T,
 * Q> guarded by its own monitor; the other is files on disk guarded by fileLock, whose bytes are
 * decoded through the ProcessData delegate. The main lookup, D(key, request, ...), answers from
 * memory first, then from the file if the file is younger than CacheTimeOut. Otherwise, if YTF
 * reports the device online, it queues background work on its own TaskFactory and returns at once
 * with what it has, which may be stale file data or a default. Values are stored in memory through
 * C, which D(key, value) also forwards to.
 */
using System;
using System.IO;
using System.Threading;

namespace A
{
	internal sealed partial class RQF<T, Q>
    {
        #region Properties

        public CQF ProcessData 
        {
		    get
		    {
		        return this.processData;
		    }
		    private set
		    {
		        this.processData = value;
		    }
        }

		public ZQF CompareData 
        {
		    get
		    {
		        return this.compareData;
		    }
		    private set
		    {
		        this.compareData = value;
		    }
        }

		public int Capacity 
        {
		    get
		    {
		        return this.capacity;
		    }
		    private set
		    {
		        this.capacity = value;
		    }
        }

		public Q DefaultData 
        {
		    get
		    {
		        return this.defaultData;
		    }
		    private set
		    {
		        this.defaultData = value;
		    }
        }

		public string CacheName 
        {
		    get
		    {
		        return this.cacheName;
		    }
		    private set
		    {
		        this.cacheName = value;
		    }
        }

		public TimeSpan CacheTimeOut 
        {
		    get
		    {
		        return this.cacheTimeOut;
		    }
		    private set
		    {
		        this.cacheTimeOut = value;
		    }
        }

        #endregion

        #region Private Fields

        private AFF<T, Q> memoryCache;

        private object fileLock;

        private Pelvedor.LimitedConcurrencyLevelTaskScheduler scheduler;

        private System.Threading.Tasks.TaskFactory taskFactory;

        private CQF processData;

        private ZQF compareData;

        private int capacity;

        private Q defaultData;

        private string cacheName;

        private TimeSpan cacheTimeOut;
        #endregion

        /// <summary>
        /// Capacity sizes the AFF memory cache. concurrencyLevel, default 8, is handed to the
        /// scheduler behind taskFactory, and every background fetch started by the main lookup is
        /// queued there.
        /// </summary>
        public RQF (int capacity, string cacheName, Q defaultData, CQF processData, TimeSpan cacheTimeOut, int concurrencyLevel = 8, ZQF compareData = null)
		{
			this.fileLock = new object ();

			this.Capacity = capacity;
			this.CacheName = cacheName;
			this.ProcessData = processData;
			this.CompareData = compareData;
			this.DefaultData = defaultData;
			this.CacheTimeOut = cacheTimeOut;

            this.scheduler = new Pelvedor.LimitedConcurrencyLevelTaskScheduler(concurrencyLevel);
			this.taskFactory = new System.Threading.Tasks.TaskFactory (this.scheduler);
			this.memoryCache = new AFF<T, Q> (capacity);
		}


		/// <summary>
		/// Memory-only read that returns the stored value or DefaultData and never touches disk or
		/// network. On a miss, onError receives a new Exception; an exception thrown while reading
		/// is also passed to onError instead of thrown.
		/// </summary>
		public Q D (T key, LQF onError = null)
		{
			Q result = this.DefaultData;
			bool lockTaken = false;
            AFF<T, Q> syncRoot = default (AFF<T, Q>);
			try
            {
				Monitor.Enter (syncRoot = this.memoryCache, ref lockTaken);
				try
				{
					if (this.memoryCache.ContainsKey (key))
                    {
					    result = this.memoryCache [key];
                    }
					else if (onError != null)
					{
						onError (new Exception (IPC.D(215118)));
					}
				}
				catch (Exception ex)
				{
					if (onError != null)
					{
						onError (ex);
					}
				}
			}
			finally
			{
				if (lockTaken)
                {
					Monitor.Exit(syncRoot);
                }
            }
			return result;
        }

		public bool D (T key)
		{
			bool lockTaken = false;
            bool result;
            AFF<T, Q> syncRoot = default (AFF<T, Q>);
			try
			{
				Monitor.Enter (syncRoot = this.memoryCache, ref lockTaken);
				result = this.memoryCache.ContainsKey (key);
			}
			finally
			{
				if (lockTaken)
                {
                    Monitor.Exit (syncRoot);
                }
			}
			return result;
        }

		/// <summary>
		/// Reads the output file's creation time under fileLock, the same lock the main lookup
		/// holds while reading the file. A null request, a missing file, or any exception while
		/// checking all give DateTime.MinValue.
		/// </summary>
		public DateTime D (NTF request)
		{
            if (request != null)
			{
				object syncRoot = null;
                bool lockTaken = false;
				try
				{
					Monitor.Enter (syncRoot = this.fileLock, ref lockTaken);
					try
					{
						if (System.IO.File.Exists (request.OutputPath))
						{
							return System.IO.File.GetCreationTime (request.OutputPath);
						}
					}
					catch
					{
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit (syncRoot);
					}
				}
			}
			return DateTime.MinValue;
        }

		/// <summary>
		/// Both typed overloads just cast to NTF so that one code path handles them. That path
		/// later tells the two apart again with is-tests.
		/// </summary>
		public Q D (T key, QTF request, RYF<T> callback, bool forceReload = false, FQF errorHandler = null)
		{
			return D (key, (NTF)request, callback, forceReload, errorHandler);
		}

        public Q D(T key, DQF<Q> request, RYF<T> callback, bool forceReload = false, FQF errorHandler = null)
		{
			return D (key, (NTF)request, callback, forceReload, errorHandler);
		}

		public Q D (T key, NTF request, RYF<T> callback, bool forceReload = false, FQF errorHandler = null)
		{
			object syncRoot = null;
            RQF<T, Q>.BQF fileRequestState;
            RQF<T, Q>.KQF downloadState;
			RQF<T, Q>.GQF state = new RQF<T, Q>.GQF ();
			state.key = key;
			state.request = request;
			state.callback = callback;
			state.errorHandler = errorHandler;
			state.cache = this;
			// A null key, or a blank Url or OutputPath, returns DefaultData before ProcessData is
			// checked, so such calls succeed even with no decoder set.
			if (state.key == null || string.IsNullOrWhiteSpace (state.request.Url) || string.IsNullOrWhiteSpace (state.request.OutputPath))
            {
				return this.DefaultData;
            }

            if (this.ProcessData == null)
            {
                throw new Exception(IPC.D(215149));
            }

            state.fileData = null;
			state.downloadData = null;
			// With forceReload the memory and file stages are skipped and state.data stays
			// default(Q). The value returned below is then default(Q), not DefaultData.
			state.data = default(Q);
            if (!forceReload)
            {
                bool memoryLockTaken = false;

				/*
				 * Item from memory cache
				 */

				try
                {
					Monitor.Enter (syncRoot = this.memoryCache, ref memoryLockTaken);
					if (this.memoryCache.ContainsKey (state.key))
					{
						// A memory hit returns at once, with no age check and no refresh started.
						return this.memoryCache [state.key];
					}
				}
				finally
				{
					if (memoryLockTaken)
                    {
					    Monitor.Exit(syncRoot);
                    }
				}

				/*
				 * Item from file cache
				 */

				bool fileLockTaken = false;
				try
				{
					Monitor.Enter (syncRoot = this.fileLock, ref fileLockTaken);
					if (System.IO.File.Exists (state.request.OutputPath))
					{
						try
						{
							state.fileData = System.IO.File.ReadAllBytes (state.request.OutputPath);
							
                            // A decoder exception goes to errorHandler, and state.data keeps the
                            // default(Q) it was given above.
                            state.data = this.ProcessData(new MemoryStream(state.fileData));
						}
						catch (Exception ex)
                        {
                            if (state.errorHandler != null)
							{
                                state.errorHandler(ex, state.request);
							}
                        }
						// Decoded file data is stored in memory even when it turns out to be stale
						// below, so later memory-only reads see it.
						if (state.data != null)
						{
                            this.C(state.key, state.data);
						}
						try
						{
							// Age is measured from the file's creation time. With CacheTimeOut of
							// one hour, a file created 20 minutes ago is returned with no network
							// work. A file created 2 hours ago falls through: the caller still
							// gets that data now, and a refresh may be queued.
							if (DateTime.Now - System.IO.File.GetCreationTime (state.request.OutputPath) < this.CacheTimeOut && state.data != null)
							{
								return state.data;
							}
						}
						catch
						{
							if (state.errorHandler != null)
							{
								state.errorHandler (new Exception (IPC.D(215208)), state.request);
							}
							return state.data;
						}
					}
					else
					{
						// When there is no file, the value returned while a fetch runs is
						// DefaultData.
						state.data = this.DefaultData;
					}
				}
				finally
				{
					if (fileLockTaken)
                    {
                        Monitor.Exit(syncRoot);
                    }
				}
            }

			/*
             * Item from url cache - check if we are online.
             */
			try
            {
                // If the device is offline, or asking YTF throws, the call ends with whatever was
                // found so far and reports to errorHandler. No background work is queued in that
                // case.
                if (!YTF.IsOnline)
				{
					if (state.errorHandler != null)
					{
						state.errorHandler (new System.Net.WebException (IPC.D(215325)), state.request);
					}
					return state.data;
				}
			}
			catch (Exception ex2)
			{
				if (state.errorHandler != null)
				{
					state.errorHandler (ex2, state.request);
				}
				return state.data;
			}
			// The request's runtime type picks the background work: DQF<Q> goes through BQF, QTF
			// goes through KQF, and any other NTF subtype queues nothing. The call does not wait
			// for the task, and the task's outcome is not part of the returned value.
			if (state.request is DQF<Q>)
			{
				fileRequestState = new RQF<T, Q>.BQF ();
				fileRequestState.state = state;
				fileRequestState.request = (state.request as DQF<Q>);
				taskFactory.StartNew(new Action(fileRequestState.D)).ConfigureAwait(false);
			}
            else if (state.request is QTF)
            {
                downloadState = new RQF<T, Q>.KQF ();
				downloadState.state = state;
				downloadState.request = (state.request as QTF);
                taskFactory.StartNew(new Action(downloadState.D)).ConfigureAwait(false);
            }

            return state.data;
        }

        internal void D(T key, Q value)
		{
			this.C (key, value);
		}
		/// <summary>
		/// Indexer assignment overwrites any value already stored under the key.
		/// </summary>
		internal void C(T key, Q value)
		{
			bool lockTaken = false;
            AFF<T, Q> syncRoot = default (AFF<T, Q>);
			try
			{
				Monitor.Enter (syncRoot = this.memoryCache, ref lockTaken);
				this.memoryCache [key] = value;
			}
			finally
			{
				if (lockTaken)
				{
                    Monitor.Exit (syncRoot);
                }
			}
		}

        /// <summary>
        /// Passes a quarter of the current count, rounded down, to AFF.C while holding the memory
        /// lock: 10 entries give 2, and 3 entries give 0.
        /// </summary>
        public void D()
        {
            bool lockTaken = false;
            AFF<T, Q> syncRoot = default (AFF<T, Q>);
            try
            {
                Monitor.Enter(syncRoot = this.memoryCache, ref lockTaken);
                this.memoryCache.C(this.memoryCache.Count / 4);
            }
            finally
            {
				if (lockTaken)
				{
                    Monitor.Exit (syncRoot);
                }
            }
        }

        #region Delegates

        internal delegate Q CQF(MemoryStream stream);

        internal delegate bool ZQF(MemoryStream oldData, MemoryStream newData);

        #endregion

        #region Private Classes

        /// <summary>
        /// Per-call bundle shared by the lookup and the background work it starts. It carries the
        /// key, request, callback, error handler, the owning cache and the data found so far.
        /// </summary>
        private sealed class GQF
        {
            public byte[] fileData;

            public byte[] downloadData;

            public Q data;

            public RQF<T, Q> cache;

            public T key;

            public NTF request;

            public RYF<T> callback;

            public FQF errorHandler;

            public GQF ()
            {
            }
        }

        private sealed partial class BQF
        {
            /// <summary>
            /// Pairs the call's shared state with the request already cast to DQF&lt;Q&gt;.
            /// </summary>
            public RQF<T, Q>.GQF state;

            public DQF<Q> request;

            public BQF ()
            {
            }

            private sealed class PQF
            {
                public RQF<T, Q>.BQF parent;

                public RQF<T, Q>.GQF state;

                public T key;

                public DQF<Q> request;

                public PQF ()
                {
                }
            }
        }

        private sealed partial class KQF
        {
            /// <summary>
            /// Does the same pairing for download requests, with the request cast to QTF.
            /// </summary>
            public RQF<T, Q>.GQF state;

            public QTF request;

            public KQF ()
            {
            }

            private sealed class EQF
            {
                public RQF<T, Q>.KQF parent;

                public RQF<T, Q>.GQF state;

                public T key;

                public NTF request;

                public RYF<T> callback;

                public AutoResetEvent waitHandle;

                public EQF ()
                {
                }

                /// <summary>
                /// Forwards progress to the QTF with an empty message. That updates its Progress
                /// and raises its ProgressChanged, but keeps the last ProgressMessage.
                /// </summary>
                public void D (object sender, System.Net.DownloadProgressChangedEventArgs e)
                {
					parent.request.D (e, "");
                }
            }
        }

        #endregion
    }
}

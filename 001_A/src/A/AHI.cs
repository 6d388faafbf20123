/*
 * Loads data for a request through a shared cache, turns the raw cached value into a typed object
 * and can expose it as a list, raising handler callbacks at each stage. DF builds or reuses the
 * request and derives a cache key. It then asks the cache for the value and, unless refreshing,
 * parses it with KSV when nothing is parsed yet or the cached entry has outlived the cache
 * timeout. Parsing uses a custom handler if one is set, otherwise a CNI conversion and then JSON
 * deserialization. Failures go through XSV, which can switch to a fallback request and load again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;

namespace A
{
	internal class AHI<TData, TKey, TRaw> : LFI<TKey>, WLI, THI
	{
		/// <summary>
		/// When set, DF calls it at the start of every load, so Request is replaced each time.
		/// </summary>
		private Func<QFI> requestFactory;

		private SMI<TKey, TRaw> cache;

		private QFI request;

		private AHI<TData, TKey, TRaw>.JHI parseHandler;

		private AHI<TData, TKey, TRaw>.WHI parseDataAsListHandler;

		private AHI<TData, TKey, TRaw>.OHI createKeyDelegate;

		private object dataObject;

		private object cachedItems;

		/// <summary>
		/// True while cachedItems belongs to the current DataObject; USV sets it and the DataObject
		/// setter clears it.
		/// </summary>
		protected bool ABI;

		private SHI parsedHandler;

		private BUI failedHandler;

		private GHI dataLoadedHandler;

		private FHI parseErrorHandler;
		private Action parsingHandler;
		private Action loadingHandler;
		/// <summary>
		/// Does nothing only when there is neither a request nor a factory. The first cache call
		/// gets the request, the refresh flag and XSV as its failure callback. Only the value from
		/// the second lookup, which reports through LSV, is parsed here. With refresh set, nothing
		/// is parsed in this call.
		/// </summary>
		public virtual void DF(bool refresh = false)
		{
			if (this.Request == null)
			{
				if (this.requestFactory == null)
				{
					return;
				}
			}
			if (this.requestFactory != null)
			{
				this.Request = this.requestFactory();
			}
			this.NSV();
			TKey key = this.CreateKeyDelegate(this.Request);
			TRaw loaded = this.Cache.R(key, this.Request, this, refresh, new ZFI(this.XSV));
			TRaw cached = this.Cache.R(key, new NFI(this.LSV));
			if (refresh)
			{
				return;
			}
			if (this.DataObject == null || this.OJV(this.Request))
			{
				this.KSV(cached);
			}
		}
		protected virtual void NSV()
		{
			if (this.loadingHandler != null)
			{
				this.loadingHandler();
			}
		}
		protected bool OJV(QFI request)
		{
			// Example: with a five-minute timeout and a cache timestamp of 10:00, a call at 10:05
			// gives exactly the timeout and counts as stale.
			return DateTime.Now - this.Cache.R(request) >= this.Cache.CacheTimeOut;
		}
		protected virtual void LSV(object data)
		{
			if (this.dataLoadedHandler != null)
			{
				this.dataLoadedHandler(data);
			}
		}
		protected virtual void XSV(object error, UFI request)
		{
			if (this.failedHandler != null)
			{
				this.failedHandler(error);
			}
			QFI failedRequest = request as QFI;
			if (failedRequest != null && failedRequest.ContinueWithOnFailed != null)
			{
				Exception exception = error as Exception;
				// Chooses between two log messages by comparing the exception message with a fixed
				// string; the fallback runs in either case.
				if (exception != null && exception.Message == YTB.V(27100))
				{
					WB.EI(YTB.V(117118), new object[]
					{
						request.Url
					});
				}
				else
				{
					WB.EI(YTB.V(117225), new object[0]);
				}
				// DF runs again with the fallback request; if a request factory is set, DF
				// replaces it with a fresh factory request before the key is built.
				this.Request = failedRequest.ContinueWithOnFailed;
				this.DF(false);
			}
			// Exceptions while building this log entry, such as from a null request, are
			// swallowed.
			try
			{
				WB.D(YTB.V(117280), new object[]
				{
					request.Url,
					error
				});
			}
			catch
			{
			}
		}
		protected virtual void CSV()
		{
			if (this.parsedHandler != null)
			{
				this.parsedHandler();
			}
		}
		public virtual void KSV(TRaw data)
		{
			// A custom parser takes precedence and receives the parse error handler; a null result
			// ends the method without raising the parsed or failure handlers.
			if (this.ParseHandler != null)
			{
				this.DataObject = this.ParseHandler(data, (this.parseErrorHandler == null) ? null : this.parseErrorHandler);
				if (this.DataObject == null)
				{
					return;
				}
				this.CSV();
			}
			else
			{
				if (this.parsingHandler != null)
				{
					this.parsingHandler();
				}
				if (data is string)
				{
					// A null or empty string returns quietly, without raising the parse error or
					// failure handlers.
					if (string.IsNullOrEmpty((string)((object)data as string)))
					{
						return;
					}
					// JSON deserialization is tried only when CNI.I yields null.
					this.DataObject = CNI.I<TData>((string)((object)data as string) ?? string.Empty);
					if (this.DataObject != null)
					{
						this.CSV();
						return;
					}
					try
					{
						this.DataObject = JsonConvert.DeserializeObject<TData>((string)((object)data as string) ?? string.Empty);
					}
					catch (Exception ex)
					{
						// A deserialization exception is logged and then treated like a null
						// result.
						WB result = WB.N(YTB.V(117327), new object[]
						{
							ex.ToString()
						});
					}
					if (this.DataObject != null)
					{
						this.CSV();
						return;
					}
				}
				// Reached when the raw value is not a string or neither conversion produced an
				// object: the parse error handler gets null and the failure path runs with the
				// current request.
				if (this.parseErrorHandler != null)
				{
					this.parseErrorHandler(null);
				}
				this.XSV(null, this.Request);
			}
		}
		public virtual void HSV(TKey key)
		{
			TRaw cached;
			// Uses the key-only cache lookup, which takes no request, then parses the result; the
			// data-loaded callback is passed only when one is subscribed.
			if (this.dataLoadedHandler != null)
			{
				cached = this.Cache.R(key, new NFI(this.InvokeDataLoaded));
			}
			else
			{
				cached = this.Cache.R(key, (NFI)null);
			}
			this.KSV(cached);
		}
		public virtual bool CanRefresh
		{
			get
			{
				return true;
			}
		}
		public virtual DateTime ZSV
		{
			get
			{
				return this.Cache.R(this.Request);
			}
		}
		public virtual bool USV<TItem>(out IList<TItem> items)
		{
			// The stored list is reused only while ABI is set and it casts to IList<TItem>, so
			// asking for another item type rebuilds and replaces it. A null conversion result is
			// not stored, and the next call tries again.
			if (!this.ABI || (items = (this.cachedItems as IList<TItem>)) == null)
			{
				if (this.ParseDataAsListHandler == null || this.VGV == null)
				{
					items = null;
					return false;
				}
				items = (this.ParseDataAsListHandler(typeof(TItem), this.VGV) as IList<TItem>);
				if (items != null)
				{
					this.cachedItems = items;
					this.ABI = true;
				}
			}
			return items != null;
		}
		private void InvokeDataLoaded(object data)
		{
			this.dataLoadedHandler(data);
		}

		/// <summary>
		/// Every event accessor here swaps the delegate with a compare-exchange loop, retrying
		/// whenever another thread changed the field in between, so no lock is taken.
		/// </summary>
		public event SHI DVI
		{
			add
			{
				SHI sHI = this.parsedHandler;
				SHI sHI2;
				do
				{
					sHI2 = sHI;
					SHI value2 = (SHI)Delegate.Combine(sHI2, value);
					sHI = Interlocked.CompareExchange<SHI>(ref this.parsedHandler, value2, sHI2);
				}
				while (sHI != sHI2);
			}
			remove
			{
				SHI sHI = this.parsedHandler;
				SHI sHI2;
				do
				{
					sHI2 = sHI;
					SHI value2 = (SHI)Delegate.Remove(sHI2, value);
					sHI = Interlocked.CompareExchange<SHI>(ref this.parsedHandler, value2, sHI2);
				}
				while (sHI != sHI2);
			}
		}

		public event BUI EBI
		{
			add
			{
				BUI bUI = this.failedHandler;
				BUI bUI2;
				do
				{
					bUI2 = bUI;
					BUI value2 = (BUI)Delegate.Combine(bUI2, value);
					bUI = Interlocked.CompareExchange<BUI>(ref this.failedHandler, value2, bUI2);
				}
				while (bUI != bUI2);
			}
			remove
			{
				BUI bUI = this.failedHandler;
				BUI bUI2;
				do
				{
					bUI2 = bUI;
					BUI value2 = (BUI)Delegate.Remove(bUI2, value);
					bUI = Interlocked.CompareExchange<BUI>(ref this.failedHandler, value2, bUI2);
				}
				while (bUI != bUI2);
			}
		}

		public event GHI PBI
		{
			add
			{
				GHI gHI = this.dataLoadedHandler;
				GHI gHI2;
				do
				{
					gHI2 = gHI;
					GHI value2 = (GHI)Delegate.Combine(gHI2, value);
					gHI = Interlocked.CompareExchange<GHI>(ref this.dataLoadedHandler, value2, gHI2);
				}
				while (gHI != gHI2);
			}
			remove
			{
				GHI gHI = this.dataLoadedHandler;
				GHI gHI2;
				do
				{
					gHI2 = gHI;
					GHI value2 = (GHI)Delegate.Remove(gHI2, value);
					gHI = Interlocked.CompareExchange<GHI>(ref this.dataLoadedHandler, value2, gHI2);
				}
				while (gHI != gHI2);
			}
		}

		public event FHI QBI
		{
			add
			{
				FHI fHI = this.parseErrorHandler;
				FHI fHI2;
				do
				{
					fHI2 = fHI;
					FHI value2 = (FHI)Delegate.Combine(fHI2, value);
					fHI = Interlocked.CompareExchange<FHI>(ref this.parseErrorHandler, value2, fHI2);
				}
				while (fHI != fHI2);
			}
			remove
			{
				FHI fHI = this.parseErrorHandler;
				FHI fHI2;
				do
				{
					fHI2 = fHI;
					FHI value2 = (FHI)Delegate.Remove(fHI2, value);
					fHI = Interlocked.CompareExchange<FHI>(ref this.parseErrorHandler, value2, fHI2);
				}
				while (fHI != fHI2);
			}
		}

		public event Action IBI
		{
			add
			{
				Action action = this.parsingHandler;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange<Action>(ref this.parsingHandler, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = this.parsingHandler;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange<Action>(ref this.parsingHandler, value2, action2);
				}
				while (action != action2);
			}
		}

		public event Action VBI
		{
			add
			{
				Action action = this.loadingHandler;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange<Action>(ref this.loadingHandler, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = this.loadingHandler;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange<Action>(ref this.loadingHandler, value2, action2);
				}
				while (action != action2);
			}
		}

		public SMI<TKey, TRaw> Cache
		{
			get
			{
				return this.cache;
			}
			private set
			{
				this.cache = value;
			}
		}

		public QFI Request
		{
			get
			{
				return this.request;
			}
			set
			{
				this.request = value;
			}
		}

		public AHI<TData, TKey, TRaw>.JHI ParseHandler
		{
			get
			{
				return this.parseHandler;
			}
			set
			{
				this.parseHandler = value;
			}
		}

		public AHI<TData, TKey, TRaw>.WHI ParseDataAsListHandler
		{
			get
			{
				return this.parseDataAsListHandler;
			}
			set
			{
				this.parseDataAsListHandler = value;
			}
		}

		public AHI<TData, TKey, TRaw>.OHI CreateKeyDelegate
		{
			get
			{
				return this.createKeyDelegate;
			}
			set
			{
				this.createKeyDelegate = value;
			}
		}

		public object DataObject
		{
			get
			{
				return this.dataObject;
			}
			set
			{
				this.dataObject = value;
				// Any new parsed object makes USV rebuild its list.
				this.ABI = false;
			}
		}

		public TData VGV
		{
			get
			{
				return (TData)((object)this.DataObject);
			}
		}

		public AHI(QFI request, SMI<TKey, TRaw> cache, AHI<TData, TKey, TRaw>.OHI createKeyDelegate)
		{
			this.Request = request;
			this.Cache = cache;
			this.CreateKeyDelegate = createKeyDelegate;
			this.DataObject = null;
		}

		public AHI(Func<QFI> requestFactory, SMI<TKey, TRaw> cache, AHI<TData, TKey, TRaw>.OHI createKeyDelegate)
		{
			// Each argument is passed to TXI.I with a name string; the factory is called once for
			// the initial request and kept so DF can call it again.
			TXI.I(YTB.V(117420), requestFactory);
			TXI.I(YTB.V(117463), cache);
			TXI.I(YTB.V(117490), createKeyDelegate);
			this.Request = requestFactory();
			this.requestFactory = requestFactory;
			this.Cache = cache;
			this.CreateKeyDelegate = createKeyDelegate;
			this.DataObject = null;
		}
		internal delegate TData JHI(TRaw data, FHI onErrorHandler = null);

		/// <summary>
		/// USV expects the result to be an IList of the requested item type, or null.
		/// </summary>
		internal delegate object WHI(Type type, TData DataObject);

		internal delegate TKey OHI(QFI request);
	}
}

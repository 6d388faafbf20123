using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.Graphics;
using Pelvedor;
using Newtonsoft.Json;
using Android.Content;
using Android.Provider;
using Uri = Android.Net.Uri;
using View = Android.Views.View;
using Point = Android.Graphics.Point;
using static Pelvedor.CMSListContent;

namespace A
{
    /// <summary> 
    /// implements a wrapper for cms list content data
    /// </summary>
    internal sealed class QTA : UTA
    {
        private BPA _cmsList;

        private Guid? _customDetailPageId;

        private bool _createCopy;

		/// <summary> 
		/// initializes a new instance of the QTA class
		/// </summary>
		public QTA(BPA cmsList, Guid? CustomDetailPageId = null, bool createCopy = true)
		{
            _cmsList = cmsList;
            _customDetailPageId = CustomDetailPageId;
            _createCopy = createCopy;
		}


        #region properties
        public override object DataObject
        {
            get
            {
                LoadContents();
                return base.DataObject;
            }
            set
            {
                base.DataObject = value;
            }
        }

        /// <summary>
        /// the list can not be refreshed
        /// </summary>
        public override bool CanRefresh => false;

        /// <summary>
        /// set to DateTime.Now because we can't determine last update
        /// </summary>
        /// <returns>The cashed date.</returns>
        public override DateTime QGA => DateTime.Now;
        #endregion

        #region methods
        private void LoadContents()
        {
            var contentCollection = base.DataObject as WJA;

            // Contents are reloaded whenever the held collection is missing or its LJ differs from
            // EPA.I; the getter calls this on every read.
            if (contentCollection == null || contentCollection.LJ != EPA.I)
            {
                if (_cmsList != null)
                    if (_customDetailPageId.HasValue)
                        contentCollection = UUA.U(_cmsList, _customDetailPageId, true);
                    else
                        contentCollection = UUA.Z(_cmsList, true, null);

                // Lists of type GJ are used as returned, all others are copied in order unless
                // copying was turned off.
                if (contentCollection != null && contentCollection.CmsListTypeId != JK.BW.GJ && _createCopy)
                {
                    contentCollection = CreateOrderedCopy(contentCollection);
                }


                if (contentCollection != null && contentCollection.CmsListTypeId == JK.BW.RJ)
                {
                    foreach (var ev in contentCollection)
                    {
                        // The publish date is only combined when both fields exist; the date part
                        // comes from the first field and hour and minute from the second, seconds
                        // are set to zero, e.g. a date of 3 May and a time of 14:30:45 give 3 May
                        // 14:30:00.
                        if (ev.ExtraFields.ContainsKey(BIN.N(483693)))
                        {
                            if (ev.ExtraFields.ContainsKey(BIN.N(483710)))
                            {
                                var date = WWA.amw(ev[BIN.N(483693)]);
                                var time = WWA.amw(ev[BIN.N(483710)]);
                                ev.PublishDateTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, 0);
                            }
                        }
                    }
                }

                DataObject = contentCollection;
            }
        }

        private WJA CreateOrderedCopy(WJA source)
        {
            if (source == null)
                return source;

            var list = source.KJ();
            // The copy gets a new id so it is not confused with the source collection.
            list.Id = Guid.NewGuid();

            // OrderBy is a stable sort, so entries with equal Order keep their source order.
            var ordered = source.OrderBy(new Func<CMSListContent, int>(GetOrder));
            list.AddRange(ordered);

            return list;
        }

        /// <summary>
        /// does nothing, list could not be updated
        /// </summary>
        public override void UF(bool force = false)
        {
            
        }

        public override bool DGA<TItem>(out IList<TItem> items)
        {
            // Only CMSListContent items are supported; any other item type yields null and false.
            if (typeof(TItem).Equals(typeof(CMSListContent)))
            {
                items = DataObject as IList<TItem>;
                return items != null;
            }

            items = null;
            return false;
        }
        #endregion

        #region helper
        private static int GetOrder(CMSListContent content)
        {
            return content.Order;
        }
        #endregion


    } // QTA





	/// <summary> 
	/// Implements an memory wrapper class used to cache online requests.
	/// </summary>
	/// <typeparam name="T"> 
	/// Type of the generic type data
	/// </typeparam>
	/// <typeparam name="Z"> 
	/// Type of the generic type key
	/// </typeparam>
	/// <typeparam name="U"> 
	/// Type of the generic type html
	/// </typeparam>
	internal class AZA<T, Z, U> : VYJ<Z>, XTA, HTA
	{
		/// <summary> 
		/// initializes a new instance of the AZA class
		/// </summary>
		public AZA(REJ request, FXJ<Z, U> cache, PZA createKeyDelegate)
		{
			Request = request;
			Cache = cache;
			CreateKeyDelegate = createKeyDelegate;

			DataObject = null;
		}

		/// <summary> 
		/// initializes a new instance of the AZA class
		/// </summary>
		/// <param name="requestBuilder"> 
		/// The function building the request.
		/// </param>
		/// <param name="cache"> 
		/// The cache.
		/// </param>
		public AZA(Func<REJ> requestBuilder, FXJ<Z, U> cache, PZA createKeyDelegate)
		{
			YEA.J(BIN.N(484029), requestBuilder);
			YEA.J(BIN.N(484072), cache);
			YEA.J(BIN.N(484099), createKeyDelegate);

			Request = requestBuilder();
			this._requestBuilder = requestBuilder;
			Cache = cache;
			CreateKeyDelegate = createKeyDelegate;

			DataObject = null;
		}

		#region  properties
		/// <summary> 
		/// Gets or sets the cache.
		/// </summary>
		/// <value> 
		/// The cache.
		/// </value>
		public FXJ<Z, U> Cache { get; private set; }

		/// <summary> 
		/// Gets or sets the request.
		/// </summary>
		/// <value> 
		/// The request.
		/// </value>
		public REJ Request { get; set; }

		/// <summary> 
		/// Gets or sets the function used to parse HTML data into data objects.
		/// </summary>
		/// <value> 
		/// The parse handler.
		/// </value>
		public RTA ParseHandler { get; set; }

		/// <summary>
		/// function used to parse HTML data into a list of data objects.
		/// </summary>
		/// <value>
		/// The parse data as list handler.
		/// </value>
		public JZA ParseDataAsListHandler { get; set; }

		/// <summary> 
		/// Gets or sets the create key func.
		/// </summary>
		/// <value> 
		/// The create key func.
		/// </value>
		public PZA CreateKeyDelegate { get; set; }

		/// <summary> 
		/// Gets or sets the data object.
		/// </summary>
		/// <value> 
		/// The data object.
		/// </value>
		public object DataObject
		{
			get
			{
				return _dataObject;
			}
			set
			{
				_dataObject = value;
				// Any new data object invalidates the cached item list, so the next list request
				// parses again.
				YEJ = false;
			}
		}

		/// <summary> 
		/// Gets the data object as type.
		/// </summary>
		/// <value> 
		/// The data object typed.
		/// </value>
		public T OHA
		{
			get
			{
				return (T)DataObject;
			}
		}
		#endregion


		/// <summary> 
		/// occurs when the downloaded data is ready.
		/// </summary>
		public event DTA JEJ;

		/// <summary> 
		/// occurs when the Connection to the Web fails.
		/// </summary>
		public event DUA AEJ;

		/// <summary> 
		/// occurs when loading the cached data failed.
		/// </summary>
		public event YTA SEJ;

		/// <summary> 
		/// occurs when parsing the data failed.
		/// </summary>
		public event STA EEJ;

		/// <summary> 
		/// occurs before the data is parsed without a ParseHandler.
		/// </summary>
		public event Action NEJ;

		/// <summary> 
		/// occurs before the cache is updated.
		/// </summary>
		public event Action WEJ;



		#region Property fields
		/// <summary> 
		/// The function building the request
		/// </summary>
		private Func<REJ> _requestBuilder;

		/// <summary> 
		/// The DataObject field
		/// </summary>
		private object _dataObject;

		/// <summary> 
		/// The _items field
		/// </summary>
		private object _items;

		/// <summary> 
		/// Field containing either a true or false value defining if the items are updated or not.
		/// </summary>
		protected bool YEJ;

		#endregion

		/// <summary>
		/// gets whether the data can be refreshed
		/// </summary>
		/// <value>true, if the data can be refreshed.</value>
		public virtual bool CanRefresh => true;


		/// <summary> 
		/// Updates the Cache using the current values, which might be outdated.
		/// </summary>
		/// <param name="force"> 
		/// Forces the update of the cache, event if it is not outdated!
		/// </param>
		public virtual void UF(bool force = false)
		{
			if (Request == null)
			{
				if (this._requestBuilder == null)
					return;
			}

			// A request builder always wins: every update rebuilds the request, except the update
			// that loads a fallback request after a failure.
			if (this._requestBuilder != null)
				Request = this._requestBuilder();

			// The before-update event is raised ahead of key creation, so handlers see the request
			// that is about to be cached.
			EGA();
			Z k = CreateKeyDelegate(Request);
			U u = Cache.Z(k, Request, this, force, RGA);
			U newCachedResult = Cache.Z(k, XGA);


			// With force set, the fresh cache result is not parsed here; otherwise it is parsed
			// only when nothing is loaded yet or the cache for this request has reached its
			// timeout.
			if (!force)
				if (DataObject == null || HHA(Request))
					JHA(newCachedResult);
			
		}


		/// <summary>
		/// raises the BeforeUpdateEvent
		/// </summary>
		protected virtual void EGA()
		{
			if (WEJ != null)
				WEJ();
		}

		/// <summary>
		/// method to check if cache is outdated
		/// </summary>
		/// <returns>true, if outdated</returns>
		protected bool HHA(REJ item)
		{
			// Outdated means the age of the cached entry is at least the cache timeout; with a 10
			// minute timeout an entry cached 10 minutes ago already counts as outdated.
			return System.DateTime.Now - Cache.Z(item) >= Cache.CacheTimeOut;
		}

		/// <summary> 
		/// raised if loading the cahce data failed
		/// </summary>
		/// <param name="data"> 
		/// error data
		/// </param>
		protected virtual void XGA(object data)
		{
			if (SEJ != null)
				SEJ(data);
		}

		/// <summary> 
		/// raised when dowmloading html data failed
		/// </summary>
		/// <param name="data"> 
		/// error data
		/// </param>
		/// <param name="item"> 
		/// failed item 
		/// </param>
		protected virtual void RGA(object data, EEJ item)
		{
			if (AEJ != null)
				AEJ(data);

			var request = item as REJ;
			if(request != null)
			{
				// if an error occured, and a fallback request is 
				// provided, try to load it
				if (request.ContinueWithOnFailed != null)
				{
					if ((data as Exception) is Exception exception && exception.Message == BIN.N(113106))
                        WDA.AJ(BIN.N(483727), item.Url);
                    else
                        WDA.AJ(BIN.N(483834));

					// The fallback request replaces the current one and the update runs again,
					// which may repeat through a chain of fallbacks; each failure in the chain
					// raises the connection-failed event first.
					Request = request.ContinueWithOnFailed;
					var builder = this._requestBuilder;
					this._requestBuilder = null;
					UF();
					this._requestBuilder = builder;
				}
			}

            // Logging the failure must not throw out of the error path, so any exception from it
            // is swallowed.
            try
            {
                WDA.JJ(BIN.N(483889), item.Url, data);
            }
            catch
            {
                // nothing
            }
		}

		/// <summary> 
		/// raised when dowmload data is ready.
		/// </summary>
		protected virtual void PHA()
		{
			if (JEJ != null)
				JEJ();
		}


		/// <summary> 
		/// parses the data to the data object.
		/// </summary>
		/// <param name="data"> 
		/// The data.
		/// </param>
		public virtual void JHA(U data)
		{
			// check if we have a parse delegate
			if (ParseHandler != null)
			{
				// When a parse handler exists the built-in parsing is skipped entirely, even if
				// the handler returns null, and no failure path is taken.
				DataObject = ParseHandler(data, EEJ != null ? EEJ : null);

				// if parsing ok, raise event!!
				if (DataObject != null)
					PHA();
				return;
			}


			// otherwise raise this event!
			if (NEJ != null)
				NEJ();

			// not ok, so try parsing the data myself
			// this code assumes, the data returned from the "website" is json
			if (data is string)
			{
				// Empty text leaves the data object as it was and raises no parse failure.
				if (String.IsNullOrEmpty(data as string))
					return;

				// A first parsing attempt runs before plain JsonConvert; JsonConvert is only tried
				// when that attempt yields null.
				DataObject = WSA.J<T>(data as string ?? string.Empty);

				if (DataObject != null)
				{
					PHA();
					return;
				}

				try
				{
					DataObject = JsonConvert.DeserializeObject<T>(data as string ?? string.Empty);
				}
				catch (Exception ex)
				{
					WDA.X(BIN.N(483936), ex.ToString());
				}

				if (DataObject != null)
				{
					PHA();
					return;
				}
			}

			// payload parsing did not succeed
			if (EEJ != null)
                EEJ(null);

            // Reaching here means neither the parse handler nor the default parsing produced an
            // object; the request is then treated as a failed download, which may start its
            // fallback request.
            RGA(null, Request);
		}



		/// <summary> 
		/// used to parse the item, if data is cached.
		/// </summary>
		/// <param name="key"> 
		/// The item.
		/// </param>
		public virtual void ZGA(Z key)
		{
			// The load-failed callback is passed only when someone listens, because
			// RaiseCacheLoadFailed invokes the event without a null check.
			var payload = SEJ != null ? Cache.Z(key, new WXJ(RaiseCacheLoadFailed)) : Cache.Z(key, (WXJ)null);

			JHA(payload);
		}


		/// <summary> 
		/// Gets the last cashed date.
		/// </summary>
		/// <value> 
		/// The cashed date.
		/// </value>
		public virtual DateTime QGA
		{
			get
			{
				return Cache.Z(Request);
			}
		}


		/// <summary> 
		/// Gets the list of items of the selected type.
		/// 
		/// Pay notice, that the ParseDataAsListHandler has to support the item type.
		/// </summary>
		/// <typeparam name="TItem"> 
		/// Type for the derived generic type.
		/// </typeparam>
		/// <returns> 
		/// The list.
		/// </returns>
		public virtual bool DGA<TItem>(out IList<TItem> items)
		{
			// The cached list is reused only when it was stored for the same item type; a
			// different type falls through and parses again.
			if (YEJ && (items = _items as IList<TItem>) != null)
				return true;

			if (ParseDataAsListHandler != null && OHA != null)
			{
				items = ParseDataAsListHandler(typeof(TItem), OHA) as IList<TItem>;

				if (items != null)
				{
					_items = items;
					YEJ = true;
				}
			}
			else
			{
				items = null;
			}

			return items != null;
		}

		internal delegate T RTA(U data, STA onErrorHandler = null);
		internal delegate Z PZA(REJ request);
		internal delegate object JZA(System.Type type, T DataObject);

		private void RaiseCacheLoadFailed(object data)
		{
			SEJ(data);
		}
	} // AZA



	/// <summary> 
	/// Implements a memory cache for online requests, using paging.
	/// </summary>
	/// <typeparam name="I"> 
	/// Type of the contained data object
	/// </typeparam>
	/// <typeparam name="C"> 
	/// Type of the cache 
	/// </typeparam>
	internal class OZA<I, C> : AZA<I, string, C>, NZA
	{
		private REJ _initialRequest;

		private object _items;

		private object _previousItems;

		private bool _force;

		private bool _loadFailed;

		private WZA _hasNextPage;

		private KZA _getNextPage;

		#region constructor


		/// <summary> 
		/// Initializes a new instance of the OZA class.
		/// </summary>
		/// <param name="request"> 
		/// The request.
		/// </param>
		/// <param name="cache"> 
		/// The cache.
		/// </param>
		/// <param name="getNextPage"> 
		/// Function delegate that gets the next page of items.
		/// </param>
		/// <param name="hasNextPage"> 
		/// Function delegate that returns true if data has more pages.
		/// </param>
		public OZA(REJ request, FXJ<string, C> cache, WZA hasNextPage, KZA getNextPage, PZA createKeyDelegate = null) : base(request, cache, null)
		{
			_initialRequest = request;

			CreateKeyDelegate = createKeyDelegate ?? new PZA(WHA);
			GetNextPage = getNextPage;
			HasNextPage = hasNextPage;
		}

		/// <summary> 
		/// Gets or sets a delegate that returns true if there is a "next" set of items.
		/// </summary>
		/// <value> 
		/// The has next page.
		/// </value>
		public WZA HasNextPage
		{
			get
			{
				return _hasNextPage;
			}
			set
			{
				_hasNextPage = value;
			}
		}

		/// <summary> 
		/// Gets or sets a delegate that returns the webrequest to be used to request the "next" set of items.
		/// </summary>
		/// <value> 
		/// The get next page.
		/// </value>
		public KZA GetNextPage
		{
			get
			{
				return _getNextPage;
			}
			set
			{
				_getNextPage = value;
			}
		}

		#endregion


		/// <summary> 
		/// Updates the Cache using the current values, which might be outdated.
		/// </summary>
		/// <param name="force"> 
		/// Forces the update of the cache, event if it is not outdated!
		/// </param>
		public override void UF(bool force = false)
		{
			_force = force;

			// A forced or outdated update restarts paging: the initial request becomes current
			// again and accumulated pages are dropped, so stale pages are not appended to fresh
			// data.
			if (force || base.HHA(_initialRequest))
			{
				HHA(_initialRequest);
				_items = null;
				_previousItems = null;
			}

			base.UF(force);
		}

		/// <summary>
		/// Creates a page aware key.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		protected virtual string WHA(REJ request)
		{
			// The key depends only on the request URL, so each page URL gets its own cache entry;
			// two URLs with equal hash codes would share one entry.
			return request.Url.GetHashCode().ToString();
		}

		public override bool DGA<TItem>(out IList<TItem> items)
		{
			if (YEJ)
			{
				if ((items = _items as IList<TItem>) != null)
					return true;
			}

			if (ParseDataAsListHandler != null && OHA != null)
			{
				var data = ParseDataAsListHandler(typeof(TItem), OHA) as IList<TItem>;

				// Earlier pages come first and the newly parsed page is appended; if the new page
				// fails to parse, the earlier pages are returned alone.
				if (_previousItems != null)
				{
					if (data != null)
					{
						items = new List<TItem>((_previousItems as IList<TItem>).Count + data.Count);
						(items as List<TItem>).AddRange(_previousItems as IList<TItem>);
						(items as List<TItem>).AddRange(data);
					}
					else
					{
						items = _previousItems as IList<TItem>;
					}
				}
				else
				{
					items = data;
				}

				_items = items;
				YEJ = true;
			}
			else
			{
				items = _previousItems as IList<TItem>;
			}

			return items != null;
		}


		/// <summary>
		/// Sets the request to be used, releasing the current one.
		/// </summary>
		/// <param name="request"></param>
		public void HHA(REJ request)
		{
			// Clearing the data object here also invalidates the cached item list.
			DataObject = null;
			if (Request != null)
				HMA.V(Request, BIN.N(484144));
			Request = request;
		}

		/// <summary>
		/// Loads the next page from the server.
		/// </summary>
		public void NHA()
		{
			// The current items are kept as earlier pages before the next request replaces the
			// data object.
			_previousItems = _items;

			if (GetNextPage != null)
			{
				if (AHA)
				{
					// The next page is built from the current data object, so it is only requested
					// once the current page has been turned into items.
					if (!YEJ)
					{
						WDA.R(BIN.N(484175));
						return;
					}

					HHA(GetNextPage(OHA, Request));
					base.UF(_force);
				}
			}
		}


		protected override void PHA()
		{
			_loadFailed = false;
			base.PHA();
		}

		protected override void RGA(object data, EEJ item)
		{
			// A failed load blocks further paging through AHA until a later successful parse
			// resets the flag.
			_loadFailed = true;
			YCA.J(OXJ, this, System.EventArgs.Empty);
			base.RGA(data, item);
		}


		/// <summary> 
		/// Gets a value indicating whether there is a nextpage
		/// </summary>
		/// <value> 
		/// true if there is a nextpage.
		/// </value>
		public bool AHA
		{
			get
			{
				if (HasNextPage == null || _loadFailed)
					return false;

				return HasNextPage(OHA, Request);
			}
		}

		/// <summary>
		/// gets the last cashed date
		/// </summary>
		/// <value>The last cashed time.</value>
		public override DateTime QGA
		{
			get
			{
				return Cache.Z(_initialRequest);
			}
		}

		/// <summary> 
		/// implements a delegate to get the next page url.
		/// </summary>
		public delegate REJ KZA(I DataObject, REJ currentRequest);

		/// <summary> 
		/// implements a delegate to tell if there is a nextpage for the given data object.
		/// </summary>
		public delegate bool WZA(I DataObject, REJ currentRequest);

		/// <summary>
		/// occurs when loading the data failed.
		/// </summary>
		public event EventHandler OXJ;
	} // OZA
} // A

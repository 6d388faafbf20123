/*
 * Provides a generic data source that fetches data through a UrlCache, keyed by a caller-supplied
 * key function, and turns the raw TData into a TObject. Update builds or reuses a NetworkRequest
 * and asks the cache for it with this instance as the update listener. It parses cached data right
 * away when nothing is parsed yet or the cache entry is stale. Parsing goes through ParseHandler
 * when one is set; otherwise string data is tried as XML and then JSON, raising UpdateCompleted or
 * the failure events. A failed request with a ContinueWithOnFailed follow-up retries with that
 * request.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pelvedor
{
	internal class BaseDataSource<TObject, TKey, TData> : IUrlDataUpdated<TKey>, INetworkRequest, IDataSource
	{
		private object dataObject;
		/// <summary>
		/// Cleared whenever DataObject is assigned, so TryParseDataAsList doesn't return a list
		/// built from older data.
		/// </summary>
		protected bool ParsedDataObjectToList;
        object DataList;

		internal delegate TObject DataSourceParseHandler(TData data, DataSourceParserFailedHandler onErrorHandler = null);
		public DataSourceParseHandler ParseHandler { get; set; }
		internal delegate object ParseDataAsListDelegate(Type type, TObject DataObject);
		public ParseDataAsListDelegate ParseDataAsListHandler { get; set; }

		/// <summary>
		/// When set, Update builds a new request on every call instead of reusing Request.
		/// </summary>
		Func<NetworkRequest> createRequestDelegate;

		internal delegate TKey CreateCacheKeyDelegate (NetworkRequest request);
		public CreateCacheKeyDelegate CreateKeyDelegate { get; set; }

		/// <summary>
		/// This constructor checks no arguments and leaves the request factory null, so Update
		/// reuses the given Request each time.
		/// </summary>
		public BaseDataSource (NetworkRequest request, UrlCache<TKey, TData> cacheInstance, CreateCacheKeyDelegate createCacheKeyDelegate)
		{
			Request = request;
			Cache = cacheInstance;
			CreateKeyDelegate = createCacheKeyDelegate;
            DataObject = null;
		}

		public BaseDataSource (Func<NetworkRequest> createRequestDelegate, UrlCache<TKey, TData> cacheInstance, CreateCacheKeyDelegate createCacheKeyDelegate)
		{
			Arg.NotNull ("createRequestDelegate", createRequestDelegate);
			Arg.NotNull ("cacheInstance", cacheInstance);
			Arg.NotNull ("createCacheKeyDelegate", createCacheKeyDelegate);

			Request = createRequestDelegate();
			this.createRequestDelegate = createRequestDelegate;
			Cache = cacheInstance;
			CreateKeyDelegate = createCacheKeyDelegate;
            DataObject = null;
		}

		#region IUrlDataSource implementation

		public UrlCache<TKey, TData> Cache
		{
			get;
			private set;
		}

		public NetworkRequest Request
		{
			get;
			set;
		}
        public object DataObject 
        {
            get 
            {
                return dataObject;
            }
            set
            {
                this.dataObject = value;
                ParsedDataObjectToList = false;
            }
        }
		public TObject TypedObject {
			get {
				return (TObject)DataObject;
			}
		}

		/// <summary>
		/// With forceRefresh this call parses nothing itself, so the new data is only parsed when
		/// UrlDataUpdated is invoked for the key.
		/// </summary>
		public virtual void Update (bool forceRefresh = false)
		{
			if (Request == null && createRequestDelegate == null)
			{
				return;
            }
            if (createRequestDelegate != null)
            {
                Request = createRequestDelegate();
            }

			DoDidStartUpdating ();
			TKey key =  CreateKeyDelegate(Request);
			Cache.RequestData (key, Request, this, forceRefresh, UpdateFailedHandler);
			TData data = Cache.GetData (key, GetDataErrorHandler);

			if (!forceRefresh) 
			{
                // Cached data is parsed at once only for a first load or a stale entry; fresh data
                // that was already parsed is not parsed again.
                if (DataObject == null || RequestCacheTimedOut(Request))
					Parse (data);
			}

		}

        protected virtual void DoDidStartUpdating()
        {
            if (DidStartUpdating != null)
                DidStartUpdating();
        }

        /// <summary>
        /// An entry is stale once its age reaches CacheTimeOut, e.g. data from 10:00 with a
        /// 30-minute timeout counts as stale from 10:30 on.
        /// </summary>
        protected bool RequestCacheTimedOut(NetworkRequest request)
        {
            return DateTime.Now - Cache.DataAge(request) >= Cache.CacheTimeOut;
        }

        protected virtual void GetDataErrorHandler (object ex)
        {
            if (OnCacheError != null)
            {
                OnCacheError(ex);
            }
        }

        /// <summary>
        /// Raises UpdateFailed first. Then, if the failed request names a follow-up, it switches to
        /// that request and runs Update again before writing the trace log.
        /// </summary>
        protected virtual void UpdateFailedHandler (object ex, IDataRequest request)
        {
            if (UpdateFailed != null)
                UpdateFailed(ex);

            var webRequest = request as NetworkRequest;
            if(webRequest != null && webRequest.ContinueWithOnFailed != null)
            {
                var excep = ex as Exception;
                if(excep != null && excep.Message == "Error: NameResolutionFailure")
                    Log.Info("Request failed, continue...DNS Failure for url: '{0}'", request.Url);
                else
                    Log.Info("Request failed, continue...");
                
                Request = webRequest.ContinueWithOnFailed;
                // The factory is parked while Update runs, since Update would otherwise replace
                // the follow-up with a freshly built request; it is restored afterwards.
                var factory = createRequestDelegate;
                createRequestDelegate = null;
                Update();
                createRequestDelegate = factory;
            }
            try
            {
                Log.Trace("Request failed: {0}\n{1}", request.Url, ex);
            }
            catch{}
        }

        protected virtual void DoUpdateCompleted()
        {
            if (UpdateCompleted != null)
                UpdateCompleted();
        }

        /// <summary>
        /// A set ParseHandler takes over completely: a null result ends silently and a non-null one
        /// raises UpdateCompleted, without DidStartParsing or any failure event.
        /// </summary>
        public virtual void Parse (TData data)
        {
            if (ParseHandler != null)
            {
                DataObject = ParseHandler(data, ParserFailed != null ? ParserFailed : null );
                if (DataObject == null)
                {
                    return;
                }
                DoUpdateCompleted();
                return;
            }

            if (DidStartParsing != null) 
			{
				DidStartParsing ();
			}
			
			if (data is TData && data is string) 
			{
				// An empty string ends parsing without any completion or failure event.
				if (string.IsNullOrEmpty (data as string))
					return;

				// XML is tried first. JSON is tried only if XML yields null, and a JSON exception
				// is logged and treated as a null result.
				DataObject = XmlHelper.Deserialze<TObject>(data as string ?? string.Empty);

				if(DataObject != null) {
                    DoUpdateCompleted();
					return;
				}

				// try as json
				try {
					DataObject = JsonConvert.DeserializeObject<TObject>(data as string ?? string.Empty);
				}
				catch(Exception jsonex) {
                    Log.Error("Error deserializing DataSource DataObject: {0}", jsonex.ToString());
				}
				
				if(DataObject != null) {
                    DoUpdateCompleted();
				    return;
                }


            }
            // Reached for non-string data, null data, or strings neither format could read.
            // ParserFailed gets null, and the request is reported through UpdateFailedHandler,
            // which may start a follow-up request.
            if (ParserFailed != null)
            {
                ParserFailed(null);
            }

            UpdateFailedHandler(null, Request);
        }

		#endregion

		#region IUrlDataUpdated implementation

		/// <summary>
		/// Re-reads the data for the key from the cache and parses it, forwarding cache errors to
		/// OnCacheError when it has subscribers.
		/// </summary>
		public virtual void UrlDataUpdated (TKey key)
		{
			TData data; 
			if (OnCacheError != null)
                data = Cache.GetData(key, ex => OnCacheError(ex));
			else
				data = Cache.GetData (key);

            Parse(data);
		}

		#endregion

		#region IDataSource implementation

		public event DataSourceUpdateCompletedEventHandler UpdateCompleted;
        public event DataSourceUpdateFailedEventHandler UpdateFailed;
		public event DataSourceCacheErrorHandler OnCacheError;
		public event DataSourceParserFailedHandler ParserFailed;
		public event Action DidStartParsing;
		public event Action DidStartUpdating;

		public virtual bool CanRefresh 
		{
			get {
				return true;
			}
		}

		public virtual DateTime DataAge 
		{
			get {
				return Cache.DataAge (Request);
			}
		}

		/// <summary>
		/// Reuses the cached list when the current DataObject was already converted to an
		/// IList&lt;T&gt;. Otherwise it asks ParseDataAsListHandler and caches only a non-null
		/// result, so a request for a different T converts again and replaces the cache. Without a
		/// handler or data it returns false.
		/// </summary>
		public virtual bool TryParseDataAsList<T> (out IList<T> list)
		{
			if (!ParsedDataObjectToList || (list = DataList as IList<T>) == null)
			{
				if  (ParseDataAsListHandler != null && TypedObject != null) 
				{
					list = ParseDataAsListHandler(typeof(T), TypedObject) as IList<T>;
					if (list != null)
					{
						DataList = list;
						ParsedDataObjectToList = true;
					}
				}
				else
				{
					list = null;
					return false;
				}
			}

			return list != null;
		}

		#endregion
	}
}

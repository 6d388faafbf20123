using __APP__.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
#pragma warning disable 4014

namespace __APP__
{
    /// <summary>
	/// This class is a base provider request, that can be overriden for any usage.
	/// It queries the cache with the current request and parses the cached data into the data object.
	/// **NOTE** :
	/// * if no ParseHandler is set, string data is parsed as a primitive first, then as JSon
	/// </summary>
	internal class BaseDataProvider<T, U, V> : CacheRequester<U>, IBaseDataRequest, IDataProvider
		where T : new()
	{
        #region Members
        protected bool _needEndInvoke = false;
		private object _object;
		private object _listCache;
		private Action onStartHandlerEvent;
		private ActionWebRequestEventHandler onDataReadyHandlerEvent;
		private FirstReadyEventHandler onFirstReadyHandlerEvent;
		private ParseHandlerDelegate onParseHandlerSuceededEvent;
		private WebRequestEventHandler onFailedHandlerEvent;
		private Action onParsingEvent;
		private Func<Request> _requestDelegate;

		#endregion
		#region interfaces
		///<inheritdoc/>
		public KeyValueCache<U, V> Cache { get; private set;}
		/// <inheritdoc/>
		public Request Request { get; set; }
		/// <inheritdoc/>
		public DataProviderParseStringHandler ParseHandler { get; set; }
		/// <inheritdoc/>
		public DataProviderParseObjectAsListHandler ParseDataAsListHandler { get; set; }
		/// <inheritdoc/>
		public DataProviderCreateKeyDelegate CreateKeyDelegate { get; set; }
		/// <inheritdoc/>
		public object DataObject
		{
			get { return _object; }
            set
            {
                _object = value;
                // Assigning a new data object invalidates the cached list, so the next
                // TryGetDataList call parses the new object instead of returning the old list.
                _needEndInvoke = false;
            }
		}

		/// <inheritdoc/>
		public T GenericDataObject { get { return (T) DataObject; } }
		/// <inheritdoc/>
		public event ActionWebRequestEventHandler OnDataReady {
			add { this.onDataReadyHandlerEvent += value; }
			remove { this.onDataReadyHandlerEvent -= value; }
		}
		/// <inheritdoc/>
		public event WebRequestEventHandler OnQueryFailed {
			add { this.onFailedHandlerEvent += value; }
			remove { this.onFailedHandlerEvent -= value; }
		}
		/// <inheritdoc/>
		public event FirstReadyEventHandler OnFirstReady {
			add { this.onFirstReadyHandlerEvent += value; }
			remove { this.onFirstReadyHandlerEvent -= value; }
		}
		/// <inheritdoc/>
		public event ParseHandlerDelegate OnParseHandlerSuceeded {
			add { this.onParseHandlerSuceededEvent += value; }
			remove { this.onParseHandlerSuceededEvent -= value; }
		}
		/// <inheritdoc/>
		public event Action OnParsing {
			add { this.onParsingEvent += value; }
			remove { this.onParsingEvent -= value; }
		}
		/// <inheritdoc/>
		public event Action OnQueryStarted {
			add { this.onStartHandlerEvent += value; }
			remove { this.onStartHandlerEvent -= value; }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// This is the simplest use of the BaseDataProvider.
		/// cache is a KeyValueCache
		/// Not too much arguments
		/// </summary>
		public  BaseDataProvider(Request request, KeyValueCache<U, V> cache, DataProviderCreateKeyDelegate createKeyFunc)
		{
            this.Request = request;
		
			this.Cache = cache;
			this.CreateKeyDelegate = createKeyFunc;
			this.DataObject = null;
		}

		/// <summary>
		/// This should be the most used constructor of dataprovider.
		/// It allows to pass instance, cache, and a delegate to compute the cache key from the request
		/// The request can be null too/
		/// </summary>
		public BaseDataProvider(Func<Request> requestDelegate, KeyValueCache<U, V> cache, DataProviderCreateKeyDelegate createKeyFunc)
		{
			Preconditions.DLAssertNotNull("requestDelegate", requestDelegate);
			Preconditions.DLAssertNotNull("cache", cache);
			Preconditions.DLAssertNotNull("createKeyFunc", createKeyFunc);

			// The delegate is called once here so Request is usable before the first StartQuery;
			// StartQuery calls it again to pick up a fresh request.
			this.Request = requestDelegate();
			this._requestDelegate = requestDelegate;
			this.Cache = cache;
			this.CreateKeyDelegate = createKeyFunc;
			this.DataObject = null;
		}

		#endregion


		#region public methods
		/// <inheritdoc/>
		public virtual void StartQuery(bool refresh = false)
		{
			// With no request and no delegate there is nothing to key the cache on, so the query
			// is skipped without raising any event.
			if (Request == null)
			{
                if (_requestDelegate == null)
                {
                    return;
                }
            }
            // When a delegate was given it always wins, so a Request assigned from outside
            // (including a fallback request) is replaced on the next start.
            if(_requestDelegate != null)
            {
                Request = _requestDelegate();
            }
			RaiseOnStart();
			// The key comes from the request just chosen, so both cache queries below target the
			// same entry.
			U cacheKey = this.CreateKeyDelegate(Request);
			// The back operation performs the fetch and reports through this provider; failures go
			// to RaiseOnFailed, which may switch to the fallback request.
			var operationBack = Cache.Query(cacheKey, Request, this, refresh, RaiseOnFailed);
			// The front operation reads what is already cached and raises first-ready with it.
			var operationFront = Cache.Query(cacheKey, RaiseOnFirstReady);
			
			if (!refresh)
			{
				// Cached data is parsed at once only when nothing is held yet or the entry has
				// aged past the timeout; a refresh leaves parsing to the back operation.
				if (this.DataObject == null || IsExpired (Request)) {
					ParseDataObject (operationFront);
				}
			}
		}

		#endregion
		#region Protected methods
		/// <summary>
		/// Raises the on start event.
		/// </summary>
		protected virtual void RaiseOnStart()
		{
			if (this.onStartHandlerEvent != null)
				this.onStartHandlerEvent();
		}
		/// <summary>
		/// Determines if is expired the specified request.
		/// </summary>
		/// <returns>Was Expired.</returns>
		/// <param name="request">Request.</param>
		protected bool IsExpired(Request request)
		{
			// Expired means the age is at least CacheTimeOut; for example with a 10 minute
			// timeout, an entry modified exactly 10 minutes ago counts as expired.
			return DateTime.Now - Cache.GetLastModified(request) >= Cache.CacheTimeOut;
		}

		/// <summary>
		/// Raises the on first ready event.
		/// </summary>
		/// <param name="obj">Object.</param>
		protected virtual void RaiseOnFirstReady(object obj)
		{
			if (this.onFirstReadyHandlerEvent != null)
				this.onFirstReadyHandlerEvent(obj);
		}

		/// <summary>
		/// Raises the on query fail.
		/// If the failed request has a fallback request, the query is started again with it.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="request">Request.</param>
		protected virtual void RaiseOnFailed(object obj, IWebRequest request)
		{
			if (this.onFailedHandlerEvent != null)
				this.onFailedHandlerEvent(obj);

			// Only a Request can carry a fallback; other IWebRequest kinds are logged and nothing
			// more.
			var failedRequest = request as Request;
			if (failedRequest != null) {
				if (failedRequest.ContinueWithOnFailed != null) {
					var exception = obj as Exception;
					if (exception != null && exception.Message == "Cache not found")
						Log.Warning("WebServices call error from {0} : expired cache", request.Url);
					else
						Log.Warning("WebServices call error : unknown");

					// Switching to new request
					this.Request = failedRequest.ContinueWithOnFailed;
					// This restarts with the fallback; the request delegate is held back meanwhile so
					// StartQuery keeps the fallback instead of the delegate's result.
					var requestDelegate = _requestDelegate;
					_requestDelegate = null;
					try
					{
						StartQuery(false);
					}
					finally
					{
						_requestDelegate = requestDelegate;
					}
                }
            }

			// Logging is wrapped because request can be null here, as when ParseDataObject reports
			// a failure with a null Request.
			try
			{
                Log.Debug("Could not load request from {0} : {1}", request.Url, obj);
            }
            catch (Exception)
			{
            }
		}

		/// <summary>
		/// Raises the on query success event, after building the object
		/// </summary>
		protected virtual void RaiseOnSuccess()
		{
			if (this.onDataReadyHandlerEvent != null)
				this.onDataReadyHandlerEvent();
		}

		/// <summary>
		/// Parses the cached data into the data object
		/// </summary>
		/// <param name="cache">Cache.</param>
		public virtual void ParseDataObject(V cache)
		{
			if (ParseHandler != null)
			{
				this.DataObject = ParseHandler.Invoke(cache, this.onParseHandlerSuceededEvent);
				
				// When the custom handler returns null, neither success nor failure is raised
				// here; the handler reports through the delegate it was given.
				if (this.DataObject == null)
					return;
				
				RaiseOnSuccess();

			} else {
				
				if (this.onParsingEvent != null)
					this.onParsingEvent();

				if (cache is string) {
					
					// Empty or null text ends parsing silently, with no success or failure event.
					if (String.IsNullOrEmpty(cache as String))
					{
						return;
					}

					// First try to check if the type is a primitive
					this.DataObject = Conversion.Parse<T>((cache as String) ?? string.Empty);
					// A value produced by the primitive conversion short-circuits the JSON
					// attempt.
					if (this.DataObject != null)
					{
						RaiseOnSuccess();
						return;
					}

					// Second try serializng as JSon
					try {
						// A JSON failure is only logged; the null data object then falls through
						// to the failure path below.
						this.DataObject = JsonConvert.DeserializeObject<T>((cache as String) ?? string.Empty);
						
					} catch (Exception exception) {
						Log.Error("Could not serialize json request : {0}", exception.ToString());
					}							

					// Success
					if (this.DataObject != null)
					{
						RaiseOnSuccess();
						return;
					}
				}
				
				// Raise on parse handler failure
				if (this.onParseHandlerSuceededEvent != null)
					this.onParseHandlerSuceededEvent(null);

				// Fallback
				RaiseOnFailed(null, Request);
			}
		}

		/// <summary>
		/// Parses from cache
		/// </summary>
		/// <param name="cacheKey">Cache key.</param>
		public virtual void ParseDataObjectFromCache(U cacheKey)
		{
			V cache;
			
			// InvokeFirstReady dereferences the event without a null check, so it is passed only
			// when a handler exists.
			if (this.onFirstReadyHandlerEvent != null)
			{
				cache = Cache.Query(cacheKey, InvokeFirstReady);
			} else
			{
				cache = Cache.Query(cacheKey, null);
			}
			
			ParseDataObject(cache);
		}


		#endregion

		#region Public accessors

		/// <summary>
		/// Refreshs this provider.
		/// </summary>
		public virtual bool CanRefresh{
			get{ return true; }
		}

		/// <summary>
		/// Gets the cache date.
		/// </summary>
		/// <value>The date cache.</value>
		public virtual DateTime CacheDate {
			get {
				return Cache.GetLastModified(Request);
			}
		}

		/// <summary>
		/// Gets the data list.
		/// </summary>
		/// <value>The data list.</value>
		public virtual bool TryGetDataList<TX> (out IList<TX> dataList)
		{
			// While _needEndInvoke holds, the list built from the current data object is returned
			// again; a request for a different element type misses and re-parses.
			if (_needEndInvoke && (dataList = _listCache as IList<TX>) != null)
				return true;

			// First parse the raw data to an unknown object in the datacontext
			if (ParseDataAsListHandler == null || this.GenericDataObject == null)
			{
				dataList = null;
				return false;
			}
				
			dataList = ParseDataAsListHandler(typeof(TX), this.GenericDataObject) as IList<TX>;
			
			if (dataList != null)
			{
				_listCache = dataList;
				// The list is cached only after a successful parse, so a null result is retried on
				// the next call.
				_needEndInvoke = true;
			}

			return dataList != null;
		}	
		#endregion

		#region Private methods
		private void InvokeFirstReady(object obj)
		{
			this.onFirstReadyHandlerEvent(obj);
		}
		#endregion

		#region Delegates
		internal delegate object DataProviderParseObjectAsListHandler(Type type, T DataObject);
		internal delegate U DataProviderCreateKeyDelegate(Request request);
		internal delegate T DataProviderParseStringHandler(V data, ParseHandlerDelegate onErrorHandler = null);
		#endregion
	}
}

/*
 * Wraps a cache and one cache request, turns the raw cached TData into a TObject, and reports the
 * outcome through UpdateCompleted or UpdateFailed. Update asks the cache for data, and the
 * request's RequestCompleted event leads to HandleRequestCompleted, which reads the entry by
 * request ID and parses it. Parsing uses ParseHandler when one is set; otherwise it tries XML and
 * then JSON on string data. TryParseDataAsList turns the parsed object into a typed list through
 * ParseDataAsListDelegate and keeps that list until DataObject is replaced.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Generic data source.
	/// A caching handler that requests data sources, accepting an url and parse handler.
	/// </summary>
	internal class GenericDataSource<TObject, TKey, TData> : IDataSource, ISupportsCacheRequest<TKey>
	{
		/// <summary>
		/// A null return from this handler counts as a failed parse and raises UpdateFailed.
		/// </summary>
		internal delegate TObject GenericParseHandler(TData data);
		internal delegate object GenericParseDataAsListDelegate(Type type, TObject dataObject);

		readonly Cache<TKey, TData> cache;
		private object dataObject;
		/// <summary>
		/// Holds the list from the last successful TryParseDataAsList; it is valid only while
		/// didParseObjectsToList is true, and the DataObject setter clears that flag.
		/// </summary>
		private object dataList;
		private bool didParseObjectsToList;
		private ICacheRequest<TKey> cacheRequest;

		public virtual object DataObject
		{
			get
			{
				return dataObject;
			}
			set
			{
				dataObject = value;
				didParseObjectsToList = false;
			}
		}

		public virtual TObject TypedObject
		{
			get { return (TObject)DataObject; }
		}

		public virtual bool CanRefresh
		{
			get;
			set;
		}

		public virtual DateTime DataAge
		{
			get
			{
				// With no request set the age is DateTime.MinValue.
				if (CacheRequest != null) {
					return cache.GetDataAge (CacheRequest);
				}
				return DateTime.MinValue;
			}
		}

		public virtual GenericDataSource<TObject,TKey,TData>.GenericParseHandler ParseHandler
		{
			get;
			set;
		}

		public virtual GenericDataSource<TObject,TKey,TData>.GenericParseDataAsListDelegate ParseDataAsListDelegate
		{
			get;
			set;
		}

		public virtual ICacheRequest<TKey> CacheRequest
		{
			get { return cacheRequest; }
			// The old request is unhooked first so that it can no longer trigger parsing here;
			// value must be non-null because its events are subscribed right away.
			set
			{
				if (cacheRequest != null) {
					cacheRequest.RequestCompleted -= HandleRequestCompleted;
					cacheRequest.RequestFailed -= HandleRequestFailed;
				}
				value.RequestCompleted += HandleRequestCompleted;
				value.RequestFailed += HandleRequestFailed;
				cacheRequest = value;
			}
		}

		#region IDataSource

		public event DataSourceUpdateFailedEventHandler UpdateFailed;

		public event DataSourceUpdateCompletedEventHandler UpdateCompleted;

		public event Action DidStartParsing;

		public event Action DidStartUpdating;
		#endregion

		private GenericDataSource (){}

		internal GenericDataSource(Cache<TKey, TData> cacheInstance, ICacheRequest<TKey> cacheRequest)
		{
			Arg.NotNull("cacheInstance", cacheInstance);
			Arg.NotNull("cacheRequest", cacheRequest);

			this.cache       = cacheInstance;
			CacheRequest = cacheRequest;
		}

		/// <summary>
		/// Without a request, Update returns at once until CacheRequest is assigned.
		/// </summary>
		internal GenericDataSource(Cache<TKey, TData> cacheInstance)
		{
			Arg.NotNull("cacheInstance", cacheInstance);

			this.cache       = cacheInstance;

		}

		/// <summary>
		/// Update first gets cached data if available.
		/// If no data is present or the forceRefresh parameter is true the request is send to the server.
		/// </summary>
		/// <param name="forceRefresh">If set to <c>true</c> refresh data.</param>
		public virtual void Update(bool forceRefresh = false)
		{
			// No request? no update.
			if (CacheRequest == null)
				return;

			FireDidStartUpdating ();
			// With forceRefresh the returned data is not parsed here, so parsing then comes only
			// from HandleRequestCompleted. Otherwise it is parsed at once only when nothing has
			// been parsed yet or the cached data has timed out.
			var cachedData = cache.RequestData(CacheRequest, forceRefresh);
			if (!forceRefresh) {
				if (this.DataObject == null || DidCachedDataTimeOut(CacheRequest))
					Parse (cachedData);
			}
		}

		/// <summary>
		/// Do the parsing of a data type to object
		/// </summary>
		/// <param name="result">Result.</param>
		private void Parse(TData result)
		{
			if (ParseHandler != null) {
				DataObject = ParseHandler(result);
				if (DataObject != null) {
					FireUpdateComplete ();
					return;
				}
				// With a custom handler a null result falls through to UpdateFailed below.
			} else {
				if (DidStartParsing != null)
					DidStartParsing.Invoke ();
				// With no ParseHandler, TData that is not a string becomes empty and ends in
				// UpdateFailed.
				string dataToSerialize = result as string ?? String.Empty;
				if (!String.IsNullOrEmpty (dataToSerialize)) {
					DataObject = XmlHelper.Deserialze<TObject> (dataToSerialize);
					if (DataObject != null) {
						FireUpdateComplete ();
						return;
					}
					// JSON is tried only after XML gave null; a JSON exception is logged and
					// treated like a null result.
					try {
						DataObject = JsonConvert.DeserializeObject<TObject> (dataToSerialize);
					} catch (Exception e) {
						Log.Error ("Error deserializing GenericDataSource result: {0}", e);
					}
					if (DataObject != null) {
						FireUpdateComplete ();
						return;
					}
				}
			}
			FireUpdateFailed (new NotSupportedException ("The result is not supported for parsing."), CacheRequest);
		}

		private void FireUpdateFailed(object exception, ICacheRequest<TKey> cacheRequest)
		{
			DataSourceUpdateFailedEventHandler handler = UpdateFailed;
			if (handler != null)
				handler (exception);

			if (cacheRequest != null)
				Log.Trace ("Request failed: '{0}', Exception: '{1}'", cacheRequest.URL, exception);
		}

		protected void FireDidStartUpdating()
		{
			var handler = DidStartUpdating;
			if (handler != null)
				handler ();
		}

		private void FireUpdateComplete()
		{
			DataSourceUpdateCompletedEventHandler handler = UpdateCompleted;
			if (handler != null)
				handler ();
		}

		/// <summary>
		/// Example: Timeout 10 minutes, data age 12:00, now 12:15 gives 15 minutes, which is at
		/// least 10, so the data has timed out. Any exception from the cache also counts as timed
		/// out.
		/// </summary>
		private bool DidCachedDataTimeOut(ICacheRequest<TKey> request)
		{
			Arg.NotNull("request", request);

			try
			{
				return (DateTime.Now - this.cache.GetDataAge(request) >= this.cache.Timeout);
			}
			catch {}

			return true;
		}

		/// <summary>
		/// Returns the cached list when its element type matches and the flag is set; otherwise it
		/// calls the delegate. A missing delegate or object gives false with a null list, and a
		/// delegate result that is not an IList&lt;T&gt; also gives false at the final check.
		/// </summary>
		public virtual bool TryParseDataAsList<T>(out IList<T> list)
		{
			list = dataList as IList<T>;
			if (list == null || !didParseObjectsToList)
			{
				TObject dataObject = TypedObject;

				if (ParseDataAsListDelegate != null && dataObject != null)
				{
					list = ParseDataAsListDelegate(typeof(T), dataObject) as IList<T>;

					if(list != null)
					{
						dataList = list;
						didParseObjectsToList = true;
						return true;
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

		#region Handle Requests

		/// <summary>
		/// A completion that carries an exception is only logged, so no update event fires for it.
		/// </summary>
		private void HandleRequestCompleted(object sender, CacheRequestCompletedEventArgs<TKey> e)
		{
			if (e.Exception != null) {
				Log.Debug (e.Exception.ToString ());
				return;
			}
			Parse(this.cache [e.Request.ID]);
		}

		private void HandleRequestFailed(object sender, CacheRequestCompletedEventArgs<TKey> e)
		{
			FireUpdateFailed(e.Exception, e.Request);
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any use of this property fails to compile.
		/// </summary>
		[ObsoleteAttribute ("This request goes along with the old cache, and should not be used in this datasource.", true)]
		public NetworkRequest Request { get; set; }
		#endregion
	}
}

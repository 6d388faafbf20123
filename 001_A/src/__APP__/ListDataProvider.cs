using __APP__.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace __APP__
{
	/// <summary>
	/// This is a base provider for as list of DataObject
	/// There are two delegates, HasNextPage the one that computes if we can load more data
	/// GetNextPage, gets the new request containing more data.
	/// </summary>
	internal class ListDataProvider<O, G> : BaseDataProvider<O, string, G>, IListDataProvider
		where O : new()
	{
		#region Members
		private Request _request;
		private object _listObject;
		private object _lastQueryListObject;
		private bool refresh;
		private bool _endingQuery;
		public event EventHandler EndingQuery;
		#endregion
		
		#region Constructors
		/// <summary>
		/// This constructor is like the most list data usage.
		/// </summary>
		public ListDataProvider(Request request, KeyValueCache<string, G> cache, HasNextPageDelegate hasNextPageFunc, 
		                        GetNextPageDelegate nextPageFunc, DataProviderCreateKeyDelegate keyDelegate = null) : base(request, cache, null)
		{
			_request = request;
			// The base constructor receives a null key delegate, so it must be set here; the
			// default keys on the URL's hash code.
			CreateKeyDelegate = keyDelegate ?? new DataProviderCreateKeyDelegate(CreateCacheKey);

            HasNextPage = hasNextPageFunc;
			GetNextPage = nextPageFunc;
		}
		#endregion

		#region Delegates
		public delegate bool HasNextPageDelegate(O DataObject, Request currentRequest);
		public delegate Request GetNextPageDelegate(O DataObject, Request currentRequest);
		#endregion

		#region Handlers
		/// <summary>
		/// Computes if there is a next page.
		/// </summary>
		public HasNextPageDelegate HasNextPage { get; set; }

		/// <summary>
		/// Gets the request of the next page.
		/// </summary>
		public GetNextPageDelegate GetNextPage { get; set; }
		#endregion
		
		#region public methods
		/// <inheritdoc/>
		public override void StartQuery(bool refresh = false)
		{
			this.refresh = refresh;
			// _request is the first-page request, so a refresh or expired first page drops the
			// accumulated pages and starts over from page one.
			if (refresh || IsExpired (_request)) {

				SetDataRequestAndParseObject (_request);
				_lastQueryListObject = null;
				_listObject = null;
			}

			base.StartQuery(refresh);
		}

		/// <summary>
		/// Creates the cache key from the request url.
		/// </summary>
		protected virtual string CreateCacheKey(Request request)
		{
			// The key is the URL's hash code as text, so distinct URLs that share a hash share a
			// cache entry, and query parameters held outside Url do not change the key.
			return request.Url.GetHashCode().ToString();
		}

		/// <inheritdoc/>
		public override bool TryGetDataList<TX>(out IList<TX> dataList)
		{
			// Returns the merged list of the last query while it is still valid for the current
			// data object.
			if (_needEndInvoke && (dataList = _lastQueryListObject as IList<TX>) != null)
			{
				return true;
			}

			// First parse the raw data to an unknown object in the datacontext
			if (ParseDataAsListHandler == null || this.GenericDataObject == null)
			{
				// Without a handler or parsed data, only the pages accumulated before are
				// returned.
				dataList = _listObject as IList<TX>;
				return dataList != null;
			}

			IList<TX> newData = ParseDataAsListHandler(typeof(TX), this.GenericDataObject) as IList<TX>;
			if (_listObject != null)
			{
				if (newData != null)
				{
					// The earlier pages come first and the new page is appended; for example 20
					// earlier items plus 10 new ones give a list of 30.
					dataList = new List<TX>((_listObject as IList<TX>).Count + newData.Count);
					(dataList as List<TX>).AddRange(_listObject as IList<TX>);
					(dataList as List<TX>).AddRange(newData);
				}
				else dataList = _listObject as IList<TX>;
			} else {
				dataList = newData;
			}

            // The merged list is kept aside; BeginNextPage promotes it to the base for the next
            // page.
            _lastQueryListObject = dataList;

            _needEndInvoke = true;
			
			return dataList != null;
		}	

		/// <summary>
		/// Sets the data request on the before ready statement.
		/// </summary>
		public void SetDataRequestAndParseObject(Request requestClosure)
		{
			// Clearing the data object also resets _needEndInvoke through the DataObject setter.
			this.DataObject = null;
			if (this.Request != null)
			{
				ReleaseHelper.Release(this.Request, "Request");
			}
			this.Request = requestClosure;
		}

		/// <summary>
		/// Start the nextPage request
		/// </summary>
		public void BeginNextPage()
		{            
			// Pages merged so far become the base, before the next request replaces the data
			// object.
			_listObject = _lastQueryListObject;
			// Try to load the next page
			if (GetNextPage != null)
			{
                if (this.HasMorePages)
				{
					// The next page request is built from the current data object, so it waits
					// until that object has been turned into a list.
					if (!_needEndInvoke)
					{
						Log.Info("Could not load the next page of content");
						return;
					}
					
					SetDataRequestAndParseObject(GetNextPage(this.GenericDataObject, this.Request));
					// This calls the base StartQuery directly so the accumulated pages are not
					// cleared as they would be by this class's override.
					base.StartQuery (refresh);
				}
			}
		}
		#endregion
		#region Overriden methods
		///<inheritdoc/>
		protected override void RaiseOnSuccess ()
		{
			// A success clears the ending flag so paging can resume after a failed page.
			_endingQuery = false;
			base.RaiseOnSuccess ();
		}

		///<inheritdoc/>
		protected override void RaiseOnFailed (object obj, IWebRequest request)
		{
			// Once any failure is raised, HasMorePages reports false until a later success.
			_endingQuery = true;
			if (this.EndingQuery != null)
				this.EndingQuery(this, EventArgs.Empty);
			base.RaiseOnFailed (obj, request);
		}
		#endregion
		#region Public accessors
		/// <summary>
		/// Gets a value indicating whether a next page can be loaded.
		/// </summary>
		public bool HasMorePages
		{
			get {
				if (this.HasNextPage == null || _endingQuery)
					return false;
				
				return this.HasNextPage(this.GenericDataObject, Request);
			}
        }

		/// <inheritdoc/>
		public override DateTime CacheDate {
			get {
				return Cache.GetLastModified (_request);
			}
		}
		#endregion
	}
}

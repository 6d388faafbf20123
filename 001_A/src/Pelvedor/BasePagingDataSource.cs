using System;

namespace Pelvedor
{
	/// <summary>
	/// Pages are merged client-side: each loaded page's list is appended to the lists of the pages
	/// before it, and the original request stays the key for cache age and refresh.
	/// </summary>
	class BasePagingDataSource<TObject, TData>
		: BaseDataSource<TObject, string, TData>, ICanLoadMoreData
	{
		/// <summary>
		/// Kept apart from Request, which moves to the next page on each load more, so a refresh
		/// always restarts at the first page.
		/// </summary>
		NetworkRequest originalRequest;

		object DataList;
		/// <summary>
		/// Holds the merged list up to and including the current page; DataList holds the pages
		/// before it and is only updated when LoadMoreData requests the next page.
		/// </summary>
		object NewDataList; //same as DataList, but a new list

		/// <summary>
		/// Reused by LoadMoreData so next-page loads follow the force-refresh choice of the last
		/// Update.
		/// </summary>
		bool lastRefreshValue;

		/// <summary>
		/// Set after a failed load so HasMoreData reports false; cleared again on the next
		/// completed update.
		/// </summary>
		bool DisableLoadMore;

		/// <summary>
		/// Set while the base failure handler reloads with the fallback request, so Update keeps it.
		/// </summary>
		bool continuingWithFallback;

		/// <summary>
		/// Delegate for determining whether there is another page of data
		/// </summary>
		/// <returns>true if another page is available, false if it is not</returns>
		/// <param name="DataObject">the parsed DataObject. Is typed.</param>
		public delegate bool HasNextPageDelegate(TObject DataObject, NetworkRequest currentRequest);
		public HasNextPageDelegate HasNextPage { get; set; }

		/// <summary>
		/// Delegate for getting next data page.
		/// </summary>
		/// <returns>A NetworkRequest for retreiving the next data page</returns>
		/// <param name="DataObject">the parsed DataObject. Is typed.</param>
		public delegate NetworkRequest NextPageDelegate(TObject DataObject, NetworkRequest currentRequest); 
		public NextPageDelegate GetNextPage { get; set; }

		public BasePagingDataSource(NetworkRequest request, UrlCache<string, TData> cacheInstance, HasNextPageDelegate hasNextPage, NextPageDelegate getNextPage, CreateCacheKeyDelegate createCacheKeyDelegate = null)
			: base(request, cacheInstance, createCacheKeyDelegate)
		{
			originalRequest = request;

			CreateKeyDelegate= createCacheKeyDelegate ?? DoCreateCacheKey;

			GetNextPage = getNextPage;
			HasNextPage = hasNextPage;
		}

		public override void Update(bool forceRefresh = false)
		{
			lastRefreshValue = forceRefresh;
			// A refresh, or an expired cache for the first page, drops all merged pages and points
			// the request back at the first page.
			if (!continuingWithFallback && (forceRefresh || RequestCacheTimedOut(originalRequest)))
			{
				SetNewRequest(originalRequest);

				//removing list
				NewDataList = null;
				DataList = null;
			}

			base.Update(forceRefresh);
		}

		protected virtual string DoCreateCacheKey(NetworkRequest request)
		{
			return request.Url.GetHashCode().ToString();
		}

		public override bool TryParseDataAsList<T>(out System.Collections.Generic.IList<T> list)
		{
			// Returns the cached merged list only when it holds items of type T; otherwise it is
			// rebuilt from the parsed object.
			if (ParsedDataObjectToList)
			{
				if ((list = NewDataList as System.Collections.Generic.IList<T>) != null)
					return true;
			}
			
			if (ParseDataAsListHandler != null && TypedObject != null)
			{
				var parsedNewData = ParseDataAsListHandler(typeof(T), TypedObject) as System.Collections.Generic.IList<T>;
				if (DataList != null)
				{
					if (parsedNewData != null)
					{
						// Builds a new list rather than appending to DataList, so the earlier
						// pages stay as they were if the same page is parsed again.
						list = new System.Collections.Generic.List<T>(((System.Collections.Generic.IList<T>)DataList).Count + parsedNewData.Count);
						((System.Collections.Generic.List<T>)list).AddRange((System.Collections.Generic.IList<T>)DataList);
						((System.Collections.Generic.List<T>)list).AddRange(parsedNewData);
					}
					else
					{
						// The current page produced no list of type T, so only the earlier pages
						// are returned.
						list = (System.Collections.Generic.IList<T>)DataList;
					}
				}
				else
				{
					list = parsedNewData;
				}

				// Caches the merge; LoadMoreData later copies it into DataList as the base for the
				// next page.
				NewDataList = list;
				ParsedDataObjectToList = true;

				return list != null;
			}

			list = DataList as System.Collections.Generic.IList<T>;
			return list != null;
		}


		public void SetNewRequest(NetworkRequest newRequest)
		{
			// Clears the parsed object so no old page is read while the new request is loading;
			// the progress handler is unwired from the request being replaced.
			DataObject = null;
			if (Request != null)
			{
				Request.UnwireEvents("ProgressChanged");
			}
			Request = newRequest;
		}

		/// <summary>
		/// DataList takes NewDataList only when the next page is requested, so a call on the last
		/// page, or before the current page is merged, never counts that page twice when it is
		/// parsed again.
		/// </summary>
		public void LoadMoreData()
		{
			//load more original request
			if (GetNextPage != null && HasMoreData)
			{
				// The current page was never merged into a list, so loading the next one would
				// leave a gap in the merged data.
				if (!ParsedDataObjectToList)
				{
					Log.Trace("Basedatasource: Blok met data over geslagen, niet het volgende blok inladen.");
					return;
				}

				//save datalist
				DataList = NewDataList;

				SetNewRequest(GetNextPage(TypedObject, Request));

				base.Update(lastRefreshValue);
			}
		}

		/// <summary>
		/// Occurs when the HasMoreData property value changes.
		/// </summary>
		public event EventHandler HasMoreDataChanged;

		protected override void DoUpdateCompleted()
		{
			DisableLoadMore = false;

			base.DoUpdateCompleted();
		}

		/// <summary>
		/// Stops HasMoreData from asking for the same failed page again and again, and tells
		/// listeners that the value has changed.
		/// </summary>
		protected override void UpdateFailedHandler(object ex, IDataRequest request)
		{
			//fixes paging endlessloop bug
			DisableLoadMore = true;

			HasMoreDataChanged.SafeInvoke(this, EventArgs.Empty);

			continuingWithFallback = true;
			try
			{
				base.UpdateFailedHandler(ex, request);
			}
			finally
			{
				continuingWithFallback = false;
			}
		}

		public bool HasMoreData 
		{ 
			// False when no delegate is set or after a failed load; otherwise the delegate decides
			// from the current page and request.
			get { return HasNextPage != null && !DisableLoadMore ? HasNextPage(TypedObject, Request) : false; }
		}

		/// <summary>
		/// Gets the age of the data object.
		/// uses the original request as requestobject to compare
		/// </summary>
		/// <value>The data age.</value>
		public override System.DateTime DataAge
		{
			get
			{
				return Cache.DataAge(originalRequest);
			}
		}
	}
}

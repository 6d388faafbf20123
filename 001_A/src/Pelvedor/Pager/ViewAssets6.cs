using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;


namespace Pelvedor.Pager
{
	#region Class: PagerAdapterSupport

	/// <summary>
	/// Implementation of App navigation which manages multiple screens in a single Activity
	/// </summary>
	// ReSharper disable once UnusedMember.Global
	// ReSharper disable once InconsistentNaming
	abstract class PagerAdapterSupport<TPage> : IPagerAdapter<TPage>
	{
		IPagedSource _source;
		bool _initialized;
		TPage _previous;
		TPage _next;
		TPage _current;
		TPage _recycled;

		/// <summary>
		/// Creates a new page for the data.
		/// </summary>
		protected abstract TPage CreatePage(PageData data);

		public PagerAdapterSupport(TPage current, IPagedSource source) : this(current)
		{
			_source = source;
		}

		public PagerAdapterSupport(TPage current)
		{
			// The current page must itself be an IPagedSource, even when a separate source is
			// supplied.
			if (!(current is IPagedSource))
			{
				throw new InvalidOperationException(Strings.Get(121369));
			}
			_current = current;
		}

		/// <summary>
		/// Gets the index of the current item.
		/// </summary>
		public int CurrentIndex
		{
			get
			{
				// An explicit source wins; otherwise the current page supplies the items.
				IPagedSource source = _source ?? _current as IPagedSource;
				Guard.NotNull(source);
				IList items = source.Items;
				Guard.NotNull(items);
				if (source.CurrentItem == null)
				{
					return -1;
				}
				// Returns -1 both when there is no current item and when it is not in the list.
				return items.IndexOf(source.CurrentItem);
			}
		}

		/// <summary>
		/// Gets the number of items.
		/// </summary>
		public int Count
		{
			get
			{
				IPagedSource source = _source ?? _current as IPagedSource;
				Guard.NotNull(source);
				IList items = source.Items;
				Guard.NotNull(items);
				return items.Count;
			}
		}

		/// <summary>
		/// Makes the page current and returns the new previous page.
		/// </summary>
		public TPage MoveBackward(TPage page)
		{
			// Uninitialized use only warns; neighbours may still be created by the Current setter.
			if (!_initialized)
			{
				Logger.Warning(Strings.Get(121298));
			}
			Current = page;
			return _previous;
		}

		/// <summary>
		/// Makes the page current and returns the new next page.
		/// </summary>
		public TPage MoveForward(TPage page)
		{
			if (!_initialized)
			{
				Logger.Warning(Strings.Get(121298));
			}
			Current = page;
			return _next;
		}

		/// <summary>
		/// Gets or sets the current page.
		/// </summary>
		public TPage Current
		{
			get
			{
				return _current;
			}
			set
			{
				// Setting the same page is a no-op, so neighbours are not refilled.
				if (!object.Equals(_current, value))
				{
					// Moving forward: the old previous is kept for reuse, the old current becomes
					// previous and next is refilled.
					if (object.Equals(value, _next))
					{
						if (!object.Equals(_previous, default(TPage)))
						{
							_recycled = _previous;
						}
						_previous = _current;
						_next = default(TPage);
					}
					else if (object.Equals(value, _previous))
					{
						if (!object.Equals(_next, default(TPage)))
						{
							_recycled = _next;
						}
						_next = _current;
						_previous = default(TPage);
					}
					else
					{
						_previous = default(TPage);
						_next = default(TPage);
					}
					// A page that is neither neighbour drops both old neighbours so they are
					// created again for the new position.
					_current = value;
					FillNeighbours();
				}
			}
		}

		/// <summary>
		/// Reuses the recycled page for the data or creates a new one.
		/// </summary>
		TPage CreateOrRecyclePage(PageData data)
		{
			if (_recycled != null)
			{
				// A recycled page that is not IRecyclablePage is never reused and stays held until
				// replaced.
				if (_recycled is IRecyclablePage)
				{
					TPage page = _recycled;
					(_recycled as IRecyclablePage).Rebind(data);
					_recycled = default(TPage);
					return page;
				}
			}
			return CreatePage(data);
		}

		/// <summary>
		/// Creates the previous and next pages when missing.
		/// </summary>
		void FillNeighbours()
		{
			IPagedSource source = _source ?? _current as IPagedSource;
			Guard.NotNull(source);
			IList items = source.Items;
			Guard.NotNull(items);
			// Without a current item in the list nothing is created, leaving the neighbours as
			// they were.
			if (source.CurrentItem == null)
			{
				return;
			}
			int index = items.IndexOf(source.CurrentItem);
			if (index < 0)
			{
				return;
			}
			// The last item gets no next page and the first gets no previous page.
			if (index < items.Count - 1)
			{
				if (object.Equals(_next, default(TPage)))
				{
					_next = CreateOrRecyclePage(source.GetPageData(items[index + 1]));
				}
			}
			if (index > 0)
			{
				if (object.Equals(_previous, default(TPage)))
				{
					_previous = CreateOrRecyclePage(source.GetPageData(items[index - 1]));
				}
			}
		}

		/// <summary>
		/// Creates the neighbouring pages and marks the adapter as initialized.
		/// </summary>
		public void Initialize()
		{
			FillNeighbours();
			_initialized = true;
		}
	}

	#endregion
}

namespace Pelvedor
{
	#region Class: DataSource

	/// <summary>
	/// Provides helper functions for the data provider: loading, retrieving. 
	/// </summary>
	class DataSource<TResult, TKey, TData> : DataSourceBase, IDataSource<TKey>
	{
		readonly IDataCache<TKey, TData> _cache;
		object _dataObject;
		object _listCache;
		bool _listCacheValid;
		DataRequest<TKey> _currentRequest;
		bool _canRefresh;
		ParseDataHandler _parseHandler;
		ParseDataAsListHandler _parseDataAsListDelegate;
		CacheRequest _request;

		DataSource()
		{
		}

		internal DataSource(IDataCache<TKey, TData> cache, DataRequest<TKey> request)
		{
			Guard.NotNull(Strings.Get(116809), cache);
			Guard.NotNull(Strings.Get(120867), request);
			_cache = cache;
			CurrentRequest = request;
		}

		internal DataSource(IDataCache<TKey, TData> cache)
		{
			Guard.NotNull(Strings.Get(116809), cache);
			_cache = cache;
		}

		/// <summary>
		/// Gets or sets the loaded data object.
		/// </summary>
		public virtual object DataObject
		{
			get
			{
				return _dataObject;
			}
			set
			{
				_dataObject = value;
				// Any new data object makes the cached list stale so TryGetDataAsList parses it
				// again.
				_listCacheValid = false;
			}
		}

		/// <summary>
		/// Gets the loaded data.
		/// </summary>
		public virtual TResult Data
		{
			get
			{
				// Throws InvalidCastException when DataObject holds another type, and when TResult
				// is a value type and DataObject is null.
				return (TResult)DataObject;
			}
		}

		public virtual bool CanRefresh
		{
			get
			{
				return _canRefresh;
			}
			set
			{
				_canRefresh = value;
			}
		}

		/// <summary>
		/// Gets the time the cached data was last updated.
		/// </summary>
		public virtual DateTime LastUpdated
		{
			get
			{
				if (CurrentRequest != null)
				{
					return _cache.GetTimestamp(CurrentRequest);
				}
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Gets or sets the request that supplies the data.
		/// </summary>
		public virtual DataRequest<TKey> CurrentRequest
		{
			get
			{
				return _currentRequest;
			}
			set
			{
				if (_currentRequest != null)
				{
					_currentRequest.Completed -= OnRequestCompleted;
					_currentRequest.Failed -= OnRequestFailed;
				}
				// A null value throws here after the old handlers are already removed.
				value.Completed += OnRequestCompleted;
				value.Failed += OnRequestFailed;
				_currentRequest = value;
			}
		}

		public virtual ParseDataHandler ParseHandler
		{
			get
			{
				return _parseHandler;
			}
			set
			{
				_parseHandler = value;
			}
		}

		public virtual ParseDataAsListHandler ParseDataAsListDelegate
		{
			get
			{
				return _parseDataAsListDelegate;
			}
			set
			{
				_parseDataAsListDelegate = value;
			}
		}

		/// <summary>
		/// Occurs when data was loaded.
		/// </summary>
		public event DataLoadedHandler DataLoaded;

		/// <summary>
		/// Occurs when loading failed.
		/// </summary>
		public event DataErrorHandler ErrorOccurred;

		/// <summary>
		/// Occurs when parsing starts without a parse handler.
		/// </summary>
		public event Action ParsingStarted;

		/// <summary>
		/// Occurs when loading starts.
		/// </summary>
		public event Action LoadingStarted;

		/// <summary>
		/// Loads the data from the cache and parses it when missing or expired.
		/// </summary>
		public virtual void Load(bool preloadOnly = false)
		{
			if (CurrentRequest == null)
			{
				return;
			}
			RaiseLoadingStarted();
			TData data = _cache.Load(CurrentRequest, preloadOnly);
			if (!preloadOnly)
			{
				// Preloading only fills the cache; parsing happens when there is no data yet or
				// the cache entry has expired.
				if (DataObject == null || IsExpired(CurrentRequest))
				{
					Parse(data);
				}
			}
		}

		/// <summary>
		/// Parses the data into the data object.
		/// </summary>
		void Parse(TData data)
		{
			if (ParseHandler != null)
			{
				DataObject = ParseHandler(data);
				if (DataObject != null)
				{
					RaiseDataLoaded();
				}
				else
				{
					RaiseError(new NotSupportedException(Strings.Get(120707)), CurrentRequest);
				}
				return;
			}
			ParsingStarted?.Invoke();
			// Without a parse handler only string data can be parsed; anything else ends in the
			// error below.
			string json = data as string ?? string.Empty;
			if (!string.IsNullOrEmpty(json))
			{
				// The DataConverter result is tried first; JsonConvert is only the fallback when
				// it yields null.
				DataObject = DataConverter.Convert<TResult>(json);
				if (DataObject != null)
				{
					RaiseDataLoaded();
					return;
				}
				try
				{
					DataObject = JsonConvert.DeserializeObject<TResult>(json);
				}
				catch (Exception ex)
				{
					Logger.Error(Strings.Get(120608), ex.ToString());
				}
				if (DataObject != null)
				{
					RaiseDataLoaded();
					return;
				}
			}
			RaiseError(new NotSupportedException(Strings.Get(120707)), CurrentRequest);
		}

		void RaiseError(object error, DataRequest<TKey> request)
		{
			ErrorOccurred?.Invoke(error);
			if (request != null)
			{
				Logger.Verbose(Strings.Get(120788), request.Url, error);
			}
		}

		protected void RaiseLoadingStarted()
		{
			LoadingStarted?.Invoke();
		}

		void RaiseDataLoaded()
		{
			DataLoaded?.Invoke();
		}

		/// <summary>
		/// Determines whether the cached data of the request has expired.
		/// </summary>
		bool IsExpired(DataRequest<TKey> request)
		{
			Guard.NotNull(Strings.Get(80402), request);
			try
			{
				// Compares local time against the cache timestamp; if reading the timestamp
				// throws, the data counts as expired.
				return DateTime.Now - _cache.GetTimestamp(request) >= _cache.Timeout;
			}
			catch
			{
			}
			return true;
		}

		/// <summary>
		/// Tries to get the data as a list of the given item type.
		/// </summary>
		public virtual bool TryGetDataAsList<TItem>(out IList<TItem> list)
		{
			list = _listCache as IList<TItem>;
			// The cached list is reused only when valid and of the requested item type.
			if (list == null || !_listCacheValid)
			{
				TResult data = Data;
				ParseDataAsListHandler parse = ParseDataAsListDelegate;
				if (parse == null || data == null)
				{
					list = null;
					return false;
				}
				// A parser result that is not IList of TItem returns false and leaves the cache
				// unchanged.
				list = parse(typeof(TItem), data) as IList<TItem>;
				if (list != null)
				{
					_listCache = list;
					_listCacheValid = true;
					return true;
				}
			}
			return list != null;
		}

		void OnRequestCompleted(object sender, DataRequestEventArgs<TKey> e)
		{
			if (e.Exception != null)
			{
				// An exception on the completed event is logged but not raised through
				// ErrorOccurred.
				Logger.Critical(e.Exception.ToString());
				return;
			}
			Parse(_cache[e.Request.ID]);
		}

		void OnRequestFailed(object sender, DataRequestEventArgs<TKey> e)
		{
			RaiseError(e.Exception, e.Request);
		}

		[Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
		public CacheRequest Request
		{
			get
			{
				return _request;
			}
			set
			{
				_request = value;
			}
		}

		internal delegate TResult ParseDataHandler(TData data);

		internal delegate object ParseDataAsListHandler(Type type, TResult dataObject);
	}

	#endregion
}

namespace A {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using System.Threading;

	using A;

	/// <summary>
	/// DataSource that accepts an IWebRequestProvider specialized for caching
	/// </summary>
	/// <typeparam name="U">DataType</typeparam>
	/// <typeparam name="V">Request id type</typeparam>
	/// <typeparam name="H">ResultType</typeparam>
	internal class PureNetDataSource<U, V, H> : DHL, IViewDataCacheableClass<V> {
		readonly IWebRequestProvider<V, H>	WebRequestProvider;
		object								obj;
		object								listObj;
		bool								IsListDirty;
		IWebRequest<V>						m_CacheableRequest;
		bool								m_CanRefresh;
		private ParseInputHandler			m_ParseHandler;
		private ParseOutputDataToListHandler m_ParseDataAsListDelegate;
		private QTF							m_Request;

		/// <summary>
		/// Initializes a new instance of the <see cref="PureNetDataSource{U, V, H}"/> class.
		/// </summary>
		PureNetDataSource()
		{
		}

		internal PureNetDataSource(IWebRequestProvider<V, H> provider, IWebRequest<V> request)
		{
			Requires.NotNull	("provider",	provider);
			Requires.NotNull	("request",		request);
			WebRequestProvider = provider;
			CS = request;
		}

		internal PureNetDataSource(IWebRequestProvider<V, H> provider)
		{
			Requires.NotNull	("provider",	provider);
			WebRequestProvider = provider;
		}
		#region IViewDataObject

		/// <summary>
		/// Gets or sets the data object.
		/// </summary>
		/// <value>The data object.</value>
		public virtual object DataObject
		{
			get {
				return obj;
			}


			// Assigning new data clears the list flag, so the next list request rebuilds from this
			// object.
			set {
				obj = value;
				IsListDirty = false;
			}
		}


		/// <summary>
		/// Gets the Type casted data object.
		/// </summary>
		/// <value>The Type casted data object</value>
		public virtual U ZS
		{
			get {
				return (U)DataObject;
			}
		}


		/// <summary>
		/// Determines whether this instance can refresh.
		/// This is an overridable way for the dataSource to construct this value.  If false, the refresh method will never get called.
		/// This turns out to be useful when the cache is still valid, but the source newly reconstructs the DataSource.
		/// </summary>
		/// <returns><c>true</c> if this instance can refresh; otherwise, <c>false</c>.</returns>
		public virtual bool CanRefresh {
			get {
				return m_CanRefresh;
			}

			set {
				m_CanRefresh = value;
			}
		}

		/// <summary>
		/// Returns the most recent time a successful attempt to fetch existing data was successful.
		/// </summary>
		/// <returns>The updated.</returns>
		public virtual DateTime JR
		{
			get {
				// With no request, the minimum DateTime marks the data as never updated.
				if (CS != null)
				{
					return WebRequestProvider.jsj(CS);
				}
				return DateTime.MinValue;
			}
		}
		#endregion IViewDataObject

		#region IViewDataCache2

		/// <summary>
		/// Gets or sets the request.
		/// </summary>
		/// <value>The request.</value>
		public virtual IWebRequest<V> CS
		{
			get {
				return m_CacheableRequest;
			}

			// The old request's handlers are detached before the new ones attach, so one response
			// is never handled twice. A null value throws after the detach, leaving the old
			// request unsubscribed but still stored.
			set {
				if (m_CacheableRequest != null)
				{
					m_CacheableRequest.OnResponse	-= HandleExitingDataResponse;
					m_CacheableRequest.OnException	-= HandleExitingDataException;
				}
				value.OnResponse	+= HandleExitingDataResponse;
				value.OnException	+= HandleExitingDataException;
				m_CacheableRequest = value;
			}
		}
		#endregion IViewDataCache2

		/// <summary>
		/// Gets or sets the handler that converts the fetched result into the data object.
		/// </summary>
		public virtual ParseInputHandler ParseHandler
		{
			get {
				return m_ParseHandler;
			}

			set {
				m_ParseHandler = value;
			}
		}

		/// <summary>
		/// Gets or sets the handler that converts the data object into a list.
		/// </summary>
		public virtual ParseOutputDataToListHandler ParseDataAsListDelegate
		{
			get {
				return m_ParseDataAsListDelegate;
			}

			set {
				m_ParseDataAsListDelegate = value;
			}
		}

		/// <summary>
		/// Raised when the data object has been fetched and parsed.
		/// </summary>
		public event EHL UR;

		/// <summary>
		/// Raised when fetching or parsing the data fails.
		/// </summary>
		public event EXL VR;

		/// <summary>
		/// Raised when a result without a parse handler arrives.
		/// </summary>
		public event Action HR;

		/// <summary>
		/// Raised when a refresh starts.
		/// </summary>
		public event Action MR;

		#region IViewData2
		/// <summary>
		/// Optionally overrideable method if a fresh version of the item is available.
		/// </summary>
		public virtual void OZ(bool checkCache = false)
		{
			if (CS == null)
				return;

			OnStartRefresh();
			H data;
			// The fetch always runs. With checkCache set, the result is discarded and only the
			// provider is touched.
			data = WebRequestProvider.C(CS, checkCache);
				
			if (!checkCache)
			{
				// Existing data is replaced only when the cached copy's age has reached the
				// provider timeout. If reading that age throws, the data counts as stale.
				if (DataObject == null || ShouldUpdateData(CS))
				{
					SetDataObject(data);
				}
			}
		}

		/// <summary>
		/// Sets the data object.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void SetDataObject(H args)
		{

			if (ParseHandler != null)
			{
				DataObject = ParseHandler(args);
				if (DataObject != null)
				{
					this.OnFetchedComplete();
				}
				else
				{
					OnException (new NotSupportedException ("Could not convert cached object into url source."), CS);
				}
				return;
			}

			Action onFetched = HR;

			if (onFetched != null)
			{
				onFetched();
			}

			// A non-string result becomes empty here. It then skips both JSON parsers and is
			// reported as an exception.
			string str = args as string ?? string.Empty;

			if (!string.IsNullOrEmpty(str))
			{
				// The built-in JSON parser is tried first. Newtonsoft is the fallback only when it
				// yields null.
				DataObject = JSON.QA<U>(str);

				if (DataObject != null)
				{
					OnFetchedComplete();
					return;
				}
				
				//Try Newtonsoft
				try {
					DataObject = Newtonsoft.Json.JsonConvert.DeserializeObject<U>(str);
				} catch (Exception ex) {
					Logger.Debug ("ERROR datasource deserializing: {0}", new object[]{ ex.ToString () });
				}

				if (DataObject != null)
				{
					OnFetchedComplete();
					return;
				}
			}

			// Reached when the result is empty or neither parser produced an object. The data
			// object is left as whatever the last parse assigned.
			OnException (new NotSupportedException ("Could not convert cached object into url source."), CS);
		}

		private void OnException(object sender, IWebRequest<V> request)
		{
			EXL handler = VR;


			if (handler != null)
			{
				handler(sender);
			}

			if (request != null)
			{
				Logger.Warn("OnException Other - URL: {0}, Exception: {1}", new object[] { request.URL, sender });
			}
		}

		/// <summary>
		/// Called when a refresh starts.
		/// </summary>
		protected void OnStartRefresh()
		{
			Action handler = MR;


			if (handler != null)
			{
				handler();
			}
		}

		/// <summary>
		/// Called when the fetch is complete.
		/// </summary>
		private void OnFetchedComplete()
		{
			EHL handler = UR;


			if (handler != null)
			{
				handler();
			}
		}

		/// <summary>
		/// Determines whether the cached data of the request is outdated.
		/// </summary>
		/// <returns><c>true</c>, if the data should be updated, <c>false</c> otherwise.</returns>
		/// <param name="request">Request.</param>
		bool ShouldUpdateData(IWebRequest<V> request)
		{
			Requires.NotNull("request", request);

			try
			{
				return (DateTime.Now - this.WebRequestProvider.jsj(request) >= this.WebRequestProvider.Timeout);
			}
			catch
			{
				return true;
			}
		}

		#endregion IViewData2

		#region ParseMethods

		/// <summary>
		/// Gets the T as a list instead of a T0 item.
		/// </summary>
		/// <typeparam name="T0">Item type</typeparam>
		/// <param name="list">List of items.</param>
		public virtual bool XR<T0>(out IList<T0> list)
		{
			list = (listObj as IList<T0>);
			// Despite its name, IsListDirty true means the cached list is current. A rebuild
			// happens when there is no cached list of this element type or the flag is clear.
			if (list == null || !IsListDirty)
			{
				var data = ZS;
				var deleg = ParseDataAsListDelegate;
				if (deleg == null || data == null)
				{
					list = null;
					return false;
				}

				// When the delegate returns something that is not an IList of T0, the method
				// returns false and keeps the previous cached list.
				list = deleg(typeof(T0), data) as IList<T0>;

				if (list != null)
				{
					listObj = list;
					IsListDirty = true;
					return true;
				}
			}

			return list != null;
		}

		private void HandleExitingDataResponse(object sender, IWebResponse<V> e)
		{
			// Failed responses are only logged here. The separate exception event is what reports
			// them to listeners.
			if (e.Exception != null)
			{
				Logger.Info(e.Exception.ToString());
				return;
			}

			var data = WebRequestProvider[e.Request.ID];
			SetDataObject(data);
		}

		private void HandleExitingDataException(object sender, IWebResponse<V> e)
		{
			OnException(e.Exception, e.Request);
		}
		#endregion IViewData

		[Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
		public QTF Request
		{
			get {
				return m_Request;
			}

			set {
				m_Request = value;
			}
		}

		/// <summary>
		/// Converts the data object into a list for the requested element type. It may return null
		/// when no list applies.
		/// </summary>
		internal delegate object ParseOutputDataToListHandler(Type type, U dataObject);

		internal delegate U ParseInputHandler(H data);
	}
}

#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.StaticResources;
using MH = Pelvedor.MiscHelpers;

#endregion

namespace Pelvedor.DataAccess
{
	/// <summary>
	/// Represents a web service connection.
	/// </summary>
	[DebuggerDisplay("{Name} ({HttpMethod} {BodyContentType} {Url})")]
	sealed class WebServiceProvider : IDisposable, IScriptableProperties
	{
		/// <summary>
		/// Represents the name of the UpdateAfter xml attribute.
		/// </summary>
		internal const string UpdateAfter = "UpdateAfter";
		/// <summary>
		/// Represents the name of the RetryOnFailure xml attribute.
		/// </summary>
		internal const string RetryOnFailure = "RetryOnFailure";
		readonly ApplicationManager applicationManager;
		readonly object syncRoot = new object();

		bool disposed;
		ReadOnlyCollection<ApplicationItem> childApplicationItems;
		List<WSDataTable> dataTables;
		List<WSDataField> dataFields;
		List<ForeignStructure> foreignStructures;
		List<WSInputParameter> inputParameters;

		EventHandler<GetCompletedEventArgs> getCompleted;
		EventHandler<FetchCompletedEventArgs> fetchCompleted;
		EventHandler<FetchCompletedEventArgs> writeCompleted;
		EventHandler<UpdateCompletedEventArgs> updateCompleted;
		EventHandler invalidToken;
		EventHandler authenticationExpired;
		EventHandler noInternetConnection;
		EventHandler<ProgressEventArgs> progressChanged;

		ApplicationItem applicationItem;
		ContentTypeBody bodyContentType;
		ResultStorage result;
		AppServiceProvider serviceProvider;
		WebHeaderCollection webHeaderCollection;

		WebServiceProvider()
		{
			this.applicationManager = ServiceContainer.Resolve<ApplicationManager>();
			this.Result = new ResultStorage(this);
		}

		/// <summary>
		/// Creates a new instance with the specified application item.
		/// </summary>
		public WebServiceProvider(ApplicationItem item)
			: this()
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceLoad, item);
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.Constructor.Type, item.WidgetId);
			if (!item.WidgetId.Equals(Tokens.WidgetGet, StringComparison.OrdinalIgnoreCase)
				&& !item.WidgetId.Equals(Tokens.WidgetFetch))
				throw new ArgumentException("item");
			this.ApplicationItem = item;

		}

		#region Properties

		/// <summary>
		/// Gets or sets the application item.
		/// </summary>
		internal ApplicationItem ApplicationItem
		{
			set { applicationItem = value; }
			get { return applicationItem; }
		}

		/// <summary>
		/// Gets or sets the bodycontent type.
		/// </summary>
		internal ContentTypeBody BodyContentType
		{
			set { bodyContentType = value; }
			get { return bodyContentType; }
		}

		/// <summary>
		/// Gets the data tables of the web service's data structure.
		/// </summary>
		internal List<WSDataTable> DataTables
		{
			get
			{
				// The structure is parsed lazily under the lock. It stays null while application
				// info is still empty, so callers must handle null until then.
				lock (syncRoot)
				{
					if (dataTables == null)
						ParseDataStructure();
					return dataTables;
				}
			}
		}

		/// <summary>
		/// Gets the data fields of the web service's data structure.
		/// </summary>
		internal List<WSDataField> DataFields
		{
			get
			{
				lock (syncRoot)
				{
					if (dataFields == null)
						ParseDataStructure();
					return dataFields;
				}
			}
		}

		internal bool DisableCaching
		{
			get
			{
				// Every flag below reads the item's string attribute. A missing value is treated
				// as false, unless the ToBoolean helper says otherwise.
				return (this[Tokens.DisableCaching] as string).ToBoolean();
			}
		}

		internal List<ForeignStructure> ForeignStructures
		{
			get
			{
				lock (syncRoot)
				{
					if (foreignStructures == null)
						ParseDataStructure();
					return foreignStructures;
				}
			}
		}

		/// <summary>
		/// Gets the duration for which the result should be cached
		/// </summary>
		internal TimeSpan? Duration
		{
			get
			{
				int duration = (this[Tokens.Duration] as string).ToInt();
				// A duration of zero or less means no expiry is set. Example: "90" gives 90
				// seconds.
				return duration > 0 ?new TimeSpan?(TimeSpan.FromSeconds(duration)): null;
			}
		}

		internal bool FetchAll
		{
			get
			{
				return StringHelper.IfEmpty(this[Tokens.FetchAll], Tokens.DefaultFetchAll).ToBoolean();
			}
		}

		/// <summary>
		/// Gets the currently logged in user's child applications.
		/// </summary>
		internal ReadOnlyCollection<ApplicationItem> ChildApplicationItems
		{
			get
			{
				lock (syncRoot)
				{
					if (childApplicationItems == null)
						childApplicationItems = new ReadOnlyCollection<ApplicationItem>(this.ApplicationItem.Children.Where(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(Tokens.WidgetCommand, StringComparison.OrdinalIgnoreCase)).ToList());
					return childApplicationItems;
				}
			}
		}

		/// <summary>
		/// Gets the id of this object;
		/// </summary>
		internal Guid Id
		{
			get { return this.ApplicationItem.Id; }
		}

		/// <summary>
		/// Gets a list of possible input parameters.
		/// </summary>
		internal List<WSInputParameter> InputParameters
		{
			get
			{
				lock (syncRoot)
				{
					if (inputParameters == null)
						ParseInputParameters();
					return inputParameters;
				}
			}
		}

		/// <summary>
		/// Gets whether the web service should be called the first time we fetch data.
		/// </summary>
		internal bool IsLazy
		{
			get
			{
				return (this[Tokens.IsLazy] as string).ToBoolean();
			}
			// The setter writes the same IsLazy attribute that the getter reads.
			set { this[Tokens.IsLazy] = value.ToString(); }
		}

		internal bool IsTemplate
		{
			get
			{
				return (this[Tokens.Template] as string).ToBoolean();
			}
		}

		internal bool IsWriteOnly
		{
			get
			{
				return (this[Tokens.IsWriteOnly] as string).ToBoolean();
			}
		}

		/// <summary>
		/// Gets the caption for the webservice.
		/// </summary>
		internal string Caption
		{
			get { return ApplicationItem.Caption; }
		}

		/// <summary>
		/// Gets the current method.
		/// </summary>
		internal DataProviderMethod HttpMethod
		{
			get
			{
				// An empty method attribute falls back to Tokens.Type before the integer is mapped
				// onto the enum.
				return (DataProviderMethod)Enum.ToObject(typeof(DataProviderMethod), StringHelper.IfEmpty(ApplicationItem[Tokens.HttpMethod], Tokens.Type).ToInt());
			}
		}

		/// <summary>
		/// Gets the execution result.
		/// </summary>
		[ScriptProperty("Result")]
		internal ResultStorage Result
		{
			get { return result; }
			private set { result = value; }
		}

		/// <summary>
		/// Gets or sets the application's serviceprovider.
		/// </summary>
		internal AppServiceProvider ServiceProvider
		{
			get { return serviceProvider; }
			set { serviceProvider = value; }
		}

		/// <summary>
		/// Gets the url template.
		/// </summary>
		internal string Url
		{
			get { return this[Tokens.Url]; }
		}

		/// <summary>
		/// Gets or sets the webheadercollection.
		/// </summary>
		internal WebHeaderCollection WebHeaderCollection
		{
			get { return webHeaderCollection; }
			set { webHeaderCollection = value; }
		}


		/// <summary>
		/// Gets whether the write-only web service supports paging.
		/// </summary>
		internal bool ReadyToExecute
		{
			get
			{
				// Bail out if it is not a write-only webservice.
				if (!IsWriteOnly)
					return false;
				if (InputParameters.Any(inputParameter => inputParameter.DataTypeId.HasValue && inputParameter.DataTypeId.Value == LLManager.PAGINGID))
					return true;
				if (DataFields.Any(dataField => dataField.DataTypeId == LLManager.NEXTPAGEID))
					return true;
				if (DataFields.Any(dataField => dataField.DataTypeId == LLManager.COUNTERID))
					return true;
				return false;
			}
		}

		/// <summary>
		/// Gets/sets the IOrderedDictionary content.
		/// </summary>
		/// <param name="key">IOrderedDictionary content.</param>
		/// <returns>The IOrderedDictionary content.</returns>
		internal string this[string key]
		{
			get { return ApplicationItem[key]; }
			set { ApplicationItem[key] = value; }
		}
		#endregion

		#region Events
		/// <summary>
		/// Represents the event fired when the webservice execution is successfully completed.
		/// </summary>
		internal event EventHandler<GetCompletedEventArgs> GetCompleted
		{
			add
			{
				// Lock-free add: the combined delegate is swapped in with CompareExchange, and the
				// loop retries when another thread changed the field in between. The same pattern
				// is used for every event below.
				EventHandler<GetCompletedEventArgs> eh = this.getCompleted;
				EventHandler<GetCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<GetCompletedEventArgs> eh3 = (EventHandler<GetCompletedEventArgs>)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.getCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler<GetCompletedEventArgs> eh = this.getCompleted;
				EventHandler<GetCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<GetCompletedEventArgs> eh3 = (EventHandler<GetCompletedEventArgs>)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.getCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
		}

		/// <summary>
		/// Represents the event fired when the webservice execution is successfully completed.
		/// </summary>
		internal event EventHandler<FetchCompletedEventArgs> FetchCompleted
		{
			add
			{
				EventHandler<FetchCompletedEventArgs> eh = this.fetchCompleted;
				EventHandler<FetchCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<FetchCompletedEventArgs> eh3 = (EventHandler<FetchCompletedEventArgs>)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.fetchCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler<FetchCompletedEventArgs> eh = this.fetchCompleted;
				EventHandler<FetchCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<FetchCompletedEventArgs> eh3 = (EventHandler<FetchCompletedEventArgs>)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.fetchCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
		}
		/// <summary>
		/// Represents the event fired when the webservice write is completed.
		/// </summary>
		internal event EventHandler<FetchCompletedEventArgs> WriteCompleted
		{
			add
			{
				EventHandler<FetchCompletedEventArgs> eh = this.writeCompleted;
				EventHandler<FetchCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<FetchCompletedEventArgs> eh3 = (EventHandler<FetchCompletedEventArgs>)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.writeCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler<FetchCompletedEventArgs> eh = this.writeCompleted;
				EventHandler<FetchCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<FetchCompletedEventArgs> eh3 = (EventHandler<FetchCompletedEventArgs>)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.writeCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
		}

		internal event EventHandler<UpdateCompletedEventArgs> UpdateCompleted
		{
			add
			{
				EventHandler<UpdateCompletedEventArgs> eh = this.updateCompleted;
				EventHandler<UpdateCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<UpdateCompletedEventArgs> eh3 = (EventHandler<UpdateCompletedEventArgs>)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.updateCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler<UpdateCompletedEventArgs> eh = this.updateCompleted;
				EventHandler<UpdateCompletedEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<UpdateCompletedEventArgs> eh3 = (EventHandler<UpdateCompletedEventArgs>)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.updateCompleted, eh3, eh2);
				}
				while (eh != eh2);
			}
		}


		internal event EventHandler InvalidToken
		{
			add
			{
				EventHandler eh = this.invalidToken;
				EventHandler eh2;
				do
				{
					eh2 = eh;
					EventHandler eh3 = (EventHandler)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.invalidToken, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler eh = this.invalidToken;
				EventHandler eh2;
				do
				{
					eh2 = eh;
					EventHandler eh3 = (EventHandler)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.invalidToken, eh3, eh2);
				}
				while (eh != eh2);
			}
		}

		internal event EventHandler AuthenticationExpired
		{
			add
			{
				EventHandler eh = this.authenticationExpired;
				EventHandler eh2;
				do
				{
					eh2 = eh;
					EventHandler eh3 = (EventHandler)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.authenticationExpired, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler eh = this.authenticationExpired;
				EventHandler eh2;
				do
				{
					eh2 = eh;
					EventHandler eh3 = (EventHandler)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.authenticationExpired, eh3, eh2);
				}
				while (eh != eh2);
			}
		}

		internal event EventHandler NoInternetConnection
		{
			add
			{
				EventHandler eh = this.noInternetConnection;
				EventHandler eh2;
				do
				{
					eh2 = eh;
					EventHandler eh3 = (EventHandler)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.noInternetConnection, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler eh = this.noInternetConnection;
				EventHandler eh2;
				do
				{
					eh2 = eh;
					EventHandler eh3 = (EventHandler)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.noInternetConnection, eh3, eh2);
				}
				while (eh != eh2);
			}
		}

		internal event EventHandler<ProgressEventArgs> ProgressChanged
		{
			add
			{
				EventHandler<ProgressEventArgs> eh = this.progressChanged;
				EventHandler<ProgressEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<ProgressEventArgs> eh3 = (EventHandler<ProgressEventArgs>)Delegate.Combine(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.progressChanged, eh3, eh2);
				}
				while (eh != eh2);
			}
			remove
			{
				EventHandler<ProgressEventArgs> eh = this.progressChanged;
				EventHandler<ProgressEventArgs> eh2;
				do
				{
					eh2 = eh;
					EventHandler<ProgressEventArgs> eh3 = (EventHandler<ProgressEventArgs>)Delegate.Remove(eh2, value);
					eh = System.Threading.Interlocked.CompareExchange(ref this.progressChanged, eh3, eh2);
				}
				while (eh != eh2);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Clears the cached result and executes the web service directly.
		/// Should be used from the scripting interface.
		/// </summary>
		[ScriptFunction("Flush")]
		internal void ClearCache()
		{
			// Deleting the cache entry and the rows held in the current application info makes
			// Execute go to the server.
			MH.DeleteCache(ApplicationManager.Instance.GetCacheKey(this));
			List<DataTableContent> cachedResult = applicationManager.CurrentApplicationInfo.GetDataById(this.Id);
			if (cachedResult != null)
				cachedResult.ForEach((contentItem) => applicationManager.CurrentApplicationInfo.CmsData.Remove(contentItem.Id));
			var result = Execute();
		}

		/// <summary>
		/// Executes the web service directly.
		/// Should be used from the scripting interface.
		/// </summary>
		[ScriptFunction("Execute")]
		internal ReadOnlyCollection<DataTableContent> Execute()
		{
			// A write-only service with unassigned parameters is not sent. Null means nothing was
			// executed.
			if (IsWriteOnly)
			{
				// If the command cannot be executed.
				if (!CanExecuteCommand())
				{
					Tracer.Debug(LogCategory.WebServiceProvider.Execute.NotReadyToExecuteFormat);
					return null; // Bail out.
				}
			}
			return Execute(true);
		}

		/// <summary>
		/// Executes the web service.
		/// </summary>
		/// <param name="sendAutomatically">Should we send the request to the host?</param>
		/// <returns>value</returns>
		internal ReadOnlyCollection<DataTableContent> Execute(bool sendAutomatically)
		{
			// Check cache.
			if (!IsWriteOnly)
			{
				// Cached rows are returned only when there is at least one per data table and
				// every row is still valid. Otherwise the service is refreshed.
				List<DataTableContent> result = applicationManager.CurrentApplicationInfo.GetDataById(this.Id);
				if (result != null)
				{
					// If there are rows in the resultset.
					if (result.Count > 0)
					{
						if (result.Count >= DataTables.Count)
						{
							// If all rows are valid then return this result.
							if (result.All((contentItem) => contentItem.IsValidContent))
							{
								return new ReadOnlyCollection<DataTableContent>(result);
							}
						}
					}
				}
			}

			UpdateManager updateManager = ServiceContainer.Resolve<UpdateManager>();
			// For a write-only service with caching disabled, the stored result is deleted from
			// the cache and from CmsData before sending. Sending is then forced whatever the
			// caller passed.
			if (IsWriteOnly)
			{
				// If caching is disabled then the cache should be flushed.
				if (DisableCaching)
				{
					// Remove existing resultset.
					MH.DeleteCache(ApplicationManager.Instance.GetCacheKey(this));

					List<DataTableContent> cachedResult = applicationManager.CurrentApplicationInfo.GetDataById(this.Id);
					if (cachedResult != null)
					{
						if (cachedResult.Count > 0)
						{
							cachedResult.ForEach((contentItem) => applicationManager.CurrentApplicationInfo.CmsData.Remove(contentItem.Id));
						}
					}
					sendAutomatically = true;
				}
			}

			DataSet result2 = updateManager.Refresh(this, sendAutomatically);
			if (result2 != null)
			{
				if (IsWriteOnly)
				{
					// A write-only, uncached service saves nothing and returns null even when data
					// was received.
					if (DisableCaching)
						return null;
				}
				updateManager.SaveResult(result2, this, true);
			}

			// If this is not a write-only service or something was received from the server.
			if (!IsWriteOnly || result2 != null)
			{
				List<DataTableContent> result3 = applicationManager.CurrentApplicationInfo.GetDataById(this.Id);
				if (result3 != null)
				{
					return new ReadOnlyCollection<DataTableContent>(result3);
				}
			}
			return null;
		}

		/// <summary>
		/// Resets the paging parameters to their default values.
		/// </summary>
		internal void EnsureSane()
		{
			List<WSInputParameter> inputParameters = this.InputParameters.Where(p => p.DataTypeId.HasValue && p.DataTypeId.Value == LLManager.PAGINGID).ToList();
			if (inputParameters.Count > 0)
			{
				foreach (WSInputParameter item in inputParameters)
				{
					item.SetValue(item.DefaultValue, true);
				}
			}
		}

		/// <summary>
		/// Executes the web service through the application manager.
		/// </summary>
		internal void Fetch()
		{
			ApplicationManager.Instance.ExecuteDataProvider(this);
		}

		/// <summary>
		/// Tries to get the value needed to fetch the next page.
		/// </summary>
		/// <param name="index">out parameter</param>
		/// <param name="pageId">out parameter</param>
		/// <returns>Whether a next page can be fetched.</returns>
		internal bool TryGetPagingInputParameter(out string index, out Guid pageId)
		{
			index = string.Empty;
			pageId = Guid.Empty;
			// Paging has three strategies, tried in order: a page-number parameter, a next-page
			// field in the last received row, and a counter field copied into the counter
			// parameter. Whichever answers first decides pageId.
			WSInputParameter inputParameter = InputParameters.Where(p => p.DataTypeId.HasValue && p.DataTypeId.Value == LLManager.PAGINGID).FirstOrDefault();
			if (inputParameter != null)
			{
				int currentPage = inputParameter.GetValue().ToInt();
				// A negative page number turns off page-number paging and lets the field-based
				// strategies run. Example: page 2 becomes 3 and pageId is PAGINGID.
				if (currentPage >= 0)
				{
					// The page parameter moves forward before the request is made, so calling this
					// twice skips a page.
					inputParameter.SetValue(currentPage + 1, false);
					pageId = LLManager.PAGINGID;
					return true;
				}
			}

			// The next page can be referenced by a field in the received data.
			WSDataField nextPageField = DataFields.Where(f => f.DataTypeId == LLManager.NEXTPAGEID).FirstOrDefault();
			if (nextPageField != null)
			{
				DataTableContent content = ApplicationManager.Instance.CurrentApplicationInfo.GetDataById(this.Id).Where(c => c.DataTableId.HasValue && c.DataTableId.Value == nextPageField.DataTableId).FirstOrDefault();
				if (content != null)
				{
					if (content.Last != null)
					{
						index = content.Last.GetPropertyValueByDataFieldId<CMSListContent>(nextPageField).ToSafeString();
						pageId = LLManager.NEXTPAGEID;
						// An empty next-page value means the last page was reached, and the
						// counter strategy is not tried.
						return !string.IsNullOrEmpty(index);
					}
				}
			}

			// Try to see if the counter is populated as field in datatable.
			WSDataField counterField = DataFields.Where(f => f.DataTypeId == LLManager.COUNTERID).FirstOrDefault();
			if (counterField != null)
			{
				DataTableContent content = ApplicationManager.Instance.CurrentApplicationInfo.GetDataById(this.Id).Where(c => c.DataTableId.HasValue && c.DataTableId.Value == counterField.DataTableId).FirstOrDefault();
				if (content != null)
				{
					if (content.Last != null)
					{
						string counter = content.Last.GetPropertyValueByDataFieldId<CMSListContent>(counterField).ToSafeString();
						// An empty counter ends paging.
						if (string.IsNullOrEmpty(counter))
							return false;
						WSInputParameter currentPageParameter = InputParameters.Where(p => p.DataTypeId.HasValue && p.DataTypeId.Value == LLManager.COUNTERID).FirstOrDefault();
						if (currentPageParameter != null)
						{
							index = counter;
							currentPageParameter.SetValue(counter, false);
							pageId = LLManager.COUNTERID;
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Update the reference id.
		/// </summary>
		/// <param name="newData">The to extract new reference id from.</param>
		internal void UpdateReferenceId(DataSet newData)
		{
			// Only a GET with no data reports a failed fetch. Otherwise GetCompleted fires even
			// when newData is null.
			if (HttpMethod == DataProviderMethod.GET)
			{
				if (newData == null)
				{
					OnFetchCompleted(null);
					return;
				}
			}
			if (newData != null)
			{
				ApplicationManager.Instance.InsertContent(newData, this, true);
			}
			if (getCompleted != null)
				getCompleted(this, new GetCompletedEventArgs(newData));
		}

		/// <summary>
		/// Update the operation id.
		/// </summary>
		/// <param name="newData">The to extract new operation id from.</param>
		internal void UpdateOperationId(DataSet newData)
		{
			if (newData != null)
				ApplicationManager.Instance.InsertContent(newData, this, false);

			// If the counter field of the received data is empty then there are no more rows.
			bool hasMoreData = true;
			WSDataField counterField = DataFields.Where(f => f.DataTypeId == LLManager.COUNTERID).FirstOrDefault();
			if (counterField != null)
			{
				DataTableContent content = (ApplicationManager.Instance.CurrentApplicationInfo.GetDataById(this.Id) ?? new List<DataTableContent>()).Where(c => c.DataTableId.HasValue && c.DataTableId.Value == counterField.DataTableId).FirstOrDefault();
				if (content != null)
				{
					if (content.Last != null)
					{
						string counter = content.Last.GetPropertyValueByDataFieldId<CMSListContent>(counterField).ToSafeString();
						hasMoreData = !string.IsNullOrEmpty(counter);
					}
				}
			}
			if (updateCompleted != null)
				updateCompleted(this, new UpdateCompletedEventArgs(newData, hasMoreData));
		}

		internal void OnWriteCompleted(Exception exception = null)
		{
			if (writeCompleted != null)
				writeCompleted(this, new FetchCompletedEventArgs(exception));
		}

		/// <summary>
		/// Fires off the nointernetconnection event.
		/// </summary>
		internal void FireNoInternetConnection()
		{
			if (noInternetConnection != null)
				noInternetConnection(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Fires off the fetchcompleted part of the query.
		/// </summary>
		internal void OnFetchCompleted(Exception exception = null)
		{
			// Errors from handlers and logging are swallowed here, so a failing listener never
			// reaches the caller reporting completion.
			try
			{
				var webException = exception as WebException;
				if (webException != null)
				{
					if (webException.Response != null)
					{
						var webResponse = webException.Response as HttpWebResponse;
						if (webResponse != null)
						{
							if (webResponse.StatusCode == HttpStatusCode.Unauthorized)
							{
								// Warn the user that the authentication data has expired.
								if (authenticationExpired != null)
									authenticationExpired(this, System.EventArgs.Empty);
							}
						}
						// The error body is read only for logging, and the using block disposes
						// the response stream afterwards.
						var stream = webException.Response.GetResponseStream();
						using (var sr = new StreamReader(stream))
						{
							Tracer.Debug(LogCategory.WebServiceProvider.Execute.RequestFailedFormat, GetUrl(), sr.ReadToEnd());
						}
					}
				}

				if (fetchCompleted != null)
					fetchCompleted(this, new FetchCompletedEventArgs(exception));
			}
			catch (Exception ex)
			{
				Tracer.Error(LogCategory.WebServiceProvider.OnFetchCompleted.ExceptionFormat, ex.ToString());
			}
		}

		/// <summary>
		/// Fires off the invalidtoken event.
		/// </summary>
		internal void FireInvalidToken()
		{
			if (invalidToken != null)
				invalidToken(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Fires off the progresschanged event.
		/// Valid values for progress are from 0 - 100.
		/// </summary>
		internal void OnProgressChanged(int progress)
		{
			OnProgressChanged(progress, string.Empty);
		}

		/// <summary>
		/// Fires off the progresschanged event.
		/// Valid values for progress are from 0 - 100.
		/// </summary>
		internal void OnProgressChanged(int progress, string message)
		{
			// Out-of-range progress is still raised to listeners. The returned flag is not used to
			// stop it.
			Guard.ArgumentAtLeast(LogCategory.WebServiceProvider.OnProgressChanged.ProgressFormat, progress, 0);
			bool isNotValidProgressValue = Guard.ArgumentAtMost(LogCategory.WebServiceProvider.OnProgressChanged.ProgressFormat, progress, 100);
			if (progressChanged != null)
				progressChanged(this, new ProgressEventArgs(progress, message));
		}
		#endregion

		/// <summary>
		/// Gets the data fields that belong to the specified data table.
		/// </summary>
		/// <param name="dataTable">The parent data table.</param>
		/// <returns>value</returns>
		internal IEnumerable<WSDataField> GetChildrenFields(WSDataTable dataTable)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.GetChildrenFields.LayoutManagerFormat, dataTable);
			lock (syncRoot)
			{
				// The query is deferred, so it runs after the lock is released and reads the
				// dataFields field directly. It throws when the structure has not been parsed yet.
				return dataFields.Where(f => f.DataTableId == dataTable.Id);
			}
		}

		/// <summary>
		/// Parse webservice inputparameters
		/// </summary>
		void ParseInputParameters()
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.CurrentApplicationInfo, applicationManager.CurrentApplicationInfo);
			// While application info is still empty, nothing is parsed and the field stays null,
			// so a later access tries again.
			if (applicationManager.CurrentApplicationInfo == ApplicationInfo.Empty)
			{
				Tracer.Warning(LogCategory.WebServiceProvider.WaitingInformationFormat);
				return;
			}
			lock (syncRoot)
			{
				// If all data has been intialized.
				if (inputParameters != null)
				{
					Tracer.Debug(LogCategory.WebServiceProvider.ParseInputParameters.AbortingFormat);
					return;
				}

				// The list is assigned before parsing, so a parse that fails partway leaves a
				// partial list that is never parsed again.
				inputParameters = new List<WSInputParameter>();

				string xmlString = this[Tokens.InputParameter];
				if (string.IsNullOrEmpty(xmlString))
				{
					Tracer.Debug(LogCategory.WebServiceProvider.ParseInputParameters.MissingOptionalDataFormat);
					return;
				}

				// Parse the xml string.
				XDocument xdoc = XDocument.Parse(xmlString);
				if (xdoc == null)
				{
					Tracer.Warning(LogCategory.WebServiceProvider.ParseInputParameters.InformationFormat, this.Caption);
					return;
				}

				XElement formWebServiceElement = xdoc.Element(XName.Get(Tokens.FormWebService));
				if (formWebServiceElement == null)
				{
					Tracer.Warning(LogCategory.WebServiceProvider.ParseInputParameters.MissingElementFormat, this.Caption);
					return;
				}

				// Go through all input parameters.
				foreach (XElement webServiceParameterElement in formWebServiceElement.Elements(XName.Get(Tokens.WebServiceParameter)))
					ParseInputParameter(webServiceParameterElement);

				// Read the content type of the request body.
				BodyContentType = (ContentTypeBody)Enum.Parse(typeof(ContentTypeBody), CommonHelpers.GetXMLValue(formWebServiceElement, Tokens.Kind, Tokens.Type, true));
			}
		}

		/// <summary>
		/// Parse the webservice data structure.
		/// </summary>
		void ParseDataStructure()
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.CurrentApplicationInfo, applicationManager.CurrentApplicationInfo);
			if (applicationManager.CurrentApplicationInfo == ApplicationInfo.Empty)
			{
				Tracer.Warning(LogCategory.WebServiceProvider.ParseDataStructure.WaitingFormat);
				return;
			}
			lock (syncRoot)
			{
				// If all data has been intialized.
				if (dataFields != null || dataTables != null || foreignStructures != null)
				{
					Tracer.Debug(LogCategory.WebServiceProvider.ParseDataStructure.AbortingFormat);
					return;
				}

				dataFields = new List<WSDataField>();
				dataTables = new List<WSDataTable>();
				foreignStructures = new List<ForeignStructure>();

				string xmlString = this[Tokens.DataStructure];
				if (string.IsNullOrEmpty(xmlString))
				{
					Tracer.Debug(LogCategory.WebServiceProvider.ParseDataStructure.MissingDataFormat);
					return;
				}

				// Parse the xml string.
				XDocument xdoc = XDocument.Parse(xmlString);
				if (xdoc == null)
				{
					Tracer.Debug(LogCategory.WebServiceProvider.ParseDataStructure.InvalidXmlFormat);
					return;
				}

				XElement formWebServiceElement = xdoc.Element(XName.Get(Tokens.FormWebService));
				if (formWebServiceElement == null)
				{
					Tracer.Debug(LogCategory.WebServiceProvider.ParseDataStructure.MissingElementFormat);
					return;
				}

				// Go through all datatables.
				foreach (XElement formWebServiceInParameterPathElement in formWebServiceElement.Elements(XName.Get(Tokens.InputParameterPath)))
					ParseDataTable(formWebServiceInParameterPathElement);

				// Go through all foreign structures.
				foreach (XElement foreignStructureElement in formWebServiceElement.Elements(XName.Get(Tokens.ForeignStructure)))
					ParseForeignStructure(foreignStructureElement);

				// Register the tables and fields within the current application.
				DataTables.ForEach(dataTable =>
				{
					// The tables and fields are shared with the whole application. The Contains
					// checks keep repeated parses from adding duplicates.
					if (!applicationManager.CurrentApplicationInfo.DataTables.Contains(dataTable))
						applicationManager.CurrentApplicationInfo.DataTables.Add(dataTable);
				});
				DataFields.ForEach(dataField =>
				{
					if (!applicationManager.CurrentApplicationInfo.DataFields.Contains(dataField))
						applicationManager.CurrentApplicationInfo.DataFields.Add(dataField);
				});
			}
		}

		/// <summary>
		/// Parse the datatable.
		/// </summary>
		/// <param name="xitem"></param>
		void ParseDataTable(XElement xitem)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.ParseDataTable.LatestTableFormat, xitem);
			if (!xitem.Name.LocalName.Equals(Tokens.InputParameterPath, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException(LogCategory.WebServiceProvider.ParseDataTable.InvalidElementFormat);

			// First create the table that is the parent.
			var dataTable = new WSDataTable
			{
				Id = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.Id, string.Empty, false).ToGuid(),
				Name = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.Name, string.Empty, false).ToSafeString(),
				Path = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.Path, string.Empty, false).ToSafeString(),
				DisplayName = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.DisplayName, string.Empty, true).ToSafeString(),
				IsArray = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.IsArray, Tokens.Type, true).ToBoolean()
			};
			this.dataTables.Add(dataTable);

			// If the current element does not have any child elements.
			if (!xitem.HasElements)
				return;

			foreach (XElement childElement in xitem.Elements())
			{
				// Go through all the fields in the datatable.
				if (childElement.Name.LocalName.Equals(Tokens.DataField.FieldSet, StringComparison.OrdinalIgnoreCase))
				{
					ParseDataField(childElement, dataTable);
				}
				// Go through all child tables.
				else if (childElement.Name.LocalName.Equals(Tokens.InputParameterPath, StringComparison.OrdinalIgnoreCase))
				{
					// Nested tables are flattened into the same list. A child's fields take the
					// child's id, not the parent's.
					ParseDataTable(childElement);
				}
			}
		}

		/// <summary>
		/// Parse datafields
		/// </summary>
		/// <param name="xitem"></param>
		/// <param name="xParent"></param>
		void ParseDataField(XElement xitem, WSDataTable xParent)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.ParseDataField.LatestFieldSetFormat, xitem);
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.GetChildrenFields.LayoutManagerFormat, xParent);
			if (!xitem.Name.LocalName.Equals(Tokens.DataField.FieldSet, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException(LogCategory.WebServiceProvider.InvalidElementFormat);

			var dataField = new WSDataField
			{
				Id = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.Id, string.Empty, false).ToGuid(),
				Name = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.Name, string.Empty, false).ToSafeString(),
				Path = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.Path, string.Empty, false).ToSafeString(),
				DisplayName = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.DisplayName, Caption, true).ToSafeString(),
				IsForeign = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.IsForeign, Tokens.False, true).ToBoolean(),
				DataTypeId = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.DataTypeId, string.Empty, false).ToGuid(),
				DataTableId = xParent.Id,
				IsVisible = true,
				IsMultilingual = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.IsMultilingual, Tokens.False, true).ToBoolean(),
				Order = 0
			};

			Guid? foreignDataTableId = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.ForeignDataTableId, string.Empty, true).ToNullableGuid();
			if (foreignDataTableId.HasValue)
				dataField.ForeignDataTableId = foreignDataTableId.Value;
			Guid? foreignDataFieldId = CommonHelpers.GetXMLValue(xitem, Tokens.DataField.ForeignDataFieldId, string.Empty, true).ToNullableGuid();
			if (foreignDataFieldId.HasValue)
				dataField.ForeignDataFieldId = foreignDataFieldId.Value;

			// Any error while reading extra properties is dropped, but the field itself is still
			// added.
			try
			{
				if (xitem.HasElements)
				{
					foreach (XElement potentialKeyControl in xitem.Elements())
					{
						var properties = new List<ExtraProperty>();

						// Get all attributes for the key.
						IEnumerable<XElement> controlElements = potentialKeyControl.Elements();
						foreach (XElement controlElement in controlElements)
						{
							properties.Add(new ExtraProperty(controlElement.Attributes().ToDictionary(item => item.Name.LocalName, item => item.Value)));
						}
						// Add the properties.
						dataField.ExtraProperties[potentialKeyControl.Name.LocalName] = properties;
					}
				}
			}
			catch (Exception)
			{
			}

			this.dataFields.Add(dataField);
		}

		/// <summary>
		/// Parse webservice input parameter
		/// </summary>
		/// <param name="xitem"></param>
		void ParseInputParameter(XElement xitem)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.ParseInputParameter.ParameterFormat, xitem);
			if (!xitem.Name.LocalName.Equals(Tokens.WebServiceParameter, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException(LogCategory.WebServiceProvider.ParseInputParameter.InvalidElementFormat);

			var inputParameter = WSInputParameter.Create(xitem, this);
			lock (syncRoot)
			{
				inputParameters.Add(inputParameter);
			}
		}

		/// <summary>
		/// Parse foreing structure
		/// </summary>
		/// <param name="xitem"></param>
		void ParseForeignStructure(XElement xitem)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.ParseForeignStructure.LatestForeignKeyFormat, xitem);
			if (!xitem.Name.LocalName.Equals(Tokens.ForeignStructure, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException(LogCategory.WebServiceProvider.InvalidElementFormat);
			var item = new ForeignStructure
			{
				Prefix = CommonHelpers.GetXMLValue(xitem, Tokens.Prefix, string.Empty, true).ToSafeString(),
				Uri = CommonHelpers.GetXMLValue(xitem, Tokens.Uri, string.Empty, true).ToSafeString()
			};

			foreignStructures.Add(item);
		}

		/// <summary>
		/// Assign a value to a parameter, which is usually done from the scripting interface.
		/// </summary>
		/// <param name="parameterName">Parameter name.</param>
		/// <param name="parameterValue">Parameter value.</param>
		[ScriptFunction("SetParameterValue")]
		internal void SetParameterValue(string parameterName, object parameterValue)
		{
			SetParameterValue(parameterName, parameterValue, false);
		}

		/// <summary>
		/// Assign a value to a parameter.
		/// </summary>
		/// <param name="parameterName">Parameter name.</param>
		/// <param name="parameterValue">Parameter value.</param>
		/// <param name="removeDefaultValue">Determins whether the default value should be removed.</param>
		internal void SetParameterValue(string parameterName, object parameterValue, bool removeDefaultValue)
		{
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.SetParameterValue.ParameterNameFormat, parameterName);

			// Find the correct inputparameter.
			WSInputParameter inputParameter = null;
			lock (syncRoot)
			{
				// Parameter lookup ignores case. An unknown name is only logged.
				inputParameter = InputParameters.FirstOrDefault(ip => string.Equals(ip.Name, parameterName, StringComparison.OrdinalIgnoreCase));
				if (inputParameter == null)
				{
					Tracer.Warning(LogCategory.WebServiceProvider.SetParameterValue.NameFormat, parameterName);
					return;
				}

				// Set the value.
				inputParameter.SetValue(parameterValue, false);
				if (removeDefaultValue)
					inputParameter.DefaultValue = null;
			}
		}

		/// <summary>
		/// Gets the url
		/// </summary>
		/// <returns></returns>
		internal string GetUrl()
		{
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.GetUrl.InitialFormat, Url);
			try
			{
				List<WSInputParameter> inputParameters = null;
				UriBuilder url = null;

				// Create url.
				try
				{
					url = new UriBuilder(Url);
				}
				catch
				{
				}
				// Parsing the URL as a whole failed, which happens when it starts with a template
				// placeholder. The leading placeholder is swapped for the matching template
				// parameter's value and parsing is tried again.
				if (url == null)
				{
					Tracer.Warning(LogCategory.WebServiceProvider.GetUrl.ParseFormat);
					if (Url.StartsWith(LogCategory.WebServiceProvider.GetUrl.ContentFormat))
					{
						// Get templateparameter.
						string tempUrl = Url;
						inputParameters = this.InputParameters.ToList();
						string templateParameterName = tempUrl.Substring(0, tempUrl.IndexOf(LogCategory.WebServiceProvider.GetUrl.Parameter)).TrimStart('{');
						WSInputParameter templateParameter = inputParameters.Where(ip => ip.Name == templateParameterName && ip.ParameterType == WSParamterType.Template).FirstOrDefault();
						// Throws when no template parameter has that name. The outer catch then
						// logs it and returns the raw template.
						string actualValue = templateParameter.GetValue() as string;
						tempUrl = tempUrl.Replace(tempUrl.Substring(0, tempUrl.IndexOf(LogCategory.WebServiceProvider.GetUrl.Parameter) + 1), actualValue);
						url = new UriBuilder(tempUrl);
						if (url == null)
							Tracer.Fatal(LogCategory.WebServiceProvider.GetUrl.FormatInformation);
					}
					// Unparseable URLs without a leading placeholder are returned unchanged as the
					// template.
					if (url == null)
						return Url;
				}

				// Configure application parameters.
				if (inputParameters == null)
					inputParameters = this.InputParameters;
				// Missing required parameters are only logged. The URL is still built, with empty
				// values in their place.
				if (inputParameters.Any(p => p.IsRequired && (p.GetValue() == null || string.IsNullOrEmpty(p.GetValue().ToSafeString()))))
				{
					Tracer.Debug(LogCategory.WebServiceProvider.GetUrl.RequiredFormat);
					foreach (WSInputParameter parameter in inputParameters.Where(p => p.IsRequired && (p.GetValue() == null || string.IsNullOrEmpty(p.GetValue().ToSafeString()))))
					{
						Tracer.Debug(LogCategory.WebServiceProvider.GetUrl.InvisibleFormat, parameter.Name);
					}
				}

				// Query values are set before template values. SetUriParameters unescapes only
				// placeholder braces, so values added here keep their encoding.
				SetQueryStringParameters(url, inputParameters);
				url = SetUriParameters(url, inputParameters);
				return url.ToString();
			}
			catch (Exception ex)
			{
				Tracer.Debug(ex);
				return Url;
			}
		}

		/// <summary>
		/// Gets the header collection.
		/// </summary>
		/// <returns>value</returns>
		internal WebHeaderCollection GetWebHeaderCollection()
		{
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.GetUrl.InitialFormat, Url);
			List<WSInputParameter> inputParameters = InputParameters.ToList();
			if (inputParameters.Count == 0) return new WebHeaderCollection();
			List<WSInputParameter> httpheaders = inputParameters.Where(p => p.ParameterType == WSParamterType.Header).ToList();
			if (httpheaders.Count == 0) return new WebHeaderCollection();

			// Create webheaderlist if it does not exist.
			WebHeaderCollection webHeaderCollection = WebHeaderCollection ?? new WebHeaderCollection();

			foreach (WSInputParameter item in httpheaders)
			{
				webHeaderCollection.Add(item.Name, item.GetValue().ToSafeString());
			}
			return webHeaderCollection;
		}

		/// <summary>
		/// Gets the request body.
		/// </summary>
		/// <returns>value</returns>
		internal string GetXMLRequest()
		{
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.GetUrl.InitialFormat, Url);
			List<WSInputParameter> inputParameters = InputParameters.ToList();
			if (inputParameters.Count == 0)
				return string.Empty;
			List<WSInputParameter> bodyParameters = inputParameters.Where(p => p.ParameterType == WSParamterType.Body).ToList();
			if (bodyParameters.Count == 0)
				return string.Empty;

			// Always true at this point. Only Json and FormUrlEncoded produce a body, and any
			// other content type gives an empty body.
			if (bodyParameters.Count >= 1)
			{
				switch (BodyContentType)
				{
					case ContentTypeBody.Json:
						{
							var json = new Newtonsoft.Json.Linq.JObject();
							foreach (WSInputParameter bodyParameter in bodyParameters)
								json.Add(new Newtonsoft.Json.Linq.JProperty(bodyParameter.Name, bodyParameter.GetValue()));
							return json.ToString();
						}
					case ContentTypeBody.FormUrlEncoded:
						// Only values are URL-encoded. Names go in as they are.
						return string.Join("&", bodyParameters.Select(bp => string.Format("{0}={1}", bp.Name, HttpUtility.UrlEncode(bp.GetValue().ToSafeString()))));
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Set input parameters within QueryString.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="inputParameters"></param>
		void SetQueryStringParameters(UriBuilder url, List<WSInputParameter> inputParameters)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.SetQueryStringParameters.InitialFormat, url);
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.SetQueryStringParameters.FormatInformation, inputParameters);

			var queryParameters = inputParameters.Where(p => p.ParameterType == WSParamterType.Query).ToList();
			if (queryParameters.Count > 0)
			{
				// The dictionary ignores case, so a configured query parameter overrides an
				// existing query key that differs only in case. Keys already in the template stay,
				// and configured values are added or replace them.
				var valuePairs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				var nvc = HttpUtility.ParseQueryString(url.Query);
				if (nvc != null)
				{
					foreach (var key in nvc.AllKeys)
					{
						valuePairs[key] = nvc[key];
					}
				}
				foreach (var parameter in queryParameters)
				{
					valuePairs[parameter.Name] = parameter.GetValue().ToSafeString();
				}
				if (nvc != null)
				{
					// The parsed collection is cleared and refilled so that its ToString yields
					// the encoded query string assigned back to the builder.
					nvc.Clear();
				}
				foreach (var kvp in valuePairs)
				{
					nvc.Add(kvp.Key, kvp.Value.ToSafeString());
				}
				url.Query = nvc.ToString();
			}
		}

		/// <summary>
		/// Set inputparameters within the url template.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="inputParameters"></param>
		/// <returns>Returning url with replaced strings</returns>
		UriBuilder SetUriParameters(UriBuilder url, List<WSInputParameter> inputParameters)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.SetQueryStringParameters.InitialFormat, url);
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.SetUriParameters.FormatInformation, inputParameters);

			List<WSInputParameter> parameters = inputParameters.ToList().Where(p => p.ParameterType == WSParamterType.Template).ToList();
			if (parameters.Count > 0)
			{
				// Placeholders are matched against the URL with only its placeholders unescaped, so an
				// escaped placeholder in the template is still found and replaced.
				string decodedUrl = UnescapeBraces(url.ToString());
				MatchCollection matches = Regex.Matches(decodedUrl, Tokens.UriParameterPattern, RegexOptions.Compiled);
				if (matches.Count == 0)
					return url;

				// Map the lowercase placeholders to the placeholders found in the url.
				Dictionary<string, string> placeholders = matches.Cast<Match>()
					.Select(match => new { match, parameterName = match.Groups[Tokens.UriParameterGroup].Value })
					.Where(m => !string.IsNullOrEmpty(m.parameterName))
					.Select(m => new { Key = string.Format(LogCategory.WebServiceProvider.SetUriParameters.ParameterName, m.parameterName).ToLower(), Original = string.Format(LogCategory.WebServiceProvider.SetUriParameters.ParameterName, m.parameterName) })
					.GroupBy(p => p.Key)
					.ToDictionary(g => g.Key, g => g.First().Original);

				foreach (WSInputParameter parameter in parameters)
				{
					string key = string.Format(LogCategory.WebServiceProvider.SetUriParameters.ParameterName, parameter.Name).ToLower();
					if (placeholders.ContainsKey(key))
						decodedUrl = decodedUrl.Replace(placeholders[key], parameter.GetValue().ToSafeString());
				}
				// The builder is rebuilt only when a replacement happened, so an unchanged URL
				// keeps its original encoding.
				if (decodedUrl != UnescapeBraces(url.ToString()))
					url = new UriBuilder(decodedUrl);
			}
			return url;
		}

		static string UnescapeBraces(string value)
		{
			return Regex.Replace(value, "%7B(.*?)%7D", m => "{" + HttpUtility.UrlDecode(m.Groups[1].Value) + "}", RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Create a hashcode for the cache system.
		/// </summary>
		/// <returns>value</returns>
		public int GetCacheId()
		{
			// The key combines the URL and body hashes, so two calls that differ only in a
			// parameter value cache apart. string.GetHashCode is not stable across processes, so
			// these ids only hold within one run.
			int cacheId = HashHelper.CreateHashCode(GetUrl().GetHashCode(), GetXMLRequest().GetHashCode());
			// If there are http headers then include them in the hashcode.
			if (InputParameters.Any(p => p.ParameterType == WSParamterType.Header))
			{
				// If the header collection isn't null.
				var headrCollection = GetWebHeaderCollection();
				if (headrCollection != null)
				{
					// Go through all httpheaders.
					foreach (string key in headrCollection.AllKeys)
					{
						// Every header name and value goes into the hash, so requests that differ
						// only in a header get different cache entries.
						cacheId = HashHelper.CreateHashCode(cacheId, key.GetHashCode(), ObjectHelper.GenerateHashCode(headrCollection[key]));
					}
				}
			}
			return cacheId;
		}

		/// <summary>
		/// Is all parameters assigned?
		/// </summary>
		/// <returns>value</returns>
		internal bool CanExecuteCommand()
		{
			// If the lists is empty then it is ok to proceed.
			if (InputParameters == null || InputParameters.Count == 0) return true;
			// Every parameter must pass the application manager's check. An empty list always
			// passes.
			return InputParameters.All(inputParameter => ApplicationManager.Instance.CanBeExecuted(inputParameter));
		}

		/// <summary>
		/// Refreshes all the parameters.
		/// </summary>
		internal void RefreshParameters()
		{
			if (InputParameters == null || InputParameters.Count == 0) return;
			foreach (WSInputParameter item in InputParameters)
			{
				item.OnValueChanged();
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Releases all resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Release all resources used by this instance.
		/// </summary>
		/// <param name="disposing"></param>
		protected void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Free all fields that are set to empty and managed fields.
					CommonHelpers.DisposeFields(this, string.Empty);
					if (dataFields != null)
					{
						dataFields.Clear();
						dataFields = null;
					}
					if (dataTables != null)
					{
						dataTables.Clear();
						dataTables = null;
					}
				}
				disposed = true;
			}
		}
		#endregion // IDisposable Members

		#region IScriptableProperties Implementation
		public object GetProperty(string name)
		{
			Guard.ArgumentNotNullOrEmpty(Tokens.DataField.Name, name);
			lock (syncRoot)
			{
				var parameter = InputParameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
				if (parameter == null)
				{
					// A name that is not a parameter falls back to the named field's value in the
					// last received row. An empty value is treated as not found.
					Tracer.Error(LogCategory.WebServiceProvider.SetParameterValue.NameFormat, name);

					// Try to find the value within the received data.
					var dataField = DataFields.FirstOrDefault(df => string.Equals(df.Name, name, StringComparison.OrdinalIgnoreCase));
					if (dataField != null)
					{
						DataTableContent content = ApplicationManager.Instance.CurrentApplicationInfo.GetDataById(this.Id).FirstOrDefault(c => c.DataTableId.HasValue && c.DataTableId.Value == dataField.DataTableId);
						if (content != null)
						{
							if (content.Last != null)
							{
								string propertyValue = content.Last.GetPropertyValueByDataFieldId<CMSListContent>(dataField).ToSafeString();
								if (!string.IsNullOrEmpty(propertyValue))
									return propertyValue;
							}
						}
					}
					Tracer.Error(LogCategory.WebServiceProvider.GetProperty.NameFormat, name);
					return null;
				}
				return parameter.Value;
			}
		}

		public Type GetPropertyType(string name)
		{
			lock (syncRoot)
			{
				var parameter = InputParameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
				// Every input parameter is exposed to scripts as a string.
				return parameter != null ? typeof(string) : null;
			}
		}

		public void SetProperty(string name, object value)
		{
			SetParameterValue(name, value);
		}

		public System.Reflection.MethodInfo GetMethod(string name, List<Type> types)
		{
			return null;
		}
		#endregion

		#region Factory Methods
		/// <summary>
		/// Gets whether the specified string is not xml and has to be decoded first.
		/// </summary>
		static bool RequiresDecoding(string value)
		{
			// Text with no '<' is taken to be encoded rather than XML. Null is passed through
			// unchanged.
			if (value != null)
				return !value.Contains('<');
			return false;
		}

		/// <summary>
		/// Creates a write-only web service.
		/// </summary>
		/// <param name="caption">The caption of the web service.</param>
		/// <param name="url">The url template.</param>
		/// <param name="inputParameterXml">The input parameter definition.</param>
		/// <param name="dataStructureXml">The data structure definition.</param>
		/// <param name="method">The http method.</param>
		/// <returns>value</returns>
		internal static WebServiceProvider Create(string caption, string url, string inputParameterXml, string dataStructureXml, DataProviderMethod method = DataProviderMethod.GET)
		{
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.Create.UrlArgument, url);
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.Create.DataStructureArgument, dataStructureXml);
			var item = new ApplicationItem(Guid.NewGuid(), caption, default(Guid?));
			item.Widget = Tokens.WebServiceWidget;
			item.WidgetId = Tokens.WidgetGet;
			if (RequiresDecoding(inputParameterXml))
			{
				Tracer.Error(LogCategory.WebServiceProvider.Create.DecodingFormat);
				inputParameterXml = MH.Decode(inputParameterXml);
			}
			if (RequiresDecoding(dataStructureXml))
			{
				Tracer.Error(LogCategory.WebServiceProvider.Create.DecodingFormat);
				dataStructureXml = MH.Decode(dataStructureXml);
			}
			// Services built here are always write-only and lazy, and carry the GET widget id that
			// the constructor requires.
			item.WithValue(Tokens.InputParameter, inputParameterXml)
				.WithValue(Tokens.DataStructure, dataStructureXml)
				.WithValue(Tokens.IsWriteOnly, true)
				.WithValue(Tokens.Url, url)
				.WithValue(Tokens.HttpMethod, (int)method)
				.WithValue(Tokens.IsLazy, true);
			return new WebServiceProvider(item);
		}

		/// <summary>
		/// Creates a write-only web service and registers it within the current application.
		/// </summary>
		/// <param name="parent">The application item that references the web service.</param>
		/// <param name="caption">The caption of the web service.</param>
		/// <param name="url">The url template.</param>
		/// <param name="inputParameterXml">The input parameter definition.</param>
		/// <param name="dataStructureXml">The data structure definition.</param>
		/// <param name="referenceId">The reference id.</param>
		/// <param name="method">The http method.</param>
		/// <returns>value</returns>
		internal static WebServiceProvider CreateAndRegister(ApplicationItem parent, string caption, string url, string inputParameterXml, string dataStructureXml, Guid referenceId, DataProviderMethod method = DataProviderMethod.GET)
		{
			Guard.ArgumentNotNull(LogCategory.WebServiceProvider.Create.ParentArgument, parent);
			Guard.ArgumentNotEmpty(LogCategory.WebServiceProvider.Create.ReferenceIdArgument, referenceId);
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.Create.UrlArgument, url);
			Guard.ArgumentNotNullOrEmpty(LogCategory.WebServiceProvider.Create.DataStructureArgument, dataStructureXml);
			if (RequiresDecoding(inputParameterXml))
			{
				Tracer.Error(LogCategory.WebServiceProvider.Create.DecodingFormat);
				inputParameterXml = MH.Decode(inputParameterXml);
			}
			if (RequiresDecoding(dataStructureXml))
			{
				Tracer.Error(LogCategory.WebServiceProvider.Create.DecodingFormat);
				dataStructureXml = MH.Decode(dataStructureXml);
			}
			ApplicationInfo applicationInfo = ApplicationManager.Instance.CurrentApplicationInfo;
			// No item is created when there is no current application, so the decoding above has
			// no effect then.
			if (applicationInfo == null)
				return null;
			WebServiceProvider provider = Create(caption, url, inputParameterXml, dataStructureXml, method);
			if (provider != null)
			{
				// The provider is registered first, and then the parent is pointed at its id
				// together with the reference id.
				applicationInfo.Webservices.Add(provider);
				parent.WithValue(Tokens.WebServiceId, provider.Id)
					.WithValue(Tokens.ReferenceId, referenceId);
				return provider;
			}
			return null;
		}
		#endregion
	}
}

/*
 * Wraps a data-provider application item as an HTTP web service whose URL, method, parameter XML
 * and data-structure XML all come from the item's settings. The parameter, table, field and
 * namespace lists are parsed from that XML on first use, under one shared lock. Parameters are
 * then turned into request pieces: query-string and {{variable}} parameters go into the URL,
 * header parameters into a header collection, and body parameters into JSON or form-encoded
 * content. Execute either returns complete cached content or has the resolved WebServicesMediator
 * invoke the service and cache the DataSet, then re-reads the cache. The On* methods take loaded,
 * received, failed or errored responses, cache any data, and raise the matching events.
 */
using Android.App;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Definitions;
using Newtonsoft.Json.Linq;
using static Pelvedor.ValueConverter;
using DataTypes = Pelvedor.Environment.DataTypes;

namespace Engine
{
	/// <summary>
	/// Represents a web service in an application.
	/// </summary>
	[DebuggerDisplay("{Name} ({HttpMethod} {BodyContentType} {Url})")]
	internal sealed class WebService : IDisposable, IScriptableProperties
	{
		internal const string parameter_UpdateAfter = "UpdateAfter";
		internal const string parameter_RetryOnFailure = "RetryOnFailure";

		/// <summary>
		/// Resolved once in the private constructor and used for cache access and for registering
		/// parsed tables and fields with the application model.
		/// </summary>
		private readonly IDataAccess DataAccess;
		/// <summary>
		/// Guards the lazily built lists. LoadDataStructure and LoadParameters lock it again while
		/// property getters already hold it, which is allowed because Monitor locks are reentrant
		/// on the same thread.
		/// </summary>
		private readonly object lockThis;

		private bool disposed;
		/// <summary>
		/// Built once by Children and never rebuilt, so later changes to the item's children are
		/// not seen.
		/// </summary>
		private ReadOnlyCollection<ApplicationItem> childrenWidgets;
		private List<DataField> applicationDataFields;
		private List<DataTable> applicationDataTables;
		private List<ExtraNameSpace> applicationXmlNamespaces;
		private List<WSInputParameter> applicationWebserviceParameters;

		private ApplicationItem applicationItem;

		private ContentTypeBody bodyContentType;
		private Result result;
		private IServiceProvider serviceProvider;

		/// <summary>
		/// Raised by OnApplicationProgress with the percentage and message.
		/// </summary>
		internal event EventHandler<CacheSetEventArgs> OnCacheSet;

		/// <summary>
		/// Raised by OnContentReceived after a page of data has been cached, carrying whether
		/// another page appears to exist.
		/// </summary>
		internal event EventHandler<ApplicationCompletedEventArgs> OnApplicationCompletedCached;

		/// <summary>
		/// Raised by the parameterless Execute, with null event args, when parameter qualification
		/// fails.
		/// </summary>
		internal event EventHandler OnApplicationFinished;

		/// <summary>
		/// Occurs when an application failed.
		/// </summary>
		internal event EventHandler<ApplicationFailedEventArgs> OnApplicationFailed;

		/// <summary>
		/// Raised by OnError when a response is recognised as HTTP 401 or carries the basic-auth
		/// denial text.
		/// </summary>
		internal event EventHandler OnUnauthorized;

		/// <summary>
		/// Raised by OnApplicationLoaded.
		/// </summary>
		internal event EventHandler OnQuotaExceeded;

		/// <summary>
		/// Raised by OnTimeout.
		/// </summary>
		internal event EventHandler OnServerNotAvailable;

		/// <summary>
		/// Occurs when a webservice has failed to retrieve data.
		/// </summary>
		internal event EventHandler<ApplicationFailedEventArgs> OnWebserviceFailed;

		/// <summary>
		/// Occurs when new data is available on the webservice.
		/// </summary>
		internal event EventHandler<ApplicationEventArgs> OnWebserviceResult;

		/// <summary>
		/// Shared setup for the public constructor: it resolves data access, creates the lock, and
		/// gives the Result instance a back reference to this service.
		/// </summary>
		private WebService()
		{
			this.DataAccess = ApplicationContext.Current.Resolve<IDataAccess>();
			this.lockThis = new object();

			this.result = new Result(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Engine.WebService"/> class
		/// using the specified application item.
		/// </summary>
		/// <param name="applicationItem">Application item used for web service.</param>
		public WebService(ApplicationItem applicationItem) : this()
		{
			Guard.NotNull("applicationItem", applicationItem);
			Guard.NotNullOrEmpty("applicationItem.WidgetId", applicationItem.WidgetId);

			// The two accepted widget ids are compared differently: "genericdataprovider" passes
			// because that check ignores case, but "dataprovider" is rejected because only the
			// exact "DataProvider" matches.
			if (!applicationItem.WidgetId.Equals("GenericDataProvider", StringComparison.OrdinalIgnoreCase) && !applicationItem.WidgetId.Equals("DataProvider"))
				throw new ArgumentException("Specified applicationItem does not reference a webservice.");

			this.applicationItem = applicationItem;
		}

		/// <summary>
		/// Gets or sets the application item describing the web service.
		/// </summary>
		internal ApplicationItem ApplicationItem
		{
			get { return applicationItem; }
			set { applicationItem = value; }
		}

		/// <summary>
		/// Gets the content type of the body message when calling a webservice.
		/// </summary>
		internal ContentTypeBody BodyContentType
		{
			get { return bodyContentType; }
			set { bodyContentType = value; }
		}

		/// <summary>
		/// Gets a list containing the dataset tables from the web service structure.
		/// </summary>
		internal List<DataTable> DataTables
		{
			get
			{
				// If the application is still ApplicationInfo.Empty, LoadDataStructure returns
				// without creating the lists, so this getter returns null and a later call tries
				// again.
				lock (lockThis)
				{
					if (applicationDataTables == null)
						LoadDataStructure();

					return applicationDataTables;
				}
			}
		}

		/// <summary>
		/// Gets a list containing the fields of the Data array from the webservice structure.
		/// </summary>
		internal List<DataField> DataFields
		{
			get
			{
				lock (lockThis)
				{
					if (applicationDataFields == null)
						LoadDataStructure();

					return applicationDataFields;
				}
			}
		}

		/// <summary>
		/// Determines whether the specified webservice should flush cached data when updating.
		/// </summary>
		internal bool FlushOnUpdate => GetBoolean(this["Chilkat.js.Flush"]);

		/// <summary>
		/// Determines whether the specified webservice requires validation of the content being returned
		/// before being saved to the database.
		/// </summary>
		internal bool HasValidation => this["Chilkat.js.HasValidation"] == null || GetBoolean(this["Chilkat.js.HasValidation"]);

		/// <summary>
		/// Gets the extra XML namespaces from the web service structure.
		/// </summary>
		internal List<ExtraNameSpace> ExtraNameSpaces
		{
			get
			{
				lock (lockThis)
				{
					if (applicationXmlNamespaces == null)
						LoadDataStructure();

					return applicationXmlNamespaces;
				}
			}
		}

		/// <summary>
		/// Converts the integer cache-lifetime setting from seconds; for example "90" gives 90
		/// seconds, while 0 or a negative value gives null, meaning no lifetime.
		/// </summary>
		internal TimeSpan? LocalizationCacheTimeSpan
		{
			get
			{
				int localizationCacheLifeTime = GetInteger(this["Localization.CacheLifeTime"]);

				if (localizationCacheLifeTime > 0)
					return TimeSpan.FromSeconds(localizationCacheLifeTime);

				return null;
			}
		}

		internal bool LoaderVisible => GetBoolean(this.applicationItem["InteractivePathwayLoader"]);

		internal ReadOnlyCollection<ApplicationItem> Children
		{
			get
			{
				lock (lockThis)
				{
					if (childrenWidgets == null)
						childrenWidgets = new ReadOnlyCollection<ApplicationItem>(ApplicationItem.Children.Where((ApplicationItem item) => item.WidgetId.Equals("WSParameter", StringComparison.OrdinalIgnoreCase)).ToList());

					return childrenWidgets;
				}
			}
		}

		/// <summary>
		/// Gets the ID of the web service as it appears in the layout.
		/// </summary>
		internal Guid Key => ApplicationItem.Id;

		internal List<WSInputParameter> Parameters
		{
			get
			{
				lock (lockThis)
				{
					if (applicationWebserviceParameters == null)
						LoadParameters();

					return applicationWebserviceParameters;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the web service is processing data.
		/// </summary>
		internal bool Processing
		{
			get { return GetBoolean(this[Template.Settings_ApplicationItemProcessing]); }
			// Stores the flag as bool.ToString(), so the setting holds "True" or "False".
			set { this[Template.Settings_ApplicationItemProcessing] = value.ToString(); }
		}

		/// <summary>
		/// Gets a value indicating whether the web service requires and has no specified authentication, causing it to be non-functional.
		/// </summary>
		internal bool RequiredAuthenticationHasNoAuthentication
		{
			// True only when the RequiresAuthentication setting is present and true while the
			// pathway authentication setting is null or empty.
			get { return !string.IsNullOrEmpty(this["RequiresAuthentication"]) && GetBoolean(this["RequiresAuthentication"]) && string.IsNullOrEmpty(this[Template.Settings_PathwayAuthentication]); }
		}

		/// <summary>
		/// Gets a value indicating whether the web service requires authentication.
		/// </summary>
		internal bool RequiresAuthentication => GetBoolean(this["RequiresAuthentication"]);

		internal string Caption => ApplicationItem.Caption;

		/// <summary>
		/// Enum.ToObject does not check the number, so a stored integer that matches no
		/// DataProviderMethod member still yields a value of that type.
		/// </summary>
		internal DataProviderMethod HttpMethod => (DataProviderMethod)Enum.ToObject(typeof(DataProviderMethod), GetInteger(ApplicationItem["Method"]));

		/// <summary>
		/// Gets the result instance for the last retrieved data.
		/// </summary>
		[ScriptProperty("Result")]
		internal Result Result { get { return result; } private set { result = value; } }

		[ScriptProperty("HasAuthorization")]
		internal bool HasAuthorization
		{
			get
			{
				if (serviceProvider != null)
					return serviceProvider.Authentications.Count > 0;

				return false;
			}
		}

		[ScriptProperty("IsAuthorized")]
		internal bool IsAuthorized
		{
			get
			{
				if (HasAuthorization)
					return !serviceProvider.Authentications.Any(param => param.Value == null || (param.DefaultValue != null && param.DefaultValue.Equals(param.Value)));

				return false;
			}
		}

		internal IServiceProvider ServiceProvider { get { return serviceProvider; } set { serviceProvider = value; } }

		internal string Url => this["Url"];

		/// <summary>
		/// Backing field is declared further down; when it is non-null, GetAuthorizationHeaders
		/// writes header parameters into this same instance.
		/// </summary>
		internal WebHeaderCollection WebHeaderCollection { get { return webHeaderCollection; } set { webHeaderCollection = value; } }

		/// <summary>
		/// Gets a value indicating whether the web service uses paging.
		/// </summary>
		internal bool IsPaged
		{
			get
			{
				// Returns false for every service that does not require authentication; otherwise
				// paging is detected from a PageIndex parameter, a PageResult field or a NextPage
				// field, in that order.
				if (!RequiresAuthentication)
					return false;

				if (Parameters.Any((WSInputParameter param) => param.DataTypeId.HasValue && param.DataTypeId.Value == DataTypes.PageIndex))
					return true;

				if (DataFields.Any((DataField field) => field.DataTypeId == DataTypes.PageResult))
					return true;

				if (DataFields.Any((DataField field) => field.DataTypeId == DataTypes.NextPage))
					return true;

				return false;
			}
		}

		/// <summary>
		/// Indexer pass-through to the application item's settings, used for every configuration
		/// value this class reads or writes.
		/// </summary>
		internal string this[string name]
		{
			get { return ApplicationItem[name]; }
			set { ApplicationItem[name] = value; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag makes repeated calls no-ops; the loaded field and table lists are
		/// cleared and nulled only on the explicit Dispose path.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					this.DetachHandlers("");
					if (applicationDataFields != null)
					{
						applicationDataFields.Clear();
						applicationDataFields = null;
					}
					if (applicationDataTables != null)
					{
						applicationDataTables.Clear();
						applicationDataTables = null;
					}
				}
				disposed = true;
			}
		}

		/// <summary>
		/// Removes all rows from all tables and remove materialized data.
		/// </summary>
		[Handlers("Flush")]
		internal void ClearCache(bool keepAuthentication = false)
		{
			// Flushing uses Key, the application item id, so only this service's cached rows are
			// affected.
			DataAccess.FlushCachedData(this.Key);

			if (serviceProvider != null)
			{
				// The provider's log-off is skipped when keepAuthentication is true, so cached
				// data can be dropped without losing the session.
				if (!keepAuthentication)
					serviceProvider.LogOff();
			}
		}

		/// <summary>
		/// Executes the request to the webservice and updates local store if required.
		/// </summary>
		/// <returns>Returns the content of the webservice responds.</returns>
		[Handlers("Execute")]
		internal ReadOnlyCollection<CachedContent> Execute()
		{
			if (this.RequiresAuthentication)
			{
				// Parameter checks happen only for services that require authentication; on
				// failure listeners get OnApplicationFinished and callers get null rather than an
				// attempted request.
				if (!this.QualifyAllParameters())
				{
					Log.Error("One or more of server's call parameters are not valid and/or automatically generated used to be. Please check the application configuration.");
					if (this.OnApplicationFinished != null)
						this.OnApplicationFinished(this, null);
					return null;
				}
			}

			ReadOnlyCollection<CachedContent> webServiceResult = Execute(true);
			return webServiceResult;
		}

		/// <summary>
		/// Executes the last called webservice and uses cached data if necessary or requested.
		/// </summary>
		/// <param name="useCacheIfPossible">Indicates if the webservice result should be taken from the local cache if any exists.</param>
		/// <returns>A read only list of cached content items.</returns>
		internal ReadOnlyCollection<CachedContent> Execute(bool useCacheIfPossible)
		{
			IDataAccess dataAccess = this.DataAccess;

			// Services that do not require authentication return the cache directly when it is
			// usable. For example, with 2 WSParameter children and 3 cached entries that are all
			// complete, those 3 are returned and no request is made. With only 1 entry, or with
			// any incomplete entry, the mediator is invoked.
			if (!this.RequiresAuthentication)
			{
				List<CachedContent> storedResult = dataAccess.Application.LoadFromCachedData(this.Key);

				if (storedResult != null)
				{
					if (storedResult.Count > 0)
					{
						if (storedResult.Count >= this.Children.Count)
						{
							if (storedResult.All(content => content.IsComplete))
								return new ReadOnlyCollection<CachedContent>(storedResult);
						}
					}
				}
			}

			WebServicesMediator mediator = ApplicationContext.Current.Resolve<WebServicesMediator>();

			if (this.RequiresAuthentication)
			{
				// Flush path: the cache is emptied, whatever entries still load are removed from
				// CmsData by id, and useCacheIfPossible is forced to true before invoking.
				if (this.FlushOnUpdate)
				{
					dataAccess.FlushCachedData(this.Key);

					List<CachedContent> allCachedEntries = dataAccess.Application.LoadFromCachedData(this.Key);
					if (allCachedEntries != null)
					{
						if (allCachedEntries.Count > 0)
							allCachedEntries.ForEach(RemoveDataTable);
					}

					useCacheIfPossible = true;
				}
			}

			System.Data.DataSet invokeResult = mediator.Invoke(this, useCacheIfPossible);

			if (invokeResult != null)
			{
				if (this.RequiresAuthentication)
				{
					// After a flush, the fresh result is neither cached nor returned here; the
					// caller receives null even though the invoke succeeded.
					if (this.FlushOnUpdate)
						return null;
				}

				mediator.AddResultToCache(invokeResult, this, true);
			}

			// Services that do not require authentication always re-read the cache, even after a
			// null invoke. Authenticated ones re-read it only when the invoke returned data, and
			// otherwise return null.
			if (!this.RequiresAuthentication || invokeResult != null)
			{
				List<CachedContent> storedResult = dataAccess.Application.LoadFromCachedData(this.Key);

				if (storedResult != null)
					return new ReadOnlyCollection<CachedContent>(storedResult);
			}

			return null;
		}

		/// <summary>
		/// Resets all page index parameters to their default values.
		/// </summary>
		internal void AutomaticallyQualifyParameters()
		{
			// Only PageIndex parameters are reset to their defaults, which restarts paging from
			// the first page; other parameters keep their values.
			List<WSInputParameter> changedParameters = Parameters.Where(param => param.DataTypeId.HasValue && param.DataTypeId.Value == DataTypes.PageIndex).ToList();
			if (changedParameters.Count > 0)
			{
				foreach (WSInputParameter changedParameter in changedParameters)
				{
					changedParameter.SetValue(changedParameter.DefaultValue, true);
				}
			}
		}

		internal void ClearNeedsUpdate()
		{
			ApplicationContext.Current.Resolve<WebServicesMediator>().ClearNeedsUpdate(this);
		}

		/// <summary>
		/// Moves the paging of the web service forward, using a page index parameter, a page result field or a next page field.
		/// </summary>
		/// <returns>True if a next page can be requested, otherwise false.</returns>
		internal bool GetUpdateOnAppStart(out string nextUrl, out Guid dataTypeId)
		{
			nextUrl = string.Empty;
			dataTypeId = Guid.Empty;

			// The paging sources are tried in a fixed order, and the first that applies decides
			// the result. A non-negative PageIndex value is incremented in place; for example, 2
			// becomes 3, and the method returns true with an empty nextUrl. A negative index falls
			// through to the field-based checks.
			WSInputParameter chainParameter = Parameters.FirstOrDefault(param => param.DataTypeId.HasValue && param.DataTypeId.Value == DataTypes.PageIndex);
			if (chainParameter != null)
			{
				int index = GetInteger(chainParameter.GetValue());
				if (index >= 0)
				{
					chainParameter.SetValue(index + 1, false);
					dataTypeId = DataTypes.PageIndex;
					return true;
				}
			}

			// A PageResult field is read from the last cached row of its table; that value becomes
			// nextUrl, and the method returns true only if the value is non-empty.
			DataField resultField = DataFields.FirstOrDefault(field => field.DataTypeId == DataTypes.PageResult);
			if (resultField != null)
			{
				CachedContent cachedResult = ApplicationContext.Current.Resolve<WebServicesMediator>().Application.LoadFromCachedData(Key).FirstOrDefault(content => content.DataTableId.HasValue && content.DataTableId.Value == resultField.DataTableId);
				if (cachedResult != null)
				{
					if (cachedResult.Last != null)
					{
						nextUrl = GetString(ContentReader.GetFieldValue(cachedResult.Last, resultField));
						dataTypeId = DataTypes.PageResult;
						return !string.IsNullOrEmpty(nextUrl);
					}
				}
			}

			// For a NextPage field, the value from the last cached row is copied into both nextUrl
			// and the NextPage parameter. It returns false when that value is empty or when no
			// NextPage parameter exists to receive it.
			DataField nextField = DataFields.FirstOrDefault(field => field.DataTypeId == DataTypes.NextPage);
			if (nextField != null)
			{
				CachedContent cachedResult = ApplicationContext.Current.Resolve<WebServicesMediator>().Application.LoadFromCachedData(Key).FirstOrDefault(content => content.DataTableId.HasValue && content.DataTableId.Value == nextField.DataTableId);
				if (cachedResult != null)
				{
					if (cachedResult.Last != null)
					{
						string nextStart = GetString(ContentReader.GetFieldValue(cachedResult.Last, nextField));
						if (string.IsNullOrEmpty(nextStart))
							return false;

						WSInputParameter parameter = Parameters.FirstOrDefault(param => param.DataTypeId.HasValue && param.DataTypeId.Value == DataTypes.NextPage);
						if (parameter != null)
						{
							nextUrl = nextStart;
							parameter.SetValue(nextStart, false);
							dataTypeId = DataTypes.NextPage;
							return true;
						}
					}
				}
			}

			return false;
		}

		internal void OnContentLoaded(System.Data.DataSet data)
		{
			// A GET response with no data is treated as an error: it goes through OnError(null),
			// so OnWebserviceFailed is raised instead of OnWebserviceResult.
			if (HttpMethod == DataProviderMethod.GET)
			{
				if (data == null)
				{
					this.OnError(null);
					return;
				}
			}

			// Data is cached with the final flag true, whereas OnContentReceived passes false. For
			// non-GET methods the result event is raised even when data is null.
			if (data != null)
				ApplicationContext.Current.Resolve<WebServicesMediator>().AddResultToCache(data, this, true);

			if (this.OnWebserviceResult != null)
				this.OnWebserviceResult(this, new ApplicationEventArgs(data));
		}

		internal void OnContentReceived(System.Data.DataSet data)
		{
			WebServicesMediator mediator = ApplicationContext.Current.Resolve<WebServicesMediator>();

			if (data != null)
				mediator.AddResultToCache(data, this, false);

			// Defaults to true, so hasNextPage becomes false only when a NextPage field exists,
			// its table has a last cached row, and that row's value is empty.
			bool hasNextPage = true;

			DataField nextField = DataFields.FirstOrDefault(field => field.DataTypeId == DataTypes.NextPage);
			if (nextField != null)
			{
				CachedContent cachedResult = mediator.Application.LoadFromCachedData(Key).FirstOrDefault(content => content.DataTableId.HasValue && content.DataTableId.Value == nextField.DataTableId);
				if (cachedResult != null)
				{
					if (cachedResult.Last != null)
						hasNextPage = !string.IsNullOrEmpty(GetString(ContentReader.GetFieldValue(cachedResult.Last, nextField)));
				}
			}

			if (this.OnApplicationCompletedCached != null)
				this.OnApplicationCompletedCached(this, new ApplicationCompletedEventArgs(data, hasNextPage));
		}

		internal void OnContentFailed(Exception exception = null)
		{
			if (this.OnApplicationFailed != null)
				this.OnApplicationFailed(this, new ApplicationFailedEventArgs(exception));
		}

		internal void OnTimeout()
		{
			EventHandlerSafeInvoker.Invoke(OnServerNotAvailable, this, EventArgs.Empty);
		}

		internal void OnError(Exception exception = null)
		{
			try
			{
				if (exception is HttpRequestException)
				{
					// Only status 401 from an HttpRequestException is acted on; other codes fall
					// through to the generic failure event below.
					switch (((HttpRequestException)exception).GetHttpStatusCode())
					{
						case 401: // Unauthorized
							EventHandlerSafeInvoker.Invoke(OnUnauthorized, this, EventArgs.Empty);
							break;
					}
				}

				if (exception is WebException)
				{
					if (((WebException)exception).Response != null)
					{
						bool unauthorizedErrorInvoked = false;
						HttpWebResponse httpWebResponse = ((WebException)exception).Response as HttpWebResponse;
						if (httpWebResponse != null)
						{
							if (httpWebResponse.StatusCode == HttpStatusCode.Unauthorized)
							{
								EventHandlerSafeInvoker.Invoke(OnUnauthorized, this, EventArgs.Empty);
								unauthorizedErrorInvoked = true;
							}
						}

						// The response body is read even after a 401 was seen, so that it can be
						// logged; the text check below only catches denials that did not arrive as
						// a 401 status.
						using (StreamReader aStreamReader = new StreamReader(((WebException)exception).Response.GetResponseStream()))
						{
							string responseString = aStreamReader.ReadToEnd();
							if (!unauthorizedErrorInvoked)
							{
								if ((responseString ?? string.Empty).StartsWith("HTTP Basic: Access denied."))
								{
									Log.Warning("OnError: WebService encountered a 401 even though it had no exception before.");
									EventHandlerSafeInvoker.Invoke(OnUnauthorized, this, EventArgs.Empty);
								}
							}

							Log.Error("Error while invoking WebService {0} with Content: {1}", GetUrl(), responseString);
						}
					}
				}

				// OnWebserviceFailed is raised for every exception type, including null, after any
				// unauthorized handling above.
				if (this.OnWebserviceFailed != null)
					this.OnWebserviceFailed(this, new ApplicationFailedEventArgs(exception));
			}
			catch (Exception ex) // Application may be in background
			{
				// Any exception thrown while reading the response or running handlers is logged as
				// a warning and not rethrown, so OnError never throws to its caller.
				Log.Warning("Web service received an error but the device might be in a background state: {0}", ex.ToString());
			}
		}

		internal void OnApplicationLoaded()
		{
			// Copies the delegate before the null check so the invocation uses the subscriber list
			// read at that moment.
			EventHandler handler = OnQuotaExceeded;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises the progress event.
		/// </summary>
		/// <param name="progressValue">Progress in percent.</param>
		internal void OnApplicationProgress(int progressValue)
		{
			OnApplicationProgress(progressValue, string.Empty);
		}

		/// <summary>
		/// Raises the progress event.
		/// </summary>
		/// <param name="progressValue">Progress in percent.</param>
		/// <param name="progressMessage">Message describing the progress.</param>
		internal void OnApplicationProgress(int progressValue, string progressMessage)
		{
			// Values outside 0 to 100 are rejected by the guards before any event is raised.
			Guard.AtLeast("progressValue", progressValue, 0);
			Guard.AtMost("progressValue", progressValue, 100);

			if (OnCacheSet != null)
				OnCacheSet(this, new CacheSetEventArgs(progressValue, progressMessage));
		}

		/// <summary>
		/// Gets the data fields belonging to the specified data table.
		/// </summary>
		/// <param name="dataTable"></param>
		internal IEnumerable<DataField> DataFieldsByDataTable(DataTable dataTable)
		{
			Guard.NotNull("dataTable", dataTable);

			// Reads the backing list directly without triggering LoadDataStructure, so DataFields
			// or DataTables must have been accessed first. The Where is lazy and is evaluated by
			// the caller after the lock is released.
			lock (lockThis)
				return applicationDataFields.Where(dataField => dataField.DataTableId == dataTable.Id);
		}

		/// <summary>
		/// Loading parameters from applicationItem.
		/// </summary>
		private void LoadParameters()
		{
			Guard.NotNull("Application", DataAccess.Application);

			// Returning before the list is created leaves it null, so the Parameters getter will
			// attempt loading again on its next access.
			if (DataAccess.Application == ApplicationInfo.Empty)
			{
				Log.Debug("Requesting a read operation on an unassigned web service.");
				return;
			}

			lock (lockThis)
			{
				if (applicationWebserviceParameters != null)
				{
					Log.Error("ApplicationWebserviceParameters is already loaded");
					return;
				}

				// The list is created before the XML is checked, so a missing or empty Parameters
				// setting leaves an empty list that is not reloaded, and BodyContentType keeps its
				// current value.
				applicationWebserviceParameters = new List<WSInputParameter>();

				string xml = this[Template.Settings_ApplicationItemParameters];
				if (string.IsNullOrEmpty(xml))
				{
					Log.Error("ApplicationWebserviceParameters is not loadable, because 'Parameters' is not set");
					return;
				}

				XDocument document = XDocument.Parse(xml);
				if (document == null)
				{
					Log.Debug("No content in 'Parameters' property in widget '{0}'", Key);
					return;
				}

				XElement root = document.Element(XName.Get("Params"));
				if (root == null)
				{
					Log.Debug("No xml 'Params' element in widget '{0}'", Key);
					return;
				}

				foreach (XElement baseElement in root.Elements(XName.Get("Param")))
				{
					LoadWSInputParameter(baseElement);
				}

				// BodyContentType is set only here, which is why GetRequestContent reads
				// Parameters before testing it. A missing contentType attribute falls back to
				// "NONE", and a name that is not a ContentTypeBody member makes Enum.Parse throw.
				BodyContentType = (ContentTypeBody)Enum.Parse(typeof(ContentTypeBody), root.GetAttribute("contentType", "NONE", true));
			}
		}

		/// <summary>
		/// Loading data tables and data fields from applicationItem.
		/// </summary>
		private void LoadDataStructure()
		{
			Guard.NotNull("Application", DataAccess.Application);

			if (DataAccess.Application == ApplicationInfo.Empty)
			{
				Log.Debug("Requesting a read operation on an unassigned web service.");
				return;
			}

			lock (lockThis)
			{
				if (applicationDataFields != null || applicationDataTables != null || applicationXmlNamespaces != null)
				{
					Log.Error("DataStructure is already loaded");
					return;
				}

				// All three lists are created before the XML is read, so an absent or invalid
				// structure leaves them empty instead of null, and the guard above blocks any
				// second load.
				applicationDataFields = new List<DataField>();
				applicationDataTables = new List<DataTable>();
				applicationXmlNamespaces = new List<ExtraNameSpace>();

				string xml = this[Template.Settings_ApplicationItemDataStructure];
				if (string.IsNullOrEmpty(xml))
				{
					Log.Error("DataStructure is not loadable, because 'DataStructure' is not set");
					return;
				}

				XDocument document = XDocument.Parse(xml);
				if (document == null)
				{
					Log.Error("No content in 'DataSructure' property in widget");
					return;
				}

				XElement root = document.Element(XName.Get("Contents"));
				if (root == null)
				{
					Log.Error("No xml 'Contents' element in widget");
					return;
				}

				foreach (XElement baseElement in root.Elements(XName.Get("Content")))
				{
					LoadDataTable(baseElement);
				}

				foreach (XElement baseElement in root.Elements(XName.Get("ExtraNameSpace")))
				{
					LoadExtraNameSpaces(baseElement);
				}

				// Tables and fields are registered with the application model only after the whole
				// tree has been parsed; the Add helpers skip entries the model already contains.
				applicationDataTables.ForEach(AddDataTable);
				applicationDataFields.ForEach(AddDataField);
			}
		}

		private void LoadDataTable(XElement element)
		{
			Guard.NotNull("element", element);
			if (!element.Name.LocalName.Equals("Content", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Element is not a child of ApplicationStructure.");

			DataTable dataTable = new DataTable()
			{
				Id = GetGuid(element.GetAttribute("id", "")),
				Name = GetString(element.GetAttribute("name", "")),
				Path = GetString(element.GetAttribute("path", "")),
				DisplayName = GetString(element.GetAttribute("displayname", "", true)),
				IsArray = GetBoolean(element.GetAttribute("isarray", "none", true))
			};

			// The table is added before its children are read, so a parent always appears ahead of
			// its nested tables. Nested Content elements become separate tables in the same flat
			// list; elements other than Data and Content are ignored.
			this.applicationDataTables.Add(dataTable);

			if (element.HasElements)
			{
				foreach (var childLevel1 in element.Elements())
				{
					if (childLevel1.Name.LocalName.Equals("Data", StringComparison.OrdinalIgnoreCase))
					{
						LoadDataField(childLevel1, dataTable);
					}
					else if (childLevel1.Name.LocalName.Equals("Content", StringComparison.OrdinalIgnoreCase))
					{
						LoadDataTable(childLevel1);
					}
				}
			}
		}

		private void LoadDataField(XElement element, DataTable dataTable)
		{
			Guard.NotNull("element", element);
			Guard.NotNull("dataTable", dataTable);
			if (!element.Name.LocalName.Equals("Data", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Element is not a child of DataTable.");

			DataField dataField = new DataField
			{
				Id = GetGuid(element.GetAttribute("id", "")),
				Name = GetString(element.GetAttribute("name", "")),
				Path = GetString(element.GetAttribute("path", "")),
				DisplayName = GetString(element.GetAttribute("displayname", this.Caption, true)),
				IsForeign = GetBoolean(element.GetAttribute("isforeign", "none", true)),
				DataTypeId = GetGuid(element.GetAttribute("datatype", "")),
				DataTableId = dataTable.Id,
				IsVisible = true,
				IsMultilingual = GetBoolean(element.GetAttribute("ismultilang", "none", true)),
				Order = 0,
			};

			// Foreign table and field ids are assigned only when the attribute parses to a value;
			// otherwise the DataField defaults stay in place.
			var foreignDataTableId = GetNullableGuid(element.GetAttribute("foreigndatatable", "", true));
			if (foreignDataTableId.HasValue)
				dataField.ForeignDataTableId = foreignDataTableId.Value;

			var foreignDataFieldId = GetNullableGuid(element.GetAttribute("foreigndatafield", "", true));
			if (foreignDataFieldId.HasValue)
				dataField.ForeignDataFieldId = foreignDataFieldId.Value;

			try
			{
				// Each child element becomes an ExtraProperties entry keyed by its local name,
				// holding one ParameterValues per grandchild built from that grandchild's
				// attributes. For example, <Format><Item a="1" b="2"/></Format> gives
				// ExtraProperties["Format"] a single entry with a=1 and b=2.
				if (element.HasElements)
				{
					foreach (XElement innerElement in element.Elements())
					{
						List<ParameterValues> parameters = new List<ParameterValues>();
						foreach (XElement par in innerElement.Elements())
						{
							parameters.Add(new ParameterValues(par.Attributes().ToDictionary((att) => att.Name.LocalName, (att) => att.Value)));
						}
						dataField.ExtraProperties[innerElement.Name.LocalName] = parameters;
					}
				}
			}
			catch (Exception)
			{
			}
			// Reached even when extra-property parsing throws, so the field is always registered;
			// entries stored before the exception are kept.
			this.applicationDataFields.Add(dataField);
		}

		private void LoadWSInputParameter(XElement element)
		{
			Guard.NotNull("element", element);
			if (!element.Name.LocalName.Equals("Param", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Element is not a child of DataTable.");

			// Parsing of the parameter element is delegated to WSInputParameter, which also
			// receives this service as context.
			WSInputParameter param = WSInputParameter.LoadFromXml(element, this);

			lock (lockThis)
				applicationWebserviceParameters.Add(param);
		}

		private void LoadExtraNameSpaces(XElement element)
		{
			Guard.NotNull("element", element);
			if (!element.Name.LocalName.Equals("ExtraNameSpace", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Element is not a child of DataTable.");

			ExtraNameSpace xmlNamespace = new ExtraNameSpace()
			{
				Prefix = GetString(element.GetAttribute("prefix", "", true)),
				Uri = GetString(element.GetAttribute("uri", "", true))
			};

			this.applicationXmlNamespaces.Add(xmlNamespace);
		}


		/// <summary>
		/// Sets the value of a webservice parameter
		/// </summary>
		/// <param name="parameterName">Name of the widget.</param>
		/// <param name="parameterValue">Value of the new parameter.</param>
		[Handlers("SetParameterValue")]
		internal void SetParameterValue(string parameterName, object parameterValue)
		{
			SetParameterValue(parameterName, parameterValue, false);
		}

		/// <summary>
		/// Sets the value of a webservice parameter
		/// </summary>
		/// <param name="parameterName">Name of the widget.</param>
		/// <param name="parameterValue">Value of the new parameter.</param>
		/// <param name="resetDefaultValue">Indicates if the default value should be reset and removed, if it was previously different to parameterValue</param>
		internal void SetParameterValue(string parameterName, object parameterValue, bool resetDefaultValue)
		{
			Guard.NotNullOrEmpty("parameterName", parameterName);

			lock (lockThis)
			{
				// Names match ignoring case; an unknown name is only logged, and the value is
				// dropped.
				WSInputParameter param = Parameters.FirstOrDefault((searchParam) => string.Equals(searchParam.Name, parameterName, StringComparison.OrdinalIgnoreCase));
				if (param == null)
				{
					Log.Debug("Parameter '{0}' is not registered. Changes will go unnoticed.", parameterName);
					return;
				}

				param.SetValue(parameterValue, false);

				// The value is set before DefaultValue is cleared, so callers such as IsAuthorized
				// stop treating it as an unchanged default.
				if (resetDefaultValue)
					param.DefaultValue = null;
			}
		}

		internal string GetUrl()
		{
			Guard.NotNullOrEmpty("Url", Url);

			try
			{
				List<WSInputParameter> parameters = null;

				UriBuilder uriBuilder = null;

				// Try to and build the url
				try 
				{
					// UriBuilder throws on text it cannot parse, such as a URL that begins with a
					// {{variable}} placeholder; the empty catch leaves uriBuilder null so the
					// fallback below can run.
					uriBuilder = new UriBuilder(Url);
				}
				catch 
				{}

				if (uriBuilder == null)
				{
					Log.Debug("Webservice call URL is not valid");

					if (Url.StartsWith("{{"))
					{
						string url = Url;
						parameters = Parameters.ToList();

						// Takes the name between the leading braces and the first "}}" and swaps
						// that whole prefix for the matching UrlVariable parameter's value. For
						// example, "{{base}}/items" with base set to V becomes "V/items". If no
						// such parameter exists, the call throws, and the outer catch logs and
						// returns the raw Url.
						string mainParameterName = url.Substring(0, url.IndexOf("}}")).TrimStart('{');
						string mainParameterValue = parameters.FirstOrDefault((WSInputParameter param) => param.Name == mainParameterName && param.ParameterType == WSParamterType.UrlVariable).GetValue() as string;
						url = url.Replace(url.Substring(0, url.IndexOf("}}") + 2), mainParameterValue);

						uriBuilder = new UriBuilder(url);
					}

					if (uriBuilder == null)
						return Url;
				}

				lock (lockThis)
				{
					// Reuses the list already copied by the placeholder fallback, if there was
					// one; otherwise it takes the live Parameters list while holding the lock.
					if (parameters == null)
						parameters = Parameters;

					// Required parameters without a value
					if (parameters.Any((param) => param.IsRequired && (param.GetValue() == null || string.IsNullOrEmpty(GetString(param.GetValue())))))
					{
						Log.Error("Url is going to be wrong, because of empty values of required parameters.");
						foreach (WSInputParameter emptyParameter in parameters.Where((param) => param.IsRequired && (param.GetValue() == null || string.IsNullOrEmpty(GetString(param.GetValue())))))
						{
							Log.Error("Url is going to be wrong, because of empty value of '{0}'", emptyParameter.Name);
						}
					}

					// The query string is merged first and the {{variable}} placeholders are
					// replaced second. Any exception in either step makes GetUrl return the raw
					// Url setting.
					AddQuerystringToUrl(uriBuilder, parameters);

					// Replace variables in the URL with their parameter values
					uriBuilder = ReplaceVariableParametersInUrl(uriBuilder, parameters);
				}

				return uriBuilder.ToString();
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				return Url;
			}
		}

		/// <summary>
		/// Backing field for the WebHeaderCollection property; while it is null,
		/// GetAuthorizationHeaders creates a fresh collection on each call.
		/// </summary>
		private WebHeaderCollection webHeaderCollection = null;

		internal WebHeaderCollection GetAuthorizationHeaders()
		{
			Guard.NotNullOrEmpty("Url", Url);

			// Reading Parameters first forces LoadParameters, so the backing list checked on the
			// next line has been created whenever the application is assigned.
			var allParameters = Parameters.ToList();

			if (applicationWebserviceParameters.Count == 0)
				return new WebHeaderCollection();

			var enabledParameters = allParameters.Where((param) => param.ParameterType == WSParamterType.Header).ToList();
			
			if (enabledParameters.Count == 0)
				return new WebHeaderCollection();

			// When the WebHeaderCollection property is set, header parameters are set on that
			// same instance, replacing any earlier value of the same name.
			WebHeaderCollection webHeaderCollection = this.WebHeaderCollection ?? new WebHeaderCollection();

			foreach (var parameter in enabledParameters)
			{
				// Set replaces any existing value of the same header name, so two header
				// parameters with the same name leave only the later value.
				webHeaderCollection.Set(parameter.Name, GetString(parameter.GetValue()));
			}

			return webHeaderCollection;
		}

		internal string GetRequestContent()
		{
			Guard.NotNullOrEmpty("Url", Url);

			var allParameters = Parameters.ToList();

			// Reading Parameters here also loads BodyContentType, which the checks below depend
			// on.
			if (allParameters.Count == 0)
				return string.Empty;

			var enabledParameters = allParameters.Where((param) => param.ParameterType == WSParamterType.Body).ToList();
			if (enabledParameters.Count == 0)
				return string.Empty;

			if (enabledParameters.Count >= 1)
			{
				if (BodyContentType == ContentTypeBody.JSON)
				{
					// Builds one JSON property per body parameter from its raw value; two body
					// parameters with the same name make JObject.Add throw.
					JObject json = new JObject();

					foreach (var parameter in enabledParameters)
						json.Add(new JProperty(parameter.Name, parameter.GetValue()));

					return json.ToString();
				}
				
				if (BodyContentType == ContentTypeBody.FormUrlEncoded)
				{
					// Only the values are URL-encoded, not the names. For example, a="1" and b="x
					// y" give "a=1&b=x+y". Content types other than JSON and FormUrlEncoded
					// produce an empty string.
					return string.Join("&", enabledParameters.Select(param => string.Format("{0}={1}", param.Name, HttpUtility.UrlEncode(GetString(param.GetValue())))));
				}
			}

			return string.Empty;
		}

		private void AddQuerystringToUrl(UriBuilder uriBuilder, List<WSInputParameter> parameters)
		{
			Guard.NotNull("uriBuilder", uriBuilder);
			Guard.NotNull("parameters", parameters);

			var queryStringParams = parameters.Where(param => param.ParameterType == WSParamterType.QueryString).ToList();
			if (queryStringParams.Count > 0)
			{
				// Existing query keys are loaded first and then overwritten by parameters of the
				// same name, ignoring case. For example, "?page=1&x=2" with parameter Page="5"
				// becomes page=5&x=2, because the dictionary keeps the key spelling it first
				// stored.
				Dictionary<string, object> queryStrings = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

				NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(uriBuilder.Query);

				if (nameValueCollection != null)
				{
					foreach (string key in nameValueCollection.AllKeys)
					{
						queryStrings[key] = nameValueCollection[key];
					}
				}

				foreach (WSInputParameter parameter in queryStringParams)
				{
					queryStrings[parameter.Name] = GetString(parameter.GetValue());
				}

				if (nameValueCollection != null)
					nameValueCollection.Clear();

				foreach (KeyValuePair<string, object> queryStringKvaP in queryStrings)
				{
					nameValueCollection.Add(queryStringKvaP.Key, GetString(queryStringKvaP.Value));
				}

				// The cleared collection returned by ParseQueryString is refilled and serialised,
				// so the query is written back in encoded form.
				uriBuilder.Query = nameValueCollection.ToString();
			}
		}

		private UriBuilder ReplaceVariableParametersInUrl(UriBuilder uriBuilder, List<WSInputParameter> parameters)
		{
			Guard.NotNull("uriBuilder", uriBuilder);
			Guard.NotNull("parameters", parameters);

			var urlReplaceVariablesParams = parameters.ToList().Where(param => param.ParameterType == WSParamterType.UrlVariable).ToList();
			if (urlReplaceVariablesParams.Count > 0)
			{
				// The URL is decoded first so that placeholders escaped by UriBuilder read as
				// {{name}} again and the regex can match them.
				string url = HttpUtility.UrlDecode(uriBuilder.ToString());

				MatchCollection mc = Regex.Matches(url, @"\{\{(?<variable>.*?)\}\}", RegexOptions.Compiled);
				if (mc.Count == 0)
				{
					return uriBuilder;
				}

				// Maps each lowercased placeholder name to its literal text. The same name
				// appearing twice makes ToDictionary throw, and GetUrl then falls back to the raw
				// Url.
				var matchResult = mc.Cast<Match>().Select(match => new { match, parameterName = match.Groups["variable"].Value })
					.Where(match1 => !string.IsNullOrEmpty(match1.parameterName)).Select(
						match1 => new
						{
							Key = string.Format("{0}", match1.parameterName).ToLower(),
							Original = match1.match.Value
						}).ToDictionary(k => k.Key, v => v.Original);

				foreach (WSInputParameter parameter in urlReplaceVariablesParams)
				{
					string parameterKey = string.Format("{0}", parameter.Name).ToLower();

					if (!matchResult.ContainsKey(parameterKey))
						continue;

					// string.Replace swaps every occurrence of the placeholder; placeholders with
					// no matching UrlVariable parameter are left in the URL.
					url = url.Replace(matchResult[parameterKey], GetString(parameter.GetValue()));
				}

				// A new UriBuilder is made only when a substitution changed the text; otherwise
				// the original builder is returned untouched.
				if (url != HttpUtility.UrlDecode(uriBuilder.ToString()))
					uriBuilder = new UriBuilder(url);
			}
			return uriBuilder;
		}

		public int GetHash()
		{
			// Combines the hashes of the final URL and request body, then folds in each header
			// name and its value hash when header parameters exist, so two calls that differ in
			// any of these parts give different inputs to the hash.
			int result = HashCodes.Combine(new int[]
			{
				this.GetUrl().GetHashCode(),
				this.GetRequestContent().GetHashCode()
			});
			if (this.Parameters.Any((WSInputParameter param) => param.ParameterType == WSParamterType.Header))
			{
				WebHeaderCollection authorizationHeaders = this.GetAuthorizationHeaders();
				if (authorizationHeaders != null)
				{
					foreach (string headerName in authorizationHeaders.AllKeys)
					{
						result = HashCodes.Combine(new int[]
						{
							result,
							headerName.GetHashCode(),
							SafeHash.Of(authorizationHeaders[headerName])
						});
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Determines if all inputparameters are qualified, so that the webservice can make a successful call.
		/// </summary>
		/// <returns>True if all parameters are qualified, otherwise false if one or more are not valid.</returns>
		internal bool QualifyAllParameters()
		{
			if (Parameters == null || Parameters.Count == 0)
				return true;

			// All stops at the first parameter whose Qualify returns false, so later parameters
			// are not qualified on that call.
			return Parameters.All(param => param.Qualify());
		}

		/// <summary>
		/// Invalidates all parameters, so they need requalification.
		/// </summary>
		internal void InvalidateParameters()
		{
			if (Parameters == null || Parameters.Count == 0)
				return;

			// Each parameter is invalidated so that its next Qualify call has to check it again.
			Parameters.ForEach(delegate (WSInputParameter param)
			{
				param.Invalidate();
			});
		}

		/// <summary>
		/// Adds a table structure item to the application model.
		/// </summary>
		/// <param name="dataTable">New application table structure.</param>
		private void AddDataTable(DataTable dataTable)
		{
			if (!DataAccess.Application.DataTables.Contains(dataTable))
				DataAccess.Application.DataTables.Add(dataTable);
		}

		/// <summary>
		/// Adds a data structure item to the application model.
		/// </summary>
		/// <param name="dataField">New application data field structure.</param>
		private void AddDataField(DataField dataField)
		{
			if (!DataAccess.Application.DataFields.Contains(dataField))
				DataAccess.Application.DataFields.Add(dataField);
		}

		public object GetProperty(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			lock (lockThis)
			{
				// Parameters take priority: a data field is consulted only when no parameter has
				// the name. A field returns the non-empty string from the last cached row of its
				// table, and anything else returns null.
				WSInputParameter param = Parameters.FirstOrDefault((searchParam) => string.Equals(searchParam.Name, name, StringComparison.OrdinalIgnoreCase));
				if (param == null)
				{
					DataField dataField = this.DataFields.FirstOrDefault(field => string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase));
					if (dataField != null)
					{
						CachedContent dataTable = ApplicationContext.Current.Resolve<WebServicesMediator>().Application.LoadFromCachedData(Key).FirstOrDefault(content => content.DataTableId.HasValue && content.DataTableId.Value == dataField.DataTableId);
						if (dataTable != null)
						{
							if (dataTable.Last != null)
							{
								string content = GetString(ContentReader.GetFieldValue(dataTable.Last, dataField));
								if (!string.IsNullOrEmpty(content))
									return content;
							}
						}
					}

					if (param == null)
						return null;
				}

				// Returns the parameter's Value property, not GetValue, which the URL and body
				// builders use.
				return param.Value;
			}
		}

		public System.Type GetPropertyType(string name)
		{
			lock (lockThis)
			{
				WSInputParameter param = Parameters.FirstOrDefault((searchParam) => string.Equals(searchParam.Name, name, StringComparison.OrdinalIgnoreCase));
				// Only parameter names report a type, and it is always string; data-field names
				// readable through GetProperty report null here.
				if (param != null)
					return typeof(string);

				return null;
			}
		}

		public void SetProperty(string name, object value)
		{
			// Script writes use the two-argument overload, so the parameter's DefaultValue is
			// kept.
			SetParameterValue(parameterName: name, parameterValue: value);
		}

		public MethodInfo GetMethod(string name, List<System.Type> types)
		{
			// No methods are exposed to scripts through this lookup; every name yields null.
			return null;
		}

		private static bool IsEncoded(string parameterValue)
		{
			// True for any non-null text without '<'; for such text Create and Clone URL-decode
			// it. For example, "%3CParams%3E" becomes "<Params>", while text that already contains
			// '<' is left as it is.
			if (parameterValue != null)
				return !parameterValue.Contains('<');

			return false;
		}

		internal static WebService Create(string name, string url, string body, string header, DataProviderMethod httpMethod = DataProviderMethod.GET)
		{
			Guard.NotNullOrEmpty("url", url);
			Guard.NotNullOrEmpty("header", header);

			// A new Guid gives every created service its own cache key. Setting WidgetId to
			// GenericDataProvider lets the public constructor accept the item.
			ApplicationItem item = new ApplicationItem(Guid.NewGuid(), name, null)
			{
				Widget = "Generic data provider",
				WidgetId = "GenericDataProvider"
			};

			if (IsEncoded(body))
			{
				Log.Warning("Parameter is malformed.");
				body = System.Net.WebUtility.UrlDecode(body);
			}

			if (IsEncoded(header))
			{
				Log.Warning("Parameter is malformed.");
				header = System.Net.WebUtility.UrlDecode(header);
			}

			// The body text becomes the parameter XML and the header text becomes the
			// data-structure XML that the lazy loaders parse. Authentication is marked as
			// required, so Execute goes through parameter qualification and the authenticated
			// cache rules.
			item.SetSetting(Template.Settings_ApplicationItemParameters, body)
				.SetSetting(Template.Settings_ApplicationItemDataStructure, header)
				.SetSetting("RequiresAuthentication", true)
				.SetSetting("Url", url)
				.SetSetting("Method", (int)httpMethod)
				.SetSetting(Template.Settings_ApplicationItemProcessing, true);

			return new WebService(item);
		}

		internal static WebService Clone(ApplicationItem target, string name, string url, string body, string header, Guid affectedDataTableId, DataProviderMethod httpMethod = DataProviderMethod.GET)
		{
			Guard.NotNull("target", target);
			Guard.NotNull("affectedDataTableId", affectedDataTableId);
			Guard.NotNullOrEmpty("url", url);
			Guard.NotNullOrEmpty("header", header);

			if (IsEncoded(body))
			{
				Log.Warning("Parameter is malformed.");
				body = System.Net.WebUtility.UrlDecode(body);
			}

			if (IsEncoded(header))
			{
				Log.Warning("Parameter is malformed.");
				header = System.Net.WebUtility.UrlDecode(header);
			}

			// Returns null without creating anything when the mediator has no application, so
			// nothing is registered and the target is left unchanged.
			ApplicationInfo applicationInfo = ApplicationContext.Current.Resolve<WebServicesMediator>().Application;
			if (applicationInfo == null)
				return null;

			WebService result = WebService.Create(name, url, body, header, httpMethod);
			if (result != null)
			{
				// The new service is registered with the application's web service list, and the
				// target item records the service key and the affected table id in its settings.
				applicationInfo.Webservices.Add(result);

				target.SetSetting("true", result.Key)
					.SetSetting(Template.Settings_PathwayAffectedDataTable, affectedDataTableId);

				return result;
			}

			return null;
		}

		private void RemoveDataTable(CachedContent dataTable)
		{
			// Used by the flush path of Execute; each cached entry is removed from CmsData by its
			// own Id.
			DataAccess.Application.CmsData.Remove(dataTable.Id);
		}
	}
}

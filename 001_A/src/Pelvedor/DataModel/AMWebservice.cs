/*
 * Wraps a configured application item as a web service data provider. It lazily parses the item's
 * XML input and output definitions into input parameters, data tables, data fields and namespaces.
 * It builds the request URL, headers and body from parameter values, and runs requests through the
 * external CMS data service, whose results are stored as the application's CMS lists. Every
 * setting is a string property of ApplicationItem, read and written through the indexer, and all
 * lazy parsing is guarded by syncRoot. Output processing also registers new tables and fields with
 * the current application, so a current application must be set before the list properties are
 * read. The Fire methods turn request outcomes into events, storing data in the CMS lists before
 * subscribers run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime;
using Environment = Pelvedor.Environment;
using System.Xml.Linq;
using System.Diagnostics;
using System.Reflection;

using Newtonsoft.Json.Linq;

using MitaDex;

using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using Pelvedor.Services;


namespace Pelvedor.DataModel
{
	[DebuggerDisplay("{Name} ({HttpMethod} {BodyContentType} {Url})")]
	internal partial class AMWebservice : IDisposable, IScriptableProperties
	{
		#region Constants

		/// <summary>
		/// Property keys read by UpdateInterval and RetryOnFailure.
		/// </summary>
		internal const string UpdateAfterProperty = "UpdateAfter";
		internal const string RetryOnFailureProperty = "RetryOnFailure";

		#endregion

		#region Members

		/// <summary>
		/// Resolved once in the private constructor; supplies the current application whose CMS
		/// lists and data dictionary this class reads and extends.
		/// </summary>
		readonly Pelvedor.Services.IApplicationService applicationService;
		/// <summary>
		/// Guards the lazily built lists below; the locks nest inside one another, which works
		/// because Monitor locks are reentrant on the same thread.
		/// </summary>
		readonly object syncRoot;

		/// <summary>
		/// Set at the end of Dispose(bool); a second Dispose call skips the cleanup because of it.
		/// </summary>
		bool disposed;
		/// <summary>
		/// Cache for Entities, built on first read and never rebuilt.
		/// </summary>
		ReadOnlyCollection<ApplicationItem> entities;

		/// <summary>
		/// Filled, together with ddFields and ddNameSpaces, by ProcessOutputDefinition; all three
		/// are created before parsing, so a non-null list means processing has already run.
		/// </summary>
		List<WSDataTable> ddTables;
		List<WSDataField> ddFields;
		List<WSNameSpace> ddNameSpaces;
		/// <summary>
		/// Filled by ProcessInputDefinition; created empty before parsing, so a definition without
		/// params still yields an empty list rather than null.
		/// </summary>
		List<WSInputParameter> inputParameters;

		#endregion

		#region Properties

		/// <summary>
		/// Backing item for the indexer and therefore for every setting property of this class; the
		/// public constructor assigns it after checking its WidgetId.
		/// </summary>
		internal ApplicationItem ApplicationItem
		{
			get;
			set;
		}

		/// <summary>
		/// Assigned from the contenttypebody attribute while the input definition is parsed;
		/// BuildBody uses it to choose between JSON and form encoding.
		/// </summary>
		internal Environment.ContentTypeBody BodyContentType
		{
			get;
			set;
		}

		/// <summary>
		/// Triggers output parsing on first read. If the current application is
		/// ApplicationInfo.Empty, processing returns before creating the lists, so this getter can
		/// return null.
		/// </summary>
		internal List<WSDataTable> DataTables
		{
			get
			{
				lock(syncRoot)
				{
					if(ddTables == null)
					{
						ProcessOutputDefinition();
					}

					return ddTables;
				}
			}
		}

		/// <summary>
		/// Same lazy path as DataTables; fields of every table, including nested ones, end up in
		/// this one flat list.
		/// </summary>
		internal List<WSDataField> DataFields
		{
			get
			{
				lock(syncRoot)
				{
					if(ddFields == null)
					{
						ProcessOutputDefinition();
					}

					return ddFields;
				}
			}
		}

		internal bool DisableCaching
		{
			get
			{
				return Global.DBBool(this["DisableCaching"]);
			}
		}

		/// <summary>
		/// A missing "ClearInputFields" property counts as true, so input is cleared unless it is
		/// explicitly turned off.
		/// </summary>
		internal bool ClearInputAfterSuccess
		{
			get
			{
				if(this["ClearInputFields"] == null)
				{
					return true;
				}

				return Global.DBBool(this["ClearInputFields"]);
			}
		}

		/// <summary>
		/// Filled by the same output parsing pass as DataTables and DataFields.
		/// </summary>
		internal List<WSNameSpace> NameSpaces
		{
			get
			{
				lock(syncRoot)
				{
					if(ddNameSpaces == null)
					{
						ProcessOutputDefinition();
					}

					return ddNameSpaces;
				}
			}
		}

		/// <summary>
		/// Example: an "UpdateAfter" value of "90" gives a TimeSpan of 90 seconds; a value of 0 or
		/// below gives null, meaning no timed update.
		/// </summary>
		internal TimeSpan? UpdateInterval
		{
			get
			{
				int interval = Global.DBInt(this[UpdateAfterProperty]);
				if(interval > 0)
				{
					return TimeSpan.FromSeconds(interval);
				}
				return null;
			}
		}


		/// <summary>
		/// Null or empty settings fall back to "true", so retrying is on by default.
		/// </summary>
		internal bool RetryOnFailure
		{
			get
			{					
				return Global.DBBool(this[RetryOnFailureProperty].OrWhenNullOrEmpty("true"));
			}
		}

		/// <summary>
		/// Cached on first read: the children of ApplicationItem whose WidgetId matches the given
		/// identifier, compared without regard to case. Children added later are not picked up.
		/// </summary>
		internal ReadOnlyCollection<ApplicationItem> Entities
		{
			get
			{
				lock(syncRoot)
				{
					if(entities == null)
					{
						entities = new ReadOnlyCollection<ApplicationItem>(ApplicationItem.Children.Where(applicationitem => !string.IsNullOrEmpty(applicationitem.WidgetId) && applicationitem.WidgetId.Equals("158C8518-69B3-4FAC-9BE2-941CF4D1C60C", StringComparison.OrdinalIgnoreCase)).ToList());
					}

					return entities;
				}
			}
		}

		/// <summary>
		/// Identity of the web service, used as the key when fetching its CMS lists from the
		/// current application.
		/// </summary>
		internal Guid Id
		{
			get
			{
				return this.ApplicationItem.Id;
			}
		}

		/// <summary>
		/// Triggers input parsing on first read; like DataTables, it stays null if the current
		/// application is ApplicationInfo.Empty.
		/// </summary>
		internal List<WSInputParameter> InputParameters
		{
			get
			{
				lock(syncRoot)
				{
					if(inputParameters == null)
					{
						ProcessInputDefinition();
					}

					return inputParameters;
				}
			}
		}

		internal bool IsBasedOnStaticDefinition
		{
			get
			{
				return Global.DBBool(this["BasedOnStaticDefinition"]);
			}

			// The setter writes the same "BasedOnStaticDefinition" property that the getter reads.
			set
			{
				this["BasedOnStaticDefinition"] = value.ToString();
			}
		}

		internal bool IsEnterprise
		{
			get
			{
				return Global.DBBool(this["IsEnterprise"]);
			}
		}

		internal bool IsLive
		{
			get
			{
				return Global.DBBool(this["IsLive"]);
			}
		}

		internal string Name
		{
			get
			{
				return this.ApplicationItem.Caption;
			}
		}

		/// <summary>
		/// A missing or empty "Method" setting becomes "0" and maps to enum value 0; the number is
		/// converted with Enum.ToObject, so values outside the enum's defined members are not
		/// rejected.
		/// </summary>
		internal Environment.DataProviderMethod HttpMethod
		{
			get
			{
				return (Environment.DataProviderMethod)Enum.ToObject(typeof (Environment.DataProviderMethod), Global.DBInt(this.ApplicationItem["Method"].OrWhenNullOrEmpty("0")));
			}
		}

		#endregion

		#region IScriptableProperties

		/// <summary>
		/// Created in the private constructor around this instance and exposed to scripts as
		/// "Result".
		/// </summary>
		[ScriptProperty("Result")]
		[Obfuscation(Exclude = true)]
		internal WSResultWrapper Result
		{
			get;
			private set;
		}

		/// <summary>
		/// True only when a ServiceProvider is set and it declares at least one authorization
		/// parameter.
		/// </summary>
		[ScriptProperty("HasAuthorization")]
		[Obfuscation(Exclude = true)]
		internal bool HasAuthorization
		{
			get
			{
				return this.ServiceProvider != null && this.ServiceProvider.DataProviderAuthorizationParameters.Count > 0;
			}
		}

		/// <summary>
		/// Example: with two authorization parameters, one holding its default value, the result is
		/// false. Every parameter needs a non-null value that differs from its DefaultValue, and a
		/// provider without parameters counts as not authorized.
		/// </summary>
		[ScriptProperty("IsAuthorized")]
		[Obfuscation(Exclude = true)]
		internal bool IsAuthorized
		{
			get
			{
				if(HasAuthorization)
				{
					return !ServiceProvider.DataProviderAuthorizationParameters.Any(parameter => parameter.Value == null || (parameter.DefaultValue != null && parameter.DefaultValue.Equals(parameter.Value)));
				}

				return false;
			}
		}

		#endregion

		#region IAuthentication

		/// <summary>
		/// Optional; when null, HasAuthorization is false and ClearCache has no authorization to
		/// clear.
		/// </summary>
		internal ServiceProvider ServiceProvider
		{
			get;
			set;
		}

		#endregion

		#region IUrl

		internal string Url
		{
			get
			{
				return this["Url"];
			}
		}

		#endregion

		#region IHttpWebRequest

		/// <summary>
		/// When set, BuildWebHeaderParameters writes header parameters into this collection instead
		/// of a new one, so its other headers are kept and sent as well.
		/// </summary>
		internal WebHeaderCollection WebHeaderCollection { get; set; }

		#endregion

		/// <summary>
		/// Only live services can page. Paging is supported when there is a PageIndex input
		/// parameter, or an output field typed as NextPageUrl or NextPageToken, which are the three
		/// cases PrepareNextPageIfAvailable handles.
		/// </summary>
		internal bool SupportsPaging
		{
			get
			{
				if (!IsLive) return false;
				return (InputParameters.Any ((parameter) => parameter.DataTypeId.HasValue && parameter.DataTypeId.Value == Environment.DataTypes.PageIndex))
				    || (DataFields.Any ((outputParameter) => outputParameter.DataTypeId == Environment.DataTypes.NextPageUrl))
                    || (DataFields.Any ((outputParameter) => outputParameter.DataTypeId == Environment.DataTypes.NextPageToken));
			}
		}

		/// <summary>
		/// Reads and writes go straight to ApplicationItem's properties; there is no cache on this
		/// side, so a change made to the item is seen at once.
		/// </summary>
		internal string this[string key]
		{
			get
			{
				return this.ApplicationItem[key];
			}

			set
			{
				this.ApplicationItem[key] = value;
			}
		}

		#region Events

		/// <summary>
		/// Raised by the Fire methods below; subscribers run on whatever thread calls those
		/// methods.
		/// </summary>
		internal event EventHandler<AMWebserviceOnSuccessEventArgs> OnSuccess;
		internal event EventHandler<AMWebserviceNextPageOnSuccessEventArgs> OnNextPageAvailable;
		internal event EventHandler<AMWebserviceOnFailedEventArgs> OnFailure;
		internal event EventHandler<AMWebserviceOnFailedEventArgs> OnNextPageFailed;
		internal event EventHandler OnPreExecute;
		internal event EventHandler OnUnauthorized;
		internal event EventHandler OnCancelled;
		internal event EventHandler OnInvalidInputParameters;
		internal event EventHandler<AMWebserviceProgressEventArgs> OnProgress;

		#endregion

		#region AMWebservice

		/// <summary>
		/// Shared setup chained from the public constructor, so syncRoot, the service reference and
		/// Result exist before any property is read.
		/// </summary>
		AMWebservice()
		{
			this.applicationService = ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>();
			this.syncRoot = new object();
			this.Result = new WSResultWrapper(this);
		}

		public AMWebservice(ApplicationItem applicationItem) : this()
		{
			// Requires a non-blank WidgetId that equals one of two accepted identifiers, compared
			// without regard to case; any other value throws ArgumentException.
			Arg.NotNull("applicationItem", applicationItem);
			Arg.NotNullOrWhiteSpace("applicationItem.WidgetId", applicationItem.WidgetId);
			if (!applicationItem.WidgetId.Equals ("F31D0E1B-B4F9-4D4E-A523-F965A05B466C", StringComparison.OrdinalIgnoreCase)
				&& !applicationItem.WidgetId.Equals ("CC3CC6F9-2BAA-4DCC-8890-D0C8785C3998", StringComparison.OrdinalIgnoreCase)) {
				throw new ArgumentException("The application item is not of widget type 'Webservice' or 'SalesForceQuery'");
			}
			this.ApplicationItem = applicationItem;
		}

		/// <summary>
		/// Exposed to scripts as "Flush". It deletes the locally stored result file for this
		/// service and, unless keepAuthentication is true, also clears the provider's stored
		/// authorization.
		/// </summary>
		[ScriptMethod("Flush")]
		[Obfuscation(Exclude = true)]
		internal void ClearCache(bool keepAuthentication = false)
		{
			FileManager.DeleteWhenExists(AppData.Services.IExternalCMSDataService.GetLocalFilePath(this));

			if(ServiceProvider != null && !keepAuthentication)
			{
				this.ServiceProvider.ClearAuthorization();
			}
		}

		/// <summary>
		/// Script entry point. A live service with invalid input raises OnInvalidInputParameters,
		/// with null event args, and returns null without making a request. Otherwise it always
		/// forces a refresh.
		/// </summary>
		[ScriptMethod("Execute")]
		[Obfuscation(Exclude = true)]
		internal ReadOnlyCollection<CMSList> Execute()
		{
			if(this.IsLive && !ValidateInputParameters())
			{
				Log.Debug("Can't execute web service because some parameters are missing.");

				if (OnInvalidInputParameters != null) {
					OnInvalidInputParameters (this, null);
				}
				return null;
			}

			return this.Execute(true);
		}

		/// <summary>
		/// Returns the CMS lists for this service, or null. Live services with DisableCaching set
		/// return null even on success, because their data is only delivered through the execution
		/// itself and not kept in CMS data.
		/// </summary>
		internal ReadOnlyCollection<CMSList> Execute(bool forceRefresh)
		{
			// Example for a non-live service: with two data tables and two existing lists that are
			// both loaded, the stored lists are returned and no request is made. A partly loaded
			// set of lists falls through to a new execution.
			if(!this.IsLive)
			{
				List<CMSList> existingList = applicationService.CurrentApplication.GetCmsLists(this.Id);
				if(existingList != null && existingList.Count > 0 && existingList.Count >= this.DataTables.Count)
				{
					if(existingList.All(list => list.IsLoaded))
					{
						// Refreshing the application data was required, but we already have all we need
						return new ReadOnlyCollection<CMSList>(existingList);
					}
				}
			}
				
			Pelvedor.Services.IExternalCMSDataService externalCMSDataManager = ServiceLocator.Default.Resolve<Pelvedor.Services.IExternalCMSDataService>();

			// With caching disabled, the stored file and the service's CMS lists are removed
			// first, and a refresh is forced so the stale copy is not used.
			if(this.IsLive && this.DisableCaching)
			{
				FileManager.DeleteWhenExists(AppData.Services.IExternalCMSDataService.GetLocalFilePath(this));

				// Remove the cms data
				var existingList = applicationService.CurrentApplication.GetCmsLists(this.Id);
				if(existingList != null && existingList.Count > 0)
				{
					existingList.ForEach(cmsList => applicationService.CurrentApplication.CmsData.Remove(cmsList.Id));
				}

				forceRefresh = true;
			}

			DataSet resultData = externalCMSDataManager.Execute(this, forceRefresh);
			if(resultData != null)
			{
				if(this.IsLive && this.DisableCaching)
				{
					// Don't cache; return null and finish the execution
					return null;
				}

				// Storing the result here is what makes the GetCmsLists call below find data for a
				// live service.
				externalCMSDataManager.AppendResultToCMSData(resultData, this, true);
			}

			// Non-live services return whatever lists exist even when this execution produced
			// nothing; live services return lists only when this call got data.
			if(!this.IsLive || (this.IsLive && resultData != null))
			{
				// Get the CMSData - which was created by the AppendResultToCMSData
				List<CMSList> cmsDataForThis = applicationService.CurrentApplication.GetCmsLists(this.Id);

				if (cmsDataForThis != null) 
				{
					return new ReadOnlyCollection<CMSList> (cmsDataForThis);
				}
			}

			return null;
		}

		/// <summary>
		/// Sets every PageIndex input parameter back to its DefaultValue, so the next Execute
		/// starts from the first page again.
		/// </summary>
		internal void ResetPagingParameter ()
		{
			List<WSInputParameter> pageIndexParameters = InputParameters.Where ((parameter) => parameter.DataTypeId.HasValue && parameter.DataTypeId.Value == Environment.DataTypes.PageIndex).ToList ();
			if (pageIndexParameters.Count > 0) {
				foreach (WSInputParameter p in pageIndexParameters) {
					p.SetValue (p.DefaultValue, true);
				}
			} 
		}

		/// <summary>
		/// Fetches the following page through the external CMS data service; the parameters
		/// prepared by PrepareNextPageIfAvailable decide which page it asks for.
		/// </summary>
		internal void ExecuteNextPageRequest ()
		{
			AppData.Services.IExternalCMSDataService.GetNextPageForWebService (this);
		}

		/// <summary>
		/// Tries three paging styles in a fixed order and reports the one used in nextPageType. A
		/// page index wins, then a next-page URL read from the last stored row, then a next-page
		/// token. Both out values start empty, and false means no further page.
		/// </summary>
		internal bool PrepareNextPageIfAvailable (out string nextPageUrl, out Guid nextPageType)
		{
			nextPageUrl = string.Empty;
			nextPageType = Guid.Empty;

			// If we have the page index, page index wins (because next page url is theoretically always available if you can page)
			WSInputParameter pageIndexParameter = InputParameters.FirstOrDefault ((parameter) => parameter.DataTypeId.HasValue && parameter.DataTypeId.Value == Environment.DataTypes.PageIndex);
			if (pageIndexParameter != null)
			{
				// Example: a page index of 0 becomes 1 and returns true. A negative value skips
				// index paging and falls through to the URL and token checks.
				int pageIndex = Global.DBInt (pageIndexParameter.GetValue ());
				if (pageIndex >= 0) {
					pageIndexParameter.SetValue (pageIndex + 1, false);
					nextPageType = Environment.DataTypes.PageIndex;
					return true;
				}
			}

			// If no page index, check if we can get the next page url from the output
			WSDataField nextPageUrlParameter = DataFields.FirstOrDefault ((outputParameter) => outputParameter.DataTypeId == Environment.DataTypes.NextPageUrl);
			if (nextPageUrlParameter != null)
			{
			    // The URL is taken from the last row of the CMS list that belongs to the field's
			    // data table. Once such a row exists, the method returns here and the token check
			    // is never reached.
			    CMSList cmsList = AppData.Services.IApplicationService.CurrentApplication.GetCmsLists(this.Id)
                    .FirstOrDefault((list) => list.DataTableId.HasValue && list.DataTableId.Value == nextPageUrlParameter.DataTableId);
                if (cmsList != null && cmsList.Last != null)
                {
                    nextPageUrl = Global.DBString(DataManager.GetValue<CMSListContent>(cmsList.Last, nextPageUrlParameter));
                    nextPageType = Environment.DataTypes.NextPageUrl;
                    return !string.IsNullOrEmpty(nextPageUrl);
                }
			}

		    // If no page index nor next page url available, check the next page token
		    WSDataField nextPageTokenParameter = DataFields.FirstOrDefault((outputParameter) => outputParameter.DataTypeId == Environment.DataTypes.NextPageToken);
		    if (nextPageTokenParameter != null)
		    {
		        // Token paging needs both an output field typed NextPageToken and an input
		        // parameter of that type. The token is copied into the input parameter for the
		        // next request and is also returned through nextPageUrl.
		        CMSList cmsList = AppData.Services.IApplicationService.CurrentApplication.GetCmsLists(this.Id).FirstOrDefault((list) => list.DataTableId.HasValue && list.DataTableId.Value == nextPageTokenParameter.DataTableId);
		         if (cmsList != null && cmsList.Last != null)
		                {
		                    string nextPageToken = Global.DBString(DataManager.GetValue<CMSListContent>(cmsList.Last, nextPageTokenParameter));
		                    if (string.IsNullOrEmpty(nextPageToken))
		                    {
		                        return false;
		                    }

		                    WSInputParameter nextPageTokenInputParameter =  InputParameters.FirstOrDefault((parameter) => parameter.DataTypeId.HasValue && parameter.DataTypeId.Value == Environment.DataTypes.NextPageToken);
		                    if (nextPageTokenInputParameter != null)
		                    {
		                        nextPageUrl = nextPageToken;
		                        nextPageTokenInputParameter.SetValue(nextPageToken, false);
		                        nextPageType = Environment.DataTypes.NextPageToken;
		                        return true;
		                    }
		                }
		        }
		    return false;
		}

		/// <summary>
		/// A GET that produced no data is reported as a failure instead of a success. Any data is
		/// stored in the CMS lists before OnSuccess is raised, so subscribers can already read it.
		/// </summary>
		internal void FireOnSuccess (DataSet resultData)
		{
			if(this.HttpMethod == Environment.DataProviderMethod.GET && resultData == null)
			{
				// The webservice returned no data; assume we got here because of un-parsible PostData
				FireOnFailed();
				return;
			}

			// Transform the retrieved data in App data
			if(resultData != null)
			{	
				AppData.Services.IExternalCMSDataService.AppendResultToCMSData(resultData, this, true);
			}
				
			if(OnSuccess != null)
			{
				OnSuccess(this, new AMWebserviceOnSuccessEventArgs(resultData));
			}
		}

		/// <summary>
		/// Stores the page through AppendResultToCMSData with false as the last argument, where
		/// FireOnSuccess passes true.
		/// </summary>
		internal void FireOnNextPageAvailable (DataSet nextPageData)
		{
			if (nextPageData != null)
		    {
		        AppData.Services.IExternalCMSDataService.AppendResultToCMSData(nextPageData, this, false);
		    }

		    // Assumed true unless a NextPageToken output field exists and the last stored row has
		    // an empty token. Pages driven by an index or a URL therefore always report that a
		    // further page exists.
		    bool hasNextPage = true;
		    WSDataField nextPageTokenParameter = DataFields.FirstOrDefault((outputParameter) => outputParameter.DataTypeId == Environment.DataTypes.NextPageToken);
		    if (nextPageTokenParameter != null)
		    {
		        CMSList cmsList = AppData.Services.IApplicationService.CurrentApplication.GetCmsLists(this.Id).FirstOrDefault((list) => list.DataTableId.HasValue && list.DataTableId.Value == nextPageTokenParameter.DataTableId);
		        if (cmsList != null && cmsList.Last != null)
		        {
		            hasNextPage = !string.IsNullOrEmpty(Global.DBString(DataManager.GetValue<CMSListContent>(cmsList.Last, nextPageTokenParameter)));
		        }
		        }
				
			if(OnNextPageAvailable != null)
			{
                    OnNextPageAvailable(this, new AMWebserviceNextPageOnSuccessEventArgs(nextPageData, hasNextPage));
			}
		}

		internal void FireOnNextPageFailed (Exception exception = null)
		{
			if (OnNextPageFailed != null)
			{
                    OnNextPageFailed(this, new AMWebserviceOnFailedEventArgs(exception));
			}
		}

		internal void FireOnCancelled()
		{
			OnCancelled.SafeInvoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Both HTTP error shapes are checked: HttpRequestException by status code, and
		/// WebException by response status or by a body starting with "HTTP 401". OnUnauthorized
		/// fires before OnFailure. Any exception thrown inside, including from subscribers, is
		/// logged and not rethrown.
		/// </summary>
		internal void FireOnFailed (Exception ex = null)
		{
			try
			{
				HttpRequestException httpEx = ex as HttpRequestException;
				if (httpEx != null && httpEx.GetStatusCode() == 401)
				{
					OnUnauthorized.SafeInvoke(this, EventArgs.Empty);
				}

				WebException webEx = ex as WebException;
				if (webEx != null && webEx.Response != null)
				{
					bool fromHttpStatus = false;
					var ex2 = webEx.Response as HttpWebResponse;
					if (ex2 != null && ex2.StatusCode == HttpStatusCode.Unauthorized)
					{
						OnUnauthorized.SafeInvoke(this, EventArgs.Empty);
						fromHttpStatus = true;
					}
					// Reading the response body consumes its stream. The body is needed both for
					// the "HTTP 401" text check and for the debug log line with the composed URL.
					var responseStream = webEx.Response.GetResponseStream();
					using (var responseReader = new StreamReader(responseStream))
					{
						string message = responseReader.ReadToEnd();
						if (!fromHttpStatus)
						{
							if ((message ?? string.Empty).StartsWith("HTTP 401"))
							{
								Log.Info("Got unauthorized response, but no 401 http status");
								OnUnauthorized.SafeInvoke(this, EventArgs.Empty);
							}
						}

						Log.Debug("[dev] Failed to execute the request for '{0}'.\nThe server responded with '{1}'", this.BuildUrl(), message);
					}
				}

				if(OnFailure != null)
				{
					OnFailure(this, new AMWebserviceOnFailedEventArgs(ex));
				}	
			}
			catch(Exception fex)
			{
				Log.Info("AMWebservice failhandler failed: {0}", fex.ToString());
			}
		}

		internal void FireOnPreExecute()
		{
			if (this.OnPreExecute != null)
			{
				this.OnPreExecute(this, EventArgs.Empty);
			}
		}

		internal void FireOnProgress(int percentage)
		{
			FireOnProgress(percentage, string.Empty);
		}

		/// <summary>
		/// The percentage must lie between 0 and 100 inclusive; the argument checks run before any
		/// subscriber is called.
		/// </summary>
		internal void FireOnProgress(int percentage, string message)
		{
			Arg.GreaterThanOrEqualTo("percentage", percentage, 0);
			Arg.LessThanOrEqualTo("percentage", percentage, 100);

			if (this.OnProgress != null)
			{
				this.OnProgress(this, new AMWebserviceProgressEventArgs(percentage, message));
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Reads ddFields directly rather than DataFields, so output parsing must already have run.
		/// Because Where is deferred, the filter runs when the caller enumerates the result, after
		/// the lock has been released.
		/// </summary>
		internal IEnumerable<WSDataField> GetDataFieldsForDataTable(WSDataTable dataTable)
		{
			Arg.NotNull("dataTable", dataTable);

			lock(this.syncRoot)
			{
				return this.ddFields.Where(ddField => ddField.DataTableId == dataTable.Id);
			}
		}

		#endregion

		/// <summary>
		/// Runs at most once per instance: the list is created before parsing, so later calls see
		/// it and return. If the current application is Empty, nothing is created and a later call
		/// tries again.
		/// </summary>
		void ProcessInputDefinition()
		{
			Arg.NotNull("applicationService.CurrentApplication", this.applicationService.CurrentApplication);

			if(this.applicationService.CurrentApplication == ApplicationInfo.Empty)
			{
				Log.Warning("Current application not set when processing webservice input definition.");
				return;
			}

			lock(this.syncRoot)
			{
				if(this.inputParameters != null)
				{
					Log.Debug("Already processed the input parameters for this webservice.");
					return;
				}
				else
				{
					this.inputParameters = new List<WSInputParameter>();
				}

				string webserviceinput = this["InputDefinition"];

				// An empty definition leaves the empty list in place and does not touch
				// BodyContentType.
				if(string.IsNullOrEmpty(webserviceinput))
				{
					// this webservice does not have any input, so we don't need to bother parsing it
					return;
				}

				// XDocument.Parse throws on malformed XML. That exception leaves the method with
				// inputParameters already created and possibly partly filled.
				XDocument xdefinition = XDocument.Parse(webserviceinput);
				if(xdefinition == null)
				{
					Log.Warning("Failed to parse the input definition for webservice '{0}'", this.Name);
					return;
				}

				// The root element must be named "definition"; only its direct "param" children
				// become parameters.
				XElement definition = xdefinition.Element(XName.Get("definition"));
				if(definition == null)
				{
					Log.Warning("Couldn't find a valid root element in the webservice input parameter definition for webservice '{0}'", this.Name);
					return;
				}

				foreach(XElement param in definition.Elements(XName.Get("param")))
				{
					this.ParseElementAsInputParameter(param);
				}

				// Read after the params are parsed. The attribute defaults to "0", and Enum.Parse
				// accepts either a member name or a number.
				this.BodyContentType = (Environment.ContentTypeBody) Enum.Parse(typeof(Environment.ContentTypeBody), definition.GetAttributeValue("contenttypebody", "0", true));
			}
		}

		/// <summary>
		/// Runs at most once per instance, under the same rule as ProcessInputDefinition. The three
		/// lists are created together, so any one being set marks the output as processed.
		/// </summary>
		void ProcessOutputDefinition()
		{
			Arg.NotNull("applicationService.CurrentApplication", this.applicationService.CurrentApplication);

			if(this.applicationService.CurrentApplication == ApplicationInfo.Empty)
			{
				Log.Warning("Current application not set when processing webservice output.");
				return;
			}

			lock(this.syncRoot)
			{
				if(this.ddFields != null || this.ddTables != null || this.ddNameSpaces != null)
				{
					Log.Debug("Output definition has already been processed.");
					return;
				}
				else
				{
					this.ddFields	= new List<WSDataField>();
					this.ddTables	= new List<WSDataTable>();
					this.ddNameSpaces = new List<WSNameSpace>();
				}

				string webserviceoutput = this["OutputDefinition"];

				if(string.IsNullOrEmpty(webserviceoutput))
				{
					Log.Debug("No output definition has been specified");
					return;
				}
				XDocument xdefinition	= XDocument.Parse(webserviceoutput);
				if(xdefinition == null)
				{
					Log.Debug("Failed to parse the output definition");
					return;
				}

				XElement definition		= xdefinition.Element(XName.Get("definition"));
				if(definition == null)
				{
					Log.Debug("Couln't find the definition root element in the provided XML structure");
					return;
				}

				// All datatable elements are parsed before the namespace elements. Each datatable
				// element adds itself and its nested tables to ddTables.
				foreach(XElement datatable in definition.Elements(XName.Get("datatable")))
				{
					this.ParseElementAsDataTable(datatable);
				}

				foreach(XElement nameSpace in definition.Elements(XName.Get("namespace")))
				{
					this.ParseElementAsNameSpace(nameSpace);
				}

				//register new data tables and fields
				this.DataTables.ForEach(wstable => {
					if(!this.applicationService.CurrentApplication.DataTables.Contains(wstable))
					{
						this.applicationService.CurrentApplication.DataTables.Add(wstable);
					}
				});
				this.DataFields.ForEach(wsfield => {
					if(!this.applicationService.CurrentApplication.DataFields.Contains(wsfield))
					{
						this.applicationService.CurrentApplication.DataFields.Add(wsfield);
					}
				});

			}
		}

		/// <summary>
		/// Adds the table before walking its children, so a parent always comes before its nested
		/// tables in ddTables. Child datafield elements are bound to this table, nested datatable
		/// elements recurse, and any other element is ignored.
		/// </summary>
		void ParseElementAsDataTable(XElement dataTableElement)
		{
			Arg.NotNull("dataTableElement", dataTableElement);

			if(!dataTableElement.Name.LocalName.Equals("datatable", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The provided element is not a valid datatable element");
			}

			WSDataTable wsdatatable =  new WSDataTable
			{
				Id				= dataTableElement.GetAttributeValue("id", "", false).DBGuid(),
				Name			= dataTableElement.GetAttributeValue("name", "", false).DBString(),
				Path			= dataTableElement.GetAttributeValue("path", "", false).DBString(),
				DisplayName		= dataTableElement.GetAttributeValue("displayname", "", true).DBString(),
				IsArray			= dataTableElement.GetAttributeValue("isarray", "0", true).DBBool()
			};

			// Register the datatable in the output definition collection
			this.ddTables.Add(wsdatatable);

			// Parse child elements
			if(!dataTableElement.HasElements)
			{
				return;
			}

			foreach(XElement child in dataTableElement.Elements())
			{
				if(child.Name.LocalName.Equals("datafield", StringComparison.OrdinalIgnoreCase))
				{
					this.ParseElementAsDataField(child, wsdatatable);
				}
				else if(child.Name.LocalName.Equals("datatable", StringComparison.OrdinalIgnoreCase))
				{
					this.ParseElementAsDataTable(child);
				}
			}
		}

		/// <summary>
		/// Builds a field bound to the enclosing table's Id. A missing displayname falls back to
		/// the web service's Name; IsVisible and Order are fixed. Foreign ids are set only when
		/// their attributes parse to a Guid.
		/// </summary>
		void ParseElementAsDataField(XElement dataFieldElement, AMDataTable dataTable)
		{
			Arg.NotNull("dataFieldElement", dataFieldElement);
			Arg.NotNull("dataTable", dataTable);

			if(!dataFieldElement.Name.LocalName.Equals("datafield", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The provided element is not a valid datafield element");
			}

			WSDataField wsdatafield = new WSDataField
			{
				Id					= dataFieldElement.GetAttributeValue("id", "", false).DBGuid(),
				Name				= dataFieldElement.GetAttributeValue("name", "", false).DBString(),
				Path				= dataFieldElement.GetAttributeValue("path", "", false).DBString(),
				DisplayName			= dataFieldElement.GetAttributeValue("displayname", this.Name, true).DBString(),
				IsForeign			= dataFieldElement.GetAttributeValue("isforeign", "false", true).DBBool(),
				DataTypeId			= dataFieldElement.GetAttributeValue("type", "", false).DBGuid(),
				DataTableId			= dataTable.Id,
				IsVisible			= true,
				IsMultilingual		= dataFieldElement.GetAttributeValue("ismultilingual", "false", true).DBBool(),
				Order				= 0
			};
				
			Guid? foreignTableId = dataFieldElement.GetAttributeValue("foreigntableid", "", true).DBGuidNull();
			if(foreignTableId.HasValue)
			{
				wsdatafield.ForeignDataTableId = foreignTableId.Value;
			}

			Guid? foreignFieldId = dataFieldElement.GetAttributeValue("foreignfieldid", "", true).DBGuidNull();
			if(foreignFieldId.HasValue)
			{
				wsdatafield.ForeignDataFieldId = foreignFieldId.Value;
			}

			// Parse extra properties
			try
			{
				// Example: a child <options> holding <item value="a"/> gives
				// ExtraProperties["options"], a list with one PropertyBag mapping value to a.
				// Errors while reading extra properties are swallowed, and the field is still
				// registered below.
				if(dataFieldElement.HasElements)
				{
					foreach(XElement element in dataFieldElement.Elements())
					{
						List<PropertyBag> propItems = new List<PropertyBag>();

						foreach(XElement item in element.Elements())
						{
							propItems.Add(new PropertyBag(item.Attributes().ToDictionary(attr => attr.Name.LocalName, attr => attr.Value)));
						}

						wsdatafield.ExtraProperties[element.Name.LocalName] = propItems;
					}
				}
			} catch (Exception)
			{
				// Swallow
			}

			// Register the datafield in the output definition collection
			this.ddFields.Add(wsdatafield);
		}

		/// <summary>
		/// Builds the parameter through WSInputParameter.FromXElement, which receives this service.
		/// </summary>
		void ParseElementAsInputParameter(XElement inputParameterElement)
		{
			Arg.NotNull("inputParameterElement", inputParameterElement);

			if(!inputParameterElement.Name.LocalName.Equals("param", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The provided element is not a valid input parameter element");
			}

			WSInputParameter wsinputparameter = WSInputParameter.FromXElement(inputParameterElement, this);

			lock(this.syncRoot)
			{
				this.inputParameters.Add(wsinputparameter);
			}
		}

		void ParseElementAsNameSpace(XElement nameSpaceElement)
		{
			Arg.NotNull("nameSpaceElement", nameSpaceElement);

			if(!nameSpaceElement.Name.LocalName.Equals("namespace", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The provided element is not a valid datafield element");
			}

			// Both attributes default to empty, so an element without prefix or ns still adds an
			// entry with empty strings.
			WSNameSpace wsnamespace = new WSNameSpace
			{
				Prefix		= nameSpaceElement.GetAttributeValue("prefix", "", true).DBString(),
				Uri		= nameSpaceElement.GetAttributeValue("ns", "", true).DBString()
			};

			// Register the namespace in the output definition collection
			this.ddNameSpaces.Add(wsnamespace);
		}

		#region Public methods

		/// <summary>
		/// Script entry point; leaves the parameter's DefaultValue in place.
		/// </summary>
		[ScriptMethod("SetParameterValue")]
		[Obfuscation(Exclude = true)]
		internal void SetParameterValue(string parameterName, object parameterValue)
		{
			SetParameterValue(parameterName, parameterValue, false);
		}

		/// <summary>
		/// Names are matched without regard to case; an unknown name only logs a warning. Clearing
		/// DefaultValue also affects IsAuthorized, which treats a value equal to the default as
		/// missing, and ResetPagingParameter, which restores the default.
		/// </summary>
		internal void SetParameterValue(string parameterName, object parameterValue, bool removeDefaultValue)
		{
			Arg.NotNullOrWhiteSpace("parameterName", parameterName);

			lock(this.syncRoot)
			{
				var query = (from inputparameter in this.InputParameters
					where string.Equals(inputparameter.Name, parameterName, StringComparison.OrdinalIgnoreCase)
					select inputparameter);

				WSInputParameter inputField = query.FirstOrDefault();
				if(inputField == null)
				{
					Log.Warning("Could not find input parameter with name '{0}'", parameterName);
					return;
				}

				inputField.SetValue(parameterValue, false);
				if (removeDefaultValue)
				{
					inputField.DefaultValue = null;
				}
			}
		}

		/// <summary>
		/// Composes the request URL from Url and the query and template parameters. Missing
		/// required values are only logged; the URL is still built. Any exception during
		/// composition is logged and the raw Url is returned.
		/// </summary>
		internal string BuildUrl()
		{
			Arg.NotNullOrWhiteSpace("URL", this.Url);

			try
			{
				List<WSInputParameter> inputParameters = null;

				UriBuilder uri = null;
				try
				{
					uri = new UriBuilder(this.Url);
				}
				catch
				{
				}

				if(uri == null)
				{
					Log.Warning("Failed to create an URI builder to compose the Url");
					// Start fallback parsing
					if(this.Url.StartsWith("{"))
					{
						var url = Url;

						inputParameters = InputParameters.ToList();

						// Get the wrapped popertyname
						var templatedParameterName = url.Substring(0, url.IndexOf("}")).TrimStart('{');
						// Get the returned value
						var value = inputParameters.FirstOrDefault(x => x.Name == templatedParameterName && x.ParameterType == WSParamterType.Template).GetValue() as string;
						url = url.Replace(url.Substring(0, url.IndexOf("}") + 1), value);
						uri = new UriBuilder(url);
						if(uri == null)
						{
							Log.Trace("Fallback url parsing failed");
						}
					}
					if(uri == null)
					{
						return this.Url;
					}

				}

				// Prepare the URL
				lock(this.syncRoot)
				{
					if(inputParameters == null)
					{
						inputParameters = this.InputParameters;
					}

					if(inputParameters.Any(parameter => parameter.IsRequired && (parameter.GetValue() == null || string.IsNullOrEmpty(parameter.GetValue().DBString()))))
					{
						Log.Debug("[DEV] One or more required input parameters do not have a value.");

						// All is used only to visit each offending parameter for logging; the
						// lambda always returns true.
						inputParameters.Where(parameter => parameter.IsRequired && (parameter.GetValue() == null || string.IsNullOrEmpty(parameter.GetValue().DBString()))).All(parameter =>
							{
								Log.Debug("[DEV] Required input parameter '{0}' does not have a value.", parameter.Name);
								return true;
							});
					}

					// Query parameters are merged into the builder first. Template placeholders
					// are then replaced in the resulting text, which may produce a new builder.
					this.ProcessQueryStringParameters(uri, inputParameters);

					uri = this.ProcessTemplateParameters(uri, inputParameters);
				}

				return uri.ToString ();
			}
			catch(Exception ex)
			{
				Log.Debug(ex);

				return this.Url;
			}
		}

		/// <summary>
		/// With no header parameters, a new empty collection is returned and the shared
		/// WebHeaderCollection is left alone. Values are converted to strings before they are set.
		/// </summary>
		internal WebHeaderCollection BuildWebHeaderParameters()
		{
			Arg.NotNullOrWhiteSpace("URL", this.Url);

			var inputParameters = InputParameters.ToList();
			if (inputParameters.Count == 0)
			{
				return new WebHeaderCollection();
			}

			var headerParameters = inputParameters.Where(parameter => parameter.ParameterType == WSParamterType.Header).ToList();
			if (headerParameters.Count == 0)
			{
				return new  WebHeaderCollection();
			}

			// Header values are set on the shared WebHeaderCollection when one is set, replacing
			// any earlier value of the same name.
			var webheaderparameters = this.WebHeaderCollection ?? new WebHeaderCollection();

			foreach(var param in headerParameters)
			{
				var wsInputparam = param;
				webheaderparameters.Set(wsInputparam.Name, Global.DBString(wsInputparam.GetValue()));
			}

			return webheaderparameters;
		}

		/// <summary>
		/// Only body parameters are used. Example: with FormUrlEncoded, a = "x y" and b = "1" give
		/// "a=x+y&amp;b=1", where values are URL-encoded but names are not. Content types other
		/// than Json and FormUrlEncoded produce an empty body.
		/// </summary>
		internal string BuildBody()
		{
			Arg.NotNullOrWhiteSpace("URL", this.Url);

			var inputParameters = InputParameters.ToList();
			if(inputParameters.Count == 0)
			{
				return string.Empty;
			}

			var bodyParameters = inputParameters.Where(parameter => parameter.ParameterType == WSParamterType.Body).ToList();
			if(bodyParameters.Count == 0)
			{
				return string.Empty;
			}

			if(bodyParameters.Count >= 1)
			{
				if (BodyContentType == Environment.ContentTypeBody.Json) 
				{
					JObject jo = new JObject ();
					foreach (var bodyParameter in bodyParameters) 
					{
						// Each body parameter becomes one JSON property named after the parameter.
						// Newtonsoft's Add throws if two parameters share a name.
						jo.Add (new JProperty (bodyParameter.Name, bodyParameter.GetValue ()));
					}

					return jo.ToString ();
				} 
				else if (BodyContentType == Environment.ContentTypeBody.FormUrlEncoded) 
				{
					return string.Join ("&", bodyParameters.Select (param => String.Format ("{0}={1}", param.Name, System.Web.HttpUtility.UrlEncode (Global.DBString (param.GetValue ())))));
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Merges the query already in the URL with the query parameters and writes the result back
		/// into the same builder. Keys are compared without regard to case. Example:
		/// "?page=1&amp;q=a" with parameter Page = 2 gives page=2&amp;q=a, and the key keeps the
		/// spelling first seen in the URL.
		/// </summary>
		void ProcessQueryStringParameters(UriBuilder uriBuilder, List<WSInputParameter> inputParameters)
		{
			Arg.NotNull("uriBuilder", uriBuilder);
			Arg.NotNull("inputParameter", inputParameters);

			var queryParameters = inputParameters.Where(parameter => parameter.ParameterType == WSParamterType.Query).ToList();
			if(queryParameters.Count > 0)
			{
				var parameterValueMapping =
					new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

				var youngestQueryString = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
				if (youngestQueryString != null)
				{
					foreach (var key in youngestQueryString.AllKeys)
					{
						parameterValueMapping[key] = youngestQueryString[key];
					}
				}

				foreach(var parameter in queryParameters)
				{
					parameterValueMapping[parameter.Name] = parameter.GetValue().DBString();
				}

				//clear before we change the contents of the collection
				if (youngestQueryString != null)
				{
					youngestQueryString.Clear();
				}

				foreach(var kvp in parameterValueMapping)
				{
					// The collection's ToString re-encodes keys and values, so the rewritten query
					// is URL-encoded.
					youngestQueryString.Add(kvp.Key, kvp.Value.DBString());
				}

				uriBuilder.Query = youngestQueryString.ToString();
			}
		}

		UriBuilder ProcessTemplateParameters(UriBuilder uriBuilder, List<WSInputParameter> inputParameters)
		{
			Arg.NotNull("uriBuilder", uriBuilder);
			Arg.NotNull("inputParameters", inputParameters);

			var templateParameters = inputParameters.ToList().Where(parameter => parameter.ParameterType == WSParamterType.Template).ToList();
			if(templateParameters.Count > 0)
			{
				// Only the placeholders are decoded before matching because UriBuilder percent-encodes
				// the braces, so a placeholder like {id} would otherwise never match the regex. Query
				// values keep their encoding.
				var decodedUrl = System.Text.RegularExpressions.Regex.Replace (uriBuilder.ToString (), "%7B(.*?)%7D", m => "{" + System.Web.HttpUtility.UrlDecode (m.Groups[1].Value) + "}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				var url = decodedUrl;

				var parameterPlaceHolders =
					System.Text.RegularExpressions.Regex.Matches(url, @"\{(?<paramName>[\sa-zA-Z0-9_-]+)\}",
						System.Text.RegularExpressions.RegexOptions.Compiled);

				//no template parameters are present in the url
				if (parameterPlaceHolders.Count == 0)
				{
					return uriBuilder;
				}

				// Keys are lower-cased so that parameter names match placeholders without regard
				// to case, while the value keeps the exact texts found in the URL for Replace. A
				// placeholder that appears more than once is grouped under one key, and each of
				// its distinct forms is replaced.
				var placeHolderMapping = parameterPlaceHolders
				                         .Cast<System.Text.RegularExpressions.Match>().Select(parameterPlaceHolder => new
				{
					capture = parameterPlaceHolder,
					parameterName = parameterPlaceHolder.Groups["paramName"].Value
				})
				                         .Where(a => !string.IsNullOrEmpty(a.parameterName))
				                         .Select(a => new
				{
					key = string.Format("{{{0}}}", a.parameterName).ToLower(),
					original = string.Format("{{{0}}}", a.parameterName)
				})
				                         .GroupBy(mapping => mapping.key)
				                         .ToDictionary(group => group.Key, group => group.Select(mapping => mapping.original).Distinct().ToList());

				foreach(var parameter in templateParameters)
				{
					var parameterName = string.Format("{{{0}}}", parameter.Name).ToLower();

					// Only replace when present
					if(!placeHolderMapping.ContainsKey(parameterName))
					{
						continue;
					}

					var parameterValue = Global.DBString(parameter.GetValue());
					foreach(var original in placeHolderMapping[parameterName])
					{
						url = url.Replace(original, parameterValue);
					}
				}

				// A new builder is created only when a replacement changed the text; otherwise the
				// caller's builder, with its original encoding, is returned.
				if (url != decodedUrl)
					uriBuilder = new UriBuilder (url);
			}

			return uriBuilder;
		}

		/// <summary>
		/// Hashes the composed URL, the body and every header that would be sent, so a change in
		/// any of them gives a different id. When WebHeaderCollection is set, its other headers are
		/// included as well.
		/// </summary>
		public int GetIdForCurrentConfiguration()
		{
			int hash = HashHelper.CombineHash(BuildUrl().GetHashCode(), BuildBody().GetHashCode());
			if(InputParameters.Any(param => param.ParameterType == WSParamterType.Header))
			{
				var webheaderparameters = BuildWebHeaderParameters();
				if(webheaderparameters != null)
				{
					foreach(string key in webheaderparameters.AllKeys)
					{
						hash = HashHelper.CombineHash(hash, key.GetHashCode(), webheaderparameters[key].GetHashCodeSafe());
					}
				}
			}

			return hash;
		}

		/// <summary>
		/// An empty parameter set counts as valid. All stops at the first invalid parameter, so
		/// only that one is logged.
		/// </summary>
		internal bool ValidateInputParameters()
		{
			if (InputParameters == null || InputParameters.Count == 0)
			{
				return true;
			}

			return InputParameters.All(inputParameter =>
				{
					bool result = AppData.Services.IValidationService.IsValid(inputParameter);

					if(!result)
					{
						Log.Debug("Parameter {0} is invalid. IsRequired: {1} Value: {2} DefaultValue: {3}",
							inputParameter.Name,
							inputParameter.IsRequired,
							inputParameter.Value,
							inputParameter.DefaultValue);
					}

					return result;
				});
		}

		/// <summary>
		/// Calls Reset on every input parameter; reading InputParameters here triggers parsing if
		/// it has not run yet.
		/// </summary>
		internal void ResetParameterValues()
		{
			if (InputParameters == null || InputParameters.Count == 0)
			{
				return;
			}

			InputParameters.ForEach(parameter => parameter.Reset());
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the field and table lists are released; inputParameters and ddNameSpaces stay set.
		/// Since ddNameSpaces is still non-null, a later DataTables or DataFields read treats the
		/// output as processed and gets null.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// Dispose managed resources

					//unwire events
					this.UnwireEvents();

					if (this.ddFields != null)
					{
						this.ddFields.Clear();
						this.ddFields = null;
					}

					if (this.ddTables != null)
					{
						this.ddTables.Clear();
						this.ddTables = null;
					}
				}

				// There are no unmanaged resources to release, but
				// if we add them, they need to be released here.
			}
			this.disposed = true;
		}

		#endregion

		#region IScriptableProperties

		/// <summary>
		/// Input parameters are looked up first, by name and without regard to case, and return
		/// their Value. Otherwise an output field of that name returns its value from the last
		/// stored row of its CMS list. An empty value, or no match at all, gives null.
		/// </summary>
		public object GetProperty(string name)
		{
			if(string.IsNullOrEmpty(name))
			{
				return null;
			}

			lock(this.syncRoot)
			{
				var query = (from inputparameter in this.InputParameters
					where string.Equals(inputparameter.Name, name, StringComparison.OrdinalIgnoreCase)
					select inputparameter);

				WSInputParameter inputField = query.FirstOrDefault();
				if(inputField == null)
				{
					var outputParam = (from outputparameter in this.DataFields
						where string.Equals(outputparameter.Name, name, StringComparison.OrdinalIgnoreCase)
						select outputparameter).FirstOrDefault ();

					if (outputParam != null) {
						var cmsList = AppData.Services.IApplicationService.CurrentApplication.GetCmsLists (Id).FirstOrDefault (list => list.DataTableId.HasValue && list.DataTableId.Value == outputParam.DataTableId);
						if (cmsList != null && cmsList.Last != null) {
							var value = Global.DBString(DataManager.GetValue<CMSListContent> (cmsList.Last, outputParam));
							if (!string.IsNullOrEmpty(value)) {
								return value;
							}
						}
					}

					if (inputField == null) {
						return null;
					}

				}

				return inputField.Value;
			}
		}

		/// <summary>
		/// Any input parameter is reported as string. Output fields return null here even though
		/// GetProperty can read them.
		/// </summary>
		public Type GetPropertyType(string name)
		{
			lock(this.syncRoot)
			{
				WSInputParameter inputField = (from inputparameter in this.InputParameters
					where string.Equals(inputparameter.Name, name, StringComparison.OrdinalIgnoreCase)
					select inputparameter).FirstOrDefault();

				if(inputField == null)
				{
					return null;
				}

				return typeof(string);
			}
		}

		/// <summary>
		/// Same as the "SetParameterValue" script method: the DefaultValue is kept.
		/// </summary>
		public void SetProperty(string name, object value)
		{
			this.SetParameterValue(name, value);
		}

		/// <summary>
		/// Returns null for every name, so this lookup exposes no methods.
		/// </summary>
		public MethodInfo GetMethod(string name, List<Type> types)
		{
			return null;
		}

		#endregion

		#region static methods

		/// <summary>
		/// Text without a '&lt;' is taken as a resource name to read rather than as inline XML;
		/// null is kept as is.
		/// </summary>
		static bool IsFileInsteadOfXml(string input)
		{
			return input != null && !input.Contains('<');
		}

		/// <summary>
		/// Builds a standalone live service from given definitions. It gets a new Guid, a WidgetId
		/// that the constructor accepts, IsLive and BasedOnStaticDefinition set to true, and the
		/// method stored as its integer value. The input definition may be null.
		/// </summary>
		internal static AMWebservice FromDefinition(string name, string url, string inputDefinition, string outputDefinition, Environment.DataProviderMethod type = Environment.DataProviderMethod.GET)
		{
			Arg.NotNullOrWhiteSpace("url", url);
			Arg.NotNullOrWhiteSpace("outputDefinition", outputDefinition);

			ApplicationItem item = new ApplicationItem(Guid.NewGuid(), name) { Widget = "DataProvider", WidgetId = "F31D0E1B-B4F9-4D4E-A523-F965A05B466C" };

			if (IsFileInsteadOfXml(inputDefinition))
			{
				Log.Info("Read input definition from file.");
				inputDefinition = FileManager.ReadResourceAsString(inputDefinition);
			}

			if (IsFileInsteadOfXml(outputDefinition))
			{
				Log.Info("Read input definition from file.");
				outputDefinition = FileManager.ReadResourceAsString(outputDefinition);
			}

			item.AddProperty("InputDefinition", inputDefinition)
						.AddProperty("OutputDefinition", outputDefinition)
						.AddProperty("IsLive", true)
						.AddProperty("Url", url)
						.AddProperty("Method", (int)type)
						.AddProperty("BasedOnStaticDefinition", true)
						;

			return new AMWebservice(item);
		}

		/// <summary>
		/// Creates the service as FromDefinition does, then adds it to the current application's
		/// Webservices and links the target item to it through DataProviderId and
		/// DataProviderTableId. Returns null when there is no current application.
		/// </summary>
		internal static AMWebservice FromDefinitionForApplicationItem(ApplicationItem targetApplicationItemInstance, string name, string url, string inputDefinition, string outputDefinition, Guid primaryEntityId, Environment.DataProviderMethod type = Environment.DataProviderMethod.GET)
		{
			Arg.NotNull("targetApplicationItemInstance", targetApplicationItemInstance);
			Arg.NotNullOrEmpty("primaryEntityId", primaryEntityId);
			Arg.NotNullOrWhiteSpace("url", url);
			Arg.NotNullOrWhiteSpace("outputDefinition", outputDefinition);

			//Are we getting a file or an xml string as the inputDefinition and outpurDefinition arguments?
			//if we are getting a file we need to read it and replace the contents of the respective variables.
			if (IsFileInsteadOfXml(inputDefinition))
			{
				Log.Info("Read input definition from file.");
				inputDefinition = FileManager.ReadResourceAsString(inputDefinition);
			}

			if (IsFileInsteadOfXml(outputDefinition))
			{
				Log.Info("Read input definition from file.");
				outputDefinition = FileManager.ReadResourceAsString(outputDefinition);
			}

			var currentApp = AppData.Services.IApplicationService.CurrentApplication;
			if (currentApp == null)
			{
				return null;
			}

			var webservice = AMWebservice.FromDefinition(name, url, inputDefinition, outputDefinition, type);
			if (webservice != null)
			{
				currentApp.Webservices.Add(webservice);
				targetApplicationItemInstance
					.AddProperty("DataProviderId", webservice.Id)
					.AddProperty("DataProviderTableId", primaryEntityId);

				return webservice;
			}

			return null;
		}

		#endregion
	}
}

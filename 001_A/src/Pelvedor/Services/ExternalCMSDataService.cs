using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using Foundation;

using MitaDex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JToken = Newtonsoft.Json.Linq.JToken;
using JArray = Newtonsoft.Json.Linq.JArray;
using JObject = Newtonsoft.Json.Linq.JObject;

using Pelvedor.Widgets.Login;

using AMWebservice = Pelvedor.DataModel.AMWebservice;
using AMWebserviceOnFailedEventArgs = Pelvedor.DataModel.AMWebserviceOnFailedEventArgs;
using AMWebserviceOnSuccessEventArgs = Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs;
using AMDataField = Pelvedor.DataModel.AMDataField;
using WSDataTable = Pelvedor.DataModel.WSDataTable;
using WSDataField = Pelvedor.DataModel.WSDataField;
using WSParamterType = Pelvedor.DataModel.WSParamterType;
using WSInputParameter = Pelvedor.DataModel.WSInputParameter;
using WSNameSpace = Pelvedor.DataModel.WSNameSpace;
using OAuth1ServiceProvider = Pelvedor.DataModel.OAuth1ServiceProvider;
using HttpMethod = Pelvedor.Environment.DataProviderMethod;

using EventArgs = System.EventArgs;

using EventHandler  = System.EventHandler;    


using Pelvedor.DataModel;





namespace Pelvedor.Services
{
	/// <summary>
	/// Singleton registered as IExternalCMSDataService; one instance holds the web service cache
	/// and the weak handler tables for every webservice the app executes.
	/// </summary>
	[Preserve(AllMembers = true)]
	[Pelvedor.IoC.ServiceRegistration (typeof(IExternalCMSDataService), Pelvedor.IoC.RegistrationType.Singleton)]
	internal class ExternalCMSDataService : IExternalCMSDataService
	{
		/// <summary>
		/// Supplies the current application, whose CMS data and offline blobs this service reads
		/// and writes, and raises the change event that triggers a cache rebuild.
		/// </summary>
		private readonly IApplicationService  	applicationService;
		/// <summary>
		/// Runs non-GET calls in PerformWebCall; GET calls go through the cache instead.
		/// </summary>
		private readonly IWebWorkerService		webWorkerService;

		/// <summary>
		/// Maps a request ID to a parsed DataSet; downloaded bytes become a DataSet through
		/// ProcessCacheResultFromMemory and stored files through ProcessCacheResultFromFile.
		/// Replaced as a whole in HandleApplicationChanged, so nothing should hold on to an old
		/// instance.
		/// </summary>
		private Cache<string, DataSet> 			cache;
		private static readonly Regex strictXmlAttributeRegex = new Regex (@"\[\@(?<attributeName>[.a-zA-Z0-9_-]+)\]$|\[\@(?<nameSpace>[.a-zA-Z0-9_-]+)[\:]{1}(?<attributeName>[.a-zA-Z0-9_-]+)\]$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly Regex xmlAttributeRegex = new Regex (@"\[\@(?<attributeName>[.a-zA-Z0-9_-]+)\]", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		/// <summary>
		/// Detects a JSONP wrapper at the start of the text: a callback name plus "(" followed by
		/// "{" or "[". The callback group holds only "name(" so that removing it leaves the JSON
		/// body starting at its brace.
		/// </summary>
		private static readonly Regex jsonpRegex = new Regex (@"^((?<callback>([a-zA-Z0-9_]+)\()\{)|^((?<callback>([a-zA-Z0-9_]+)\()\[)", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline);
		private static readonly Regex illegalJsonTokenPathRegex = new Regex (@"\[(?<content>@.*)\]", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		/// <summary>
		/// OAuth2 failure handler per webservice; the weak keys do not keep a webservice alive, and
		/// replacing the entry lets the previous handler be detached first.
		/// </summary>
		private readonly System.Runtime.CompilerServices.ConditionalWeakTable<AMWebservice, EventHandler<AMWebserviceOnFailedEventArgs>> oauth2FailureHandlers = new System.Runtime.CompilerServices.ConditionalWeakTable<AMWebservice, EventHandler<AMWebserviceOnFailedEventArgs>> ();
		/// <summary>
		/// OnUnauthorized handler per webservice, maintained only through
		/// ReplaceUnauthorizedHandler.
		/// </summary>
		private readonly System.Runtime.CompilerServices.ConditionalWeakTable<AMWebservice, EventHandler> unauthorizedHandlers = new System.Runtime.CompilerServices.ConditionalWeakTable<AMWebservice, EventHandler> ();

		/// <summary>
		/// Subscribes to application changes and builds the first cache; applicationService must
		/// not be null.
		/// </summary>
		public ExternalCMSDataService(IApplicationService applicationService, IWebWorkerService webWorkerService)
		{
			Arg.NotNull ("applicationService", applicationService);

			this.applicationService = applicationService;
			this.webWorkerService = webWorkerService;

			// Needed so the cache directory follows the current application; see
			// HandleApplicationChanged.
			this.applicationService.CurrentApplicationChanged += HandleApplicationChanged;

			// The cache lives in a "Webservices" folder under the current cache base directory;
			// the two callbacks convert raw downloads and stored encrypted files into DataSets.
			cache = new Cache<string, DataSet> (null, ProcessCacheResultFromMemory, ProcessCacheResultFromFile, Path.Combine (CacheObj.Current.BaseDir, "Webservices"));
			// Entries age out after 5 minutes in hosted mode and after 15 minutes otherwise.
			cache.Timeout = AppData.IsHosted ? TimeSpan.FromMinutes (5) : TimeSpan.FromMinutes (15);
		}

		/// <summary>
		/// Replaces entry Ids with deterministic Guids so the same source record keeps the same Id
		/// from one load to the next. Uses the first Guid-typed field whose name does not contain
		/// "aminternal"; without such a field the list is left untouched.
		/// </summary>
		private void GenerateReusableUniqueIds (CMSList cmsList)
		{
			AMDataField uniqueIdField = cmsList.DataFields.FirstOrDefault (field => Equals (field.DataTypeId, Environment.DataTypes.Guid) && !field.Name.Contains ("aminternal"));
			if (uniqueIdField == null)
				return;

			// One hasher is reused for every entry in the list.
			using (var sha256 = new SHA256Managed ()) {
				foreach (CMSListContent entry in cmsList) {
					string content = entry [uniqueIdField.Name].DBString ();
					// Blank values leave the Id that was already assigned, which is AMInternalId
					// in AppendResultToCMSData.
					if (!String.IsNullOrWhiteSpace (content)) {
						byte[] data = Encoding.UTF8.GetBytes (content);
						// A Guid needs exactly 16 bytes, so the 32-byte SHA-256 of the UTF-8 text
						// is cut to its first 16; identical text always gives the same Id.
						entry.Id = new Guid (sha256.ComputeHash (data).Take(16).ToArray());
					}
				}
			}
		}

		/// <summary>
		/// Walks the item tree depth first and collects, without duplicates, every Guid stored
		/// under an argument key ending in ".ActiveItemId".
		/// </summary>
		private void SearchKeys (IEnumerable<ApplicationItem> list, List<Guid> found)
		{
			// A null or empty level ends this branch of the recursion.
			if (list == null || list.FirstOrDefault () == null) {
				return;
			}

			// Iterates over a copy, so the children list may change while the walk runs.
			foreach (ApplicationItem item in list.ToList ()) {
				if (item.Arguments != null) {
					foreach (var kvp in item.Arguments) {
						// Only values already boxed as Guid count; a Guid written as a string
						// under such a key is ignored.
						if (kvp.Key.EndsWith (".ActiveItemId") && kvp.Value is Guid) {
							Guid activeItemId = kvp.Value.DBGuid ();
							if (!found.Contains (activeItemId))
								found.Add (activeItemId);
						}
					}
				}


				// Children are searched even when the item has no arguments of its own.
				SearchKeys (item.Children, found);
			}
		}

		/// <summary>
		/// This function assumes that wsTable is a prefix to the real table name
		/// </summary>
		public void AppendResultToCMSData (DataSet input, AMWebservice webservice, bool clearOldData = true)
		{
			// Expects tables named "wscontent__{name}_{table id}" as produced by
			// ConvertJsonToDataSet/ConvertXmlToDataSet. Each table becomes a CMS list named
			// "{name}_{webservice id}" and either is added as new, replaces an existing list with
			// the same name, or is appended to it when clearOldData is false.
			Arg.NotNull ("input", input);
			Arg.NotNull ("webservice", webservice);

			if (input == null) {
				Log.InfoWithCategory ("data", "Received an empty dataset for webservice '{0}'", webservice.Name);
			}

			// Lists built in this call; relations between them are resolved only after all tables
			// have been read.
			List<CMSList> processedCmsLists = new List<CMSList> ();
			// Lists that replace an existing one, swapped in at the end once every table has been
			// processed.
			List<CMSList> clearOldEntries = new List<CMSList> ();

			// Load our own data
			ApplicationInfo app = applicationService.CurrentApplication;
			// Without a current application there are no CMS data to update, so the result is
			// dropped.
			if (app == null) {
				return;
			}

			// Results are merged only into the application that defines this webservice.
			if (!app.Webservices.Any (ws => ws.Id == webservice.Id)) {
				Log.Debug ("The webservice does not belong to this application.");
				return;
			}

			// These active item ids are only used to log how many entries of a replaced list are
			// still referenced by app items.
			List<Guid> knownKeys = new List<Guid> ();
			SearchKeys (app.Items, knownKeys);
			// Find any new cms lists
			List<string> newCmsNames = input.Tables.Cast<DataTable> ().Where (table => table.TableName.StartsWith ("wscontent__", StringComparison.OrdinalIgnoreCase)).Select (table => table.TableName).ToList ();
			// Example: table "wscontent__News_{T}" for webservice W gives the CMS name
			// "news_{T}_{W}" (lower case), and "news_{T}" is also accepted when looking up an
			// existing list.
			foreach (string tableName in newCmsNames) {
				string cmsName;

				// Resolve table definition
				Guid dataTableId = tableName.Substring (tableName.LastIndexOf ('_') + 1).DBGuid ();
				// The text after the last underscore is read as the data table id; a name whose
				// suffix matches no data table of this webservice is skipped.
				WSDataTable ddTable = webservice.DataTables.FirstOrDefault (table => table.Id == dataTableId);
				if (ddTable == null) {
					Log.Debug ("Failed to find data table with id '{0}'", dataTableId);
					continue;
				}

				// Create new list based on the table
				CMSList cmsList = new CMSList (webservice.ApplicationItem) {
					Id		 = Guid.NewGuid(),
					Name     = cmsName = tableName.ToLower ().Replace ("wscontent__", String.Empty) + "_" + webservice.Id,
					IsActive = true,
					DataTableId = dataTableId,
					DataFields = webservice.GetDataFieldsForDataTable (ddTable).Select (ddField => (AMDataField) ddField).ToList (),
					DataTable = ddTable,
					IsLoaded = true,
					State = CMSListState.Done,
					LoadData = null
				};

				// Add the parsed CMS Content to the list
				cmsList.AddRange (input.Tables [tableName].ConvertTo<CMSListContent> ("ExtraFields"));

				// The dictionary is copied under its lock so the lookup below does not race with
				// other writers.
				List<CMSList> cmsData;
				lock (app.CmsData) {
					cmsData = app.CmsData.Values.ToList ();
				}
				// Add the CMS list to the CMS Data and generate content id's if needed
				string oldName = tableName.ToLower ().Replace ("wscontent__", String.Empty);
				// Matches either the full new name or the older name without the webservice id;
				// the first match wins.
				CMSList currentList = cmsData.FirstOrDefault(entry => !String.IsNullOrEmpty(entry.Name) && (entry.Name.Equals(cmsList.Name) || entry.Name.Equals(oldName)));
				// New list: each entry's Id becomes its AMInternalId and the list is added to the
				// application straight away.
				if (currentList == null) {
					cmsList.ForEach (item => {
						item.CMSListId = cmsList.Id;
						item.Id = item.AMInternalId;
					});

					app.AddCmsList (cmsList);
				} else if (clearOldData) {
					// Replacement is deferred until after ResolveRelatedCMSLists, so the old list
					// stays visible while related lists are being resolved.
					clearOldEntries.Add (cmsList);

					// Clear the old data, we got new data
					List<CMSListContent> oldItems = currentList.Where (item => knownKeys.Contains (item.Id)).ToList ();
					// Only logged; replaced entries are dropped whether or not something still
					// refers to them.
					if (oldItems.Count > 0) {
						Log.InfoWithCategory ("data", "{0} has {1} known keys: {2}", currentList.Name, oldItems.Count, String.Join (",", oldItems));
					}

					// Taking over the old list's Id lets the new list fill the same slot in
					// CmsData once the old one is removed.
					cmsList.Id = currentList.Id;
					cmsList.ForEach (item => {
						item.CMSListId = cmsList.Id;
						item.Id = item.AMInternalId;
					});
				} else {
					// Add new data lists to old list
					cmsList.Id = currentList.Id;
					// Append mode: the entries are copied into the existing list and the temporary
					// list only carries them.
					cmsList.ForEach (item => {
						item.CMSListId = cmsList.Id;
						item.Id = item.AMInternalId;
					});
					// Appended entries keep the Ids assigned here; GenerateReusableUniqueIds below
					// changes the same objects, so they also get the reusable Ids.
					currentList.AddRange (cmsList);
				}

				// Runs after the AMInternalId assignment so a content-derived Id takes priority
				// wherever the unique field has a value.
				GenerateReusableUniqueIds (cmsList);
				// In append mode the temporary list is recorded too, so its relations are resolved
				// even though it is never added itself.
				processedCmsLists.Add (cmsList);
			}

			// Runs only after every table has been turned into a list, so a list can refer to
			// another list from the same response.
			processedCmsLists.ForEach (list => list.ResolveRelatedCMSLists ());

			// The old list is marked Invalid before removal so holders of that instance can see it
			// is stale; the new list carries the same Id.
			foreach (var tmpList in clearOldEntries) {
				lock (app.CmsData) {
					CMSList currentList;
					if (app.CmsData.TryGetValue (tmpList.Id, out currentList)) {
						currentList.State = CMSListState.Invalid;
						app.CmsData.Remove (currentList.Id);
					}
				}
				// Added outside the lock; AddCmsList is called the same way for brand-new lists.
				app.AddCmsList (tmpList);

			}
			// Lists created in this call persist inside the application; only the local name list
			// is emptied.
			newCmsNames.Clear ();
		}

		/// <summary>
		/// Converts the web service result to data set. We parse the result and convert it to a dataset that we can use
		/// to update the CMS content. We first test if it's valid XML, then try to parse it as JSON. This functions doesn't
		/// cache or save the DataSet, nor does it update the CMS data. Call <see cref="AppendResultToCMSData(DataSet, AMWebservice, bool)"/> for that.
		///
		/// Use this function to pre-process data you are going to offer to the user for exchange with the ApplicationServer. Use
		/// this function to parse the result or load the DataSet from cache or outside our 'sendbox' and show the data in the UI
		/// for exchange and editing
		/// </summary>
		public DataSet ConvertWebServiceResultToDataSet (AMWebservice webservice, String result)
		{
			// Returns null for blank input or when neither parser yields a DataSet; nothing is
			// cached or merged here.
			Arg.NotNull ("webservice", webservice);

			if (String.IsNullOrWhiteSpace (result)) {
				return null;
			}

			bool isJsonResult = false;

			// Trimmed so the leading character checks below see the first real character.
			result = result.Trim ();

			// Example: "cb({\"a\":1})" has "cb(" removed and then every trailing ")" trimmed,
			// leaving "{\"a\":1}".
			Match jsonpMatch = jsonpRegex.Match (result);
			if (jsonpMatch != null && jsonpMatch.Success) {
				isJsonResult = true;
				result = result.Remove (0, jsonpMatch.Groups ["callback"].Value.Length).TrimEnd (')');
			}

			// A top-level array is wrapped as {"root":[...]}, because JObject.Parse needs an
			// object; table paths for such services therefore start at "root".
			if (result.StartsWith ("[")) {
				result = "{\"root\":" + result + "}";
				isJsonResult = true;
			} else if (result.StartsWith ("{")) {
				isJsonResult = true;
			}

			// XML is tried only when the text does not look like JSON; if XML parsing fails, the
			// JSON attempt below still runs.
			if (!isJsonResult) {
				try {
					using (var ms = new MemoryStream (Encoding.UTF8.GetBytes (result))) {
						var xmlReaderSettings = new System.Xml.XmlReaderSettings ();
						// With character checking off, control characters that are not allowed in
						// XML do not abort the load.
						xmlReaderSettings.CheckCharacters = false;  // Disable checking of valid XML characters to not fail unnecessarily
						xmlReaderSettings.IgnoreComments = true;    // Ignore comments in the file (if any)
						// DTDs are skipped rather than rejected, so documents with a DOCTYPE still
						// load.
						xmlReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
						using (var reader = System.Xml.XmlReader.Create (ms, xmlReaderSettings)) {
							XDocument xml = XDocument.Load(reader, LoadOptions.None);
							if (xml != null) {
								return ConvertXmlToDataSet (webservice, xml);
							}
						}
					}
				} catch (Exception ex) {
					// The strict reader failed; XDocument.Parse is a second attempt on the same
					// text.
					Log.Debug ("An error occured while trying to process the result for '{0}' >> Try fallback parsing", webservice.Name);

					// Try a second way to parse the XML document
					try {
						XDocument xml = XDocument.Parse (result);
						if (xml != null) {
							return ConvertXmlToDataSet (webservice, xml);
						}
					} catch (Exception xmlParse) {
						// Both XML attempts failed; execution falls through to the JSON attempt,
						// which usually fails as well for XML input and is logged there.
						Log.Debug ("Also failed to do the fallback XML parsing for '{0}' >> '{1}' | Original problem: '{2}'", webservice.Name, xmlParse, ex);
					}
				}
			}

			// Reached for JSON input and after failed XML parsing; a parse exception is logged,
			// not thrown.
			try {
				JToken json = JObject.Parse (result);
				if (json != null) {
					return ConvertJsonToDataSet (webservice, json);
				}
			} catch (Exception ex) {
				Log.Debug ("An error occured while trying to process the result for '{0}' >> '{1}'", webservice.Name, ex);
			}

			// The warning is written only outside Production; the cache itself is not touched
			// here.
			if (AppData.Environment != AMEnvironment.Production && !string.IsNullOrEmpty(result)) {
				Log.Warning ("The result for webservice '{0}' couldn't be processed, remove the result from the cache...", webservice.Name);
			}

			return null;
		}

		/// <summary>
		/// Converts a JSON token to a Dataset, which can be appended to the cms data.
		/// </summary>
		/// <returns>The json to data set.</returns>
		public DataSet ConvertJsonToDataSet(AMWebservice webservice, JToken jsonToken)
		{
			// Builds one DataTable per data table definition and fills it with a row per JSON
			// object that the table path selects. Adds missing "aminternalid" Guids into the
			// source JSON objects so that child tables can link their rows to their parent rows.
			Arg.NotNull ("webservice", webservice);
			Arg.NotNull ("jsonToken", jsonToken);

			DataSet dataSet = new DataSet (webservice.Name);

			// Table name to {column index to field}; a table name that comes up a second time
			// reuses its columns and mapping.
			var mapping = new Dictionary<string, Dictionary<int, WSDataField>> ();
			// Tables are sorted by the number of "/" in their path, with null or empty paths first
			// (-1). Parent tables with shorter paths are therefore filled before their children,
			// which is why the parent "aminternalid" written into the JSON is already present when
			// child rows look for it.
			foreach (WSDataTable table in webservice.DataTables.OrderBy (table => {
				if (!String.IsNullOrEmpty (table.Path)) {
					return table.Path.ToCharArray ().Count (c => c == '/');
				}
				return -1;
			})) {
				var columns = webservice.GetDataFieldsForDataTable(table).ToList();
				// Same naming as ConvertXmlToDataSet, and the format AppendResultToCMSData
				// expects.
				string tableName = String.Format ("wscontent__{0}_{1}",
                    table.Name,
                    table.Id
                );

				DataTable currentTable = null;
				Dictionary<int, WSDataField> fieldMapping = null;
				int primaryKeyField = -1;
				int parentKeyField = -1;

				if (dataSet.Tables.Contains (tableName)) {
					currentTable = dataSet.Tables [tableName];
					fieldMapping = mapping [tableName];
				} else {
					currentTable = new DataTable (tableName);
					fieldMapping = new Dictionary<int, WSDataField> ();
					// Builds the columns once per table name in field order.
					for (int i = 0; i < columns.Count; i++) {
						WSDataField field = columns [i];
						// A repeated field name is skipped; because the mapping key is the column
						// count, keys stay 0..n-1 without gaps even after a skip.
						if (currentTable.Columns.Contains (field.Name)) {
							Log.Warning ("Duplicate column: {0}, skipping {1}", field.Name, i);
							continue;
						}

						fieldMapping.Add (currentTable.Columns.Count, field);
						// Object-typed columns keep the JSON value's own type (number, bool,
						// string) instead of turning it into text.
						currentTable.Columns.Add (new DataColumn (field.Name) {
                            DataType = typeof(object)
                        });

						// Exact, case-sensitive name match; the XML converter compares these names
						// ignoring case.
						if (field.Name == "aminternalid") {
							primaryKeyField = currentTable.Columns.Count - 1;
						} else if (field.Name == "aminternalparentid") {
							parentKeyField = currentTable.Columns.Count - 1;
						}
					}

					mapping.Add (tableName, fieldMapping);
					dataSet.Tables.Add (currentTable);
				}

				// A table without a path is still created, but stays empty.
				if (table.Path == null) {
					continue;
				}

				// For each entry found within the JSON data, create a new entry for the dataset
				var tokens = table.Path.Split ('/');
				// Collects the tokens the table path selects; each is an array of rows or a single
				// object row.
				List<JToken> container = new List<JToken> ();

				// A one-segment path on an object is resolved directly; anything deeper fans out
				// through arrays in ProcessToken.
				if (tokens.Length == 1 && jsonToken is JObject) {
					container.Add (jsonToken.SelectTokenEx (table.Path));
				} else {
					ProcessToken (0, tokens, jsonToken, container);
				}

				if (container != null && currentTable != null) {
					// The table path is used as a regex to cut its first occurrence from each
					// field path. Example: table "root/items", field "root/items/title" gives
					// "/title" and then "title"; "[@id]" segments become "@id".
					Regex replacePathRegex = new Regex (table.Path);
					Dictionary<int, string> plainMapping = fieldMapping.Select (map => new { Index = map.Key, PlainPath = illegalJsonTokenPathRegex.Replace (replacePathRegex.Replace (map.Value.Path, String.Empty, 1).TrimStart ('/'), match => match.Success ? match.Groups ["content"].Value : match.Value) }).ToDictionary (kvp => kvp.Index, kvp => kvp.PlainPath);

					// A selected token that is neither an array nor an object (including null from
					// a failed lookup) yields no rows.
					foreach (JToken entry in container) {
						JArray containersAsArray;

						// Array case: every element becomes its own row.
						if ((containersAsArray = entry as JArray) != null) {
							foreach (JToken lineEntry in containersAsArray) {
								DataRow row = currentTable.NewRow ();

								// Indexes 0..Count-1 exist because the mapping keys are contiguous
								// column positions.
								for (int i = 0; i < plainMapping.Count; i++) {
									string path = plainMapping[i];
									// A field path that still has "/" is walked with ProcessToken;
									// when several tokens match, the last one processed sets the
									// cell.
									if (path.Contains ('/')) {
										var tokensContainer = new List<JToken> ();
										ProcessToken (0, path.Split ('/'), lineEntry, tokensContainer);

										foreach (JToken jsonObject in tokensContainer) {
											JValue jvalue;
											if ((jvalue = jsonObject as JValue) != null) {
												// Multilingual fields store the text resolved by
												// L.GetValueForMultilingualString instead of the raw
												// value.
												row [i] = fieldMapping [i].IsMultilingual ? L.GetValueForMultilingualString (jvalue.Value.DBString ()) : jvalue.Value;
											} else {
												row [i] = System.DBNull.Value;
											}
										}
										// The single-token lookup below is for paths without "/"
										// only.
										continue;
									}

									JValue jValue;
									// Objects, arrays and missing tokens are not JValues, so they
									// all become DBNull.
									if ((jValue = lineEntry.SelectTokenEx(plainMapping [i]) as JValue) != null) {
										row[i] = fieldMapping[i].IsMultilingual ? L.GetValueForMultilingualString(jValue.Value.DBString()) : jValue.Value;
									} else {
										row[i] = System.DBNull.Value;
									}
								}

								// Generate internal id's from background datatables
								if (primaryKeyField >= 0) {
									// A row without a usable Guid gets a new one, which is also
									// written into the source JSON object so child tables
									// processed later find it.
									if (!row [primaryKeyField].DBGuidNull().HasValue) {
										JObject jObject;

										if ((jObject = lineEntry as JObject) != null) {
											row [primaryKeyField] = Guid.NewGuid();
											// Stored as "aminternalid", the exact name the parent
											// lookup reads back.
											jObject["aminternalid"] = new JValue(row[primaryKeyField]);
										}
									}
								}

								if (parentKeyField >= 0) {
									// Child link when the row has no parent id of its own.
									if (!row [parentKeyField].DBGuidNull().HasValue) {
										// For an array element, Parent is the array, its Parent
										// the property, and that property's Parent the object
										// holding the array, which is where the parent table's row
										// wrote its "aminternalid".
										Guid result = lineEntry.Parent.Parent.Parent.SelectToken ("aminternalid").DBGuid();
										// An empty Guid leaves the cell as read from the JSON.
										if (result != Guid.Empty) {
											row [parentKeyField] = result;
										}
									}
								}
								// Added after both id steps, so the row already carries its
								// generated ids.
								currentTable.Rows.Add (row);
							}
						} else {
							// Object case: the selected object itself is one row, filled the same
							// way as an array element.
							JObject json;
							if ((json = entry as JObject) != null) {
								DataRow row = currentTable.NewRow ();

								for (int i = 0; i < plainMapping.Count; i++) {
									string path = plainMapping [i];
									if (path.Contains ('/')) {
										var tokensContainer = new List<JToken> ();
										ProcessToken (0, path.Split ('/'), json, tokensContainer);

										foreach (JToken jsonObject in tokensContainer) {
											JValue jvalue;
											if ((jvalue = jsonObject as JValue) != null) {
												row [i] = fieldMapping [i].IsMultilingual ? L.GetValueForMultilingualString (jvalue.Value.DBString ()) : jvalue.Value;
											} else {
												row [i] = System.DBNull.Value;
											}
										}
										continue;
									}

									JValue jValue;
									if ((jValue = json.SelectTokenEx(plainMapping [i]) as JValue) != null) {
										row[i] = fieldMapping[i].IsMultilingual ? L.GetValueForMultilingualString(jValue.Value.DBString()) : jValue.Value;
									} else {
										row[i] = System.DBNull.Value;
									}
								}

								// Generate internal id's from background datatables
								if (primaryKeyField >= 0) {
									if (!row [primaryKeyField].DBGuidNull().HasValue) {
										JObject jObject;
										// Always true here, so a missing id is always generated
										// for object rows.
										if ((jObject = json) != null) {
											row [primaryKeyField] = Guid.NewGuid();
											jObject["aminternalid"] = new JValue(row[primaryKeyField]);
										}
									}
								}

								if (parentKeyField >= 0) {
									if (!row [parentKeyField].DBGuidNull().HasValue) {
										// For a single object, Parent is its property and that
										// property's Parent the owning object, one level less than
										// in the array case.
										Guid result = json.Parent.Parent.SelectToken ("aminternalid").DBGuid();
										if (result != Guid.Empty) {
											row [parentKeyField] = result;
										}
									}
								}
								// Single-object rows are added the same way as array rows.
								currentTable.Rows.Add (row);
							}
						}
					}
				}
			}

			return dataSet;
		}

		private string GetLocalName(string input) {
			if (input.Contains (':')) {
				return String.Format ("/*[local-name()='{0}']", input.Split (':').LastOrDefault());
			}
			return String.Format ("/*[local-name()='{0}']", input);
		}

		private string ConvertToLocalNameSearch(string xpath) {
			var items = xpath.Split (new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			return String.Join ("/", items.Select (GetLocalName));
		}

		/// <summary>
		/// Converts a XML document (received from a Webservice) into a DataSet, which sits in memory and can be appended to the CMSData. This function
		/// doesn't touch the CMS data and doesn't cache/save the DataSet.
		/// </summary>
        public DataSet ConvertXmlToDataSet (AMWebservice webservice, XDocument xml)
		{
			// XML counterpart of ConvertJsonToDataSet: one DataTable per data table definition and
			// one row per element the table path selects. Generated ids are stored as
			// "AMInternalID" attributes on the source elements.
			Arg.NotNull ("webservice", webservice);
			Arg.NotNull ("xml", xml);

			// Created only when the webservice defines namespaces; in that case table paths are
			// rewritten to local-name searches.
			XmlNamespaceManager nsmgr = null;
			List<WSNameSpace> nameSpaces = webservice.NameSpaces;
			DataSet dataSet = new DataSet (webservice.Name);

			var mapping = new Dictionary<string, Dictionary<int, WSDataField>> ();

			if (nameSpaces != null && nameSpaces.Count > 0) {
				nsmgr = new XmlNamespaceManager (new NameTable ());
				// Each configured prefix is registered with its URI for the XPath calls below.
				foreach (WSNameSpace ns in nameSpaces) {
					nsmgr.AddNamespace (ns.Prefix, ns.Uri);
				}
			}

			// Any exception ends processing and is logged; tables already filled stay in the
			// returned DataSet.
			try {
				foreach (WSDataTable table in webservice.DataTables) {
					// Paths beginning with "?" are skipped entirely and create no table.
					if (!String.IsNullOrEmpty (table.Path) && table.Path.StartsWith ("?")) {
						continue;
					}
					var columns = webservice.GetDataFieldsForDataTable (table).ToList();
					string tableName = String.Format ("wscontent__{0}_{1}",
                        table.Name,
                        table.Id
                    );

					DataTable currentTable = null;
					Dictionary<int, WSDataField> fieldMapping = null;
					int primaryKeyField = -1;
					int parentKeyField = -1;

					// Same reuse rule as in the JSON converter.
					if (dataSet.Tables.Contains (tableName)) {
						currentTable = dataSet.Tables [tableName];
						fieldMapping = mapping [tableName];
					} else {
						currentTable = new DataTable (tableName);
						fieldMapping = new Dictionary<int, WSDataField> ();
						for (int i = 0; i < columns.Count; i++) {
							WSDataField field = columns [i];
							if (currentTable.Columns.Contains (field.Name)) {
								Log.Warning ("Duplicate column: {0}, skipping {1}", field.Name, i);
								continue;
							}

							// Unlike the JSON converter, the key is the field index, so a skipped
							// duplicate leaves a gap that the TryGetValue below steps over.
							fieldMapping.Add (i, field);
							// Columns hold strings, because values are read from element text and
							// attributes.
							currentTable.Columns.Add(new DataColumn (field.Name));

							// Compared ignoring case, so "AMInternalId" is also recognised.
							if (String.Equals(field.Name, "aminternalid", System.StringComparison.OrdinalIgnoreCase)) {
								primaryKeyField = currentTable.Columns.Count - 1;
							} else if (String.Equals(field.Name, "aminternalparentid", System.StringComparison.OrdinalIgnoreCase)) {
								parentKeyField = currentTable.Columns.Count - 1;
							}
						}

						mapping.Add (tableName, fieldMapping);
						dataSet.Tables.Add (currentTable);
					}

					// For each entry found within the XML data, create a new entry for the dataset.
					if (String.IsNullOrEmpty (table.Path)) {
						// Tables without a path are created but get no rows.
						Log.Debug ("Path for table '{0}' is invalid", table.Name);
						continue;
					}

					// With namespaces the path is rewritten by ConvertToLocalNameSearch and so
					// ignores prefixes; without namespaces it is used as written.
					List<XElement> containers = nsmgr != null ? xml.XPathSelectElements (ConvertToLocalNameSearch(table.Path), nsmgr).ToList () : xml.XPathSelectElements (table.Path).ToList ();
					if (containers != null) {
						// As in the JSON converter, the table path prefix is removed from each
						// field path, here without rewriting "[@...]" segments.
						Regex replacementRegex = new Regex (table.Path);
						Dictionary<int, string> plainMapping = fieldMapping.Select (map => new { Index = map.Key, PlainPath = replacementRegex.Replace (map.Value.Path, String.Empty, 1).TrimStart ('/') }).ToDictionary (kvp => kvp.Index, kvp => kvp.PlainPath);
						// Each selected element becomes one row.
						foreach (XElement container in containers) {
							DataRow row = currentTable.NewRow ();

							// Indexes follow the field list, and cells are written by column name.
							for (int i = 0; i < columns.Count; i++) {
								// Fields skipped as duplicates have no mapping entry.
								if (!plainMapping.TryGetValue (i, out string path))
									continue;

								// An empty path means that the subnode of the entry contains the value right away
								if (String.IsNullOrEmpty (path)) {
									// Example: table "/items/item" and field "/items/item" leave
									// an empty path, so the element's text is stored.
									row [columns [i].Name] = columns [i].IsMultilingual ? L.GetValueForMultilingualString (container.Value) : container.Value;
									continue;
								}

								// In order to search attributes, we need to parse the search pattern and extract the information
								if (strictXmlAttributeRegex.IsMatch (path)) {
									Match patternMatch = strictXmlAttributeRegex.Match (path);

									string attributeName = patternMatch.Groups ["attributeName"].Value;
									if (!string.IsNullOrEmpty (patternMatch.Groups ["nameSpace"].Value)) {
										attributeName = "{" + patternMatch.Groups ["nameSpace"].Value + "}" + attributeName;
									}

									row [columns [i].Name] = columns[i].IsMultilingual ? L.GetValueForMultilingualString (container.GetAttributeValue (attributeName)) : container.GetAttributeValue (attributeName);
									continue;
								}

								// The pattern contains '[attribute]', we're going to replace this with @attribute
								path = xmlAttributeRegex.Replace (path, match => {
									return String.Format ("@{0}", match.Groups ["attributeName"].Value);
								});

								// Now we can find the deepest XML element
								XElement element = nsmgr != null ? container.XPathSelectElement (plainMapping [i], nsmgr) : container.XPathSelectElement (plainMapping [i]);

								// When XPath finds nothing, a direct child whose local name equals
								// the whole path text is tried.
								if (element == null) {
									element = container.Elements ().FirstOrDefault (n => String.Equals (n.Name.LocalName, plainMapping [i]));
								}

								// Fields with no matching element keep DBNull.
								if (element != null) {
									row [columns [i].Name] = columns [i].IsMultilingual ? L.GetValueForMultilingualString (element.Value) : element.Value;
								}
							}

							// Generate internal id's from background datatables
							if (primaryKeyField >= 0) {
								// Writes the new id back as an AMInternalID attribute; tables are
								// processed in definition order, so a child table sees it only if
								// its parent table is defined earlier.
								if (!row [primaryKeyField].DBGuidNull().HasValue) {
									row [primaryKeyField] = Guid.NewGuid();

									Log.TraceWithCategory ("Data", "New id: {0}", row [primaryKeyField]);
									container.SetAttributeValue (XName.Get ("AMInternalID"), row [primaryKeyField]);
								}
							}

							if (parentKeyField >= 0) {
								if (!row [parentKeyField].DBGuidNull().HasValue) {
									// The parent id is read from the AMInternalID attribute of the
									// element directly above the row element.
									Guid result = container.Parent.GetAttributeValue ("AMInternalID").DBGuid ();
									if (result != Guid.Empty) {
										row [parentKeyField] = result;
									}
								}
							}
							currentTable.Rows.Add (row);
						}
					}
				}
			} catch (Exception err) {
				Log.Error (err);
			}

			// Returned even when an exception stopped processing part way.
			return dataSet;
		}

		/// <summary>
		/// Same as Execute(webservice, false): fresh cached data is used when available.
		/// </summary>
		public DataSet Execute(AMWebservice webservice)
		{
			return Execute (webservice, false);
		}

		/// <summary>
		/// Returns data only for offline GET services and GET results the cache can supply at once;
		/// otherwise it returns null and the result arrives through the webservice events.
		/// </summary>
		public DataSet Execute(AMWebservice webservice, bool forceUpdate)
		{
			Arg.NotNull ("webservice", webservice);

			// A service that is not live and uses GET is read from the application's offline blob,
			// with no network and no provider.
			if (!webservice.IsLive && webservice.HttpMethod == HttpMethod.GET) {
				return LoadOfflineWebserviceData(webservice);
			}

			if (webservice.IsLive) {
				// Live services must have a URL.
				Arg.NotNull ("webservice.Url", webservice.Url);
			}

			if (webservice.ServiceProvider != null) {
				bool canContinue;

				// Prepares authentication first; a false flag means a login view has to be
				// completed before the call is made.
				AttachServiceProvider (webservice, out canContinue);
				if (!canContinue) {
					// We need to wait for the user interaction first...
					return null;
				}
			}

			// Raised before any request is built, once provider setup did not block the call.
			webservice.FireOnPreExecute ();

			if (webservice.HttpMethod == HttpMethod.GET) {
				// GET goes through the cache; forceUpdate bypasses fresh cached data.
				return PerformGETWebserviceCall (webservice, forceUpdate);
			}

			// Other methods run in the background and always return null here.
			PerformWebCall (webservice);
			return null;
		}


		/// <summary>
		/// Only live GET services page; for others the call does nothing and raises no event.
		/// </summary>
		public void GetNextPageForWebService(AMWebservice webService)
		{
			Arg.NotNull ("webService", webService);

			if (!webService.IsLive || webService.HttpMethod != HttpMethod.GET) {
				return;
			}

			PerformGETNextPageWebServiceCall (webService);
		}

		/// <summary>
		/// Age of the cached entry for the current configuration; services that are not live report
		/// DateTime.MinValue.
		/// </summary>
		public DateTime GetLastSuccessfulUpdateDateTime (AMWebservice webservice)
		{
			Arg.NotNull ("webservice", webservice);

			if (!webservice.IsLive) {
				return DateTime.MinValue;
			}
			Arg.NotNull ("webservice.Url", webservice.Url);

			// The request is built only to get the cache key the GET path would use.
			InternalDataRequest request = CreateWebserviceRequest (webservice);
			return cache.GetDataAge (request);
		}

		/// <summary>
		/// Path of the cached file for the current configuration, or an empty string when no
		/// request is produced.
		/// </summary>
		public string GetLocalFilePath (AMWebservice webservice)
		{
			Arg.NotNull ("webservice", webservice);

			InternalDataRequest request = CreateWebserviceRequest (webservice);
			if (request != null) {
				return cache.LocalFile (request);
			}
			return string.Empty;
		}

		/// <summary>
		/// True while the cache has an unfinished request for the current configuration's key.
		/// </summary>
		public bool IsWebServiceRequestPending (AMWebservice webservice)
		{
			Arg.NotNull ("webservice", webservice);

			InternalDataRequest request = CreateWebserviceRequest (webservice);
			return request != null && cache.IsPending (request);
		}

		/// <summary>
		/// Rebuilds the cache when the current application becomes a different one, because the
		/// cache directory follows CacheObj.Current.
		/// </summary>
		private void HandleApplicationChanged (object sender, ApplicationChangedEventArgs e)
		{
			// Losing the current application leaves the existing cache in place.
			if (e.NewApplication == null) {
				return;
			}

			// The same drawing number means a new snapshot of the same application, so cached data
			// stay valid.
			if (e.OldApplication != null && string.Equals (e.NewApplication.DrawingNo, e.OldApplication.DrawingNo)) {
				// We got a first snapshot
				return;
			}

			// Frees the in-memory entries of the old cache before it is replaced.
			if (cache != null) {
				cache.ClearMemoryCache(false);
			}

			// The cache directory changed, so we need to recreate the cache
			cache = new Cache<string, DataSet> (null, ProcessCacheResultFromMemory, ProcessCacheResultFromFile, Path.Combine (CacheObj.Current.BaseDir, "Webservices"));
			// Same timeouts as in the constructor.
			cache.Timeout = AppData.IsHosted ? TimeSpan.FromMinutes (5) : TimeSpan.FromMinutes (15);
		}

		/// <summary>
		/// Resolves a "/"-separated path one segment at a time and adds what the last segment
		/// selects to containers. Example: ["root","items","tags"] on
		/// {"root":[{"items":{"tags":[1]}}]} goes into each array element of root, then into the
		/// items object, and adds the tags array itself without expanding it.
		/// </summary>
		private void ProcessToken (int tokenIndex, string[] tokens, JToken currentItem, List<JToken> containers)
		{
			Arg.GreaterThanOrEqualTo ("tokenIndex", tokenIndex, 0);

			Arg.NotNull (tokens);
			Arg.NotNull ("currentItem", currentItem);
			Arg.NotNull ("containers", containers);

			string token = tokens [tokenIndex];

			// First, find token in current item
			JToken foundToken = currentItem.SelectTokenEx (token);
			// A segment that does not resolve ends that branch silently.
			if (foundToken != null) {
				// If we are down to the last path selector, we're happy
				if (tokenIndex == tokens.Length-1) {
					containers.Add (foundToken);
					return;
				}

				// Still more items, do the recursion
				JArray arrayContainer;
				// Arrays fan out, so one path can collect tokens from many elements.
				if ((arrayContainer = foundToken as JArray) != null) {
					foreach (JToken jtok in arrayContainer) {
						ProcessToken (tokenIndex + 1, tokens, jtok, containers);
					}
				}

				JObject containerJson;
				// Objects continue with the next segment; scalar values in the middle of a path
				// end the branch.
				if ((containerJson = foundToken as JObject) != null) {
					ProcessToken (tokenIndex + 1, tokens, containerJson, containers);
				}
			}
		}

		/// <summary>
		/// Stored cache files are encrypted DataSets read with the current session crypto, the
		/// counterpart of the encryption in ProcessCacheResultFromMemory.
		/// </summary>
		private DataSet ProcessCacheResultFromFile(string filepath, ICacheRequest<string> request)
		{
			return AppData.MitaDex.ReadEncryptedDataSet (filepath, Session.Current.CurrentCrypto);
		}

		/// <summary>
		/// Reloads the provider's stored authorization values, reports whether the call may go
		/// ahead without user interaction, and then sets up the provider type, which may show a
		/// login view.
		/// </summary>
		private void AttachServiceProvider(AMWebservice webservice, out bool canContinue)
		{
			Arg.NotNull ("webservice", webservice);
			Arg.NotNull ("webservice.ServiceProvider", webservice.ServiceProvider);
			webservice.ServiceProvider.ReloadDataProviderAuthorizationParameters ();
			// Taken before the setup below, so a login view shown there does not change the value
			// for this call.
			canContinue = !webservice.ServiceProvider.IsUserInteractionRequired;
			// Custom and unknown types both only copy authorization parameters into the input
			// parameters.
			switch (webservice.ServiceProvider.Type) {
			case ServiceProviderType.OAuth1:
			case ServiceProviderType.OAuth1OneLegged:
				SetupOAuth1ServiceProvider (webservice, new OAuth1ServiceProvider (webservice.ServiceProvider), webservice.ServiceProvider.IsUserInteractionRequired);
				break;

			case ServiceProviderType.Custom:
			default:
				SetupCustomServiceProvider (webservice);
				break;

			case ServiceProviderType.OAuth2:
			case ServiceProviderType.Salesforce:
				// Salesforce is set up through the OAuth2 path.
				SetupOAuth2ServiceProvider (webservice, new OAuth2ServiceProvider (webservice.ServiceProvider), webservice.ServiceProvider.IsUserInteractionRequired);
				break;

			case ServiceProviderType.StaticLogin:
				SetupStaticLoginServiceProvider (webservice);
				break;

			case ServiceProviderType.Basic:
				SetupBasicAuthServiceProvider (webservice);
				break;
			}
		}

		/// <summary>
		/// Copies each provider authorization parameter into the webservice's input parameters
		/// unless one with the same name (ignoring case) and type already exists, so repeated calls
		/// do not add duplicates.
		/// </summary>
		private void SetupCustomServiceProvider (AMWebservice webservice)
		{
			Arg.NotNull ("webservice", webservice);

			foreach (var authorizationParameter in webservice.ServiceProvider.DataProviderAuthorizationParameters) {
				if (!webservice.InputParameters.Any(param => String.Equals(param.Name, authorizationParameter.Name, System.StringComparison.OrdinalIgnoreCase) && param.ParameterType == authorizationParameter.ParameterType))
				{
					webservice.InputParameters.Add (authorizationParameter);
				}
			}
		}

		/// <summary>
		/// Builds the cache request for the current configuration: its ID, URL, output file name,
		/// headers and provider authorization. Used both for real GET calls and to compute cache
		/// keys for the query methods.
		/// </summary>
		private InternalDataRequest CreateWebserviceRequest (AMWebservice webservice)
		{
			Arg.NotNull ("webservice", webservice);
			Arg.NotNull ("webservice.Url", webservice.Url);

			string url = webservice.BuildUrl ();
			// A hash of the current configuration, which becomes the base cache key.
			int idHashCode = webservice.GetIdForCurrentConfiguration ();
			int mainIdHashCode = idHashCode;

			if (webservice.ServiceProvider != null && webservice.ServiceProvider.Type == ServiceProviderType.Salesforce) {
				// Salesforce URLs are re-signed before use.
				SFServiceProvider sfProvider = new SFServiceProvider (webservice.ServiceProvider);

				if (sfProvider != null) {
					url = sfProvider.ResignUrl (url);
				}
			}


			if (!webservice.IsBasedOnStaticDefinition) {
				// Mixes in the webservice Id, so two services with equal configuration get
				// separate cache entries.
				idHashCode = HashHelper.CombineHash (idHashCode, webservice.Id.GetHashCode ());
			}

			// ID and file name share the hash; e.g. 12345 gives ID "12345" and output "12345.dat".
			InternalDataRequest request = new InternalDataRequest (idHashCode.ToString(), url, idHashCode.ToString() + ".dat", webservice.Name);
			// Read back by the cache callbacks and request handlers to find the webservice and the
			// original-data flag.
			request.Arguments ["WebserviceInstance"] = webservice;
			request.Arguments ["StoreOriginalData"] = webservice ["StoreOriginalData"].DBBool();
			// When the Id was mixed in and caching is on, "{name}/{config hash}.dat" is given as a
			// fallback location.
			if (idHashCode != mainIdHashCode && !webservice.DisableCaching) {
				request.FallBackOutputPath = Path.Combine(webservice.Name, String.Format("{0}.dat", mainIdHashCode));
			}
			request.WebHeaderCollection = webservice.BuildWebHeaderParameters ();

			// Custom providers already contributed their parameters as input parameters; the other
			// types add headers and query values here.
			if (webservice.ServiceProvider != null && webservice.ServiceProvider.Type != ServiceProviderType.Custom) {
				WebHeaderCollection headers = webservice.ServiceProvider.GetWebHeaderCollection (webservice);
				if (headers != null) {
					if (request.WebHeaderCollection == null) {
						request.WebHeaderCollection = headers;
					} else {
						// Provider headers are merged into the headers the webservice already
						// built.
						request.WebHeaderCollection.Add (headers);
					}
				}

				// Query-type authorization values are appended to the URL; existing query values
				// stay, and a missing value falls back to the default.
				var parameters = webservice.ServiceProvider.DataProviderAuthorizationParameters.Where (parameter => parameter.ParameterType == WSParamterType.Query).ToList ();
				if (parameters != null && parameters.Count > 0) {
					var urlBuilder = new UriBuilder (url);
					var httpQuery = HttpUtility.ParseQueryString (urlBuilder.Query);

					foreach (var parameter in parameters) {
						httpQuery.Add (parameter.Name, (parameter.Value ?? parameter.DefaultValue).DBString ());
					}

					urlBuilder.Query = httpQuery.ToString ();

					request.URL = urlBuilder.Uri.ToString ();
				}

                // OAuth1 replaces the URL with a signed URL.
                if (webservice.ServiceProvider.Type == ServiceProviderType.OAuth1) {
					OAuth1ServiceProvider oauthService = new OAuth1ServiceProvider (webservice.ServiceProvider);
                    if (oauthService != null) {
                        request.URL = oauthService.GetSignedUrl (webservice).ToString ();
                    }
                } else if (webservice.ServiceProvider.Type == ServiceProviderType.OAuth1OneLegged) {
                    OAuth1ServiceProvider oauthService = new OAuth1ServiceProvider (webservice.ServiceProvider);

                    if (oauthService != null) {
                        var targetUri = new Uri (request.URL);
						var header = OAuthUtil.GenerateHeader(targetUri, oauthService.ConsumerKey, oauthService.ConsumerSecret, oauthService.Token, oauthService.TokenSecret, "GET");
                        if (header != null) {
                            oauthService.SetAuthorizationParameterValue ("Authorization", header, true);
                            request.WebHeaderCollection.Remove ("Authorization");
							request.WebHeaderCollection.Add (header);
                        }
                    }
                }
			}

			// Ensures a header collection exists before the default headers are added.
			if (request.WebHeaderCollection == null) {
				request.WebHeaderCollection = new WebHeaderCollection ();
			}

			// Default Accept covering both JSON and XML, the two formats
			// ConvertWebServiceResultToDataSet parses.
			if (!request.WebHeaderCollection.AllKeys.Contains ("Accept")) {
				request.WebHeaderCollection.Add ("Accept", "application/json,application/xml,*/*");
			}

			// A default User-Agent is added only when the service did not set one.
			if (!request.WebHeaderCollection.AllKeys.Contains ("User-Agent")) {
				request.WebHeaderCollection.Add ("User-Agent", "PelveDor");
			}

			return request;
		}

		private void SetupOAuth1ServiceProvider (AMWebservice webservice, OAuth1ServiceProvider oauth1ServiceProvider, bool presentLoginWindog = false)
		{
			Arg.NotNull ("webservice", webservice);
			Arg.NotNull ("oauth1ServiceProvider", oauth1ServiceProvider);
		}

		/// <summary>
		/// Builds the OAuth2 login item, installs a one-shot failure handler that refreshes the
		/// access token on HTTP 401 and re-runs the call, and optionally shows the login view.
		/// </summary>
		private void SetupOAuth2ServiceProvider (AMWebservice webservice, OAuth2ServiceProvider oauth2ServiceProvider, bool presentLoginWindow = false)
		{
			Arg.NotNull ("webservice", webservice);
			Arg.NotNull ("oauth2ServiceProvider", oauth2ServiceProvider);

			IUIService uiService = IoC.ServiceLocator.Default.Resolve<IUIService> ();

			// After login the returned token parameters are stored and the call is forced to run
			// again.
			ApplicationItem item = OAuthLoginController.CreateApplicationItem (IoC.ServiceLocator.Default.Resolve<IApplicationService> ().CurrentApplicationItem,
				oauth2ServiceProvider, 
				parameters => {
					webservice.ServiceProvider.ProcessAuthorizationToken (parameters);
					webservice.Execute (true);
				}
			);

			// First, remove any existing handlers for this specific service
			EventHandler<AMWebserviceOnFailedEventArgs> onFailureHandler = null;
			// Detects 401 from both WebException (HttpWebResponse) and HttpRequestException
			// (status via GetStatusCode).
			onFailureHandler = (s, e) => {

				bool fetchNewToken = false;
				WebException webException;
				if ((webException = e.Exception as WebException) != null) {
					HttpWebResponse response;
					if ((response = webException.Response as HttpWebResponse) != null) {
						// the request is unauthorized. We should refresh the access token
						fetchNewToken = response.StatusCode == HttpStatusCode.Unauthorized;
					}
				}

				System.Net.Http.HttpRequestException httpException;
				// request exception for httpclient message
				if ((httpException = e.Exception as System.Net.Http.HttpRequestException) != null) {
					fetchNewToken |= httpException.GetStatusCode() == (int) HttpStatusCode.Unauthorized;
				}



				// the request is unauthorized. We should refresh the access token
				if (fetchNewToken) {
					EventHandler accessTokenDidUpdateHandler = null;
					// After a successful refresh the call is forced to run again and this handler
					// removes itself.
					accessTokenDidUpdateHandler = (se,ea) => {
						// After we got a new access token, the request should be executed immediately
						webservice.Execute (true);
						// Remove ourselves...
						oauth2ServiceProvider.AccessTokenDidUpdate -= accessTokenDidUpdateHandler;
					};

					EventHandler accessTokenUpdateFailedHandler = null;
					// When the refresh fails every stored authorization value is cleared, so the
					// forced re-run below needs user interaction again.
					accessTokenUpdateFailedHandler = (se,ea) => {
						// Unable to refresh the access token, this might be caused by missing refresh tokens etc...
						// So simply reset our data...
						oauth2ServiceProvider.DataProviderAuthorizationParameters.All(parameter => { oauth2ServiceProvider.SetAuthorizationParameterValue (parameter.Name, null); return true;});
						oauth2ServiceProvider.ReloadDataProviderAuthorizationParameters ();

						// Remove ourselves...
						oauth2ServiceProvider.AccessTokenUpdateFailed -= accessTokenUpdateFailedHandler;

						webservice.ServiceProvider.ReloadDataProviderAuthorizationParameters ();
						webservice.Execute (true);
					};

					oauth2ServiceProvider.AccessTokenDidUpdate -= accessTokenDidUpdateHandler;
					oauth2ServiceProvider.AccessTokenUpdateFailed -= accessTokenUpdateFailedHandler;

					oauth2ServiceProvider.AccessTokenDidUpdate += accessTokenDidUpdateHandler;
					oauth2ServiceProvider.AccessTokenUpdateFailed += accessTokenUpdateFailedHandler;

					// Now ask for a new access token
					oauth2ServiceProvider.RefreshAccessToken (webservice.ServiceProvider);
				}

				// Runs whatever the failure was, so each installed handler reacts to one failure
				// only.
				webservice.OnFailure -= onFailureHandler;
			};

			// Detaches the handler from an earlier setup of this webservice before adding the new
			// one, so repeated Execute calls do not stack failure handlers.
			lock (oauth2FailureHandlers) {
				EventHandler<AMWebserviceOnFailedEventArgs> previousFailureHandler;
				if (oauth2FailureHandlers.TryGetValue (webservice, out previousFailureHandler)) {
					webservice.OnFailure -= previousFailureHandler;
					oauth2FailureHandlers.Remove (webservice);
				}
				oauth2FailureHandlers.Add (webservice, onFailureHandler);
				webservice.OnFailure += onFailureHandler;
			}

			// Closing the login view raises OnFailed with an OperationCanceledException.
			if (presentLoginWindow) {
				uiService.ShowModalView (item, new ModalViewOptions {
					IsAnimated = true,
					IsStylingEnabled = false,
					ModalViewStyle = ModalViewStyle.FlipHorizontal,
					OnClose = (s, e) => {
						webservice.FireOnFailed (new OperationCanceledException ("The user did abort the authorization process."));
					}
				});
			}
		}

		/// <summary>
		/// Installs an OnUnauthorized handler that clears stored credentials and, when interaction
		/// is needed, shows a username/password login that re-runs the call on submit.
		/// </summary>
		private void SetupStaticLoginServiceProvider (AMWebservice webservice)
		{
			Arg.NotNull ("webservice", webservice);

			ServiceProvider provider = webservice.ServiceProvider;
			if (provider == null) {
				Log.Debug ("A static login provider should be created but there is no provider available for this webservice.");
				return;
			}

			// Parameter names are matched exactly; if either is missing, no handler is installed
			// and no login is shown.
			var userName = provider.DataProviderAuthorizationParameters.FirstOrDefault(param => param.Name == "username");
			if (userName == null) {
				Log.Debug ("Could not find a parameter that should hold the username");
				return;
			}

			var userPass = provider.DataProviderAuthorizationParameters.FirstOrDefault(param => param.Name == "password" );
			if (userPass == null) {
				Log.Debug ("Could not find a parameter that should hold the password");
				return;
			}

			EventHandler onUnauthorizedHandler = null;
			// One-shot: detaches itself and clears the stored credentials, so the next setup asks
			// the user again.
			onUnauthorizedHandler = (sender, args) => {
				// Remove ourselves
				webservice.OnUnauthorized -= onUnauthorizedHandler;

				// And remove it from our data provider...
				provider.SetAuthorizationParameterValue ("username", null);
				provider.SetAuthorizationParameterValue ("password", null);

				provider.ReloadDataProviderAuthorizationParameters ();

				if (provider.Type == ServiceProviderType.OAuth1 || provider.Type == ServiceProviderType.OAuth2 || provider.Type == ServiceProviderType.Salesforce) {
					// Restart...
					webservice.Execute ();
				}
			};

			// Replaces any unauthorized handler from an earlier setup.
			ReplaceUnauthorizedHandler (webservice, onUnauthorizedHandler);

			// Credentials are already stored, so no view is shown.
			if (!provider.IsUserInteractionRequired) {
				Log.Trace ("Skip UI. No interaction");
				return;
			}

			Log.Info ("Userlogin (username/password)");
			// Set by the submit callback so OnClose can tell a submitted login from a cancelled
			// one.
			bool credentialsSubmitted = false;

			ApplicationItem deviceRegistrationItem = UserLoginController.CreateLoginControllerApplicationItem (AppData.Services.IApplicationService.CurrentApplicationItem, 
				L.S["Login"], L.S["Username"], L.S["Please enter your username"], false, (username, password) => {

					credentialsSubmitted = true;
					provider.SetAuthorizationParameterValue ("username", username);
					provider.SetAuthorizationParameterValue ("password", password);

					provider.ReloadDataProviderAuthorizationParameters ();

					// Runs the call again with the new credentials.
					webservice.Execute ();
					return true;
				}, null, "webservice"
			)
			.AddProperty("ShowLoginControls", true);


			AppData.Services.IUIService.ShowModalView (deviceRegistrationItem, new ModalViewOptions {
				IsAnimated = true,
				IsStylingEnabled = true,
				ModalViewStyle = ModalViewStyle.CoverVertical,
				OnClose = (s, e) => {
					// Closing without submitting raises OnFailed with OperationCanceledException.
					if (!credentialsSubmitted)
						webservice.FireOnFailed(new OperationCanceledException("The user cancelled the authorization."));
				}
			});

		}

		/// <summary>
		/// Sets up basic authentication: an OnUnauthorized handler that clears the header, and a
		/// login view that stores a Base64 "user:password" header. The "login.pending" flag on the
		/// provider item marks a submitted login whose call has not finished yet.
		/// </summary>
		private void SetupBasicAuthServiceProvider (AMWebservice webservice)
		{

			Arg.NotNull ("webservice", webservice);

			ServiceProvider provider = webservice.ServiceProvider;
			if (provider == null) {
				Log.Debug ("A basic auth provider should be created but there is no provider available for this webservice.");
				return;
			}

			// With StoreCredentials set, setup ends here, so no unauthorized handler is installed
			// either.
			if (provider.ApplicationItem ["StoreCredentials"].DBBool()) {
				// skip the login step if store credentials is true
				return;
			}

			// The header value lives in the "Authorization" parameter; without it setup stops.
			var auth = provider.DataProviderAuthorizationParameters.FirstOrDefault(param => param.Name == "Authorization");
			if (auth == null) {
				Log.Debug ("Could not find a parameter that should hold the authorization");
				return;
			}


			EventHandler onUnauthorizedHandler = null;
			// One-shot: clears the header, re-runs the call unless a login is pending, and always
			// resets the pending flag.
			onUnauthorizedHandler = (sender, args) => {
				// Remove ourselves
				webservice.OnUnauthorized -= onUnauthorizedHandler;

				// And remove it from our data provider...
				provider.SetAuthorizationParameterValue ("Authorization", null);
				provider.ReloadDataProviderAuthorizationParameters ();

				if (provider.ApplicationItem ["login.pending"].DBBool() == false) {
					// Restart...
					webservice.Execute ();
				}
				provider.ApplicationItem["login.pending"] = null;
			};

			ReplaceUnauthorizedHandler (webservice, onUnauthorizedHandler);

			// A stored header exists, so no view is needed.
			if (!provider.IsUserInteractionRequired) {
				return;
			}

			ApplicationItem currentItem = AppData.Services.IApplicationService.CurrentApplicationItem;
			// An existing login view for the current item is reused; handlers are attached only
			// when a new one is created.
			ApplicationItem loginItem = UserLoginController.CurrentUserLogin (currentItem);

			if (loginItem == null) {

				loginItem = UserLoginController.CreateLoginControllerApplicationItem (currentItem, L.S ["Login"], L.S ["Username"], L.S ["Please enter your username"], false,
					(username, password) => {
						Log.Info ("Userlogin (basic auth)");

						// Example: user "a" with password "b" gives "a:b", encoded as "YTpi".
						SPBasicAuth authHeader = new SPBasicAuth () {
							BasicAuth = Convert.ToBase64String (Encoding.UTF8.GetBytes (username + ":" + password))
						};
						provider.SetAuthorizationParameterValue ("Authorization", authHeader, false);

						provider.ReloadDataProviderAuthorizationParameters ();
						// Marked pending before Execute, so the view and handlers treat the
						// running call as the login attempt.
						provider.ApplicationItem ["login.pending"] = "true";
						webservice.Execute ();
						return true;
					}, null, "webservice"
				).AddProperty ("ShowLoginControls", true);

				EventHandler<AMWebserviceOnFailedEventArgs> onFailureHandler = null;
				// One-shot: a cancelled call also pops the current item, and the pending flag is
				// cleared either way.
				onFailureHandler = (sender, e) => {
					webservice.OnFailure -= onFailureHandler;
					if (e.Exception as OperationCanceledException != null) {
						UIManager.Pop (AppData.CurrentItem);
					}
					provider.ApplicationItem ["login.pending"] = null;
				};

				// Detaches this new delegate first, then attaches it.
				webservice.OnFailure -= onFailureHandler;
				webservice.OnFailure += onFailureHandler;

				EventHandler<AMWebserviceOnSuccessEventArgs> onSuccessHandler = null;
				// A successful call clears the pending flag.
				onSuccessHandler = (sender, e) => {
					webservice.OnSuccess -= onSuccessHandler;
					provider.ApplicationItem ["login.pending"] = null;
				};

				webservice.OnSuccess -= onSuccessHandler;
				webservice.OnSuccess += onSuccessHandler;
			}
			// No modal is shown while a submitted login is still running.
			bool showLoginModal = provider.ApplicationItem ["login.pending"].DBBool() == false;
			bool animated = false;
			if (showLoginModal) {
				AppData.Services.IUIService.ShowModalView (loginItem, new ModalViewOptions {
					IsAnimated = !animated,
					IsStylingEnabled = true,
					ModalViewStyle = ModalViewStyle.CoverVertical,
					OnClose = (s, e) => {
						// Closing the view counts as cancel only when no login was submitted.
						if(provider.ApplicationItem ["login.pending"].DBBool() == false)
						{
							webservice.FireOnFailed (new OperationCanceledException ("The user cancelled the authorization."));
						}
					}
				});
			}
		}

		/// <summary>
		/// Keeps one OnUnauthorized handler per webservice: the stored one is detached and replaced
		/// under the lock.
		/// </summary>
		private void ReplaceUnauthorizedHandler (AMWebservice webservice, EventHandler handler)
		{
			lock (unauthorizedHandlers) {
				EventHandler previousHandler;
				if (unauthorizedHandlers.TryGetValue (webservice, out previousHandler)) {
					webservice.OnUnauthorized -= previousHandler;
					unauthorizedHandlers.Remove (webservice);
				}
				unauthorizedHandlers.Add (webservice, handler);
				webservice.OnUnauthorized += handler;
			}
		}

		/// <summary>
		/// Cache callback for downloaded bytes: decodes the text, optionally stores the raw bytes,
		/// parses them into a DataSet and returns it. compressed starts as the raw input and
		/// becomes the encrypted serialized DataSet only when parsing succeeds.
		/// </summary>
		private DataSet ProcessCacheResultFromMemory (byte[] input, ICacheRequest<string> request, out byte[] compressed)
		{
			Arg.NotNull ("input", input);
			Arg.NotNull ("request", request);

			compressed = input;
			// Requests that do not carry a webservice produce no DataSet.
			AMWebservice webservice = request.GetArgument<AMWebservice> ("WebserviceInstance");
			if (webservice == null) {
				return null;
			}
			string result = string.Empty;
			// The detected encoding decides how the bytes are decoded; UTF-8 uses the default
			// reader.
			Encoding enc = input.GuessEncoding ();
			if (enc != Encoding.UTF8) {
				Log.Info ("Using {0}, not UTF8", enc.WebName);
				using (MemoryStream ms = new MemoryStream (input)) {
					using (StreamReader sr = new StreamReader (ms, enc)) {
						result = sr.ReadToEnd ().StripEncodingAttribute();
					}
				}
			} else {
				using (MemoryStream ms = new MemoryStream (input)) {
					using (StreamReader sr = new StreamReader (ms)) {
						result = sr.ReadToEnd ();
					}
				}
			}

			// Empty text produces no DataSet.
			if (string.IsNullOrEmpty (result)) {
				return null;
			}

			// Example: output "Webservices/123.dat" is written as "Webservices/original/123.dat";
			// the path is swapped only for this write and then restored.
			if (request.GetArgumentBool ("StoreOriginalData", false) && !string.IsNullOrEmpty (request.OutputPath)) {
				string outputPath = request.OutputPath;
				request.OutputPath = Path.Combine (Path.GetDirectoryName (request.OutputPath), "original", Path.GetFileName (request.OutputPath));
				cache.WriteToDisk (request, input);
				request.OutputPath = outputPath;
			}

			// The same parsing as for direct results; nothing is merged into CMS data here.
			DataSet dataset = ConvertWebServiceResultToDataSet (webservice, result);
			if (dataset != null) {
				using (var stream = new MemoryStream ()) {
					// Serialized, rewound and encrypted with the session crypto, the form
					// ProcessCacheResultFromFile reads back.
					DataStreamConverter.DataTableToStream (dataset, stream, true);
					stream.Position = 0;
					using (var compressedOutput = new MemoryStream ()) {
						Session.Current.CurrentCrypto.EncryptStream (stream, compressedOutput);
						compressed = compressedOutput.ToArray ();
					}
				}
			}

			return dataset;
		}

		/// <summary>
		/// Both handlers are detached before raising OnSuccess with the DataSet the cache now holds
		/// for this request.
		/// </summary>
		private void HandleWebserviceRequestCompleted (object sender, CacheRequestCompletedEventArgs<string> e)
		{
			AMWebservice webservice = e.Request.GetArgument<AMWebservice> ("WebserviceInstance");
			if (webservice == null) {
				return;
			}

			e.Request.RequestCompleted -= HandleWebserviceRequestCompleted;
			e.Request.RequestFailed -= HandleWebserviceRequestFailed;
			webservice.FireOnSuccess (cache [e.Request]);
		}

		/// <summary>
		/// Next-page counterpart: detaches its handlers and passes the cached DataSet to
		/// OnNextPageAvailable.
		/// </summary>
		private void HandleWebServiceNextPageRequestCompleted(object sender, CacheRequestCompletedEventArgs<string> e)
		{
			AMWebservice webservice = e.Request.GetArgument<AMWebservice> ("WebserviceInstance");
			if (webservice == null) {
				return;
			}

			e.Request.RequestCompleted -= HandleWebServiceNextPageRequestCompleted;
			e.Request.RequestFailed -= HandleWebServiceNextPageRequestFailed;
			webservice.FireOnNextPageAvailable (cache [e.Request]);
		}

		/// <summary>
		/// Detaches both next-page handlers and passes the request exception to OnNextPageFailed.
		/// </summary>
		private void HandleWebServiceNextPageRequestFailed(object sender, CacheRequestCompletedEventArgs<string> e)
		{
			AMWebservice webservice = e.Request.GetArgument<AMWebservice> ("WebserviceInstance");
			if (webservice == null) {
				return;
			}

			e.Request.RequestCompleted -= HandleWebServiceNextPageRequestCompleted;
			e.Request.RequestFailed -= HandleWebServiceNextPageRequestFailed;
			webservice.FireOnNextPageFailed (e.Exception);
		}

		/// <summary>
		/// Detaches both handlers and raises OnFailed with the request exception.
		/// </summary>
		private void HandleWebserviceRequestFailed (object sender, CacheRequestCompletedEventArgs<string> e)
		{
			AMWebservice webservice = e.Request.GetArgument<AMWebservice> ("WebserviceInstance");
			if (webservice == null) {
				return;
			}

			e.Request.RequestCompleted -= HandleWebserviceRequestCompleted;
			e.Request.RequestFailed -= HandleWebserviceRequestFailed;
			webservice.FireOnFailed (e.Exception);
		}

		/// <summary>
		/// Reads offline data stored as blob "Webservice_{id}.dat" in the current application,
		/// unzipping it first if needed, and merges it into CMS data. Any error is logged and gives
		/// null.
		/// </summary>
		private DataSet LoadOfflineWebserviceData (AMWebservice webservice)
		{
			try {
				if (!FileManager.BlobExists (applicationService.CurrentApplication, String.Format ("Webservice_{0}.dat", webservice.Id))) {
					Log.DebugWithCategory("webservice", "No offline data found");
					return null;
				}

				using (MemoryStream memoryStream = new MemoryStream ()) {
					FileManager.LoadEncryptedBlob (applicationService.CurrentApplication, String.Format ("Webservice_{0}.dat", webservice.Id), Session.Current.CurrentCrypto, memoryStream);
					byte[] deployment = memoryStream.ToArray ();

					// ZIP archives start with these two bytes, so the data is extracted before
					// parsing.
					if (deployment [0] == 0x50 && deployment [1] == 0x4b) {
						using (MemoryStream zipStream = ZipUtils.ExtractDeployment (deployment)) {
							return ExtractOfflineData (webservice, zipStream.ToArray ());
						}
					}

					return ExtractOfflineData (webservice, deployment);
				}
			} catch(Exception ex ) {
				Log.Error (ex);
			}
			return null;
		}

		/// <summary>
		/// Offline data is parsed as JSON only; a top-level array is wrapped as {"root":[...]}, the
		/// same as for live results.
		/// </summary>
		private DataSet ExtractOfflineData(AMWebservice webservice, byte[] data)
		{
			// Load the data now and store it in our CMS Data structure
			Encoding enc = data.GuessEncoding ();
			// Without a detected encoding the data is not parsed.
			if (enc == null) {
				return null;
			}
			string result = enc.GetString (data);
			if (!string.IsNullOrEmpty (result)) {
				result = result.Trim ();
				if (result.StartsWith ("[")) {
					result = "{\"root\":" + result + "}";
				}

				JToken json = JObject.Parse (result);
				if (json != null) {
					DataSet returnValue = ConvertJsonToDataSet (webservice, json);
					if (returnValue != null) {
						// Unlike live results, offline data is merged into CMS data here,
						// replacing existing lists.
						AppendResultToCMSData (returnValue, webservice);
						return returnValue;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Runs a non-GET call in the background; the outcome is raised as OnSuccess, OnCancelled
		/// or OnFailed.
		/// </summary>
		private void PerformWebCall(AMWebservice webservice)
		{
			Arg.NotNull ("webservice", webservice);

			string url = webservice.BuildUrl ();

			if (webservice.ServiceProvider != null && webservice.ServiceProvider.Type == ServiceProviderType.Salesforce) {
				SFServiceProvider sfProvider = new SFServiceProvider (webservice.ServiceProvider);

				if (sfProvider != null) {
					url = sfProvider.ResignUrl (url);
				}
			}

			// URL, service headers and body come from the webservice configuration.
			ExternalWebCall webCall = new ExternalWebCall(url, webservice.HttpMethod).AddWebHeaders (webservice.BuildWebHeaderParameters ()).SetBody (webservice.BuildBody ());
			if (webservice.RetryOnFailure) {
				// RetryOnFailure sets three retries.
				webCall.RetriesOnFailure = 3;
			}

			// A Content-Type is set only when there is a body; JSON is the default, and form
			// encoding is used when configured.
			webCall.Body.IfNotNullEmpty (body => {

				string contentType = string.Empty;
				switch (webservice.BodyContentType) {
				case Environment.ContentTypeBody.Json:
				default:
					contentType = "application/json";
					break;

				case Environment.ContentTypeBody.FormUrlEncoded:
					contentType = "application/x-www-form-urlencoded";
					break;
				}

				webCall.ReplaceWebHeader("content-type", contentType);
			});

			// Progress reports are forwarded to the webservice.
			webCall.Progress += (sender, progressEventArgs) => webservice.FireOnProgress(progressEventArgs.Percentage, progressEventArgs.Message);

			// Same provider handling as CreateWebserviceRequest, but applied to the web call.
			if (webservice.ServiceProvider != null && webservice.ServiceProvider.Type != ServiceProviderType.Custom) {
				WebHeaderCollection headers = webservice.ServiceProvider.GetWebHeaderCollection (webservice);
				if (headers != null) {
					webCall.AddWebHeaders (headers);
				}

				var parameters = webservice.ServiceProvider.DataProviderAuthorizationParameters.Where (parameter => parameter.ParameterType == WSParamterType.Query).ToList ();
				if (parameters != null && parameters.Count > 0) {
					foreach (WSInputParameter parameter in parameters) {
						webCall.AddParameter (parameter.Name, (parameter.Value ?? parameter.DefaultValue).DBString ());
					}
				}

                if (webservice.ServiceProvider.Type == ServiceProviderType.OAuth1) {
                    OAuth1ServiceProvider oauthService = new OAuth1ServiceProvider (webservice.ServiceProvider);
                    if (oauthService != null) {
                        webCall.Url = oauthService.GetSignedUrl (webservice).ToString ();
                    }
                } else if (webservice.ServiceProvider.Type == ServiceProviderType.OAuth1OneLegged) {
                    OAuth1ServiceProvider oauthService = new OAuth1ServiceProvider (webservice.ServiceProvider);

                    if (oauthService != null) {

                        // The one-legged header is signed for the call's actual method, in upper
                        // case.
                        var targetUri = new System.Uri (webCall.ToString ());
						var header = OAuthUtil.GenerateHeader(targetUri, oauthService.ConsumerKey, oauthService.ConsumerSecret, oauthService.Token, oauthService.TokenSecret, webservice.HttpMethod.ToString ().ToUpperInvariant ());
                        if (header != null) {
                            oauthService.SetAuthorizationParameterValue ("Authorization", header, true);
                            // The header value is passed without its "Authorization: " prefix.
                            webCall.ReplaceWebHeader("Authorization", header.Replace("Authorization: ", string.Empty));
                        }
                    }
                }
			}

			// Not awaited; the webservice events are raised on a pool thread.
			Task.Run (() => {
				try {
					ExternalWebCallResult result = webWorkerService.Execute(webCall);

					if (result != null) {
						if (result.Error == null && !result.Cancelled) {

							DataSet resultData = null;

							result.Result.IfNotNullEmpty (webserviceResult => {
								// Without data table definitions the response is not parsed and
								// OnSuccess receives null.
								if (webservice.DataTables.Count > 0) {
									resultData = ConvertWebServiceResultToDataSet (webservice, webserviceResult);
								}
							});
							webservice.FireOnSuccess(resultData);
						} else if (result.Cancelled) {
							webservice.FireOnCancelled();
						} else {
							webservice.FireOnFailed (result.Error);
						}
					}
				} catch (System.Exception ex) {
					webservice.FireOnFailed (ex);
				}
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Returns data available right away (fresh cache entry, older cache entry, or the
		/// webservice's "Data" value) while the cache may also fetch in the background and report
		/// through the handlers.
		/// </summary>
		private DataSet PerformGETWebserviceCall (AMWebservice webservice, bool forceUpdate)
		{
			// Resets paging so this call fetches the first page.
			webservice.ResetPagingParameter ();
			InternalDataRequest request = CreateWebserviceRequest (webservice);

			// Set a custom converter which kicks in before the normal converter in the normal flow
			request.RequestCompleted += HandleWebserviceRequestCompleted;
			// Attached before RequestData, so a completion during the call is also reported.
			request.RequestFailed += HandleWebserviceRequestFailed;

			// Non-null when the cache can answer without waiting, unless forceUpdate bypasses
			// fresh data.
			var resultData = cache.RequestData (request, forceUpdate);
			if (resultData != null) {
				// The result was returned from cache, we should return the result
				return resultData;
			}

			// This request is async, we need to check if we have an old entry ;)
			if (cache.Exists (request.ID)) {
				// An older entry under the same ID is returned while the new download runs.
				Log.InfoWithCategory ("web", "Cache hit: {0}", request.ID);
				return cache [request.ID];
			}

			// Total fallback, we had no success at all...
			resultData = ConvertWebServiceResultToDataSet (webservice, webservice["Data"]);

			// Last fallback: the webservice's stored "Data" value, parsed the same way; may be
			// null.
			Log.InfoWithCategory ("web", "Total miss: {0}", request.ID);
			return resultData;
		}

		/// <summary>
		/// Requests the next page when the webservice reports one, under its own cache key, and
		/// reports through the next-page events. Always returns null.
		/// </summary>
		private DataSet PerformGETNextPageWebServiceCall (AMWebservice webService)
		{
			Arg.NotNull ("webService", webService);

			string nextPage = string.Empty;
			Guid nextPageDdDataType = Guid.Empty;

			if (webService.PrepareNextPageIfAvailable (out nextPage, out nextPageDdDataType)) {

				InternalDataRequest request = CreateWebserviceRequest (webService);

				// We're using a next page token, we need to create it ourselves and told the webservice to expect something different...
				if (nextPageDdDataType == Environment.DataTypes.NextPageToken) {
					// For token paging the token parameter's value is reset.
					var nextPageParameter = webService.InputParameters.FirstOrDefault(parameter => parameter.DataTypeId.HasValue && parameter.DataTypeId.Value == Environment.DataTypes.NextPageToken);

					if (nextPageParameter != null) {
						nextPageParameter.SetValue(null, true);
					}
				}

				if (request != null) {
					// Just override the url
					if (!string.IsNullOrEmpty (nextPage) && nextPageDdDataType == Environment.DataTypes.NextPageUrl) {
						// For URL paging the request goes directly to the returned URL.
						request.URL = nextPage;
					}

					Log.InfoWithCategory ("WebService", "[{0}] Created next page url '{1}'", request.ID, request.URL);
					string oldId = request.ID;
					// Mixing in the next-page value's hash gives each page its own cache ID.
					string newId = HashHelper.CombineHash (webService.GetIdForCurrentConfiguration (), webService.Id.GetHashCodeSafe (), nextPage.GetHashCodeSafe ()).ToString ();

					if (newId != oldId) {
						request.ID = newId;
						Log.InfoWithCategory ("WebService", "[{0}] New id '{1}' for url '{2}'", oldId, request.ID, request.URL);
					}

					// Disable the default saving by the cache, we've got a custom file for the next page
					request.OutputPath = string.Empty;

					// Set a custom converter which kicks in before the normal converter in the normal flow
					request.RequestCompleted += HandleWebServiceNextPageRequestCompleted;
					// Page results go to the next-page handlers, not OnSuccess/OnFailed.
					request.RequestFailed += HandleWebServiceNextPageRequestFailed;

					// Forced, so a page is always fetched instead of served from a fresh cache
					// entry.
					cache.RequestData (request, true);
				}

			} else {
				// No next page is reported as a failure with a null exception.
				webService.FireOnNextPageFailed(null);
			}
			return null;
		}
	}
}

/*
 * Converts web-service responses in JSON or XML into DataSet tables shaped by a ClientRequest's
 * data model, and merges those tables into the application's CMS lists. Get picks the route. A
 * local GET reads an encrypted stored file, parses it and imports it. A remote GET goes through a
 * SmartCache, whose Rewrite callback converts the downloaded bytes and stores an encrypted
 * serialized copy. Other methods run as a background web call whose outcome reaches the request's
 * callbacks. Service-provider handling runs before execution; it may show login screens and hook
 * request events that run the request again, and the shared cache field is replaced when an
 * application with a different DrawingNo arrives.
 */
using A;
namespace Pelvedor.Core.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Web;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Pelvedor.Core.DataModel;
    using Pelvedor.Core.Services;
    using Pelvedor.Core.Util;
    using Pelvedor.DataModel;
    using Pelvedor.IoC;
    using Pelvedor.Services;
    using Pelvedor.Utilities;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Registered as a singleton, so every caller shares this one instance and its cache field, and
    /// the constructor's ApplicationChanged subscription stays for the lifetime of the instance.
    /// </summary>
    [Dependency(typeof(IDataSetRepository), RegistrationType.Singleton)]
    [Preserve(AllMembers = true)]
    internal sealed class DataSetRepository : IDataSetRepository
    {
        /// <summary>
        /// Source of the current ApplicationInfo used by Import and LoadLocal; its
        /// ApplicationChanged event drives the cache swap in HandleApplicationChanged.
        /// </summary>
        private readonly IApplicationContext _application;

        /// <summary>
        /// Used only by PostDownload to execute non-GET calls; unlike application it isn't checked
        /// at construction, so a null value surfaces only when such a call runs.
        /// </summary>
        private readonly IConnectivityService _connectivityService;

        /// <summary>
        /// Not readonly because HandleApplicationChanged closes and replaces it. Keys are the hash
        /// strings built by CreateCacheRequest; LoadRequest reads stored entries back and Rewrite
        /// turns fresh downloads into DataSets.
        /// </summary>
        private SmartCache<string, DataSet> _dataSets;

        public DataSetRepository(IApplicationContext application, IConnectivityService connectivityService)
        {
            // Required because the next lines dereference it to subscribe to ApplicationChanged.
            Contract.Requires<ArgumentNullException>(application != null, nameof(application));
            this._application = application;
            this._connectivityService = connectivityService;
            this._application.ApplicationChanged += this.HandleApplicationChanged;
            // Entries are kept in a DataSetRepository folder under the platform base directory;
            // LoadRequest and Rewrite are the read and convert callbacks. The timeout is 5 minutes
            // in development and 15 otherwise, the same values HandleApplicationChanged uses when
            // it rebuilds the cache.
            this._dataSets = new SmartCache<string, DataSet>(
                null,
                this.LoadRequest,
                this.Rewrite,
                Path.Combine(AMPlatform.Current.BaseDir, "DataSetRepository"))
            {
                Timeout = TimeSpan.FromMinutes(!AppRuntime.IsDevelopment ? 15 : 5)
            };
        }

        /// <summary>
        /// Matches any single character outside the XML 1.0 character set: tab, LF, CR, U+0020 to
        /// U+D7FF and U+E000 to U+FFFD. The XML Convert uses a match in a relative column path to
        /// pick the branch that reads the value through XmlHelpers.GetValue.
        /// </summary>
        private static readonly Regex RemoveInvalidXmlCharsRegex =
            new Regex("[^\\u0009\\u000A\\u000D\\u0020-\\uD7FF\\uE000-\\uFFFD]", RegexOptions.Compiled);

        /// <summary>
        /// Matches a '&lt;', an optional prefix ending in a colon, an optional '?' or '!', and a
        /// name, optionally closed by '&gt;' or '/&gt;'. The XML Convert reformats each match
        /// through Constants.ElementXPathFormat before it runs the column query.
        /// </summary>
        private static readonly Regex FixPunctuationsInXmlElements =
            new Regex(@"<(\w+:)?[?!]?(\w|:|_)(\w|\d|.|_|-|:)*(\s*\/>|(\s*?[\s\/?]*?>)?)", RegexOptions.Compiled);

        /// <summary>
        /// Matches text that ends in a colon followed by a last segment holding no slash or colon,
        /// such as "abc:def". Convert(string) treats a successful match on text that does not start
        /// with '&lt;' as JSON.
        /// </summary>
        private static readonly Regex EscapeAttribute = new Regex(@"([^\/]*):([^/:]+)$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Anchored at the start, it refuses text that begins with ')' or with "xml" or "/xml". It
        /// then matches '*' or '.', followed by word characters and an optional slash, optionally
        /// followed by bracketed groups of the same shape. The JSON Convert applies it, with a
        /// match evaluator, to each column path after the table path has been stripped.
        /// </summary>
        private static readonly Regex CarefulRegex =
            new Regex(@"^(?:(?!\))(?!/?xml))"
                      + @"("
                      + @"(?:([\*.])(\w+)\/?)"
                      + @"(?:(?:\[(?:([\*.])(\w+)\/?)+\])+)?"
                      + @")",
                RegexOptions.Compiled);

        /// <summary>
        /// Gives list rows Ids that depend only on their text name, so a given name yields the same
        /// Guid on every import. The name column is the first String-typed column whose name lacks
        /// the hidden marker. If no such column exists, the Ids assigned by Import are left as they
        /// are.
        /// </summary>
        private void HandleCmsListContentArrived(CMSList cmsList)
        {
            var nameColumn = cmsList.Columns.FirstOrDefault(c => object.Equals(c.DataTypeId, MetaData.ContentTypeDataType.String) && !c.Name.Contains(Constants.HiddenColumnMarker));
            if (nameColumn == null)
            {
                return;
            }

            using (var sha256Managed = new System.Security.Cryptography.SHA256Managed())
            {
                foreach (var cmsListContent in cmsList)
                {
                    string inputString = ValueConverter.AsString(cmsListContent[nameColumn.Name]);
                    // Blank or missing names keep the Id already set, which Import takes from
                    // AMInternalId.
                    if (string.IsNullOrWhiteSpace(inputString))
                    {
                        continue;
                    }
                    var bytes = Encoding.UTF8.GetBytes(inputString);
                    // SHA-256 yields 32 bytes, and the Guid constructor needs exactly 16, so only
                    // the first 16 digest bytes are used. Rows with identical names in one list
                    // therefore get identical Ids.
                    cmsListContent.Id = new Guid(sha256Managed.ComputeHash(bytes).Take(16).ToArray());
                }
            }
        }

        /// <summary>
        /// Walks a component tree depth-first and gathers into contentIds every Guid argument whose
        /// key ends in "ContentId", keeping each Guid once. Each level is copied with ToList before
        /// the loop. Import uses the result to report which existing list items components refer
        /// to.
        /// </summary>
        private void HandleObjectArrived(IEnumerable<Component> components, List<Guid> contentIds)
        {
            // A sequence whose first element is null is skipped as a whole, not just that element;
            // a null Children collection ends recursion the same way.
            if (components == null || components.FirstOrDefault() == null)
            {
                return;
            }

            foreach (var component in components.ToList())
            {
                if (component.Arguments != null)
                {
                    foreach (var componentArgument in component.Arguments)
                    {
                        // The suffix test is case-sensitive, so "contentid" would not match.
                        if (!componentArgument.Key.EndsWith("ContentId"))
                        {
                            continue;
                        }

                        // Only values already boxed as Guid are taken; a string holding a Guid is
                        // skipped.
                        if (!(componentArgument.Value is Guid))
                        {
                            continue;
                        }

                        var contentId = ValueConverter.AsGuid(componentArgument.Value);
                        // Keeps the collected list free of duplicates; the check is a linear scan
                        // of the list.
                        if (!contentIds.Contains(contentId))
                        {
                            contentIds.Add(contentId);
                        }
                    }
                }

                this.HandleObjectArrived(component.Children, contentIds);
            }
        }

        /// <summary>
        /// Merges each DataTable whose name starts with "table_" into the application's CMS lists.
        /// The Guid after the last underscore of a table name selects the data model entry, and a
        /// new CMSList is built from that entry's columns and the table's rows. When no matching
        /// list exists, the new list is added at once. When one exists and emitCmsContentEvents is
        /// set, the new list takes the old list's Id and replaces it after every table is
        /// processed. Otherwise its rows are appended into the existing list. Updated lists are
        /// notified before any replacement is swapped in.
        /// </summary>
        public void Import(DataSet dataSet, ClientRequest request, bool emitCmsContentEvents = true)
        {
            Contract.Requires<ArgumentNullException>(dataSet != null, nameof(dataSet));
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            if (dataSet == null)
            {
                Tracer.Warning("CMS", "No data set to import for model {0}.", new object[] { request.DataModelId });
            }

            var updatedLists = new List<CMSList>();
            var replacedLists = new List<CMSList>();

            // With no application loaded nothing is imported and no warning is written.
            var applicationContext = this._application.ApplicationInfo;
            if (applicationContext == null)
            {
                return;
            }

            // The request's DataModelId must belong to one of the application's web services;
            // otherwise the whole data set is dropped.
            if (!applicationContext.Webservices.Any(m => m.DataModelId == request.DataModelId))
            {
                Tracer.Warning("Webservice datamodel entry not found.");
                return;
            }

            var contentIds = new List<Guid>();
            // Collected once per import, before any table is processed; the ids are used only in
            // the warning of the replace branch.
            this.HandleObjectArrived(applicationContext.Items, contentIds);

            // Names are copied to a list first, so the loop doesn't enumerate the DataSet's table
            // collection directly. The prefix test ignores case, so the "Table_" names produced by
            // Convert qualify.
            var tables = dataSet.Tables.Cast<DataTable>().Where(t => t.TableName.StartsWith("table_", StringComparison.OrdinalIgnoreCase)).Select(t => t.TableName)
                .ToList();
            foreach (var tableName in tables)
            {
                // LastIndexOf lets entry names contain underscores: "Table_my_orders_<id>" still
                // yields "<id>". A table whose trailing text matches no model entry Id is skipped.
                var dataTableId = ValueConverter.AsGuid(tableName.Substring(tableName.LastIndexOf('_') + 1));
                var existingModel = request.DataModel.FirstOrDefault(m => m.Id == dataTableId);
                if (existingModel == null)
                {
                    Tracer.Warning("Ignored table with id {0}, because dataTableId could not be found.", new object[] { dataTableId });
                    continue;
                }

                // ToLower runs first, so the case-sensitive Replace finds the prefix. Example:
                // "Table_Orders_<id>" becomes "orders_<id>", and the list name becomes
                // "orders_<id>_<DataModelId>". Replace strips every "table_" in the name, not only
                // the leading one.
                var newTableName = tableName.ToLower().Replace("table_", string.Empty);
                var listName = string.Concat(newTableName, "_", request.DataModelId);

                // The fresh Id stands only when no existing list is found; both merge branches
                // overwrite it with the existing list's Id.
                var newCMSList = new CMSList(request.ApplicationItem)
                {
                    Id = Guid.NewGuid(),
                    Name = listName,
                    IsActive = true,
                    DataTableId = dataTableId
                };
                newCMSList.Columns = request.GetColumns(existingModel).Select(column => (ContentTypeColumn)column).ToList();
                newCMSList.ContentType = (ContentType)existingModel;
                newCMSList.IsGenerated = true;
                newCMSList.State = CmsListState.New;
                newCMSList.LoadData = null;
                // Rows of the matching DataTable are mapped to CMSListContent items.
                newCMSList.AddRange(DataTableMapper.ToList<CMSListContent>(dataSet.Tables[tableName], "Row"));

                List<CMSList> cmsLists;
                // Locks the same CmsData object the replacement loop locks, but holds it only for
                // the snapshot; the search below runs on the copy.
                lock (applicationContext.CmsData)
                {
                    cmsLists = applicationContext.CmsData.Values.ToList();
                }

                // A list matches on either the full list name or the bare table name. Both
                // comparisons are case-sensitive, and lists with empty names never match.
                var cmsList = cmsLists.FirstOrDefault(cms => !string.IsNullOrEmpty(cms.Name) && (cms.Name.Equals(newCMSList.Name) || cms.Name.Equals(newTableName)));
                if (cmsList == null)
                {
                    // Each row is tied to the new list and takes AMInternalId as its Id, which
                    // HandleCmsListContentArrived may replace later.
                    newCMSList.ForEach(listContent =>
                    {
                        listContent.CMSListId = newCMSList.Id;
                        listContent.Id = listContent.AMInternalId;
                    });
                    // Added immediately; only the replace branch defers its change until after the
                    // loop.
                    applicationContext.AddCms(newCMSList);
                }
                else if (emitCmsContentEvents)
                {
                    // Queued so that the old list is removed and the new one added only after
                    // every table has been built.
                    replacedLists.Add(newCMSList);

                    // Items of the existing list that are referenced by components.
                    var temp = cmsList.Where(c => contentIds.Contains(c.Id)).ToList();
                    // Only reports referenced items of the old list that the replacement may no
                    // longer contain; nothing is removed here.
                    if (temp.Count > 0)
                    {
                        Tracer.Warning("CMS", "cmsList: {0}\nItems removed (not on server): {1}\n{2}", new object[]
                        {
                            cmsList.Name,
                            temp.Count,
                            string.Join("\n", temp)
                        });
                    }

                    // Keeping the old Id lets the replacement loop find the old list in CmsData by
                    // that Id and keeps references by list Id pointing at the new list.
                    newCMSList.Id = cmsList.Id;
                    newCMSList.ForEach(listContent =>
                    {
                        listContent.CMSListId = newCMSList.Id;
                        listContent.Id = listContent.AMInternalId;
                    });
                }
                else
                {
                    // High performance CMS update, no events.
                    newCMSList.Id = cmsList.Id;
                    // Same Id assignment as the replace branch, but the rows are then appended to
                    // the existing list and no replacement is queued.
                    newCMSList.ForEach(listContent =>
                    {
                        listContent.CMSListId = newCMSList.Id;
                        listContent.Id = listContent.AMInternalId;
                    });

                    // Caveat: Does not remove deleted items.
                    cmsList.AddRange(newCMSList);
                }

                // Runs in all three branches after the AMInternalId assignment, so name-based Ids
                // win wherever a name column exists.
                this.HandleCmsListContentArrived(newCMSList);
                // In the append branch the list that gets notified is newCMSList, not the existing
                // list its rows were added to.
                updatedLists.Add(newCMSList);
            }

            // Notifications fire before replaced lists enter CmsData, so listeners still find the
            // old list registered at that point.
            updatedLists.ForEach(list => list.NotifyChanged());
            foreach (var replacedList in replacedLists)
            {
                // The lock covers only the lookup and removal; AddCms runs outside it.
                lock (applicationContext.CmsData)
                {
                    CMSList existingList;
                    if (applicationContext.CmsData.TryGetValue(replacedList.Id, out existingList))
                    {
                        // The old list is marked Removed before it leaves the dictionary, so code
                        // still holding it can see that it was replaced.
                        existingList.State = CmsListState.Removed;
                        applicationContext.CmsData.Remove(existingList.Id);
                    }
                }

                // Added even if no list with this Id was found and removed.
                applicationContext.AddCms(replacedList);
            }

            tables.Clear();
        }

        /// <summary>
        /// Detects the format of raw response text and dispatches to the XML or JSON overload.
        /// Blank input returns null. After trimming, text starting with '[' or '{', or matching
        /// EscapeAttribute without a leading '&lt;', is handled as JSON; anything else is tried as
        /// XML first. If both XML attempts fail, the JSON attempt still runs, and null is returned
        /// when every attempt fails.
        /// </summary>
        public DataSet Convert(ClientRequest request, string data)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            if (string.IsNullOrWhiteSpace(data))
            {
                return null;
            }

            var isJson = false;

            data = data.Trim();
            var matches = EscapeAttribute.Match(data);
            if (matches != null)
            {
                if (matches.Success && !data.StartsWith("<"))
                {
                    isJson = true;
                    // TrimEnd removes every trailing ')' from the text.
                    data = data.Remove(0, matches.Groups["Tag"].Value.Length).TrimEnd(')');
                }
            }

            if (data.StartsWith("["))
            {
                // Example: "[1,2]" becomes "{data:[1,2]}". JObject.Parse accepts the unquoted
                // property name, so a top-level array is reachable under the key "data".
                data = "{data:" + data + "}";
                isJson = true;
            }
            else if (data.StartsWith("{"))
            {
                isJson = true;
            }

            if (!isJson)
            {
                // xml
                try
                {
                    using (var m = new MemoryStream(Encoding.UTF8.GetBytes(data)))
                    {
                        // CheckCharacters=false lets characters outside the XML range through
                        // instead of failing, comments are dropped, and DTDs are ignored rather
                        // than processed.
                        using (var xmlReader = XmlReader.Create(m, new XmlReaderSettings { CheckCharacters = false, IgnoreComments = true, DtdProcessing = System.Xml.DtdProcessing.Ignore }))
                        {
                            var xml = XDocument.Load(xmlReader);
                            if (xml != null)
                            {
                                // The XML overload catches its own errors and returns a DataSet,
                                // possibly with partial tables, so reaching this line ends the
                                // method.
                                return this.Convert(request, xml);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Tracer.Warning("Response from webservice \"{0}\" was not compliant XML. We will try some tricks now.", new object[] { request.DataModelId });

                    try
                    {
                        // The second attempt parses the same text through XDocument.Parse with its
                        // default reader settings.
                        var xml = XDocument.Parse(data, LoadOptions.None);
                        if (xml != null)
                        {
                            return this.Convert(request, xml);
                        }
                    }
                    catch (Exception exx)
                    {
                        Tracer.Warning(
                            "dataModelId {0} | Webservice did not return compliant Xml or Json. The request could not be processed. Last Exception: {1} | {2}.",
                            new object[] { request.DataModelId, exx, ex });
                    }
                }
            }

            // Reached for JSON input and after both XML attempts fail. JObject.Parse throws on
            // anything that isn't a JSON object, and the catch below turns that into a warning.
            try
            {
                // try json.
                JToken json = JObject.Parse(data);
                if (json != null)
                {
                    return this.Convert(request, json);
                }
            }
            catch (Exception ex)
            {
                Tracer.Warning("Webservice service with dataModelId={0} returned incomplete data, which we could not process. Exception: {1}.", new object[] { request.DataModelId, ex });
            }

            if (AppRuntime.Environment != AMEnvironment.Production)
            {
                if (!string.IsNullOrEmpty(data))
                {
                    Tracer.Debug("Importer: http_500 - Webservice service with dataModelId={0} returned invalid data.", new object[] { request.DataModelId });
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one DataTable per distinct "Table_{Name}_{Id}" from a JSON tree. Entries are
        /// ordered by the number of slashes in their Path, with null or empty paths first. Parents
        /// are therefore processed before children, and the Ids written back into parent JSON
        /// objects are already present when child rows look up their parent. Each array element or
        /// object found at an entry's path becomes one row, and each column value is located by the
        /// column path relative to the entry path.
        /// </summary>
        public DataSet Convert(ClientRequest request, JToken json)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            Contract.Requires<ArgumentNullException>(json != null, nameof(json));

            var dataSetName = request.DataModelId;
            var ds = new DataSet(dataSetName);
            // Holds, per table name, the map from column-list position to column entry, so a later
            // entry with the same name and Id reuses the first table and its map.
            var tableColumnMappings = new Dictionary<string, Dictionary<int, ClientRequestDataModelEntry>>();

            // create a table for each TableName in the model, shallow paths first
            foreach (var model in request.DataModel.OrderBy(m => !string.IsNullOrEmpty(m.Path) ? m.Path.ToCharArray().Count(c => c == '/') : -1))
            {
                var operatingEntry = model;
                // Positions in this list are the keys of mapper, and columns[key] is later read by
                // the same key for IsMultilingual.
                var columns = request.GetColumns(operatingEntry).ToList();

                // build the cms list name + tableName..
                var name = $"Table_{operatingEntry.Name}_{operatingEntry.Id}";

                // create a table based on the name.
                DataTable table = null;
                Dictionary<int, ClientRequestDataModelEntry> mapper = null;

                // Only the branch that creates a table sets these, so for a reused table they stay
                // -1, and no Id is generated nor parent Id looked up for that entry.
                var idIndex = -1;
                var parentIdIndex = -1;

                if (ds.Tables.Contains(name))
                {
                    table = ds.Tables[name];
                    mapper = tableColumnMappings[name];
                }
                else
                {
                    table = new DataTable(name);
                    mapper = new Dictionary<int, ClientRequestDataModelEntry>();

                    // create columns in the datatable based on the model
                    for (var i = 0; i < columns.Count; i++)
                    {
                        var column = columns[i];

                        // Later columns with a name already present are skipped and get no mapper
                        // entry. For example, columns [Id, Name, Name] give mapper keys 0 and 1
                        // only.
                        if (table.Columns.Contains(column.Name))
                        {
                            Tracer.Debug("Ignored table column {0}, because one with the same name {0} already exists.", new object[] { column.Name, i });
                        }
                        else
                        {
                            mapper.Add(i, column);

                            // Typed as object so raw JSON values of any type, or Multilingual
                            // values, can be stored without conversion.
                            table.Columns.Add(new DataColumn(column.Name) { DataType = typeof(object) });

                            if (string.Equals(column.Name, Pelvedor.Data.DataSet.Schema.IdColumn))
                            {
                                // Records the position in the table's columns, which can differ
                                // from the column-list position when a duplicate was skipped
                                // earlier.
                                idIndex = table.Columns.Count - 1;
                            }
                            else if (string.Equals(column.Name, Pelvedor.Data.DataSet.Schema.ParentIdColumn))
                            {
                                parentIdIndex = table.Columns.Count - 1;
                            }
                        }
                    }

                    tableColumnMappings.Add(name, mapper);
                    ds.Tables.Add(table);
                }

                // An entry without a Path still gets its empty table; only row filling is skipped.
                if (operatingEntry.Path == null)
                {
                    continue;
                }

                var path = operatingEntry.Path.Split('/');

                // lets find the array
                var nodes = new List<JToken>();

                // Example: Path "items" on an object root is a direct SelectToken, while
                // "data/items" goes through FindTokens. A null result is neither JArray nor
                // JObject, so the loop below skips it.
                if (path.Length == 1 && json is JObject)
                {
                    nodes.Add(Helpers.SafeSelectToken(json, operatingEntry.Path));
                }
                else
                {
                    this.FindTokens(0, path, json, nodes);
                }

                if (nodes != null)
                {
                    // The entry Path is used as a regex pattern, and its first match is removed
                    // from each column path before the leading slash is trimmed. Example: entry
                    // "data/items" with column "data/items/author/name" leaves "author/name".
                    // Characters such as '.' or '[' in the Path act as regex syntax.
                    var pathRegex = new Regex(operatingEntry.Path);
                    // Each relative path is then passed through CarefulRegex, and the map is keyed
                    // by mapper key, so it has gaps wherever mapper does.
                    var carefulRegexMatchDictionary = mapper
                        .Select(p => new IndexedPath<int, string>(
                            p.Key,
                            CarefulRegex.Replace(
                                pathRegex.Replace(p.Value.Path, string.Empty, 1).TrimStart('/'),
                                match => match.Success ? match.Groups["Name"].Value : match.Value)))
                        .ToDictionary(p => p.Index, p => p.PlainPath);

                    foreach (var node in nodes)
                    {
                        // Every element of an array node becomes its own row.
                        if (node is JArray jArray)
                        {
                            // the first level of the path is an array in its own right.. just iterate it
                            foreach (var item in jArray)
                            {
                                var row = table.NewRow();
                                foreach (var columnIndex in carefulRegexMatchDictionary.Keys)
                                {
                                    var plainXPathQuery = carefulRegexMatchDictionary[columnIndex];
                                    // The cell is found by column name because mapper keys are
                                    // column-list positions, not table positions.
                                    var cellIndex = table.Columns.IndexOf(mapper[columnIndex].Name);
                                    // Paths with more segments are resolved through FindTokens,
                                    // and every token found writes the same cell. With several
                                    // matches the last one wins, and a last match that isn't a
                                    // value leaves DBNull.
                                    if (plainXPathQuery.Contains('/'))
                                    {
                                        var path2 = plainXPathQuery.Split('/');

                                        // there are more to find
                                        var tokens = new List<JToken>();
                                        this.FindTokens(0, path2, item, tokens);

                                        foreach (var token in tokens)
                                        {
                                            if (token is JValue jValue)
                                            {
                                                // Multilingual columns store Localizer.Multilingual
                                                // of the value's string form; all others store the
                                                // raw JValue.Value.
                                                row[cellIndex] = columns[columnIndex].IsMultilingual ? (object)Localizer.Multilingual(ValueConverter.AsString(jValue.Value)) : jValue.Value;
                                            }
                                            else
                                            {
                                                row[cellIndex] = DBNull.Value;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A single-segment path is read directly from the item; a
                                        // missing token, or one that is an object or array, stores
                                        // DBNull.
                                        var token = Helpers.SafeSelectToken(item, carefulRegexMatchDictionary[columnIndex]);
                                        if (token is JValue jValue)
                                        {
                                            row[cellIndex] = columns[columnIndex].IsMultilingual ? (object)Localizer.Multilingual(ValueConverter.AsString(jValue.Value)) : jValue.Value;
                                        }
                                        else
                                        {
                                            row[cellIndex] = DBNull.Value;
                                        }
                                    }
                                }

                                // When the Id cell holds nothing convertible to a Guid and the
                                // item is an object, a new Guid is stored and also written back
                                // into the JSON item, so child rows built later can read it as
                                // their parent Id.
                                if (idIndex >= 0)
                                {
                                    if (!ValueConverter.AsNullableGuid(row[idIndex]).HasValue)
                                    {
                                        if (item is JObject idualToken)
                                        {
                                            row[idIndex] = Guid.NewGuid();
                                            idualToken[Pelvedor.Data.DataSet.Schema.IdColumn] = new JValue(row[idIndex]);
                                        }
                                    }
                                }

                                if (parentIdIndex >= 0)
                                {
                                    if (!ValueConverter.AsNullableGuid(row[parentIdIndex]).HasValue)
                                    {
                                        // Climbs three levels from an array element. Example: in
                                        // {"Id":…,"children":[{…}]} a child's Parent is the
                                        // JArray, then the "children" JProperty, then the parent
                                        // object, whose Id is read here. Other nesting shapes find
                                        // a different ancestor.
                                        var pp = item.Parent.Parent.Parent.SelectToken(Pelvedor.Data.DataSet.Schema.IdColumn);
                                        var parentToken = ValueConverter.AsGuid(pp);
                                        // Guid.Empty, the result when nothing usable is found,
                                        // leaves the parent cell unchanged.
                                        if (parentToken != Guid.Empty)
                                        {
                                            row[parentIdIndex] = parentToken;
                                        }
                                    }
                                }

                                // Rows are added even when every cell is DBNull.
                                table.Rows.Add(row);
                            }
                        }
                        else if (node is JObject jObject)
                        {
                            // its a property
                            var row = table.NewRow();

                            // A single object node produces exactly one row, filled the same way
                            // as array elements.
                            foreach (var index in carefulRegexMatchDictionary.Keys)
                            {
                                var plainXPathQuery = carefulRegexMatchDictionary[index];
                                var cellIndex = table.Columns.IndexOf(mapper[index].Name);
                                if (plainXPathQuery.Contains('/'))
                                {
                                    var path2 = plainXPathQuery.Split('/');

                                    // there are more to find
                                    var tokens = new List<JToken>();
                                    this.FindTokens(0, path2, jObject, tokens);

                                    foreach (var token in tokens)
                                    {
                                        if (token is JValue jValue)
                                        {
                                            row[cellIndex] = columns[index].IsMultilingual ? (object)Localizer.Multilingual(ValueConverter.AsString(jValue.Value)) : jValue.Value;
                                        }
                                        else
                                        {
                                            row[cellIndex] = DBNull.Value;
                                        }
                                    }
                                }
                                else
                                {
                                    var token = Helpers.SafeSelectToken(jObject, carefulRegexMatchDictionary[index]);
                                    if (token is JValue jValue)
                                    {
                                        row[cellIndex] = columns[index].IsMultilingual ? (object)Localizer.Multilingual(ValueConverter.AsString(jValue.Value)) : jValue.Value;
                                    }
                                    else
                                    {
                                        row[cellIndex] = DBNull.Value;
                                    }
                                }
                            }

                            if (idIndex >= 0)
                            {
                                if (!ValueConverter.AsNullableGuid(row[idIndex]).HasValue)
                                {
                                    if (jObject != null)
                                    {
                                        row[idIndex] = Guid.NewGuid();
                                        jObject[Pelvedor.Data.DataSet.Schema.IdColumn] = new JValue(row[idIndex]);
                                    }
                                }
                            }

                            if (parentIdIndex >= 0)
                            {
                                if (!ValueConverter.AsNullableGuid(row[parentIdIndex]).HasValue)
                                {
                                    // Climbs two levels: an object's Parent is its JProperty, and
                                    // that property's Parent is the enclosing object. For
                                    // {"Id":…,"detail":{…}} this reads the outer Id.
                                    var pp = jObject.Parent.Parent.SelectToken(Pelvedor.Data.DataSet.Schema.IdColumn);
                                    var parentToken = ValueConverter.AsGuid(pp);
                                    if (parentToken != Guid.Empty)
                                    {
                                        row[parentIdIndex] = parentToken;
                                    }
                                }
                            }

                            table.Rows.Add(row);
                        }
                    }
                }
            }

            // Returned even when no table received rows; each data model entry with a Path gets a
            // table.
            return ds;
        }

        private string EnrichPath(string path)
        {
            if (path.Contains(":"))
            {
                var regex = "/*[local-name()='{0}']";
                var regexResult = path.Split(':');
                var enrichedPath = string.Format(regex, regexResult.LastOrDefault());
                return enrichedPath;
            }
            else
            {
                var regex = "/*[local-name()='{0}']";
                var enrichedPath = string.Format(regex, path);
                return enrichedPath;
            }
        }

        private string EnrichPaths(string path)
        {
            return string.Join("/", path.Split('/').Select(EnrichPath));
        }

        /// <summary>
        /// Builds DataTables from an XML document in the order of DataModel, without sorting. When
        /// namespaces are configured, entry paths are rewritten to local-name steps and the
        /// prefixes are resolved for column queries. Each element selected by an entry path becomes
        /// one row. Missing Ids are generated and written back as an attribute on the element, so a
        /// child row finds its parent Id only if the parent entry came earlier in DataModel or the
        /// source already carried that attribute. Any exception stops processing of the remaining
        /// entries, and the tables built so far are returned.
        /// </summary>
        public DataSet Convert(ClientRequest request, XDocument xml)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            Contract.Requires<ArgumentNullException>(xml != null, nameof(xml));

            XmlNamespaceManager resolver = null;

            var xmlNamespaces = request.DataModelNamespace;
            var ds = new DataSet(request.DataModelId);
            var tableColumnMappings = new Dictionary<string, Dictionary<int, ClientRequestDataModelEntry>>();
            // A resolver is created only for a non-empty namespace list; with none, paths run as
            // plain XPath.
            if (xmlNamespaces != null)
            {
                if (xmlNamespaces.Count > 0)
                {
                    resolver = new XmlNamespaceManager(new NameTable());
                    foreach (var xmlNamespace in xmlNamespaces)
                    {
                        resolver.AddNamespace(xmlNamespace.Prefix, xmlNamespace.Uri);
                    }
                }
            }

            try
            {
                foreach (var model in request.DataModel)
                {
                    // Entries whose path starts with '<' get no table at all, unlike entries with
                    // an empty path, which get an empty table.
                    if (!string.IsNullOrEmpty(model.Path) && model.Path.StartsWith("<"))
                    {
                        continue;
                    }

                    var columns = request.GetColumns(model).ToList();

                    // build the cms list name + tableName..
                    var name = string.Format("Table_{0}_{1}", model.Name, model.Id);

                    // create a table based on the name.
                    DataTable table = null;
                    Dictionary<int, ClientRequestDataModelEntry> mapper = null;

                    var idIndex = -1;
                    var parentIdIndex = -1;

                    if (ds.Tables.Contains(name))
                    {
                        table = ds.Tables[name];
                        mapper = tableColumnMappings[name];
                    }
                    else
                    {
                        table = new DataTable(name);
                        mapper = new Dictionary<int, ClientRequestDataModelEntry>();

                        // create columns in the datatable based on the model
                        for (var i = 0; i < columns.Count; i++)
                        {
                            var column = columns[i];

                            if (table.Columns.Contains(column.Name))
                            {
                                Tracer.Debug("Ignored table column {0}, because one with the same name {0} already exists.", new object[] { column.Name, i });
                            }
                            else
                            {
                                mapper.Add(i, column);

                                // These columns keep the default string DataType, unlike the
                                // object-typed columns of the JSON overload.
                                table.Columns.Add(new DataColumn(column.Name));

                                if (string.Equals(column.Name, Pelvedor.Data.DataSet.Schema.IdColumn, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Records the column-list position i, the same position the
                                    // row loop below uses to address cells. Both Id and ParentId
                                    // names are compared here without regard to case.
                                    idIndex = i;
                                }
                                else if (string.Equals(column.Name, Pelvedor.Data.DataSet.Schema.ParentIdColumn, StringComparison.OrdinalIgnoreCase))
                                {
                                    parentIdIndex = i;
                                }
                            }
                        }

                        tableColumnMappings.Add(name, mapper);
                        ds.Tables.Add(table);
                    }

                    // Comes after table creation, so an entry with an empty path leaves an empty
                    // table in the result.
                    if (string.IsNullOrEmpty(model.Path))
                    {
                        Tracer.Warning("Cannot add generate columns for %s as path is empty.", new object[] { model.Name });
                        continue;
                    }

                    // With a resolver the path is rewritten by EnrichPaths, so prefixes in the
                    // model need not match the document's own prefixes.
                    var xmlNodes = resolver != null ? xml.XPathSelectElements(this.EnrichPaths(model.Path), resolver)?.ToList() : xml.XPathSelectElements(model.Path)?.ToList();

                    if (xmlNodes != null)
                    {
                        // Same relative-path derivation as the JSON overload, without the
                        // CarefulRegex step.
                        var pathRegex = new Regex(model.Path);
                        var carefulRegexMatchDictionary = mapper
                            .Select(p => new IndexedPath<int, string>(p.Key, pathRegex.Replace(p.Value.Path, string.Empty, 1).TrimStart('/')))
                            .ToDictionary(p => p.Index, p => p.PlainPath);

                        foreach (var node in xmlNodes)
                        {
                            var row = table.NewRow();

                            // Indexes the map, the row and columns by the same loop counter,
                            // relying on mapper keys running 0 to Count-1, which holds when no
                            // duplicate column was skipped.
                            for (var index = 0; index < carefulRegexMatchDictionary.Count; index++)
                            {
                                var plainXPathQuery = carefulRegexMatchDictionary[index];
                                // An empty relative path means the column path equals the entry
                                // path, so the cell takes the element's whole text value.
                                if (string.IsNullOrEmpty(plainXPathQuery))
                                {
                                    row[index] = columns[index].IsMultilingual ? (object)Localizer.Multilingual(node.Value) : node.Value;
                                }
                                else if (RemoveInvalidXmlCharsRegex.IsMatch(plainXPathQuery))
                                {
                                    // Taken when the relative path contains a character outside
                                    // the XML range; the value is then read through
                                    // XmlHelpers.GetValue on the element.
                                    var match = RemoveInvalidXmlCharsRegex.Match(plainXPathQuery);
                                    var xPathAttributePath = match.Groups["XPath"].Value;
                                    if (!string.IsNullOrEmpty(match.Groups["Namespace"].Value))
                                    {
                                        xPathAttributePath = "{" + match.Groups["Namespace"].Value + "}" + xPathAttributePath;
                                    }

                                    row[index] = columns[index].IsMultilingual ? (object)Localizer.Multilingual(XmlHelpers.GetValue(node, xPathAttributePath, "", true)) : XmlHelpers.GetValue(node, xPathAttributePath, "", true);
                                }
                                else
                                {
                                    // Element-like tokens in the path are reformatted through
                                    // Constants.ElementXPathFormat before the query runs.
                                    plainXPathQuery = FixPunctuationsInXmlElements.Replace(plainXPathQuery, elementMatch => string.Format(Constants.ElementXPathFormat, elementMatch.Groups["XPath"].Value));
                                    var data = resolver != null ? node.XPathSelectElement(plainXPathQuery, resolver) : node.XPathSelectElement(plainXPathQuery);
                                    if (data == null)
                                    {
                                        // Fallback when the query finds nothing: the first direct
                                        // child whose local name equals the untransformed relative
                                        // path. It ignores namespaces and can only match
                                        // single-segment paths.
                                        data = node.Elements().FirstOrDefault(element => string.Equals(element.Name.LocalName, carefulRegexMatchDictionary[index]));
                                    }

                                    // When both lookups fail, the cell is left unset.
                                    if (data != null)
                                    {
                                        row[index] = columns[index].IsMultilingual ? (object)Localizer.Multilingual(data.Value) : data.Value;
                                    }
                                }
                            }

                            if (idIndex >= 0)
                            {
                                if (!ValueConverter.AsNullableGuid(row[idIndex]).HasValue)
                                {
                                    // The new Guid is also stored as an attribute on the element,
                                    // which child rows read later from their parent element.
                                    row[idIndex] = Guid.NewGuid();
                                    Tracer.Debug(
                                        Constants.DataKey,
                                        "FastData - skipped recalculation of attribute Value \"{0}\" because it was set inside the request workloop.",
                                        new object[] { row[idIndex] });
                                    node.SetAttributeValue(XName.Get(Pelvedor.Data.DataSet.Schema.IdAttributeName), row[idIndex]);
                                }
                            }

                            if (parentIdIndex >= 0)
                            {
                                if (!ValueConverter.AsNullableGuid(row[parentIdIndex]).HasValue)
                                {
                                    // Reads the Id attribute of the direct parent element only;
                                    // Guid.Empty leaves the cell unchanged.
                                    var parentId = ValueConverter.AsGuid(XmlHelpers.GetValue(node.Parent, Pelvedor.Data.DataSet.Schema.IdAttributeName, "", true));
                                    if (parentId != Guid.Empty)
                                    {
                                        row[parentIdIndex] = parentId;
                                    }
                                }
                            }

                            table.Rows.Add(row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are traced rather than thrown, so callers always receive the DataSet,
                // possibly incomplete.
                Tracer.Error(ex);
            }

            return ds;
        }

        public DataSet Get(ClientRequest request)
        {
            // Passes cacheFirst as false.
            return this.Get(request, false);
        }

        /// <summary>
        /// Local GET requests are served synchronously from LoadLocal. Any other request runs the
        /// service-provider step, which may return null while a login is still required, and then
        /// collects parameters. GET requests go through Download and the cache. All other methods
        /// start PostDownload and return null, with the result delivered through the request's
        /// callbacks. A non-remote request with a non-GET method also takes the web path.
        /// </summary>
        public DataSet Get(ClientRequest request, bool cacheFirst)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            if (!request.IsRemote)
            {
                if (request.Method == MetaData.DataProviderMethod.Get)
                {
                    return this.LoadLocal(request);
                }
            }

            if (request.IsRemote)
            {
                Contract.Requires<ArgumentNullException>(request.Url != null, nameof(request.Url));
            }

            // Attempt Service Provider Login/Refresh.
            bool success;
            if (request.ServiceProvider != null)
            {
                success = true;

                // Sets success only when the provider no longer requires login after Update. Login
                // flows started inside it call Execute or Reload on the request later, so a null
                // result here isn't final.
                this.HandleServiceProvider(request, out success);
                if (!success)
                {
                    return null;
                }
            }

            // Runs after provider handling, which may have added the provider's input parameters
            // to the request.
            request.CollectParameters();

            // Execute
            if (request.Method == MetaData.DataProviderMethod.Get)
            {
                return this.Download(request, cacheFirst);
            }

            // Starts the call without waiting for it; this method's null return carries no result.
            this.PostDownload(request);
            return null;
        }

        /// <summary>
        /// Only remote GET requests can page; every other request returns silently, with no
        /// callback. Results arrive through OnMoreLoaded or OnMoreFailed.
        /// </summary>
        public void LoadMore(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            if (!request.IsRemote || request.Method != MetaData.DataProviderMethod.Get)
            {
                return;
            }

            this.DownloadNextPage(request);
        }

        /// <summary>
        /// Reads the stored file for the request's DataModelId from application storage, decrypting
        /// it with the current cipher into memory. Zip content is decompressed first, then parsed
        /// and imported by ParseLocal. A missing file logs an error and returns null, and any
        /// exception is traced and also yields null.
        /// </summary>
        private DataSet LoadLocal(ClientRequest request)
        {
            try
            {
                if (!ApplicationStorage.Exists(this._application.ApplicationInfo, string.Format(Constants.LocalDataFileFormat, request.DataModelId)))
                {
                    Tracer.Error("DataSetRepository", "No local data is available for this request.");
                    return null;
                }

                using (var memoryStream = new MemoryStream())
                {
                    ApplicationStorage.CopyTo(this._application.ApplicationInfo, string.Format(Constants.LocalDataFileFormat, request.DataModelId), CryptoServices.Current.Cipher, memoryStream);
                    // A file shorter than two bytes throws on the index check below and ends in
                    // the catch, returning null.
                    var bytes = memoryStream.ToArray();

                    // zip archives start with "PK"
                    if (bytes[0] == 80 && bytes[1] == 75)
                    {
                        using (var unzipped = ZipHelper.Decompress(bytes))
                        {
                            return this.ParseLocal(request, unzipped.ToArray());
                        }
                    }

                    return this.ParseLocal(request, bytes);
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Detects the text encoding, returning null if none is found. The text is then trimmed, a
        /// top-level array is wrapped as in Convert(string), and the result is parsed as JSON only;
        /// there is no XML route here. Parse errors propagate to LoadLocal's catch.
        /// </summary>
        private DataSet ParseLocal(ClientRequest request, byte[] data)
        {
            var encoding = TextEncoding.Detect(data);
            if (encoding == null)
            {
                return null;
            }

            var text = encoding.GetString(data);
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Trim();
                if (text.StartsWith("["))
                {
                    text = "{data:" + text + "}";
                }

                JToken json = JObject.Parse(text);
                if (json != null)
                {
                    var dataSet = this.Convert(request, json);
                    if (dataSet != null)
                    {
                        // Imports with content events on, then returns the same DataSet it
                        // imported.
                        this.Import(dataSet, request, true);
                        return dataSet;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds and runs the web call for non-GET requests: URL rewrite for the Salesforce
        /// provider type, request headers and post parameters, optional retries, a body content
        /// type, then provider headers, query parameters and OAuth1 signing. It mirrors the
        /// provider handling in CreateCacheRequest but applies it to an ExternalWebCall instead of
        /// a cache request. The call runs on the thread pool, and the outcome goes to OnCompleted,
        /// OnCancelled or OnFailed.
        /// </summary>
        private void PostDownload(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));

            var url = request.BuildUrl();
            if (request.ServiceProvider != null)
            {
                if (request.ServiceProvider.ServiceProviderTypeId == ServiceProviderType.Salesforce)
                {
                    var salesforceProvider = new SalesforceProvider(request.ServiceProvider);
                    if (salesforceProvider != null)
                    {
                        url = salesforceProvider.RewriteUrl(url);
                    }
                }
            }

            var webCall = new ExternalWebCall(url, request.Method).With(request.GetHeaders()).With(request.GetPostParameters());
            if (request.RetryOnFailure)
            {
                // Three retries only when the request asks for them; otherwise the call's own
                // default applies.
                webCall.RetriesOnFailure = 3;
            }

            // The content-type header is added only when the call has a non-empty body.
            Helpers.IfNotEmpty(webCall.Body, body =>
            {
                var contentType = string.Empty;
                var bodyContentType = request.BodyContentType;
                // Only FormUrlEncoded gets the form content type; every other body type, including
                // Json, gets the JSON content type.
                if (bodyContentType == MetaData.ContentTypeBody.Json || bodyContentType != MetaData.ContentTypeBody.FormUrlEncoded)
                {
                    contentType = Constants.JsonContentType;
                }
                else
                {
                    contentType = Constants.FormContentType;
                }

                webCall.AddHeader(Constants.ContentTypeHeaderName, contentType);
            });
            webCall.ProgressChanged += (sender, e) => request.ReportProgress(e.Percentage, e.Message);

            if (request.ServiceProvider != null)
            {
                // Custom providers add no headers, query parameters or signing.
                if (request.ServiceProvider.ServiceProviderTypeId != ServiceProviderType.Custom)
                {
                    var headers = request.ServiceProvider.GetHeaders(request);
                    if (headers != null)
                    {
                        webCall.With(headers);
                    }

                    var queryParameters = request.ServiceProvider.InputParameters.Where(p => p.ParameterType == InputParameterType.Query).ToList();
                    if (queryParameters != null)
                    {
                        if (queryParameters.Count > 0)
                        {
                            foreach (var queryParameter in queryParameters)
                            {
                                // A null Value falls back to DefaultValue.
                                webCall.AddParameter(queryParameter.Name, ValueConverter.AsString(queryParameter.Value ?? queryParameter.DefaultValue));
                            }
                        }
                    }

                    if (request.ServiceProvider.ServiceProviderTypeId == ServiceProviderType.OAuth1)
                    {
                        var oauthProvider = new OAuth1Provider(request.ServiceProvider);
                        if (oauthProvider != null)
                        {
                            // Replaces the call's URL entirely with the provider's signed URL for
                            // the request.
                            webCall.Url = oauthProvider.GetSignedUrl(request).ToString();
                        }
                    }
                    else if (request.ServiceProvider.ServiceProviderTypeId == ServiceProviderType.OAuth1OneLegged)
                    {
                        var oauthProvider = new OAuth1Provider(request.ServiceProvider);
                        if (oauthProvider != null)
                        {
                            // The header is computed over the call's full URL string. It is stored
                            // on the provider with the OAuth prefix and sent with that prefix
                            // removed.
                            var header = OAuthUtil.GenerateHeader(new Uri(webCall.ToString()), oauthProvider.ConsumerKey, oauthProvider.ConsumerSecret, oauthProvider.Token, oauthProvider.TokenSecret, Constants.OAuthHttpMethod);
                            if (header != null)
                            {
                                oauthProvider.SetParameter(Constants.AuthorizationKey, header, true);
                                webCall.AddHeader(Constants.AuthorizationKey, header.Replace(Constants.OAuthHeaderPrefix, string.Empty));
                            }
                        }
                    }
                }
            }

            // The task isn't awaited, so Get returns null at once and the callbacks run on a
            // thread-pool thread.
            Task.Run(() =>
            {
                try
                {
                    var result = this._connectivityService.Execute(webCall);
                    // A null result triggers none of the callbacks.
                    if (result != null)
                    {
                        if (result.Error == null && !result.Cancelled)
                        {
                            DataSet dataSet = null;
                            // OnCompleted receives null when the response is empty or the request
                            // has no data model entries.
                            Helpers.IfNotEmpty(result.Result, data =>
                            {
                                if (request.DataModel.Count > 0)
                                {
                                    dataSet = this.Convert(request, data);
                                }
                            });
                            request.OnCompleted(dataSet);
                            return;
                        }

                        if (result.Cancelled)
                        {
                            request.OnCancelled();
                        }
                        else
                        {
                            request.OnFailed(result.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from Execute, Convert or the OnCompleted callback itself all end
                    // in OnFailed.
                    request.OnFailed(ex);
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Raises OnLoading, then asks the cache for the entry with Completed and Failed handlers
        /// attached, which detach themselves when they run. A DataSet returned right away is passed
        /// back. Otherwise a value already stored under the key is returned, and as a last resort
        /// the request's inline data is converted.
        /// </summary>
        private DataSet Download(ClientRequest request, bool cacheFirst)
        {
            request.OnLoading();
            var cacheRequest = this.CreateCacheRequest(request);
            cacheRequest.Completed += this.HandleArrived;
            cacheRequest.Failed += this.HandleRequestFailed;

            var dataSet = this._dataSets.Get(cacheRequest, cacheFirst);
            if (dataSet != null)
            {
                return dataSet;
            }

            // Looks the entry up by the same ID string that CreateCacheRequest derived.
            if (this._dataSets.Contains(cacheRequest.ID))
            {
                Tracer.Warning("Cache", "Returning the cached data set {0}.", new object[] { cacheRequest.ID });
                return this._dataSets[cacheRequest.ID];
            }

            // Blank inline data makes Convert return null.
            dataSet = this.Convert(request, request[Constants.DataKey]);
            Tracer.Warning("Cache", "Converted the inline data of request {0}.", new object[] { cacheRequest.ID });
            return dataSet;
        }

        /// <summary>
        /// Fetches the next page through the cache under a key of its own. The key combines the
        /// request hash, the input parameters and the next-page value, so each page is stored
        /// separately from the first page. Results go to HandleNextPageArrived or
        /// HandleNextPageFailed. The return value is always null, and a request with no next page
        /// fails with a null exception.
        /// </summary>
        private DataSet DownloadNextPage(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));

            var nextPageValue = string.Empty;
            var nextPageType = Guid.Empty;
            if (request.TryGetNextPage(out nextPageValue, out nextPageType))
            {
                var cacheRequest = this.CreateCacheRequest(request);
                if (nextPageType == MetaData.ContentTypeDataType.PageCursor)
                {
                    var cursorParameter = request.InputParameters.FirstOrDefault(p => p.DataTypeId.HasValue && p.DataTypeId.Value == MetaData.ContentTypeDataType.PageCursor);
                    if (cursorParameter != null)
                    {
                        // Runs after the cache request was built, so it affects only later builds
                        // from this request, not the URL of this page.
                        cursorParameter.SetValue(null, true);
                    }
                }

                if (cacheRequest != null)
                {
                    if (!string.IsNullOrEmpty(nextPageValue))
                    {
                        // A URL-typed next-page value replaces the cache request's URL outright.
                        if (nextPageType == MetaData.ContentTypeDataType.Url)
                        {
                            cacheRequest.Url = nextPageValue;
                        }
                    }

                    Tracer.Warning("Paging", "Loading next page {0} from {1}.", new object[] { cacheRequest.ID, cacheRequest.Url });
                    var previousId = cacheRequest.ID;
                    // Hashes the input parameters after the cursor was cleared, together with the
                    // next-page value, so different pages of the same request get different keys.
                    var nextId = HashCodeCombiner.Combine(new[] { request.GetRequestHash(), Helpers.GetSafeHashCode(request.InputParameters), Helpers.GetSafeHashCode(nextPageValue) }).ToString();
                    if (nextId != previousId)
                    {
                        cacheRequest.ID = nextId;
                        Tracer.Warning("Paging", "Next page key changed from {0} to {1} for {2}.", new object[] { previousId, cacheRequest.ID, cacheRequest.Url });
                    }

                    // Next pages get an empty output path, unlike the hash-named file of the first
                    // page.
                    cacheRequest.OutputPath = string.Empty;
                    cacheRequest.Completed += this.HandleNextPageArrived;
                    cacheRequest.Failed += this.HandleNextPageFailed;
                    // cacheFirst is true here; the returned value is ignored, and the outcome is
                    // reported only through the handlers subscribed above.
                    this._dataSets.Get(cacheRequest, true);
                }
            }
            else
            {
                request.OnMoreFailed(null);
            }

            return null;
        }

        /// <summary>
        /// Local requests report DateTime.MinValue; remote ones report the cache timestamp for the
        /// same key Download uses.
        /// </summary>
        public DateTime LastUpdated(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            if (!request.IsRemote) { return DateTime.MinValue; }

            Contract.Requires<ArgumentNullException>(request.Url != null, nameof(request.Url));
            return this._dataSets.GetLastCachedValueTimestamp(this.CreateCacheRequest(request));
        }

        public string GetLocalFilePath(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));

            var cacheRequest = this.CreateCacheRequest(request);
            if (cacheRequest != null)
            {
                // Path of the file the cache associates with this request's key, which for
                // non-shared requests includes the session.
                return this._dataSets.GetLocalFilePath(cacheRequest);
            }

            return string.Empty;
        }

        public bool Exists(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));

            var cacheRequest = this.CreateCacheRequest(request);

            if (cacheRequest != null)
            {
                // Reports whether the cache holds an entry for this request's key.
                return this._dataSets.Exists(cacheRequest);
            }

            return false;
        }

        #region Application Level Events

        /// <summary>
        /// Ignores a null new application and any change that keeps the same DrawingNo. Otherwise
        /// it closes the current cache and builds a new one with the constructor's settings, so
        /// later lookups go to a fresh cache.
        /// </summary>
        private void HandleApplicationChanged(object sender, ApplicationChangedEventArgs e)
        {
            if (e.NewApplication == null)
            {
                return;
            }

            if (e.OldApplication != null)
            {
                if (string.Equals(e.NewApplication.DrawingNo, e.OldApplication.DrawingNo))
                {
                    // application was not changed.
                    return;
                }
            }
            if (this._dataSets != null)
            {
                // Close(false) runs on the old cache before the field is overwritten.
                this._dataSets.Close(false);
            }

            this._dataSets = new SmartCache<string, DataSet>(
                null,
                this.LoadRequest,
                this.Rewrite,
                Path.Combine(AMPlatform.Current.BaseDir, "DataSetRepository"));
            this._dataSets.Timeout = AppRuntime.IsDevelopment ? TimeSpan.FromMinutes(5) : TimeSpan.FromMinutes(15);
        }

        #endregion Application Level Events

        #region Helpers Methods

        /// <summary>
        /// Follows a slash-split JSON path one segment per level, descending into every element of
        /// arrays and into objects, and adds the tokens found at the last segment to the list.
        /// Example: ["data","items","name"] on {"data":{"items":[{"name":"a"},{"name":"b"}]}} adds
        /// "a" and "b". A missing segment, or a plain value reached before the last segment, drops
        /// that branch silently.
        /// </summary>
        private void FindTokens(int pathPosition, string[] path, JToken token, List<JToken> foundAtThisLevel)
        {
            Contract.Requires<ArgumentOutOfRangeException>(pathPosition >= 0, nameof(pathPosition));
            Contract.Requires<ArgumentNullException>(path != null);
            Contract.Requires<ArgumentNullException>(token != null, nameof(token));
            Contract.Requires<ArgumentNullException>(foundAtThisLevel != null, nameof(foundAtThisLevel));

            // go down to the first array and find for each of its items the next token
            var trimmedPath = path[pathPosition];
            var subToken = Helpers.SafeSelectToken(token, trimmedPath);

            if (subToken != null)
            {
                if (pathPosition == path.Length - 1)
                {
                    foundAtThisLevel.Add(subToken);
                    return;
                }

                if (subToken is JArray subTokenAsArray)
                {
                    foreach (var arrayItem in subTokenAsArray)
                    {
                        FindTokens(pathPosition + 1, path, arrayItem, foundAtThisLevel);
                    }
                }

                if (subToken is JObject subTokenAsObject)
                {
                    FindTokens(pathPosition + 1, path, subTokenAsObject, foundAtThisLevel);
                }
            }
        }

        /// <summary>
        /// Reads a stored DataSet from the cache path with the current cipher, the same cipher
        /// Rewrite encrypts with; no application info is passed.
        /// </summary>
        private DataSet LoadRequest(string path, CacheRequest<string> cacheRequest)
        {
            return AppRuntime.MitaDex.ReadDataSet(path, CryptoServices.Current.Cipher, (ApplicationInfo)null);
        }

        /// <summary>
        /// Refreshes the provider, then sets success from RequiresLogin before dispatching, so
        /// login screens opened in the switch don't change it. OAuth1 types go to the OAuth1
        /// overload; OAuth2 and Salesforce go to the OAuth2 overload, with the login screen shown
        /// when login is required. StaticLogin and Basic get their own handlers, and every other
        /// type merges the provider's input parameters into the request.
        /// </summary>
        private void HandleServiceProvider(ClientRequest request, out bool success)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            Contract.Requires<ArgumentNullException>(request.ServiceProvider != null, nameof(request.ServiceProvider));

            request.ServiceProvider.Update();
            success = !request.ServiceProvider.RequiresLogin;
            switch (request.ServiceProvider.ServiceProviderTypeId)
            {
                case ServiceProviderType.OAuth1:
                case ServiceProviderType.OAuth1OneLegged:
                    this.HandleServiceProvider(request, new OAuth1Provider(request.ServiceProvider), request.ServiceProvider.RequiresLogin);
                    break;

                default:
                    this.EnrichDataModelWithServiceProviderRequestedParameters(request);
                    break;

                case ServiceProviderType.OAuth2:
                case ServiceProviderType.Salesforce:
                    this.HandleServiceProvider(request, new OAuth2Provider(request.ServiceProvider), request.ServiceProvider.RequiresLogin);
                    break;

                case ServiceProviderType.StaticLogin:
                    this.HandleStaticLogin(request);
                    break;

                case ServiceProviderType.Basic:
                    this.HandleBasicLogin(request);
                    break;
            }
        }

        /// <summary>
        /// Adds each provider parameter the request lacks, comparing names without regard to case
        /// and requiring the same parameter type; parameters already present are left as they are.
        /// </summary>
        private void EnrichDataModelWithServiceProviderRequestedParameters(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));

            foreach (var parameter in request.ServiceProvider.InputParameters)
            {
                if (!request.InputParameters.Any(m => string.Equals(m.Name, parameter.Name, StringComparison.OrdinalIgnoreCase) && m.ParameterType == parameter.ParameterType))
                {
                    request.InputParameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Derives the cache key from the request hash, mixing in the session hash for non-shared
        /// requests so sessions don't share entries. The output file is named after the key.
        /// Arguments carry the request and the MustSaveResponse flag, which Rewrite and the
        /// handlers read back. Headers merge the request's own headers with provider headers, and
        /// provider query parameters are appended to the URL before OAuth1 signing. Accept and
        /// Accept-Encoding defaults are added when absent.
        /// </summary>
        private WebCacheRequest CreateCacheRequest(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            Contract.Requires<ArgumentNullException>(request.Url != null, nameof(request.Url));

            var url = request.BuildUrl();
            var requestHash = request.GetRequestHash();
            var originalHash = requestHash;
            if (request.ServiceProvider != null)
            {
                if (request.ServiceProvider.ServiceProviderTypeId == ServiceProviderType.Salesforce)
                {
                    var salesforceProvider = new SalesforceProvider(request.ServiceProvider);
                    if (salesforceProvider != null)
                    {
                        url = salesforceProvider.RewriteUrl(url);
                    }
                }
            }

            if (!request.IsShared)
            {
                // Example: the same request in two sessions has the same originalHash but
                // different keys, so each session gets its own cache file.
                requestHash = HashCodeCombiner.Combine(new[] { requestHash, request.SessionId.GetHashCode() });
            }

            var cacheRequest = new WebCacheRequest(requestHash.ToString(), url, string.Concat(requestHash.ToString(), Constants.CacheFileExtension), request.CacheTimeout);
            cacheRequest.Arguments[Constants.Request] = request;
            cacheRequest.Arguments[Constants.MustSaveResponse] = ValueConverter.AsBoolean(request[Constants.MustSaveResponse]);
            // A fallback file is set only for session-specific keys; it is named after the shared
            // hash, in the request's cache directory.
            if (requestHash != originalHash)
            {
                if (!request.DisableFallback)
                {
                    cacheRequest.FallBackOutputPath = Path.Combine(request.CacheDirectory, string.Format(Constants.FallbackFileFormat, originalHash));
                }
            }

            // The request's headers come first; provider headers are merged into the same
            // collection below.
            cacheRequest.WebHeaderCollection = request.GetHeaders();
            if (request.ServiceProvider != null)
            {
                if (request.ServiceProvider.ServiceProviderTypeId != ServiceProviderType.Custom)
                {
                    var headers = request.ServiceProvider.GetHeaders(request);
                    if (headers != null)
                    {
                        if (cacheRequest.WebHeaderCollection == null)
                        {
                            cacheRequest.WebHeaderCollection = headers;
                        }
                        else
                        {
                            ((NameValueCollection)cacheRequest.WebHeaderCollection).Add(headers);
                        }
                    }

                    var queryParameters = request.ServiceProvider.InputParameters.Where(p => p.ParameterType == InputParameterType.Query).ToList();
                    if (queryParameters != null)
                    {
                        if (queryParameters.Count > 0)
                        {
                            // Example: an existing query a=1 plus a provider parameter key=v
                            // becomes a=1&key=v, with values URL-encoded by the collection's
                            // ToString.
                            var uriBuilder = new UriBuilder(url);
                            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
                            foreach (var queryParameter in queryParameters)
                            {
                                query.Add(queryParameter.Name, ValueConverter.AsString(queryParameter.Value ?? queryParameter.DefaultValue));
                            }

                            uriBuilder.Query = query.ToString();
                            // Only cacheRequest.Url gets the query; the local url variable keeps
                            // the URL without the added parameters.
                            cacheRequest.Url = uriBuilder.Uri.ToString();
                        }
                    }

                    if (request.ServiceProvider.ServiceProviderTypeId == ServiceProviderType.OAuth1)
                    {
                        var oauthProvider = new OAuth1Provider(request.ServiceProvider);
                        if (oauthProvider != null)
                        {
                            // OAuth1 signing is computed from the request and replaces the URL set
                            // above.
                            cacheRequest.Url = oauthProvider.GetSignedUrl(request).ToString();
                        }
                    }
                    else if (request.ServiceProvider.ServiceProviderTypeId == ServiceProviderType.OAuth1OneLegged)
                    {
                        var oauthProvider = new OAuth1Provider(request.ServiceProvider);
                        if (oauthProvider != null)
                        {
                            // The signature covers the URL including the added query parameters.
                            // Any earlier Authorization header is removed before the new one is
                            // added, and unlike PostDownload the header text keeps its OAuth
                            // prefix.
                            var header = OAuthUtil.GenerateHeader(new Uri(cacheRequest.Url), oauthProvider.ConsumerKey, oauthProvider.ConsumerSecret, oauthProvider.Token, oauthProvider.TokenSecret, Constants.OAuthHttpMethod);
                            if (header != null)
                            {
                                oauthProvider.SetParameter(Constants.AuthorizationKey, header, true);
                                ((NameValueCollection)cacheRequest.WebHeaderCollection).Remove(Constants.AuthorizationKey);
                                cacheRequest.WebHeaderCollection.Add(header);
                            }
                        }
                    }
                }
            }

            // Makes sure a collection exists before the default headers are added.
            if (cacheRequest.WebHeaderCollection == null)
            {
                cacheRequest.WebHeaderCollection = new WebHeaderCollection();
            }

            // Defaults are added only when no header with that key is already set, so values from
            // the request or provider take precedence.
            if (!cacheRequest.WebHeaderCollection.AllKeys.Contains(Constants.AcceptHeaderName))
            {
                ((NameValueCollection)cacheRequest.WebHeaderCollection).Add(Constants.AcceptHeaderName, Constants.AcceptHeaderValue);
            }

            if (!cacheRequest.WebHeaderCollection.AllKeys.Contains(Constants.AcceptEncodingHeaderName))
            {
                ((NameValueCollection)cacheRequest.WebHeaderCollection).Add(Constants.AcceptEncodingHeaderName, Constants.AcceptEncodingHeaderValue);
            }

            return cacheRequest;
        }

        private void HandleServiceProvider(ClientRequest request, OAuth1Provider provider, bool showLogin = false)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            Contract.Requires<ArgumentNullException>(provider != null, nameof(provider));
        }

        /// <summary>
        /// Builds a login component whose completion stores the returned parameters and reloads the
        /// request. It also installs a one-shot Error handler. On a 401, whether reported as a
        /// WebException with an HttpWebResponse or as an HttpRequestException, that handler
        /// subscribes Authorized and AuthorizationFailed handlers and calls Authorize. The login
        /// modal is pushed only when showLogin is true, and closing it fails the request with
        /// OperationCanceledException.
        /// </summary>
        private void HandleServiceProvider(ClientRequest request, OAuth2Provider provider, bool showLogin = false)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));
            Contract.Requires<ArgumentNullException>(provider != null, nameof(provider));

            var navigation = ServiceLocator.Current.Resolve<INavigationService>();
            var loginComponent = OAuthLoginComponentFactory.Create(
                ServiceLocator.Current.Resolve<IApplicationContext>().CurrentComponent,
                provider,
                parameters =>
                {
                    request.ServiceProvider.SetParameters(parameters);
                    request.Reload(true);
                });

            // Declared as null first so the lambda can refer to itself and unsubscribe.
            EventHandler<RequestErrorEventArgs> errorHandler = null;
            errorHandler = (sender, e) =>
            {
                var unauthorized = false;
                var webException = e.Exception as WebException;
                if (webException != null)
                {
                    var response = webException.Response as HttpWebResponse;
                    unauthorized = response != null && response.StatusCode == HttpStatusCode.Unauthorized;
                }

                var httpException = e.Exception as HttpRequestException;
                // |= keeps a 401 already found in a WebException.
                unauthorized |= httpException != null && 401 == HttpErrors.GetStatusCode(httpException);

                if (unauthorized)
                {
                    EventHandler authorizedHandler = null;
                    authorizedHandler = (o, args) =>
                    {
                        request.Reload(true);
                        provider.Authorized -= authorizedHandler;
                    };

                    EventHandler authorizationFailedHandler = null;
                    authorizationFailedHandler = (o, args) =>
                    {
                        // All is used only to iterate; the lambda returns true, so every parameter
                        // is cleared.
                        provider.InputParameters.All(parameter =>
                        {
                            provider.SetParameter(parameter.Name, null, true);
                            return true;
                        });
                        // After clearing, both the provider and the request's service provider are
                        // updated before the reload, so the retry runs without the failed
                        // credentials.
                        provider.Update();
                        provider.AuthorizationFailed -= authorizationFailedHandler;
                        request.ServiceProvider.Update();
                        request.Reload(true);
                    };

                    provider.Authorized -= authorizedHandler;
                    provider.AuthorizationFailed -= authorizationFailedHandler;
                    provider.Authorized += authorizedHandler;
                    provider.AuthorizationFailed += authorizationFailedHandler;
                    provider.Authorize(request.ServiceProvider);
                }

                // Removed after the first error whether or not it was a 401, so the handler acts
                // once.
                request.Error -= errorHandler;
            };
            request.Error -= errorHandler;
            request.Error += errorHandler;

            if (showLogin)
            {
                navigation.PushModal(loginComponent, new ModalViewOptions
                {
                    IsAnimated = true,
                    IsStylingEnabled = false,
                    ModalViewStyle = ModalViewStyle.FlipHorizontal,
                    OnClose = (sender, args) => request.OnFailed(new OperationCanceledException("The login was cancelled."))
                });
            }
        }

        /// <summary>
        /// Requires a provider with parameters named exactly by UsernameKey and PasswordKey;
        /// otherwise it logs and returns. It subscribes a one-shot Unauthorized handler that clears
        /// both values, updates the provider, and re-executes the request only for the OAuth1,
        /// OAuth2 and Salesforce types. When login is required, it pushes a login modal whose
        /// callback stores the entered credentials and executes the request.
        /// </summary>
        private void HandleStaticLogin(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));

            var serviceProvider = request.ServiceProvider;
            if (serviceProvider == null)
            {
                Tracer.Warning("Static login requested without a service provider.");
                return;
            }

            // does the service provider has username and pass as input parameters ?
            var requestUsername = serviceProvider.InputParameters.FirstOrDefault(m => string.Equals(m.Name, Constants.UsernameKey));

            if (requestUsername == null)
            {
                Tracer.Warning("Service provider has no username, even though it is a static login.");
                return;
            }

            var requestPassword = serviceProvider.InputParameters.FirstOrDefault(m => string.Equals(m.Name, Constants.PasswordKey));
            if (requestPassword == null)
            {
                Tracer.Warning("Service provider has no password, even though it is a static login.");
                return;
            }

            EventHandler unauthorizedHandler = null;
            unauthorizedHandler = (sender, args) =>
            {
                // Unsubscribes itself first, so a second Unauthorized event doesn't repeat the
                // reset.
                request.Unauthorized -= unauthorizedHandler;
                serviceProvider.SetParameter(Constants.UsernameKey, null, true);
                serviceProvider.SetParameter(Constants.PasswordKey, null, true);
                serviceProvider.Update();
                if (serviceProvider.ServiceProviderTypeId == ServiceProviderType.OAuth1
                    || serviceProvider.ServiceProviderTypeId == ServiceProviderType.OAuth2
                    || serviceProvider.ServiceProviderTypeId == ServiceProviderType.Salesforce)
                {
                    request.Execute();
                }
            };

            request.Unauthorized -= unauthorizedHandler;
            request.Unauthorized += unauthorizedHandler;

            // When no login is required the handler stays subscribed, but no screen is shown.
            if (!serviceProvider.RequiresLogin)
            {
                Tracer.Verbose("Network not ready, prematurely aborting the attempt to login.");
                return;
            }

            Tracer.Info("Showing the static login screen.");
            var loginComponent = ComponentHelper.WithProperty(
                LoginComponentFactory.Create(
                    AppRuntime.Services.Navigation.CurrentComponent,
                    Localizer.Texts[Constants.Session.TitleKeyName],
                    Localizer.Texts[Constants.Session.SubTitleKeyName],
                    Localizer.Texts[Constants.Session.NextButtonKeyName],
                    false,
                    (username, password) =>
                    {
                        // Credentials are stored on the provider and the provider is updated
                        // before Execute, so the new request runs with them.
                        serviceProvider.SetParameter(Constants.UsernameKey, username, true);
                        serviceProvider.SetParameter(Constants.PasswordKey, password, true);
                        serviceProvider.Update();
                        request.Execute();
                        return true;
                    },
                    null,
                    "DataSetRepository"),
                Constants.Localization.DoneButtonKeyName,
                true);

            // Closing the modal fails the request with OperationCanceledException.
            AppRuntime.Services.Navigation.PushModal(loginComponent, new ModalViewOptions
            {
                IsAnimated = true,
                IsStylingEnabled = true,
                ModalViewStyle = ModalViewStyle.CoverVertical,
                OnClose = (sender, args) => request.OnFailed(new OperationCanceledException("The login was cancelled."))
            });
        }

        /// <summary>
        /// Shows a login screen for Basic providers unless the application item marks a login as
        /// already shown. The provider needs an AuthorizationKey parameter. A one-shot Unauthorized
        /// handler clears it and re-executes the request unless the IsReloadOnLeave flag is set,
        /// then clears that flag. When login is required, an existing login component for the
        /// current screen is reused, or a new one is created that stores Base64 credentials, sets
        /// the flag and executes the request.
        /// </summary>
        private void HandleBasicLogin(ClientRequest request)
        {
            Contract.Requires<ArgumentNullException>(request != null, nameof(request));

            var serviceProvider = request.ServiceProvider;
            if (serviceProvider == null)
            {
                Tracer.Warning("Basic login requested without a service provider.");
                return;
            }

            // A true LoginAlreadyShown flag skips everything, including the Unauthorized
            // subscription.
            if (ValueConverter.AsBoolean(serviceProvider.ApplicationItem[Constants.Session.LoginAlreadyShownKeyName]))
            {
                return;
            }

            var requestBasic = serviceProvider.InputParameters.FirstOrDefault(m => string.Equals(m.Name, Constants.AuthorizationKey));

            if (requestBasic == null)
            {
                Tracer.Warning("Service provider has no basicAuth parameter, even though it is a basic login.");
                return;
            }

            EventHandler unauthorizedHandler = null;
            unauthorizedHandler = (sender, args) =>
            {
                request.Unauthorized -= unauthorizedHandler;
                serviceProvider.SetParameter(Constants.AuthorizationKey, null, true);
                serviceProvider.Update();
                if (!ValueConverter.AsBoolean(serviceProvider.ApplicationItem[Constants.Session.IsReloadOnLeaveKeyName]))
                {
                    request.Execute();
                }

                serviceProvider.ApplicationItem[Constants.Session.IsReloadOnLeaveKeyName] = null;
            };

            request.Unauthorized -= unauthorizedHandler;
            request.Unauthorized += unauthorizedHandler;

            if (!serviceProvider.RequiresLogin)
            {
                return;
            }

            // Looks for a login component already attached to the current component before
            // creating one.
            var componentToBeReplaced = AppRuntime.Services.Navigation.CurrentComponent;
            var loginComponent = LoginComponentFactory.Find(componentToBeReplaced);
            var newComponent = false;
            if (loginComponent == null)
            {
                var createdComponent = ComponentHelper.WithProperty(
                    LoginComponentFactory.Create(
                        componentToBeReplaced,
                        Localizer.Texts[Constants.Session.TitleKeyName],
                        Localizer.Texts[Constants.Session.SubTitleKeyName],
                        Localizer.Texts[Constants.Session.NextButtonKeyName],
                        false,
                        (username, password) =>
                        {
                            Tracer.Info("Basic login credentials entered.");
                            // Example: the username, Constants.BasicAuthSeparator and the password
                            // are concatenated, encoded as UTF-8 and then as Base64.
                            var credentials = new BasicAuthCredentials
                            {
                                BasicAuth = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(username, Constants.BasicAuthSeparator, password)))
                            };
                            serviceProvider.SetParameter(Constants.AuthorizationKey, credentials, false);
                            serviceProvider.Update();
                            // The flag records that credentials were entered. It stops the
                            // Unauthorized handler from re-executing and the modal's close from
                            // cancelling, and the Error and Succeeded handlers below clear it.
                            serviceProvider.ApplicationItem[Constants.Session.IsReloadOnLeaveKeyName] = Constants.Session.TrueValue;
                            request.Execute();
                            return true;
                        },
                        null,
                        "DataSetRepository"),
                    Constants.Localization.DoneButtonKeyName,
                    true);

                EventHandler<RequestErrorEventArgs> errorHandler = null;
                errorHandler = (sender, e) =>
                {
                    request.Error -= errorHandler;
                    // Only a cancellation resets navigation to the home screen; other errors just
                    // clear the flag.
                    if (e.Exception is OperationCanceledException)
                    {
                        Navigator.ResetToHome(AppRuntime.Environment);
                    }

                    serviceProvider.ApplicationItem[Constants.Session.IsReloadOnLeaveKeyName] = null;
                };
                request.Error -= errorHandler;
                request.Error += errorHandler;

                // Error and Succeeded handlers are attached only when a new component is created
                // here, and each removes itself on first use.
                EventHandler<RequestCompletedEventArgs> completedHandler = null;
                completedHandler = (sender, e) =>
                {
                    request.Succeeded -= completedHandler;
                    serviceProvider.ApplicationItem[Constants.Session.IsReloadOnLeaveKeyName] = null;
                };
                request.Succeeded -= completedHandler;
                request.Succeeded += completedHandler;

                loginComponent = createdComponent;
            }

            // The modal isn't pushed while credentials are pending, since the flag is set only
            // after entry.
            if (!ValueConverter.AsBoolean(serviceProvider.ApplicationItem[Constants.Session.IsReloadOnLeaveKeyName]))
            {
                AppRuntime.Services.Navigation.PushModal(loginComponent, new ModalViewOptions
                {
                    IsAnimated = !newComponent,
                    IsStylingEnabled = true,
                    ModalViewStyle = ModalViewStyle.CoverVertical,
                    OnClose = (sender, args) =>
                    {
                        // Closing after credentials were entered doesn't fail the request, because
                        // the flag is still set at that point.
                        if (!ValueConverter.AsBoolean(serviceProvider.ApplicationItem[Constants.Session.IsReloadOnLeaveKeyName]))
                        {
                            request.OnFailed(new OperationCanceledException("The login was cancelled."));
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Cache callback that turns downloaded bytes into a DataSet. raw starts as the downloaded
        /// bytes and is replaced by the encrypted serialized DataSet only when conversion succeeds.
        /// It needs the ClientRequest that CreateCacheRequest put in the arguments, and returns
        /// null without it or when decoding yields empty text.
        /// </summary>
        private DataSet Rewrite(byte[] data, CacheRequest<string> cacheRequest, out byte[] raw)
        {
            Contract.Requires<ArgumentNullException>(data != null, nameof(data));
            Contract.Requires<ArgumentNullException>(cacheRequest != null, nameof(cacheRequest));
            raw = data;

            var clientRequest = cacheRequest.GetArgument<ClientRequest>(Constants.Request, null);
            if (clientRequest == null)
            {
                return null;
            }

            var stringData = string.Empty;
            var encoding = TextEncoding.Detect(data);
            // Text in any other encoding is read with that encoding, and the resulting string is
            // normalized.
            if (encoding != Encoding.UTF8)
            {
                Tracer.Info("Encoding {0} isn't supported attempting to convert", new object[] { encoding.WebName });
                using (var memoryStream = new MemoryStream(data))
                {
                    using (var streamReader = new StreamReader(memoryStream, encoding))
                    {
                        stringData = TextEncoding.Normalize(streamReader.ReadToEnd());
                    }
                }
            }
            else
            {
                using (var memoryStream = new MemoryStream(data))
                {
                    // Read with StreamReader's default UTF-8 decoding.
                    using (var streamReader = new StreamReader(memoryStream))
                    {
                        stringData = streamReader.ReadToEnd();
                    }
                }
            }

            // attempt to digest it.
            if (string.IsNullOrEmpty(stringData))
            {
                return null;
            }

            // With MustSaveResponse, the original bytes are saved into a "Data" folder beside the
            // output file; for a bare file name like the one CreateCacheRequest sets, that is
            // Data/<name>. OutputPath is restored afterwards, so the cache entry keeps its own
            // path.
            if (cacheRequest.GetFlag(Constants.MustSaveResponse, false))
            {
                var data_path = cacheRequest.OutputPath;
                cacheRequest.OutputPath = Path.Combine(Path.GetDirectoryName(cacheRequest.OutputPath), "Data", Path.GetFileName(cacheRequest.OutputPath));
                this._dataSets.Save(cacheRequest, data);
                cacheRequest.OutputPath = data_path;
            }

            var dataSet = this.Convert(clientRequest, stringData);

            if (dataSet != null)
            {
                using (var xmlMemory = new MemoryStream())
                {
                    // Serialized and encrypted with the current cipher, the form LoadRequest reads
                    // back.
                    DataSetSerializer.Write(dataSet, xmlMemory, true);
                    xmlMemory.Position = 0;
                    using (var returnMemory = new MemoryStream())
                    {
                        CryptoServices.Current.Cipher.Encrypt(xmlMemory, returnMemory);
                        raw = returnMemory.ToArray();
                    }
                }
            }

            return dataSet;
        }

        /// <summary>
        /// Runs once per cache request: it detaches both handlers, then hands the cache's value for
        /// the request to OnCompleted. Without a ClientRequest in the arguments it returns and
        /// leaves the handlers attached.
        /// </summary>
        private void HandleArrived(object sender, CacheRequestEventArgs<string> e)
        {
            var request = e.Request.GetArgument<ClientRequest>(Constants.Request, null);
            if (request == null)
            {
                return;
            }

            e.Request.Completed -= this.HandleArrived;
            e.Request.Failed -= this.HandleRequestFailed;
            request.OnCompleted(this._dataSets[e.Request]);
        }

        /// <summary>
        /// Counterpart of HandleArrived for paging: detaches the next-page handlers and passes the
        /// cached value to OnMoreLoaded.
        /// </summary>
        private void HandleNextPageArrived(object sender, CacheRequestEventArgs<string> e)
        {
            var request = e.Request.GetArgument<ClientRequest>(Constants.Request, null);
            if (request == null)
            {
                return;
            }

            e.Request.Completed -= this.HandleNextPageArrived;
            e.Request.Failed -= this.HandleNextPageFailed;
            request.OnMoreLoaded(this._dataSets[e.Request]);
        }

        /// <summary>
        /// Detaches both next-page handlers and reports the cache exception through OnMoreFailed.
        /// </summary>
        private void HandleNextPageFailed(object sender, CacheRequestEventArgs<string> e)
        {
            var request = e.Request.GetArgument<ClientRequest>(Constants.Request, null);
            if (request == null)
            {
                return;
            }

            e.Request.Completed -= this.HandleNextPageArrived;
            e.Request.Failed -= this.HandleNextPageFailed;
            request.OnMoreFailed(e.Exception);
        }

        /// <summary>
        /// Detaches both first-load handlers and reports the cache exception through OnFailed.
        /// </summary>
        private void HandleRequestFailed(object sender, CacheRequestEventArgs<string> e)
        {
            var request = e.Request.GetArgument<ClientRequest>(Constants.Request, null);
            if (request == null)
            {
                return;
            }

            e.Request.Completed -= this.HandleArrived;
            e.Request.Failed -= this.HandleRequestFailed;
            request.OnFailed(e.Exception);
        }
        #endregion Helpers Methods
    }
}

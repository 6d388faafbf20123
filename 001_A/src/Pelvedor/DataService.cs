/*
 * Turns web-service responses and offline bundles into DataSets and CMS lists for the current
 * application, and fronts a per-application web cache. LoadData picks the route: the offline
 * bundle for non-service GET sources, the web cache for service GET sources (keyed by
 * CreateCacheRequest, with Parse turning downloaded bytes into a stored DataSet and
 * ReadDataSetFromCacheFile reading it back), or a background HTTP download for every other method.
 * GenerateCMSLists detects whether text is XML or JSON and builds one DataTable per configured
 * XPath, and ProcessDataSet maps tables named with a T_ prefix onto CMS lists in
 * ApplicationInfo.CmsData. Outcomes reach the caller through WebServiceInfo callbacks such as
 * OnWebReceived and OnWebError, and the cache is rebuilt whenever the application switches to a
 * different drawing number.
 */
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using Pelvedor.Arguments;
using Pelvedor.DataModel;
using Pelvedor.Extensions;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Utilities;

using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    [Export(typeof(IDataService), RegistrationType.Singleton, null)]
    internal sealed partial class DataService : IDataService
    {
        /// <summary>
        /// The cache file sits under ApplicationPathService.Current.BaseDir; the constructor and
        /// OnApplicationChanged both combine it with that directory, so each new cache opens the
        /// same file path.
        /// </summary>
        private const string CacheFileName = "dataservice.cache";

        private readonly IApplicationService _applicationService;
        private readonly IWebService _webService;
        /// <summary>
        /// Not readonly because OnApplicationChanged disposes and replaces it; every cache-backed
        /// member reads the field at call time and so works against the cache of the current
        /// application.
        /// </summary>
        private WebCache<string, DataSet> _webCache;

        /// <summary>
        /// Only applicationService is checked for null; webService is stored as given and used only
        /// when a download runs. The cache is wired with Parse for fresh response bytes and
        /// ReadDataSetFromCacheFile for persisted entries, and its timeout is 5 minutes against the
        /// dev server and 15 otherwise.
        /// </summary>
        public DataService(IApplicationService applicationService, IWebService webService)
        {
            Contract.RequireNotNull(applicationService, nameof(applicationService));

            _applicationService = applicationService;
            _webService = webService;

            // The subscription lasts for the life of this instance, so the cache is rebuilt on
            // each switch to a different application.
            _applicationService.ApplicationChanged += OnApplicationChanged;

            _webCache = new WebCache<string, DataSet>(null, Parse, ReadDataSetFromCacheFile, Path.Combine(ApplicationPathService.Current.BaseDir, CacheFileName));
            _webCache.Timeout = AppSettings.USE_DEV_SERVER ? TimeSpan.FromMinutes(5) : TimeSpan.FromMinutes(15);
        }

        /// <summary>
        /// Matches a CDATA section anywhere in a string; because `.*` is greedy and does not cross
        /// line breaks, on one line the match runs from the first opening marker to the last
        /// closing marker.
        /// </summary>
        private static readonly Regex _cdataStriptPattern = new Regex(@"(<!\[CDATA\[(.*)]]>)", RegexOptions.Compiled);
        private static readonly Regex _embeddedCDataPattern = new Regex(@"<!\[CDATA\[(.*)]]>", RegexOptions.Compiled);
        /// <summary>
        /// Matches an envelope-style path prefix: the cdataPath group runs from "/snap:Envelope" up
        /// to the last "//" on the line, since `.*` is greedy. GenerateCMSLists strips exactly that
        /// group from the front of the content, and GenerateCMSListsByXPath skips every XPath that
        /// starts with the same prefix.
        /// </summary>
        private static readonly Regex _snapSignCDataPathPattern = new Regex(@"(?<cdataPath>\/snap:Envelope(.*)\/\/)((.*)(\/\/))*", (RegexOptions.Compiled | RegexOptions.CultureInvariant));
        private static readonly Regex _xmlNamespacePattern = new Regex(@"{(.*?)}", RegexOptions.Compiled);

        /// <summary>
        /// Gives each row a deterministic Guid derived from its key column, so the same key text
        /// always yields the same content id across loads. The key column is the first whose
        /// DataTypeId is the identifier type and whose name lacks the exclude-insert tag; without
        /// such a column every row keeps the id it already has.
        /// </summary>
        private void AssignContentIds(CMSList cmsList)
        {
            var parent = cmsList.Columns.FirstOrDefault(r => object.Equals(r.DataTypeId, CG.DataTypeInfoId.Identifier) && !r.Name.Contains(ApplicationParameterTypeInfoExtentions.EXCLUDE_INSERT_TAG));
            if (parent == null)
                return;

            using (var sha256 = new SHA256Managed())
            {
                foreach (CMSListContent tableContent in cmsList)
                {
                    string? primaryKeyData = ConversionUtility.GetString(tableContent[parent.Name]);
                    // Rows with a null, empty or whitespace key keep their existing Id.
                    if (!string.IsNullOrWhiteSpace(primaryKeyData))
                    {
                        byte[] primaryData = Encoding.UTF8.GetBytes(primaryKeyData);

                        // A Guid takes exactly 16 bytes, so the 32-byte SHA-256 digest of the
                        // key's UTF-8 bytes is cut to bytes 0 to 15. The one hasher is reused
                        // across rows, which ComputeHash allows because each call hashes one
                        // complete buffer from a fresh state.
                        tableContent.Id = new Guid(sha256.ComputeHash(primaryData).Take(16).ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Walks the parameter tree depth first and collects, without duplicates, every argument
        /// value whose key ends with the table-id suffix. Only values already boxed as Guid count;
        /// a table id held as a string is passed over. The list is shared through the recursion, so
        /// ids found in nested Children land in the same list.
        /// </summary>
        private void DiscoverParameterTables(IEnumerable<ApplicationParameterInfo>? parameters, List<Guid> tableIds)
        {
            // A null sequence, an empty one, or one whose first element is null all end the walk
            // at this level.
            if (parameters == null || parameters.FirstOrDefault() == null)
                return;

            var applicationParameters = parameters.ToList();
            foreach (ApplicationParameterInfo parameter in applicationParameters)
            {
                if (parameter.Arguments != null)
                {
                    foreach (var argument in parameter.Arguments)
                    {
                        if (argument.Key.EndsWith(ParameterArguments.TABLE_ID_ARGUMENT))
                        {
                            if (argument.Value is Guid)
                            {
                                Guid id = ConversionUtility.GetGuid(argument.Value);
                                if (!tableIds.Contains(id))
                                {
                                    tableIds.Add(id);
                                }
                            }
                        }
                    }
                }

                // Recursion goes into Children even when a parameter has no arguments of its own.
                DiscoverParameterTables(parameter.Children, tableIds);
            }
        }

        /// <summary>
        /// Maps each table of dataSet whose name starts with T_ onto a CMS list of the current
        /// application. A list with no predecessor of the same name is registered at once; with
        /// replaceExisting the new list takes over the old list's Id and is swapped in after the
        /// loop; otherwise its rows are appended to the old list. OnLoaded runs for every built
        /// list before any queued replacement is registered.
        /// </summary>
        public void ProcessDataSet(DataSet dataSet, WebServiceInfo webServiceInfo, bool replaceExisting = true)
        {
            Contract.RequireNotNull(dataSet, nameof(dataSet));
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));
            if (dataSet == null)
            {
                AppTrace.Debug("CMS list content not generated for {0}: the data set is null", webServiceInfo.Name);
            }

            var loadedLists = new List<CMSList>();
            var replacedLists = new List<CMSList>();

            // Nothing is done without a loaded application, and the web service must be one of
            // that application's Webservices, matched by Id.
            ApplicationInfo? applicationInfo = _applicationService.ApplicationInfo;
            if (applicationInfo == null)
            {
                return;
            }

            if (!applicationInfo.Webservices.Any(ws => ws.Id == webServiceInfo.Id))
            {
                AppTrace.Debug("The webServiceInfo was not found");
                return;
            }

            //Discover all parameter tables:
            var tableIds = new List<Guid>();
            // Ids of contents referenced as parameter tables; below they are used only to log when
            // a replaced list still holds such contents.
            DiscoverParameterTables(applicationInfo.Items, tableIds);

            // Only tables whose names start with T_, in any letter case, become lists; other
            // tables in the set are ignored.
            List<string> dataTableNames = dataSet.Tables.Cast<DataTable>().Where(t => t.TableName.StartsWith("T_", StringComparison.OrdinalIgnoreCase)).Select(t => t.TableName).ToList();

            foreach (string dataTableName in dataTableNames)
            {
                // The table id is the text after the last underscore, so a table named
                // T_Products_<guid> yields <guid>; the table is skipped unless one of the web
                // service's XPaths has that id.
                Guid dataTableId = ConversionUtility.GetGuid(dataTableName.Substring(dataTableName.LastIndexOf('_') + 1));

                XmlPath? xmlPath = webServiceInfo.Xpaths.FirstOrDefault(path => path.Id == dataTableId);
                if (xmlPath == null)
                {
                    AppTrace.Debug("CMS list content not generated: unable to find table {0}", dataTableId);
                    continue;
                }

                // For T_Products_<guid> this gives products_<guid>, and the list name adds the web
                // service name after a space. Every "t_" in the lowered name is removed, not only
                // the leading one.
                string contentName = dataTableName.ToLower().Replace("t_", string.Empty);
                string cmsName = $"{contentName} {webServiceInfo.Name}";

                var cmsList = new CMSList(webServiceInfo.ApplicationItem)
                {
                    Id = Guid.NewGuid(),
                    Name = cmsName,
                    IsActive = true,
                    DataTableId = dataTableId,
                    Columns = webServiceInfo.GetParameters(xmlPath).Select(p => (ColumnInfo)p).ToList(),
                    Source = xmlPath,
                    IsWebList = true,
                    PoolPriority = YielderPriority.Normal,
                    LoadData = null
                };

                // Contents are built from the DataTable rows by ToObjects using the AMInternalId
                // column; each branch below then sets the content Id from AMInternalId, before
                // AssignContentIds may overwrite it with a key-derived Guid.
                cmsList.AddRange(dataSet.Tables[dataTableName].ToObjects<CMSListContent>("AMInternalId"));

                List<CMSList> cmsLists;
                // CmsData is shared, and this code locks it whenever it reads or changes it, so
                // the name lookup runs over a snapshot taken under the lock.
                lock (applicationInfo.CmsData)
                {
                    cmsLists = applicationInfo.CmsData.Values.ToList();
                }

                // An existing list counts as the predecessor when its name equals either the full
                // list name or the bare content name; the first match in snapshot order wins.
                CMSList? oldCMSList = cmsLists.FirstOrDefault(list => !string.IsNullOrEmpty(list.Name) && (list.Name.Equals(cmsList.Name) || list.Name.Equals(contentName)));

                // We dont have an old cmslist so we just load it
                if (oldCMSList == null)
                {
                    cmsList.ForEach(content =>
                    {
                        content.CMSListId = cmsList.Id;
                        content.Id = content.AMInternalId;
                    });
                    applicationInfo.AddOrReplaceCmsList(cmsList);
                }
                else if (replaceExisting)
                {
                    // The replacement is only queued here; the old list stays registered until
                    // every table has been processed and the new lists have had OnLoaded called.
                    replacedLists.Add(cmsList);

                    List<CMSListContent> parameterContents = oldCMSList.Where(content => tableIds.Contains(content.Id)).ToList();
                    if (parameterContents.Count > 0)
                    {
                        AppTrace.Debug("CMS list {0} is replaced while {1} contents are referenced as parameter tables: {2}", oldCMSList.Name, parameterContents.Count, string.Join(", ", parameterContents));
                    }

                    // Taking the old Id lets the lookup after the loop find the old list in
                    // CmsData, cancel and remove it, and register the replacement under the same
                    // key.
                    cmsList.Id = oldCMSList.Id;
                    cmsList.ForEach(content =>
                    {
                        content.CMSListId = cmsList.Id;
                        content.Id = content.AMInternalId;
                    });
                }
                else
                {
                    cmsList.Id = oldCMSList.Id;
                    cmsList.ForEach(content =>
                    {
                        content.CMSListId = cmsList.Id;
                        content.Id = content.AMInternalId;
                    });
                    // In this branch the new list object is never registered itself; its contents
                    // are appended to the existing list, which keeps its Id, and the new list
                    // still receives OnLoaded below.
                    oldCMSList.AddRange(cmsList);
                }

                // Runs after the branches, so for rows that have a key value the key-derived id
                // replaces the AMInternalId value set above.
                AssignContentIds(cmsList);
                loadedLists.Add(cmsList);
            }

            loadedLists.ForEach(list => list.OnLoaded());

            foreach (CMSList replacement in replacedLists)
            {
                lock (applicationInfo.CmsData)
                {
                    if (applicationInfo.CmsData.TryGetValue(replacement.Id, out CMSList? oldList))
                    {
                        // The old list is marked Cancelled and removed while the lock is held, and
                        // the replacement with the same Id is then added through
                        // AddOrReplaceCmsList outside it.
                        oldList.PoolPriority = YielderPriority.Cancelled;
                        applicationInfo.CmsData.Remove(oldList.Id);
                    }
                }

                applicationInfo.AddOrReplaceCmsList(replacement);
            }

            dataTableNames.Clear();
        }

        /// <summary>
        /// Detects the format of a response and builds a DataSet from it, returning null for blank
        /// or unrecognised text. Envelope-prefixed text, text starting with &lt;Body&gt; and text
        /// already in a CDATA section are flagged and go straight to the JSON attempt; any other
        /// text is tried as XML first, through a lenient reader and then XDocument.Parse, and
        /// reaches the JSON attempt only if both fail.
        /// </summary>
        public DataSet? GenerateCMSLists(WebServiceInfo webServiceInfo, string jsonContent)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            if (string.IsNullOrWhiteSpace(jsonContent))
                return null;

            bool isXPath = false;
            jsonContent = jsonContent.Trim();
            Match m = _snapSignCDataPathPattern.Match(jsonContent);
            if (m != null)
            {
                if (m.Success)
                {
                    isXPath = true;
                    // For content such as "/snap:Envelope/a//{...})" the matched prefix
                    // "/snap:Envelope/a//" is removed and trailing ')' characters are trimmed,
                    // leaving "{...}".
                    jsonContent = jsonContent.Remove(0, m.Groups["cdataPath"].Value.Length).TrimEnd(')');
                }
            }

            if (jsonContent.StartsWith("<Body>"))
            {
                jsonContent = string.Concat("<![CDATA[", jsonContent, "]]>");
                isXPath = true;
            }
            else if (jsonContent.StartsWith("<![CDATA["))
            {
                isXPath = true;
            }

            if (!isXPath)
            {
                try
                {
                    using var readerMS = new MemoryStream(Encoding.UTF8.GetBytes(jsonContent));
                    // With CheckCharacters off the reader does not reject characters outside the
                    // XML character range; DTDs are ignored rather than processed, and comments
                    // are dropped.
                    using (var reader = XmlReader.Create(readerMS, new XmlReaderSettings() { CheckCharacters = false, IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore }))
                    {
                        XDocument? xDoc = XDocument.Load(reader, LoadOptions.None);
                        if (xDoc != null)
                        {
                            return GenerateCMSListsByXPath(webServiceInfo, xDoc);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppTrace.Debug("Failed to load the XDocument of {0}", webServiceInfo.Name);

                    try
                    {
                        // The fallback uses XDocument.Parse with its default reader settings,
                        // giving text the first reader rejected a second try under different
                        // rules; if it also fails, both exceptions are logged together.
                        XDocument? xDoc = XDocument.Parse(jsonContent, LoadOptions.None);
                        if (xDoc != null)
                        {
                            return GenerateCMSListsByXPath(webServiceInfo, xDoc);
                        }
                    }
                    catch (Exception ex2)
                    {
                        AppTrace.Debug("Failed to parse the XDocument of {0}: {1} ({2})", webServiceInfo.Name, ex2, ex);
                    }
                }
            }

            try
            {
                // JObject.Parse accepts only a JSON object, so a top-level JSON array also ends in
                // the catch below and in null.
                JToken? json = JObject.Parse(jsonContent);
                if (json != null)
                {
                    return GenerateCMSListsByJsonPath(webServiceInfo, json);
                }
            }
            catch (Exception ex) //not xml nor json
            {
                AppTrace.Debug("Failed to parse the JObject of {0}: {1}", webServiceInfo.Name, ex);
            }

            // The unknown-format message is logged only outside production.
            if (AppSettings.APPLICATION_ENVIRONMENT != AMEnvironment.Production)
            {
                if (!string.IsNullOrEmpty(jsonContent))
                {
                    AppTrace.Info("CMS list content not generated, unknown format for {0}", webServiceInfo.Name);
                }
            }

            return null;
        }

        /// <summary>
        /// Turns one path step into a descendant step on its unprefixed part: "soap:Body" becomes
        /// "//Body" and "item" becomes "//item"; a step with several colons keeps only the text
        /// after the last one.
        /// </summary>
        private string GetXmlNameSpaceManagerSelectPath(string path)
        {
            bool hasNamespacePrefix = path.Contains(':');

            if (hasNamespacePrefix)
            {
                return string.Format("//{0}", path.Split(':').LastOrDefault());
            }

            return string.Format("//{0}", path);
        }

        /// <summary>
        /// This is applied to each non-empty "/" separated step, and the results, which each start
        /// with "//", are concatenated. It is
        /// used only when namespaces are configured, so prefixed steps are matched by local name
        /// anywhere below.
        /// </summary>
        private string GetXmlNameSpaceManagerSelectPaths(string path)
        {
            // With an empty separator the steps run together, so "/a:Envelope/a:Body/item" becomes
            // "//Envelope//Body//item".
            const string separator = "";

            string[] paths = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            return string.Join(separator, paths.Select(GetXmlNameSpaceManagerSelectPath));
        }

        /// <summary>
        /// Builds one DataTable per XPath, named Name_Id, with one column per distinct parameter
        /// name and one row per element the XPath selects. A column reads the element itself when
        /// its parameter path equals the XPath, or else a child reached by the remaining relative
        /// path. Any exception stops the work and is logged, and the partly filled DataSet is still
        /// returned.
        /// </summary>
        public DataSet GenerateCMSListsByXPath(WebServiceInfo webServiceInfo, XDocument xDoc)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));
            Contract.RequireNotNull(xDoc, nameof(xDoc));

            XmlNamespaceManager? xnm = null;
            List<ApplicationXmlNamespaces>? xmlns = webServiceInfo.ApplicationNameSpaces;
            var dataSet = new DataSet(webServiceInfo.Name);
            var data = new Dictionary<string, Dictionary<int, ParameterInfo>>();

            // A namespace manager is made only when at least one namespace is configured; its
            // presence also switches path matching to the rewritten descendant form.
            if (xmlns != null )
            {
                if (xmlns.Count > 0)
                {
                    xnm = new XmlNamespaceManager(new NameTable());
                    foreach (ApplicationXmlNamespaces xmlNamespace in xmlns)
                    {
                        xnm.AddNamespace(xmlNamespace.Prefix, xmlNamespace.Uri);
                    }
                }
            }

            try
            {
                foreach (XmlPath xmlPath in webServiceInfo.Xpaths)
                {
                    // XPaths starting with the envelope prefix are skipped entirely; an empty path
                    // still creates a table with columns but no rows, because the empty check
                    // comes after table creation.
                    if (string.IsNullOrEmpty(xmlPath.Path) || !xmlPath.Path.StartsWith("/snap:Envelope"))
                    {
                        List<ParameterInfo> parameters = webServiceInfo.GetParameters(xmlPath).ToList();

                        string tableName = $"{xmlPath.Name}_{xmlPath.Id}";

                        DataTable dataTable;
                        Dictionary<int, ParameterInfo> columnNames;
                        int imageIdColumn = -1;
                        int parentIdColumn = -1;

                        // Two XPaths with the same name and id share one table and one column map.
                        if (dataSet.Tables.Contains(tableName))
                        {
                            dataTable = dataSet.Tables[tableName];
                            columnNames = data[tableName];
                        }
                        else
                        {
                            dataTable = new DataTable(tableName);
                            columnNames = new Dictionary<int, ParameterInfo>();
                            // The map keys are positions in parameters, not column ordinals, so
                            // when a duplicate name is skipped later parameters keep their index
                            // and rows still read parameters[pi] for the right column; for
                            // parameters A, A, B the map holds keys 0 and 2.
                            for (var i = 0; i < parameters.Count; i++)
                            {
                                ParameterInfo parameter = parameters[i];
                                if (dataTable.Columns.Contains(parameter.Name))
                                {
                                    AppTrace.Info("Column = {0}  has duplicates at Column {1}", parameter.Name, i);
                                    continue;
                                }

                                columnNames.Add(i, parameter);
                                dataTable.Columns.Add(new DataColumn(parameter.Name));
                                if (string.Equals(parameter.Name, APPImageItemInfo.IMAGE_ID_COLUMN_NAME, StringComparison.OrdinalIgnoreCase))
                                {
                                    // The ordinals of the image id and parent image id columns,
                                    // matched case-insensitively, are remembered so each row can
                                    // fill them in below.
                                    imageIdColumn = dataTable.Columns.Count - 1;
                                }
                                else if (string.Equals(parameter.Name, APPImageItemInfo.PARENT_IMAGE_ID_COLUMN_NAME, StringComparison.OrdinalIgnoreCase))
                                {
                                    parentIdColumn = dataTable.Columns.Count - 1;
                                }
                            }

                            data.Add(tableName, columnNames);
                            dataSet.Tables.Add(dataTable);
                        }

                        if (string.IsNullOrEmpty(xmlPath.Path))
                        {
                            AppTrace.Debug("Could not generate CMS lists by XPath, the path of {0} is empty", xmlPath.Name);
                            continue;
                        }

                        var nodes = (xnm != null) ? xDoc.XPathSelectElements(GetXmlNameSpaceManagerSelectPaths(xmlPath.Path), xnm).ToList() : xDoc.XPathSelectElements(xmlPath.Path).ToList();
                        if (nodes == null) { continue; }

                        // The XPath text is used as a regular expression and its first match is
                        // removed from each column path, leaving a path relative to the selected
                        // element: with XPath /root/item, a column path /root/item/name becomes
                        // name and /root/item becomes empty.
                        var r = new Regex(xmlPath.Path);
                        Dictionary<int, string> pathNames = columnNames.Select(p => new HierarchyElement<int, string>(p.Key, r.Replace(p.Value.Path, string.Empty, 1).TrimStart('/'))).ToDictionary(p => p.Index, p => p.PlainPath);

                        foreach (XElement element in nodes)
                        {
                            DataRow dataRow = dataTable.NewRow();

                            // Created once per element and reused for each column; it reads pi
                            // when called, so it compares against the path of the column being
                            // filled at that moment.
                            Func<XElement, bool>? getByName = null;
                            for (int pi = 0; pi < parameters.Count; pi++)
                            {
                                if (!pathNames.TryGetValue(pi, out string pathName))
                                    continue;

                                // An empty relative path means the column takes the selected
                                // element's own text; multilingual parameters go through
                                // LocalizationService.GetValue first.
                                if (string.IsNullOrEmpty(pathName))
                                {
                                    dataRow[columnNames[pi].Name] = parameters[pi].IsMultilingual ? LocalizationService.GetValue(element.Value) : element.Value;
                                }
                                else if (_cdataStriptPattern.IsMatch(pathName))
                                {
                                    Match cDataPathMatch = _cdataStriptPattern.Match(pathName);
                                    string cDataPath = cDataPathMatch.Groups["cdataPath"].Value;
                                    if (!string.IsNullOrEmpty(cDataPathMatch.Groups["pathSuffix"].Value))
                                    {
                                        cDataPath = string.Concat("<![CDATA[", cDataPathMatch.Groups["pathSuffix"].Value, "]]>", cDataPath);
                                    }

                                    dataRow[columnNames[pi].Name] = parameters[pi].IsMultilingual ? LocalizationService.GetValue(element.GetCDATA(cDataPath, "", true)) : element.GetCDATA(cDataPath, "", true);
                                }
                                else
                                {
                                    pathName = _embeddedCDataPattern.Replace(pathName, CDataPathEvaluator);

                                    // The child is first sought by XPath relative to the element;
                                    // if that finds nothing, a direct child whose local name
                                    // equals the whole relative path is used. A column found by
                                    // neither stays DBNull in the row.
                                    XElement? childElement = xnm != null ? element.XPathSelectElement(pathNames[pi], xnm) : element.XPathSelectElement(pathNames[pi]);
                                    if (childElement == null)
                                    {
                                        getByName = getByName ?? (e => string.Equals(e.Name.LocalName, pathNames[pi]));
                                        childElement = element.Elements().FirstOrDefault(getByName);
                                    }

                                    if (childElement != null)
                                    {
                                        dataRow[columnNames[pi].Name] = parameters[pi].IsMultilingual ? LocalizationService.GetValue(childElement.Value) : childElement.Value;
                                    }
                                }
                            }

                            //add generated guid for the images of the weblists
                            if (imageIdColumn >= 0)
                            {
                                // A row whose image id is empty or not a Guid gets a fresh Guid,
                                // which is also written onto the source element as an attribute so
                                // child elements processed later in the same document can take it
                                // as their parent id.
                                if (!ConversionUtility.GetNullableGuid(dataRow[imageIdColumn]).HasValue)
                                {
                                    dataRow[imageIdColumn] = Guid.NewGuid();
                                    AppTrace.Info("Generated image id {0}", dataRow[imageIdColumn]);
                                    element.SetAttributeValue(XName.Get(APPImageItemInfo.IMAGE_ID_ATTRIBUTE_NAME), dataRow[imageIdColumn]);
                                }
                            }

                            //When the parent id is empty, find it in the parent (XML) element
                            if (parentIdColumn >= 0)
                            {
                                if (!ConversionUtility.GetNullableGuid(dataRow[parentIdColumn]).HasValue)
                                {
                                    // The parent id is read from the parent element through
                                    // GetCDATA under the same attribute name written above, and an
                                    // Empty result leaves the column unset. A generated parent id
                                    // is only there if the parent's own XPath came earlier in
                                    // Xpaths.
                                    Guid newParentId = ConversionUtility.GetGuid(element.Parent.GetCDATA(APPImageItemInfo.IMAGE_ID_ATTRIBUTE_NAME, "", true));
                                    if (newParentId != Guid.Empty)
                                    {
                                        dataRow[parentIdColumn] = newParentId;
                                    }
                                }
                            }

                            dataTable.Rows.Add(dataRow);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppTrace.Error(ex);
            }

            return dataSet;
        }

        public DataSet? LoadData(WebServiceInfo webServiceInfo)
        {
            return LoadData(webServiceInfo, false);
        }

        /// <summary>
        /// Chooses the load route and returns a DataSet only when one is available at once.
        /// Non-service GET sources read the offline bundle, service GET sources go through the web
        /// cache, and every other source starts a background download and returns null, its outcome
        /// later reaching OnWebReceived, OnWebCanceled or OnWebError.
        /// </summary>
        public DataSet? LoadData(WebServiceInfo webServiceInfo, bool synchronous)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            if (!webServiceInfo.IsService)
            {
                if (webServiceInfo.ServiceMethod == CG.DataProviderMethod.GET)
                {
                    return LoadOfflineData(webServiceInfo);
                }
            }

            if (webServiceInfo.IsService)
            {
                Contract.RequireNotNull(webServiceInfo.WebServiceInfoId, nameof(webServiceInfo.WebServiceInfoId));
            }

            bool wasObtained;
            if (webServiceInfo.ServiceProvider != null)
            {
                wasObtained = true;
                // The out value overwrites the true set above; it is true only when the provider
                // does not require authentication, so a provider that requires it ends the load
                // here with null.
                PopulateServiceProviderMetadata(webServiceInfo, out wasObtained);
                if (!wasObtained)
                    return null;
            }
            // OnWebReceiving is raised before either remaining route, and only once provider
            // metadata counts as obtained.
            webServiceInfo.OnWebReceiving();

            CG.DataProviderMethod requestMethod = webServiceInfo.ServiceMethod;
            if (requestMethod == CG.DataProviderMethod.GET)
            {
                return LoadDataFromCache(webServiceInfo, synchronous);
            }

            DownloadData(webServiceInfo);
            return null;
        }

        /// <summary>
        /// Only service GET sources are prepared, through PrepareDataFromCache; every other source
        /// returns without effect.
        /// </summary>
        public void PrepareData(WebServiceInfo webServiceInfo)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            if (!webServiceInfo.IsService)
                return;

            CG.DataProviderMethod method = webServiceInfo.ServiceMethod;
            if (method == CG.DataProviderMethod.GET)
            {
                DataSet? dataset = PrepareDataFromCache(webServiceInfo);
            }
        }

        /// <summary>
        /// Reads "&lt;Name&gt;.json" from the application's offline bundle into memory, decodes it
        /// with the encoding detected from the bytes, and parses it as a JSON object. A result is
        /// applied to the CMS lists with replaceExisting set before it is returned; an undetected
        /// encoding or empty content returns null quietly, and any exception is logged before null
        /// is returned.
        /// </summary>
        private DataSet? LoadOfflineData(WebServiceInfo webServiceInfo)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    OfflineBundle.Read(_applicationService.ApplicationInfo, string.Format("{0}.json", webServiceInfo.Name), ZipService.Current.CompressionService, stream);
                    Encoding? encoding = stream.GetEncoding();
                    if (encoding != null)
                    {
                        string content = encoding.GetString(stream.ToArray());
                        if (!string.IsNullOrEmpty(content))
                        {
                            content = content.Trim();
                            if (content.StartsWith("<Body>"))
                            {
                                content = string.Concat("<![CDATA[", content, "]]>");
                            }

                            JToken? json = JObject.Parse(content);
                            if (json != null)
                            {
                                DataSet? dataSet = GenerateCMSListsByJsonPath(webServiceInfo, json);
                                if (dataSet != null)
                                {
                                    ProcessDataSet(dataSet, webServiceInfo, true);
                                    return dataSet;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppTrace.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Builds an HttpRequest from the web service settings and the provider metadata, then runs
        /// it on a background task and returns at once. The steps go in a fixed order: URL, headers
        /// and body, content type, provider headers, query parameters, and last the OAuth1 URL or
        /// header.
        /// </summary>
        private void DownloadData(WebServiceInfo webServiceInfo)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            string url = webServiceInfo.GetURI();
            if (webServiceInfo.ServiceProvider != null)
            {
                if (webServiceInfo.ServiceProvider.TypeId == ServiceProviderType.Salesforce)
                {
                    var salesforceURIProvider = new SalesforceURIProvider(webServiceInfo.ServiceProvider);
                    if (salesforceURIProvider != null)
                    {
                        // Salesforce sources have their URL rewritten by SalesforceURIProvider
                        // before anything else is added to the request.
                        url = salesforceURIProvider.PrepareURL(url);
                    }
                }
            }

            HttpRequest request = new HttpRequest(url, webServiceInfo.HttpMethod).AddHeaders(webServiceInfo.WebHeaderCollection()).SetBody(webServiceInfo.GetRequestBody());
            if (webServiceInfo.RetryOnFailure)
            {
                // Three retries are requested only when the source opts in.
                request.RetriesOnFailure = 3;
            }

            // Content-Type is set only when there is a body: form URL-encoded when the source says
            // so, JSON for every other body content type.
            request.Body.IfNotEmpty(body =>
            {
                string contentType;
                switch (webServiceInfo.BodyContentType)
                {
                    case CG.ContentTypeBody.FormUrlEncoded:
                        contentType = DataArguments.CONTENT_TYPE_FORM_URL_ENCODED;
                        break;
                    default:
                        contentType = DataArguments.CONTENT_TYPE_JSON_APPLICATION;
                        break;
                }
                request.SetHeader("Content-Type", contentType);
            });
            // Transfer progress is forwarded to the web service as a percentage and a message.
            request.ProgressChanged += (sender, e) => webServiceInfo.ExternalWebCallProgressChanged(e.Percentage, e.Message);

            if (webServiceInfo.ServiceProvider != null)
            {
                if (webServiceInfo.ServiceProvider.TypeId != ServiceProviderType.Custom)
                {
                    WebHeaderCollection? metadataHeaders = webServiceInfo.ServiceProvider.WebHeaderCollection(webServiceInfo);
                    if (metadataHeaders != null)
                    {
                        request.AddHeaders(metadataHeaders);
                    }

                    // Query-type provider parameters are added to the request, each using Value
                    // and falling back to DefaultValue when Value is null.
                    List<WSInputParameter> dynamicParameters = webServiceInfo.ServiceProvider.AllParameters.Where(p => p.ParameterType == WSInputParameterType.Query).ToList();
                    if (dynamicParameters != null)
                    {
                        if (dynamicParameters.Count > 0)
                        {
                            foreach (WSInputParameter currentDynamicParameter in dynamicParameters)
                            {
                                request.AddQueryParameter(currentDynamicParameter.Name, ConversionUtility.GetString(currentDynamicParameter.Value ?? currentDynamicParameter.DefaultValue));
                            }
                        }
                    }

                    if (webServiceInfo.ServiceProvider.TypeId == ServiceProviderType.OAuth1)
                    {
                        var metadata = new OAuth1LeggedMetaData(webServiceInfo.ServiceProvider);
                        if (metadata != null)
                        {
                            // For OAuth1 the request URL is replaced wholesale by the one the
                            // metadata builds.
                            request.Url = metadata.BuildURL(webServiceInfo).ToString();
                        }
                    }
                    else if (webServiceInfo.ServiceProvider.TypeId == ServiceProviderType.OAuth1OneLegged)
                    {
                        var metadata = new OAuth1LeggedMetaData(webServiceInfo.ServiceProvider);
                        if (metadata != null)
                        {
                            // The one-legged OAuth header is signed over the final request URL
                            // with the request's method. For this reason it must be computed after
                            // every query parameter has been added.
                            string? header = OAuthUtil.GenerateHeader(new Uri(request.ToString()), metadata.ConsumerKey, metadata.ConsumerSecret, metadata.Token, metadata.TokenSecret, webServiceInfo.ServiceMethod.ToString());
                            if (header != null)
                            {
                                metadata.SetMetaValue("Authorization", header, true);
                                request.SetHeader("Authorization", header.Replace("Authorization: ", string.Empty));
                            }
                        }
                    }
                }
            }

            request.Prepare();
            // The task is not awaited, so failures inside ExecuteDownload are caught there and
            // turned into OnWebError instead of reaching the caller.
            _ = Task.Run(() => ExecuteDownload(webServiceInfo, request)).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs on a worker thread and reports one outcome for each non-null result: data,
        /// cancellation or error. A result counts as data only with no error and no cancellation; a
        /// cancelled result reports OnWebCanceled even when it also carries an error, and a null
        /// result reports nothing.
        /// </summary>
        private void ExecuteDownload(WebServiceInfo webServiceInfo, HttpRequest request)
        {
            try
            {
                ExternalWebCallResult result = _webService.Execute(request);
                if (result != null)
                {
                    if (result.Error == null)
                    {
                        if (!result.Cancelled)
                        {
                            DataSet? data = null;
                            result.Result.IfNotEmpty(content =>
                            {
                                // Content is parsed only when the source defines XPaths;
                                // otherwise, and for empty content, OnWebReceived gets null.
                                if (webServiceInfo.Xpaths.Count > 0)
                                {
                                    data = GenerateCMSLists(webServiceInfo, content);
                                }
                            });
                            webServiceInfo.OnWebReceived(data);
                            return;
                        }
                    }

                    if (result.Cancelled)
                    {
                        webServiceInfo.OnWebCanceled();
                    }
                    else
                    {
                        webServiceInfo.OnWebError(result.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                webServiceInfo.OnWebError(ex);
            }
        }

        /// <summary>
        /// Asks the cache first; a DataSet comes back when the cache can answer now, as in
        /// synchronous mode or from a stored entry, and otherwise the completion handlers deliver
        /// it later. When neither the request nor a stored entry yields data, the URI argument
        /// itself is parsed as content, so a URI argument holding the data itself still yields a
        /// DataSet.
        /// </summary>
        private DataSet? LoadDataFromCache(WebServiceInfo webServiceInfo, bool synchronous)
        {
            webServiceInfo.OnWebRequesting();

            DataRequest request = CreateCacheRequest(webServiceInfo);
            // Each handler removes both subscriptions when it runs, so a request object notifies
            // the web service once.
            request.Completed += OnRequestCompleted;
            request.Failed += OnRequestFailed;

            DataSet? response = _webCache.Request(request, synchronous);
            if (response != null)
            {
                return response;
            }

            if (_webCache.Contains(request.ID))
            {
                return _webCache[request.ID];
            }

            string field = webServiceInfo[DataArguments.URI_ARGUMENT];
            DataSet? ds = GenerateCMSLists(webServiceInfo, field);
            return ds;
        }

        /// <summary>
        /// Non-service sources report DateTime.MinValue; for services the timestamp comes from the
        /// cache entry that the same request key maps to.
        /// </summary>
        public DateTime GetContentDate(WebServiceInfo webServiceInfo)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            if (!webServiceInfo.IsService)
                return DateTime.MinValue;

            Contract.RequireNotNull(webServiceInfo.WebServiceInfoId, nameof(webServiceInfo.WebServiceInfoId));

            return _webCache.GetDataTimestamp(CreateCacheRequest(webServiceInfo));
        }

        /// <summary>
        /// The hash and availability checks build the same cache request that a load would, so they
        /// look at the entry LoadData would use.
        /// </summary>
        public string GetContentHash(WebServiceInfo webServiceInfo)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            DataRequest request = CreateCacheRequest(webServiceInfo);
            if (request != null)
            {
                return _webCache.GetHash(request);
            }

            return string.Empty;
        }

        public bool IsContentAvailable(WebServiceInfo webServiceInfo)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            DataRequest request = CreateCacheRequest(webServiceInfo);
            if (request != null)
            {
                return _webCache.IsDataAvailable(request);
            }

            return false;
        }

        /// <summary>
        /// A switch is ignored when there is no new application or it has the same drawing number
        /// as the old one. Otherwise the old cache is disposed and a new one is built with the same
        /// callbacks, file and timeouts as in the constructor, so the two places must be kept
        /// alike.
        /// </summary>
        private void OnApplicationChanged(object? sender, ApplicationChangedEventArgs e)
        {
            if (e.NewApplication == null || (e.OldApplication != null && string.Equals(e.NewApplication.DrawingNo, e.OldApplication.DrawingNo)))
            {
                return;
            }

            _webCache?.Dispose(false);

            _webCache = new WebCache<string, DataSet>(null, Parse, ReadDataSetFromCacheFile, Path.Combine(ApplicationPathService.Current.BaseDir, CacheFileName));
            _webCache.Timeout = AppSettings.USE_DEV_SERVER ? TimeSpan.FromMinutes(5) : TimeSpan.FromMinutes(15);
        }

        /// <summary>
        /// Collects every token reached by following the path segments from container, starting at
        /// depth. An array met before the last segment fans out to each element, and a scalar there
        /// ends that branch. For path ["items","name"] over {"items":[{"name":"a"},{"name":"b"}]}
        /// the matches are the two name values; at the last segment an array is added as a single
        /// token.
        /// </summary>
        private void populateParameters(int depth, string[] path, JToken container, List<JToken> matches)
        {
            Contract.RequireZeroOrMore(depth);
            Contract.RequireNotNull(path, nameof(path));
            Contract.RequireNotNull(container, nameof(container));
            Contract.RequireNotNull(matches, nameof(matches));

            string field = path[depth];
            JToken? next = container.GetField(field);

            if (next != null)
            {
                if (depth == path.Length - 1)
                {
                    matches.Add(next);
                }
                else if (next is JArray array)
                {
                    foreach (JToken token in array)
                    {
                        populateParameters(depth + 1, path, token, matches);
                    }
                }
                else if (next is JObject nobject)
                {
                    populateParameters(depth + 1, path, nobject, matches);
                }
            }
        }

        /// <summary>
        /// The cache file holds the compressed, serialized DataSet that Parse produced, so it is
        /// read back through the same compression service; the request is not used.
        /// </summary>
        private DataSet ReadDataSetFromCacheFile(string path, WebCacheRequest<string> request)
        {
            return AppSettings.MitaDex.ReadDataSet(path, ZipService.Current.CompressionService, null);
        }

        /// <summary>
        /// Reloads the provider and then dispatches on its type to prepare its credentials or, for
        /// types without a dedicated step, merge its parameters into the web service. wasObtained
        /// depends only on RequiresAuthentication as read after the reload, not on what the
        /// preparation does.
        /// </summary>
        private void PopulateServiceProviderMetadata(WebServiceInfo webServiceInfo, out bool wasObtained)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));
            Contract.RequireNotNull(webServiceInfo.ServiceProvider, nameof(webServiceInfo.ServiceProvider));

            webServiceInfo.ServiceProvider!.Reload();
            wasObtained = !webServiceInfo.ServiceProvider.RequiresAuthentication;

            switch (webServiceInfo.ServiceProvider.TypeId)
            {
                case ServiceProviderType.OAuth1:
                case ServiceProviderType.OAuth1OneLegged:
                    prepareOAuth1Legged(webServiceInfo, new OAuth1LeggedMetaData(webServiceInfo.ServiceProvider), webServiceInfo.ServiceProvider.RequiresAuthentication);
                    return;
                case ServiceProviderType.OAuth2:
                case ServiceProviderType.Salesforce:
                    prepareOAuth2(webServiceInfo, new OAuth2MetaData(webServiceInfo.ServiceProvider), webServiceInfo.ServiceProvider.TypeId);
                    return;
                case ServiceProviderType.StaticLogin:
                    processStaticLogin(webServiceInfo);
                    return;
                case ServiceProviderType.Basic:
                    processUserNameSignIn(webServiceInfo);
                    return;
                default:
                    MergeServiceProviderParameters(webServiceInfo);
                    return;
            }
        }

        /// <summary>
        /// Adds each provider parameter the web service lacks, matching on name case-insensitively
        /// together with parameter type, so the web service's own definitions take precedence over
        /// the provider's.
        /// </summary>
        private void MergeServiceProviderParameters(WebServiceInfo webServiceInfo)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));

            foreach (WSInputParameter parameter in webServiceInfo.ServiceProvider!.AllParameters)
            {
                if (!webServiceInfo.InputParameters.Any(p => string.Equals(p.Name, parameter.Name, StringComparison.OrdinalIgnoreCase) && p.ParameterType == parameter.ParameterType))
                {
                    webServiceInfo.InputParameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Builds the cache request whose ID keys the cache entry and names its file. The ID is the
        /// web service's content hash, combined with the associated application id's hash unless
        /// the source is static, so non-static sources get one entry per application. Provider
        /// headers, query parameters and OAuth data are applied, and Content-Type and Accept get
        /// defaults when still missing.
        /// </summary>
        private DataRequest CreateCacheRequest(WebServiceInfo webServiceInfo)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));
            Contract.RequireNotNull(webServiceInfo.WebServiceInfoId, nameof(webServiceInfo.WebServiceInfoId));

            string url = webServiceInfo.GetURI();
            int idHashCode = webServiceInfo.GetContentHashCode();
            int webServiceInfoId = idHashCode;

            if (webServiceInfo.ServiceProvider != null)
            {
                if (webServiceInfo.ServiceProvider.TypeId == ServiceProviderType.Salesforce)
                {
                    var provider = new SalesforceURIProvider(webServiceInfo.ServiceProvider);
                    if (provider != null)
                    {
                        url = provider.PrepareURL(url);
                    }
                }
            }

            if (!webServiceInfo.IsStatic)
            {
                int[] hashableValues = new int[2]
                {
                    idHashCode,
                    webServiceInfo.AssociatedApplicationId.GetHashCode()
                };
                webServiceInfoId = Utils.CombineHash(hashableValues);
            }

            AppTrace.Trace("URL from web ws info id {0}: {1}", webServiceInfoId, url);
            // The entry is stored as "<id>.dat" in OutputDirectory; an ID of 12345 gives
            // 12345.dat.
            var request = new DataRequest(webServiceInfoId.ToString(), url, string.Concat(webServiceInfoId.ToString(), ".dat"), webServiceInfo.OutputDirectory);
            request.Arguments["WebServiceInfo"] = webServiceInfo;
            request.Arguments[DataArguments.KEEP_ORIGINAL_RESPONSE] = ConversionUtility.GetBoolean(webServiceInfo[DataArguments.KEEP_ORIGINAL_RESPONSE]);

            if (webServiceInfoId != idHashCode)
            {
                if (!webServiceInfo.IsCacheShared)
                {
                    // For a per-application entry of an unshared cache, the file named by the
                    // plain content hash, "_<hash>.tmp", is set as the fallback path. The test
                    // compares values, so if the combined hash equals the plain one no fallback is
                    // set.
                    request.FallBackOutputPath = Path.Combine(webServiceInfo.OutputDirectory, string.Format("_{0}.tmp", idHashCode));
                }
            }

            request.WebHeaderCollection = webServiceInfo.WebHeaderCollection();

            if (webServiceInfo.ServiceProvider != null)
            {
                if (webServiceInfo.ServiceProvider.TypeId != ServiceProviderType.Custom)
                {
                    WebHeaderCollection? metadataHeaders = webServiceInfo.ServiceProvider.WebHeaderCollection(webServiceInfo);
                    if (metadataHeaders != null)
                    {
                        AppTrace.Info("Replacing Headers with metadata, {0} parameters", metadataHeaders.Count);
                        if (request.WebHeaderCollection == null)
                        {
                            request.WebHeaderCollection = metadataHeaders;
                        }
                        else
                        {
                            request.WebHeaderCollection.Add(metadataHeaders);
                        }
                    }

                    List<WSInputParameter> dynamicParameters = webServiceInfo.ServiceProvider.AllParameters.Where(p => p.ParameterType == WSInputParameterType.Query).ToList();
                    if (dynamicParameters != null)
                    {
                        if (dynamicParameters.Count > 0)
                        {
                            var builder = new UriBuilder(url);
                            // Existing query values are kept and provider values appended, so a
                            // query x=1 with a parameter key valued abc becomes x=1&key=abc; the
                            // collection's ToString URL-encodes the values.
                            var query = System.Web.HttpUtility.ParseQueryString(builder.Query);
                            foreach (WSInputParameter currentDynamicParameter in dynamicParameters)
                            {
                                query.Add(currentDynamicParameter.Name, ConversionUtility.GetString(currentDynamicParameter.Value ?? currentDynamicParameter.DefaultValue));
                            }
                            builder.Query = query.ToString();

                            request.URL = builder.Uri.ToString();
                        }
                    }

                    if (webServiceInfo.ServiceProvider.TypeId == ServiceProviderType.OAuth1)
                    {
                        var metadata = new OAuth1LeggedMetaData(webServiceInfo.ServiceProvider);
                        if (metadata != null)
                        {
                            request.URL = metadata.BuildURL(webServiceInfo).ToString();
                            AppTrace.Debug("OAuth1 URL={0}", request.URL);
                        }
                    }
                    else if (webServiceInfo.ServiceProvider.TypeId == ServiceProviderType.OAuth1OneLegged)
                    {
                        var metadata = new OAuth1LeggedMetaData(webServiceInfo.ServiceProvider);
                        if (metadata != null)
                        {
                            // Signed with GET because LoadData uses the cache only for GET
                            // sources, and over request.URL after the query parameters were added
                            // so the signature covers them.
                            string? header = OAuthUtil.GenerateHeader(new Uri(request.URL), metadata.ConsumerKey, metadata.ConsumerSecret, metadata.Token, metadata.TokenSecret, "GET");
                            if (header != null)
                            {
                                metadata.SetMetaValue("Authorization", header, true);
                                request.WebHeaderCollection.Remove("Authorization");
                                // WebHeaderCollection.Add(string) takes a whole "Name: value"
                                // line, so the generated header text is added as it stands once
                                // any earlier Authorization header has been removed.
                                request.WebHeaderCollection.Add(header);
                            }
                        }
                    }
                }
            }

            // Always create the standard headers
            if (request.WebHeaderCollection == null)
            {
                request.WebHeaderCollection = new WebHeaderCollection();
            }
            // Defaults fill gaps only; a Content-Type or Accept header from the source or provider
            // is left as it is.
            if (!request.WebHeaderCollection.AllKeys.Contains(DataArguments.CONTENT_TYPE_HEADER))
            {
                request.WebHeaderCollection.Add(DataArguments.CONTENT_TYPE_HEADER, DataArguments.DEFAULT_CONTENT_TYPE);
            }
            if (!request.WebHeaderCollection.AllKeys.Contains(DataArguments.ACCEPT_HEADER))
            {
                request.WebHeaderCollection.Add(DataArguments.ACCEPT_HEADER, DataArguments.ACCEPT_XML_CONTENT_TYPE);
            }

            return request;
        }

        private void prepareOAuth1Legged(WebServiceInfo webServiceInfo, OAuth1LeggedMetaData metadata, bool isVisible = false)
        {
            Contract.RequireNotNull(webServiceInfo, nameof(webServiceInfo));
            Contract.RequireNotNull(metadata, nameof(metadata));
        }

        /// <summary>
        /// Cache callback for freshly downloaded bytes: decodes them, parses them into a DataSet,
        /// and hands back through contentToReturn what the cache should store. That is the
        /// compressed serialized DataSet when parsing yields one and the raw bytes otherwise.
        /// </summary>
        private DataSet? Parse(byte[] data, WebCacheRequest<string> request, out byte[] contentToReturn)
        {
            Contract.RequireNotNull(data, nameof(data));
            Contract.RequireNotNull(request, nameof(request));

            contentToReturn = data;

            WebServiceInfo? webServiceInfo = request.GetArgument<WebServiceInfo>("WebServiceInfo", null);
            if (webServiceInfo == null)
            {
                AppTrace.Warning("Unable to resolve the WebServiceInfo of the request");
                return null;
            }

            string jsonContent = string.Empty;
            Encoding? jsonEncoding = data.GetEncoding();
            // Bytes whose detected encoding is not UTF-8 are read with that encoding; UTF-8 data
            // goes through a StreamReader with its default UTF-8 handling.
            if (jsonEncoding != Encoding.UTF8)
            {
                AppTrace.Warning("Data is encoded in {0}", jsonEncoding?.WebName);
                using var ms = new MemoryStream(data);
                using (var sr = new StreamReader(ms, jsonEncoding!))
                {
                    jsonContent = sr.ReadToEnd();
                }
            }
            else
            {
                using var ms = new MemoryStream(data);
                using (var sr = new StreamReader(ms))
                {
                    jsonContent = sr.ReadToEnd();
                }
            }

            if (string.IsNullOrEmpty(jsonContent))
            {
                return null;
            }

            // The raw response is saved beside the cache file in an "original" subfolder: an
            // OutputPath of cache/123.dat is briefly set to cache/original/123.dat for SaveRaw and
            // then restored, since the cache entry itself still goes to the first path.
            if (request.GetBooleanArgument(DataArguments.KEEP_ORIGINAL_RESPONSE, false))
            {
                string outputPath = request.OutputPath;
                request.OutputPath = Path.Combine(Path.GetDirectoryName(request.OutputPath), "original", Path.GetFileName(request.OutputPath));
                _webCache.SaveRaw(request, data);
                request.OutputPath = outputPath;
            }

            DataSet? webCallDataResult = GenerateCMSLists(webServiceInfo, jsonContent);
            if (webCallDataResult != null)
            {
                using (var outStream = new MemoryStream())
                {
                    // Serializing into memory and then compressing lets the cache store the
                    // DataSet form, which ReadDataSetFromCacheFile decompresses and reads back on
                    // later requests.
                    webCallDataResult.Serialize(outStream, true);
                    outStream.Position = 0;
                    using (var compressedStream = new MemoryStream())
                    {
                        ZipService.Current.CompressionService.Compress(outStream, compressedStream);
                        contentToReturn = compressedStream.ToArray();
                    }
                }
            }

            return webCallDataResult;
        }

        /// <summary>
        /// Unsubscribes both handlers before notifying, so a request fires at most one of them, and
        /// hands the web service the DataSet the cache now holds for the request.
        /// </summary>
        private void OnRequestCompleted(object? sender, WebCacheEventArgs<string> e)
        {
            WebServiceInfo? webServiceInfo = e.Request.GetArgument<WebServiceInfo>("WebServiceInfo", null);
            if (webServiceInfo == null)
            {
                AppTrace.Error("The request has no WebServiceInfo");
                return;
            }

            e.Request.Completed -= OnRequestCompleted;
            e.Request.Failed -= OnRequestFailed;
            AppTrace.Info("Web request completed");
            webServiceInfo.OnWebReceived(_webCache[e.Request]);
        }

        /// <summary>
        /// Works like OnRequestCompleted for prepare requests, removing the prepare handlers and
        /// reporting through OnDataPrepared instead.
        /// </summary>
        private void OnPrepareRequestCompleted(object? sender, WebCacheEventArgs<string> e)
        {
            WebServiceInfo? webServiceInfo = e.Request.GetArgument<WebServiceInfo>("WebServiceInfo", null);
            if (webServiceInfo == null)
            {
                AppTrace.Error("The request has no WebServiceInfo");
                return;
            }

            e.Request.Completed -= OnPrepareRequestCompleted;
            e.Request.Failed -= OnPrepareRequestFailed;
            webServiceInfo.OnDataPrepared(_webCache[e.Request]);
        }

        private void OnPrepareRequestFailed(object? sender, WebCacheEventArgs<string> e)
        {
            WebServiceInfo? webServiceInfo = e.Request.GetArgument<WebServiceInfo>("WebServiceInfo", null);
            if (webServiceInfo == null)
            {
                AppTrace.Error("The request has no WebServiceInfo");
                return;
            }

            e.Request.Completed -= OnPrepareRequestCompleted;
            e.Request.Failed -= OnPrepareRequestFailed;
            AppTrace.Info("Web request for preparing data failed");
            webServiceInfo.OnPrepareError(e.Exception);
        }

        /// <summary>
        /// The exception is sorted only to choose the log message, by the exact message text
        /// "Timeout" or "NotConnected" or by being a TaskCanceledException; every case ends in
        /// OnWebError with the same exception.
        /// </summary>
        private void OnRequestFailed(object? sender, WebCacheEventArgs<string> e)
        {
            WebServiceInfo? webServiceInfo = e.Request.GetArgument<WebServiceInfo>("WebServiceInfo", null);
            if (webServiceInfo == null)
            {
                AppTrace.Error("The request has no WebServiceInfo");
                return;
            }

            if (e.Exception.Message == "Timeout")
            {
                AppTrace.Warning("Request to {0} timed out", e.Request.URL);
            }
            else if (e.Exception is TaskCanceledException)
            {
                AppTrace.Warning("Request to {0} was canceled: {1}", e.Request.URL, e.Exception);
            }
            else if (e.Exception.Message == "NotConnected")
            {
                AppTrace.Warning("Request to {0} failed, no connection", e.Request.URL);
            }
            else
            {
                AppTrace.Info("Request failed: {0}", e.Exception);
            }

            e.Request.Completed -= OnRequestCompleted;
            e.Request.Failed -= OnRequestFailed;
            webServiceInfo.OnWebError(e.Exception);
        }

        private static string CDataPathEvaluator(Match match)
        {
            return string.Format("{0}", match.Groups["cdataPath"].Value);
        }
    }
}

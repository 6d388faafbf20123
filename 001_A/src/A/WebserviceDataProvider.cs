/*
 * Turns web service responses and bundled data into DataSets and merges them into the current
 * application's list data. Requests either go through a shared HTL cache keyed by a number derived
 * from the data source (LoadFromCache, Prefetch) or straight to the web call service on a
 * background task (ExecuteDirectly). Downloaded bytes reach ParseDownloadedData, which picks the
 * text encoding, parses through C (XML first, then JSON) and stores a serialized copy of the
 * result. W maps XML with XPath and R maps JSON by path steps; both build one DataTable per
 * configured table and generate ids that child tables read back from the parent node. Before a
 * request, Authenticate may add provider parameters or prepare a login view whose callbacks
 * execute the data source again, and the cache is rebuilt when the application changes to one with
 * a different DrawingNo.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using MJ = Pelvedor.Environment;

namespace A
{
    /// <summary>
    /// With RegistrationType.Singleton, one instance holds the cache field and the
    /// application-change subscription made in the constructor.
    /// </summary>
    [JNN(typeof(WMN), RegistrationType.Singleton, (object)null)]
    [DK(AllMembers = true)]
    internal sealed class WebserviceDataProvider : WMN
    {
        /// <summary>
        /// Pattern for XML column paths that need a formatted read in W; its match supplies the
        /// named group used as the format and an optional second group that W places in front of it
        /// before calling NDL.I.
        /// </summary>
        private static readonly Regex FormatExpression = new Regex(OJK.N(222784), RegexOptions.Compiled);
        /// <summary>
        /// Applied in W to column paths that are neither empty nor format paths; each match is
        /// replaced by a formatted step built from a named group before the XPath lookup.
        /// </summary>
        private static readonly Regex NodeExpression = new Regex(OJK.N(223020), RegexOptions.Compiled);
        /// <summary>
        /// Tested in C against the trimmed response text; a match marks the content as non-XML and
        /// removes the text captured by a named group from the start.
        /// </summary>
        private static readonly Regex WrapperExpression = new Regex(OJK.N(223099), RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Applied in R after the table path has been stripped from a column path; each match is
        /// replaced by the value of a named group, leaving the plain relative path that FillJsonRow
        /// walks.
        /// </summary>
        private static readonly Regex TypePrefixExpression = new Regex(OJK.N(223243), RegexOptions.Compiled);
        private readonly QIN applicationService;
        /// <summary>
        /// Used only by ExecuteDirectly, which bypasses the cache.
        /// </summary>
        private readonly TXN webCallService;
        /// <summary>
        /// Not readonly because OnApplicationChanged replaces it with a fresh cache.
        /// </summary>
        private HTL<string, DataSet> cache;

        /// <summary>
        /// Subscribes to application changes and builds the first cache with the same arguments
        /// OnApplicationChanged uses when it rebuilds; keep both constructions identical.
        /// </summary>
        public WebserviceDataProvider(QIN applicationService, TXN webCallService)
        {
            PEL.Q(OJK.N(209595), (object)applicationService);
            this.applicationService = applicationService;
            this.webCallService = webCallService;
            this.applicationService.R += new EventHandler<GJN>(this.OnApplicationChanged);
            // The cache starts with no default DataSet, converts downloads through
            // ParseDownloadedData and reads stored files through LoadCachedDataSet, under a fixed
            // folder of the application base directory.
            this.cache = new HTL<string, DataSet>((DataSet)null, new global::Pelvedor.DynamicConvertorDelegate<string, DataSet>(this.ParseDownloadedData), new global::Pelvedor.DynamicFromFileDelegate<string, DataSet>(this.LoadCachedDataSet), Path.Combine(JEL.Current.BaseDir, OJK.N(221494)));
            // The cache timeout is five minutes when UBL.GL is true and fifteen minutes otherwise.
            this.cache.Timeout = UBL.GL ? TimeSpan.FromMinutes(5.0) : TimeSpan.FromMinutes(15.0);
        }

        /// <summary>
        /// Gives rows ids derived from their key text, so the same key maps to the same Guid on
        /// every load. The key column is the first Guid-typed data field whose name lacks a fixed
        /// substring; with no such field nothing changes. Rows with a blank key keep the id they
        /// already had, which in D is their AMInternalId.
        /// </summary>
        private void AssignContentIds(LJL list)
        {
            Pelvedor.DataModel.AMDataField keyColumn = Enumerable.FirstOrDefault<Pelvedor.DataModel.AMDataField>((IEnumerable<Pelvedor.DataModel.AMDataField>)((CMSList<CMSListContent>)list).DataFields, column => object.Equals((object)column.DataTypeId, (object)MJ.DataTypes.Guid) && !column.Name.Contains(OJK.N(563830)));
            if (keyColumn == null)
                return;
            // One hasher is reused for every row and disposed after the loop.
            using (SHA256Managed sha256 = new SHA256Managed())
            {
                foreach (CMSListContent content in list)
                {
                    string key = BN.aeo(content[keyColumn.Name]);
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(key);
                        // Example: any key gives a 32-byte SHA-256 digest of its UTF-8 bytes;
                        // Take(16) keeps bytes 0 to 15, which is exactly the length the Guid
                        // byte-array constructor requires.
                        content.Id = new Guid(Enumerable.ToArray<byte>(Enumerable.Take<byte>((IEnumerable<byte>)((HashAlgorithm)sha256).ComputeHash(bytes), 16)));
                    }
                }
            }
        }

        /// <summary>
        /// Walks an item tree depth-first and gathers into ids every Guid-valued argument whose key
        /// ends with a fixed suffix, without duplicates; D uses the result to count list rows that
        /// items still point at. An empty sequence, or one whose first element is null, ends that
        /// branch.
        /// </summary>
        private void CollectReferencedIds(IEnumerable<GPL> items, List<Guid> ids)
        {
            if (items == null || Enumerable.FirstOrDefault<GPL>(items) == null)
                return;
            // The loop works over a list copy of the sequence rather than the sequence itself.
            foreach (GPL item in Enumerable.ToList<GPL>(items))
            {
                if (item.Arguments != null)
                {
                    foreach (KeyValuePair<string, object> argument in item.Arguments)
                    {
                        // The value must already be boxed as a Guid; a Guid stored as a string is
                        // not collected.
                        if (argument.Key.EndsWith(OJK.N(219759)) && argument.Value is Guid)
                        {
                            Guid id = BN.ael(argument.Value);
                            if (!ids.Contains(id))
                                ids.Add(id);
                        }
                    }
                }
                // Children are visited after the item's own arguments, so a parent's ids enter the
                // list before its descendants' ids.
                this.CollectReferencedIds((IEnumerable<GPL>)item.Children, ids);
            }
        }

        /// <summary>
        /// Merges the tables of dataSet into the current application's CmsData as lists. Only
        /// tables whose names start with a fixed prefix are used. A table without a matching list
        /// becomes a new list at once; with a matching list its rows are either appended
        /// (replaceExisting false) or the new list replaces the old one after the loop. Returns
        /// early when there is no current application or the data source is not one of its
        /// webservices.
        /// </summary>
        public void D(DataSet dataSet, NTN dataSource, bool replaceExisting = true)
        {
            PEL.Q(OJK.N(42661), (object)dataSet);
            PEL.Q(OJK.N(106333), (object)dataSource);
            if (dataSet == null)
            {
                YK.H(OJK.N(3244), OJK.N(219786), new object[] { dataSource.OT });
            }
            // createdLists receives every list built, including those whose rows were appended to
            // an existing list; replacedLists holds only the lists to swap in after the loop.
            List<LJL> createdLists = new List<LJL>();
            List<LJL> replacedLists = new List<LJL>();
            ApplicationInfo application = this.applicationService.G;
            if (application == null)
                return;
            // The data source counts as registered when any webservice of the application has the
            // same OT value.
            if (!Enumerable.Any<NTN>((IEnumerable<NTN>)application.Webservices, new Func<NTN, bool>(webservice => webservice.OT == dataSource.OT)))
            {
                YK.H(OJK.N(219879), new object[0]);
                return;
            }
            // Ids referenced by application items are gathered once, before the loop, so replaced
            // lists can report rows still in use.
            List<Guid> referencedIds = new List<Guid>();
            this.CollectReferencedIds((IEnumerable<GPL>)application.Items, referencedIds);
            List<string> tableNames = Enumerable.ToList<string>(Enumerable.Select<DataTable, string>(Enumerable.Where<DataTable>(Enumerable.Cast<DataTable>(dataSet.Tables), t => t.TableName.StartsWith(OJK.N(220061), StringComparison.OrdinalIgnoreCase)), t => t.TableName));
            foreach (string tableName in tableNames)
            {
                // Example: for a name ending in '_' followed by a Guid, LastIndexOf('_') + 1
                // points just past the last underscore, so underscores earlier in the name do not
                // matter; the remainder is read as the table id.
                Guid tableId = BN.ael((object)tableName.Substring(tableName.LastIndexOf('_') + 1));
                GTN table = Enumerable.FirstOrDefault<GTN>((IEnumerable<GTN>)dataSource.OT, new Func<GTN, bool>(t => t.Id == tableId));
                // A table id missing from the data source skips only that table; the remaining
                // tables are still merged.
                if (table == null)
                {
                    YK.H(OJK.N(219982), new object[] { (object)tableId });
                    continue;
                }
                // The short name is the lower-cased table name with the prefix removed; an
                // existing list may carry it instead of the full list name, and both are matched
                // below.
                string shortName = tableName.ToLower().Replace(OJK.N(220061), string.Empty);
                string listName = string.Concat((object)shortName, (object)OJK.N(96496), (object)dataSource.OT);
                // The list name is the short name, a fixed string and the data source's OT value;
                // the list is created already loaded, with state Done and no LoadData, and filled
                // from the matching DataTable.
                LJL list = new LJL(dataSource.ApplicationItem) { Id = Guid.NewGuid(), Name = listName, IsActive = true, DataTableId = new Guid?(tableId) };
                ((CMSList<CMSListContent>)list).DataFields = Enumerable.ToList<Pelvedor.DataModel.AMDataField>(Enumerable.Select<ZTN, Pelvedor.DataModel.AMDataField>(dataSource.OT(table), new Func<ZTN, Pelvedor.DataModel.AMDataField>(column => column)));
                ((CMSList<CMSListContent>)list).DataTable = (XFN)table;
                ((CMSList<CMSListContent>)list).IsLoaded = true;
                ((CMSList<CMSListContent>)list).State = CMSListState.Done;
                list.LoadData = null;
                list.AddRange((IEnumerable<CMSListContent>)AN.D<CMSListContent>(dataSet.Tables[tableName], OJK.N(124459)));
                List<LJL> existingLists;
                // CmsData is only read under its own lock, and a copy of its values is searched so
                // the name comparison runs outside the lock.
                lock (application.CmsData)
                {
                    existingLists = Enumerable.ToList<LJL>((IEnumerable<LJL>)application.CmsData.Values);
                }
                // A list matches when its name equals either the full list name or the short name;
                // lists with an empty name never match.
                LJL existing = Enumerable.FirstOrDefault<LJL>((IEnumerable<LJL>)existingLists, new Func<LJL, bool>(l => !string.IsNullOrEmpty(l.Name) && (l.Name.Equals(list.Name) || l.Name.Equals(shortName))));
                if (existing == null)
                {
                    // Rows of a new list point at the new list id and take their AMInternalId as
                    // id before the list is added to the application.
                    list.ForEach(new Action<CMSListContent>(content =>
                    {
                        content.CMSListId = list.Id;
                        content.Id = content.AMInternalId;
                    }));
                    application.OT(list);
                }
                else if (replaceExisting)
                {
                    // The replacement keeps the existing list's id, so lookups by list id still
                    // find it, and it is only installed after all tables are processed.
                    replacedLists.Add(list);
                    // Rows of the old list whose ids are referenced by application items are
                    // counted and named in a message before the old list is replaced.
                    List<CMSListContent> referencedContents = Enumerable.ToList<CMSListContent>(Enumerable.Where<CMSListContent>((IEnumerable<CMSListContent>)existing, content => referencedIds.Contains(content.Id)));
                    if (referencedContents.Count > 0)
                    {
                        YK.H(OJK.N(3244), OJK.N(220084), new object[] { existing.Name, (object)referencedContents.Count, string.Join<CMSListContent>(OJK.N(4046), (IEnumerable<CMSListContent>)referencedContents) });
                    }
                    list.Id = existing.Id;
                    list.ForEach(new Action<CMSListContent>(content =>
                    {
                        content.CMSListId = list.Id;
                        content.Id = content.AMInternalId;
                    }));
                }
                else
                {
                    // With replaceExisting false the new rows take the existing list's id and are
                    // appended to it; the existing rows stay in place.
                    list.Id = existing.Id;
                    list.ForEach(new Action<CMSListContent>(content =>
                    {
                        content.CMSListId = list.Id;
                        content.Id = content.AMInternalId;
                    }));
                    existing.AddRange((IEnumerable<CMSListContent>)list);
                }
                // Runs after the id assignments above, so a hashed key id takes precedence over
                // AMInternalId wherever a row has a key.
                this.AssignContentIds(list);
                createdLists.Add(list);
            }
            // ams is called on the lists built in the loop only after every table has been
            // processed.
            createdLists.ForEach(new Action<LJL>(l => l.ams()));
            // Each replacement removes the stored list with the same id, marking it Invalid first,
            // and then adds the new list through application.OT.
            foreach (LJL replacement in replacedLists)
            {
                lock (application.CmsData)
                {
                    LJL current;
                    if (application.CmsData.TryGetValue(replacement.Id, out current))
                    {
                        ((CMSList<CMSListContent>)current).State = CMSListState.Invalid;
                        application.CmsData.Remove(current.Id);
                    }
                }
                application.OT(replacement);
            }
            tableNames.Clear();
        }

        /// <summary>
        /// Parses response text into a DataSet, trying XML first and then JSON; blank content gives
        /// null. Text matching the wrapper pattern or starting with either of two fixed prefixes
        /// skips XML, and one of those prefixes also gets the text wrapped in fixed strings. XML is
        /// read with a lenient XmlReader and, if that throws, with XDocument.Parse; when both fail
        /// the JSON attempt still runs. Null comes back when nothing parses, with an extra message
        /// outside production.
        /// </summary>
        public DataSet C(NTN dataSource, string content)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            if (string.IsNullOrWhiteSpace(content))
                return (DataSet)null;
            bool skipXml = false;
            content = content.Trim();
            Match wrapperMatch = WrapperExpression.Match(content);
            if (wrapperMatch != null && wrapperMatch.Success)
            {
                skipXml = true;
                // Removes as many leading characters as the named group captured, then drops every
                // trailing ')' character.
                content = content.Remove(0, wrapperMatch.Groups[OJK.N(124869)].Value.Length).TrimEnd(')');
            }
            if (content.StartsWith(OJK.N(117302)))
            {
                content = string.Concat(OJK.N(220139), content, OJK.N(7559));
                skipXml = true;
            }
            else if (content.StartsWith(OJK.N(10540)))
                skipXml = true;
            if (!skipXml)
            {
                try
                {
                    // Character checking is off, comments are dropped and DTDs are ignored rather
                    // than processed.
                    XmlReaderSettings settings = new XmlReaderSettings()
                    {
                        CheckCharacters = false,
                        IgnoreComments = true,
                        DtdProcessing = DtdProcessing.Ignore
                    };
                    using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                    {
                        using (XmlReader reader = XmlReader.Create((Stream)input, settings))
                        {
                            XDocument document = XDocument.Load(reader, LoadOptions.None);
                            if (document != null)
                                return this.W(dataSource, document);
                        }
                    }
                }
                catch (Exception ex)
                {
                    YK.H(OJK.N(220156), new object[] { dataSource.OT });
                    try
                    {
                        // The second attempt parses the string directly; if it also fails, its
                        // error and the reader's error are both passed to the message.
                        XDocument document = XDocument.Parse(content, LoadOptions.None);
                        if (document != null)
                            return this.W(dataSource, document);
                    }
                    catch (Exception ex1)
                    {
                        YK.H(OJK.N(220328), new object[] { dataSource.OT, ex1, ex });
                    }
                }
            }
            try
            {
                // JObject.Parse accepts only a JSON object at the top level; any other text throws
                // and is caught below, ending in a null result.
                JToken jtoken = JObject.Parse(content);
                if (jtoken != null)
                    return this.R(dataSource, jtoken);
            }
            catch (Exception ex)
            {
                YK.H(OJK.N(220504), new object[] { dataSource.OT, ex });
            }
            if (UBL.IL != AMEnvironment.Production && !string.IsNullOrEmpty(content))
            {
                YK.U(OJK.N(220646), new object[] { dataSource.OT });
            }
            return (DataSet)null;
        }

        /// <summary>
        /// Builds one DataTable per data source table from a JSON tree. Tables are ordered by the
        /// number of '/' in their path, empty paths first, so parent tables are filled before their
        /// children: a row missing an id gets a new Guid that is also written into its JSON object,
        /// and a child row missing a parent id reads it from the object that holds it. Example:
        /// paths "a" (0 slashes) and "a/b" (1 slash) are processed in that order.
        /// </summary>
        public DataSet R(NTN dataSource, JToken json)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            PEL.Q(OJK.N(220828), (object)json);
            DataSet dataSet = new DataSet(dataSource.OT);
            // Maps each table name to its column map, so a second data source table with the same
            // formatted name reuses the first one's DataTable and columns.
            Dictionary<string, Dictionary<int, ZTN>> columnsByTable = new Dictionary<string, Dictionary<int, ZTN>>();
            List<GTN> tables = dataSource.OT;
            foreach (GTN table in Enumerable.OrderBy<GTN, int>((IEnumerable<GTN>)tables, t => string.IsNullOrEmpty(t.Path) ? -1 : Enumerable.Count<char>((IEnumerable<char>)t.Path.ToCharArray(), c => c == '/')))
            {
                List<ZTN> columns = Enumerable.ToList<ZTN>(dataSource.OT(table));
                string tableName = string.Format(OJK.N(220847), (object)table.Name, (object)table.Id);
                DataTable dataTable;
                Dictionary<int, ZTN> tableColumns;
                int idIndex = -1;
                int parentIdIndex = -1;
                if (dataSet.Tables.Contains(tableName))
                {
                    dataTable = dataSet.Tables[tableName];
                    tableColumns = columnsByTable[tableName];
                }
                else
                {
                    dataTable = new DataTable(tableName);
                    tableColumns = new Dictionary<int, ZTN>();
                    for (int index = 0; index < columns.Count; ++index)
                    {
                        ZTN column = columns[index];
                        // A duplicate column name is logged and skipped; the column map is keyed
                        // by column index, so its keys have no gap.
                        if (dataTable.Columns.Contains(column.Name))
                        {
                            YK.U(OJK.N(220884), new object[] { column.Name, (object)index });
                        }
                        else
                        {
                            tableColumns.Add(dataTable.Columns.Count, column);
                            // Columns are typed object, so cells keep the JSON value's own type,
                            // such as a number, boolean or string.
                            dataTable.Columns.Add(new DataColumn(column.Name) { DataType = typeof(object) });
                            // The id and parent id columns are found by exact, case-sensitive
                            // name, whereas W compares these names ignoring case.
                            if (column.Name == OJK.N(194323))
                                idIndex = dataTable.Columns.Count - 1;
                            if (column.Name == OJK.N(64027))
                                parentIdIndex = dataTable.Columns.Count - 1;
                        }
                    }
                    columnsByTable.Add(tableName, tableColumns);
                    dataSet.Tables.Add(dataTable);
                }
                string[] pathParts = table.Path.Split(new char[] { '/' }, StringSplitOptions.None);
                List<JToken> tokens = new List<JToken>();
                // A single-step path on a JSON object is looked up directly; any other path goes
                // through CollectTokens, which can return many tokens.
                if (pathParts.Length == 1 && json is JObject)
                    tokens.Add(WSL.Q(json, table.Path));
                else
                    this.CollectTokens(0, pathParts, json, tokens);
                // The table path is used as a regular expression, so characters such as '.' or '['
                // in it have pattern meaning when it is stripped from the column paths.
                Regex tablePath = new Regex(table.Path);
                // Each column path loses the first occurrence of the table path and any leading
                // '/', becoming relative to a row token. Example: table path "data/items" and
                // column path "data/items/name" leave "name" before TypePrefixExpression runs.
                Dictionary<int, string> columnPaths = Enumerable.ToDictionary<AL<int, string>, int, string>(
                    Enumerable.Select<KeyValuePair<int, ZTN>, AL<int, string>>((IEnumerable<KeyValuePair<int, ZTN>>)tableColumns, pair => new AL<int, string>(pair.Key, TypePrefixExpression.Replace(tablePath.Replace(pair.Value.Path, string.Empty, 1).TrimStart('/'), new MatchEvaluator(match => match.Success ? match.Groups[OJK.N(26062)].Value : match.Value)))),
                    item => item.Index,
                    item => item.PlainPath);
                foreach (JToken token in tokens)
                {
                    // An array token yields one row per element, an object token yields one row,
                    // and any other kind of token adds no row.
                    JArray array = token as JArray;
                    if (array != null)
                    {
                        foreach (JToken item in array)
                        {
                            DataRow row = dataTable.NewRow();
                            this.FillJsonRow(row, item, columnPaths, tableColumns);
                            if (idIndex >= 0 && !BN.aem(row[idIndex]).HasValue)
                            {
                                JObject itemObject = item as JObject;
                                if (itemObject != null)
                                {
                                    // A generated id is stored only when the element is a JSON
                                    // object, because it must also be added to that object for
                                    // child tables to read back.
                                    row[idIndex] = (object)Guid.NewGuid();
                                    itemObject.Add(OJK.N(194323), (JToken)new JValue(row[idIndex]));
                                }
                            }
                            if (parentIdIndex >= 0 && !BN.aem(row[parentIdIndex]).HasValue)
                            {
                                // item.Parent is the array, its Parent is the property holding the
                                // array, and that property's Parent is the owning object whose id
                                // is read here.
                                Guid parentId = BN.ael((object)((JToken)item.Parent.Parent.Parent).SelectToken(OJK.N(194323)));
                                if (parentId != Guid.Empty)
                                    row[parentIdIndex] = (object)parentId;
                            }
                            dataTable.Rows.Add(row);
                        }
                        continue;
                    }
                    JObject jsonObject = token as JObject;
                    if (jsonObject != null)
                    {
                        DataRow row = dataTable.NewRow();
                        this.FillJsonRow(row, (JToken)jsonObject, columnPaths, tableColumns);
                        if (idIndex >= 0 && !BN.aem(row[idIndex]).HasValue)
                        {
                            row[idIndex] = (object)Guid.NewGuid();
                            jsonObject.Add(OJK.N(194323), (JToken)new JValue(row[idIndex]));
                        }
                        if (parentIdIndex >= 0 && !BN.aem(row[parentIdIndex]).HasValue)
                        {
                            // For a single object the owning object is two steps up: the property
                            // that holds it, then that property's parent object.
                            Guid parentId = BN.ael((object)((JToken)((JToken)jsonObject).Parent.Parent).SelectToken(OJK.N(194323)));
                            if (parentId != Guid.Empty)
                                row[parentIdIndex] = (object)parentId;
                        }
                        dataTable.Rows.Add(row);
                    }
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Fills cells 0 to Count - 1 from paths relative to item, relying on columnPaths keys
        /// having no gaps. Multi-step paths go through CollectTokens and each match overwrites the
        /// same cell, so the last match wins; a path with no match leaves the cell at its default
        /// DBNull.
        /// </summary>
        private void FillJsonRow(DataRow row, JToken item, Dictionary<int, string> columnPaths, Dictionary<int, ZTN> columns)
        {
            for (int index = 0; index < columnPaths.Count; ++index)
            {
                string path = columnPaths[index];
                if (path.Contains('/'))
                {
                    List<JToken> values = new List<JToken>();
                    this.CollectTokens(0, path.Split(new char[] { '/' }, StringSplitOptions.None), item, values);
                    foreach (JToken value in values)
                        row[index] = this.ToColumnValue(columns[index], value as JValue);
                }
                else
                {
                    row[index] = this.ToColumnValue(columns[index], WSL.Q(item, path) as JValue);
                }
            }
        }

        /// <summary>
        /// A token that is not a JValue, such as an object or array, arrives as null and becomes
        /// DBNull. Multilingual columns pass the value's text through AK.J; other columns keep the
        /// raw value.
        /// </summary>
        private object ToColumnValue(ZTN column, JValue value)
        {
            if (value == null)
                return (object)DBNull.Value;
            return column.IsMultilingual ? (object)AK.J(BN.aeo((object)value.Value)) : value.Value;
        }

        /// <summary>
        /// Keeps only the part after the last ':' of a step, if it has one, and formats it with a
        /// fixed pattern; a step without ':' is formatted whole.
        /// </summary>
        private string ToLocalNameStep(string step)
        {
            if (step.Contains(':'))
                return string.Format(OJK.N(220955), (object)Enumerable.LastOrDefault<string>((IEnumerable<string>)step.Split(new char[] { ':' }, StringSplitOptions.None)));
            return string.Format(OJK.N(220955), (object)step);
        }

        /// <summary>
        /// Rewrites every '/'-separated step with ToLocalNameStep and joins the results with a
        /// fixed separator; W uses this only when namespaces are configured.
        /// </summary>
        private string ToNamespaceAgnosticPath(string path)
        {
            return string.Join(OJK.N(25964), Enumerable.Select<string, string>((IEnumerable<string>)path.Split(new char[] { '/' }, StringSplitOptions.None), new Func<string, string>(this.ToLocalNameStep)));
        }

        /// <summary>
        /// Builds one DataTable per data source table from an XML document, in the data source's
        /// own table order, unlike the sorted order in R. Tables whose path starts with a fixed
        /// prefix are skipped, and tables with no path get an empty DataTable. Any exception stops
        /// processing and goes to YK.G, and the partly filled DataSet is still returned.
        /// </summary>
        public DataSet W(NTN dataSource, XDocument document)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            PEL.Q(OJK.N(48827), (object)document);
            XmlNamespaceManager namespaceManager = (XmlNamespaceManager)null;
            List<QAN> namespaces = dataSource.OT;
            DataSet dataSet = new DataSet(dataSource.OT);
            Dictionary<string, Dictionary<int, ZTN>> columnsByTable = new Dictionary<string, Dictionary<int, ZTN>>();
            // Namespace prefixes from the data source are registered only when at least one
            // exists; without them XPath runs with no resolver.
            if (namespaces != null && namespaces.Count > 0)
            {
                namespaceManager = new XmlNamespaceManager((XmlNameTable)new NameTable());
                foreach (QAN ns in namespaces)
                    namespaceManager.AddNamespace(ns.Prefix, ns.Uri);
            }
            try
            {
                List<GTN> tables = dataSource.OT;
                foreach (GTN table in tables)
                {
                    if (!string.IsNullOrEmpty(table.Path) && table.Path.StartsWith(OJK.N(10653)))
                        continue;
                    List<ZTN> columns = Enumerable.ToList<ZTN>(dataSource.OT(table));
                    string tableName = string.Format(OJK.N(220847), (object)table.Name, (object)table.Id);
                    DataTable dataTable;
                    Dictionary<int, ZTN> tableColumns;
                    int idIndex = -1;
                    int parentIdIndex = -1;
                    if (dataSet.Tables.Contains(tableName))
                    {
                        dataTable = dataSet.Tables[tableName];
                        tableColumns = columnsByTable[tableName];
                    }
                    else
                    {
                        dataTable = new DataTable(tableName);
                        tableColumns = new Dictionary<int, ZTN>();
                        for (int index = 0; index < columns.Count; ++index)
                        {
                            ZTN column = columns[index];
                            if (dataTable.Columns.Contains(column.Name))
                            {
                                YK.U(OJK.N(220884), new object[] { column.Name, (object)index });
                            }
                            else
                            {
                                tableColumns.Add(dataTable.Columns.Count, column);
                                // Columns keep the default string type here, unlike the
                                // object-typed columns in R.
                                dataTable.Columns.Add(new DataColumn(column.Name));
                                // Because of the else-if, a column matched as the id column is
                                // never also used as the parent id column.
                                if (string.Equals(column.Name, OJK.N(194323), StringComparison.OrdinalIgnoreCase))
                                    idIndex = dataTable.Columns.Count - 1;
                                else if (string.Equals(column.Name, OJK.N(64027), StringComparison.OrdinalIgnoreCase))
                                    parentIdIndex = dataTable.Columns.Count - 1;
                            }
                        }
                        columnsByTable.Add(tableName, tableColumns);
                        dataSet.Tables.Add(dataTable);
                    }
                    if (string.IsNullOrEmpty(table.Path))
                    {
                        YK.H(OJK.N(221000), new object[] { table.Name });
                        continue;
                    }
                    // With namespaces, the table path is rewritten step by step before selection;
                    // elements are selected from the document root either way.
                    List<XElement> elements = namespaceManager != null
                        ? Enumerable.ToList<XElement>(((XNode)document).XPathSelectElements(this.ToNamespaceAgnosticPath(table.Path), (IXmlNamespaceResolver)namespaceManager))
                        : Enumerable.ToList<XElement>(((XNode)document).XPathSelectElements(table.Path));
                    // As in R, the table path is a regex pattern removed once from each column
                    // path, but no type prefix rewrite follows here.
                    Regex tablePath = new Regex(table.Path);
                    Dictionary<int, string> columnPaths = Enumerable.ToDictionary<AL<int, string>, int, string>(
                        Enumerable.Select<KeyValuePair<int, ZTN>, AL<int, string>>((IEnumerable<KeyValuePair<int, ZTN>>)tableColumns, pair => new AL<int, string>(pair.Key, tablePath.Replace(pair.Value.Path, string.Empty, 1).TrimStart('/'))),
                        item => item.Index,
                        item => item.PlainPath);
                    foreach (XElement element in elements)
                    {
                        DataRow row = dataTable.NewRow();
                        for (int index = 0; index < columnPaths.Count; ++index)
                        {
                            string path = columnPaths[index];
                            // An empty relative path gives the row element's own Value, which
                            // concatenates the text of all its descendants.
                            if (string.IsNullOrEmpty(path))
                            {
                                row[index] = tableColumns[index].IsMultilingual ? (object)AK.J(element.Value) : (object)element.Value;
                            }
                            else if (FormatExpression.IsMatch(path))
                            {
                                // Format paths are read through NDL.I; when the second group
                                // captured text, it is placed between two fixed strings in front
                                // of the format.
                                Match match = FormatExpression.Match(path);
                                string format = match.Groups[OJK.N(221063)].Value;
                                if (!string.IsNullOrEmpty(match.Groups[OJK.N(221090)].Value))
                                    format = string.Concat(OJK.N(10540), match.Groups[OJK.N(221090)].Value, OJK.N(7559), format);
                                row[index] = tableColumns[index].IsMultilingual ? (object)AK.J(NDL.I(element, format, "", true)) : (object)NDL.I(element, format, "", true);
                            }
                            else
                            {
                                string columnPath = path;
                                // columnPath keeps the path as configured for the fallback below,
                                // since path itself is rewritten by NodeExpression first.
                                path = NodeExpression.Replace(path, new MatchEvaluator(match => string.Format(OJK.N(76637), (object)match.Groups[OJK.N(221063)].Value)));
                                XElement node = namespaceManager != null
                                    ? ((XNode)element).XPathSelectElement(path, (IXmlNamespaceResolver)namespaceManager)
                                    : ((XNode)element).XPathSelectElement(path);
                                // When XPath finds nothing, the first direct child whose local
                                // name equals the configured path is used, ignoring namespaces; if
                                // that also fails the cell stays DBNull.
                                if (node == null)
                                    node = Enumerable.FirstOrDefault<XElement>(element.Elements(), child => string.Equals(child.Name.LocalName, columnPath));
                                if (node != null)
                                    row[index] = tableColumns[index].IsMultilingual ? (object)AK.J(node.Value) : (object)node.Value;
                            }
                        }
                        // A missing id gets a new Guid that is also set as an attribute on the
                        // element, so rows of later tables whose elements are its children can
                        // read it as their parent id.
                        if (idIndex >= 0 && !BN.aem(row[idIndex]).HasValue)
                        {
                            row[idIndex] = (object)Guid.NewGuid();
                            YK.U(OJK.N(11572), OJK.N(221109), new object[] { row[idIndex] });
                            element.SetAttributeValue(XName.Get(OJK.N(221132)), row[idIndex]);
                        }
                        if (parentIdIndex >= 0 && !BN.aem(row[parentIdIndex]).HasValue)
                        {
                            // The parent id comes from that attribute on the parent element, which
                            // is present only if the parent's table was processed earlier in the
                            // list or the document already carried it.
                            Guid parentId = BN.ael((object)NDL.I(((XObject)element).Parent, OJK.N(221132), "", true));
                            if (parentId != Guid.Empty)
                                row[parentIdIndex] = (object)parentId;
                        }
                        dataTable.Rows.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
            return dataSet;
        }

        /// <summary>
        /// Loads without forcing a cache refresh.
        /// </summary>
        public DataSet O(NTN dataSource)
        {
            return this.O(dataSource, false);
        }

        /// <summary>
        /// Returns a DataSet at once only for bundled data or a cache result; a direct call
        /// delivers its result later through the data source and returns null here. Sources without
        /// bg_ that use Get read bundled data. Otherwise a provider, if present, authenticates
        /// first and may stop the load; UT is then called and the method is read again before
        /// choosing the cache or a direct call.
        /// </summary>
        public DataSet O(NTN dataSource, bool forceRefresh)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            Pelvedor.Environment.DataProviderMethod method = dataSource.OT;
            if (!dataSource.bg_ && method == Pelvedor.Environment.DataProviderMethod.Get)
                return this.LoadBundledData(dataSource);
            if (dataSource.bg_)
                PEL.Q(OJK.N(221157), (object)dataSource.ZT);
            if (dataSource.ServiceProvider != null)
            {
                bool canContinue = true;
                this.Authenticate(dataSource, out canContinue);
                if (!canContinue)
                    return (DataSet)null;
            }
            dataSource.UT();
            method = dataSource.OT;
            if (method == Pelvedor.Environment.DataProviderMethod.Get)
                return this.LoadFromCache(dataSource, forceRefresh);
            this.ExecuteDirectly(dataSource);
            return (DataSet)null;
        }

        /// <summary>
        /// Prefetches only for sources with bg_ set that use the Get method; any other source is
        /// ignored.
        /// </summary>
        public void Z(NTN dataSource)
        {
            PEL.Q(OJK.N(221186), (object)dataSource);
            Pelvedor.Environment.DataProviderMethod method = dataSource.OT;
            if (!dataSource.bg_ || method != Pelvedor.Environment.DataProviderMethod.Get)
                return;
            this.Prefetch(dataSource);
        }

        /// <summary>
        /// Reads a bundled resource whose name is built from the data source, unpacks it when it is
        /// a zip archive, and parses it; a missing resource or any exception gives null.
        /// </summary>
        private DataSet LoadBundledData(NTN dataSource)
        {
            try
            {
                if (!RIL.ang(this.applicationService.G, string.Format(OJK.N(209222), (object)dataSource.OT)))
                {
                    YK.G(OJK.N(106333), OJK.N(221207), new object[0]);
                    return (DataSet)null;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    RIL.I(this.applicationService.G, string.Format(OJK.N(209222), (object)dataSource.OT), YXL.D.R, stream);
                    byte[] data = stream.ToArray();
                    // Zip archives start with "PK".
                    if (data[0] == 80 && data[1] == 75)
                    {
                        using (MemoryStream unpacked = QGL.Q(data))
                        {
                            return this.ParseBundledData(dataSource, unpacked.ToArray());
                        }
                    }
                    return this.ParseBundledData(dataSource, data);
                }
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
            return (DataSet)null;
        }

        /// <summary>
        /// Bundled data is parsed as JSON only, after the same prefix wrapping as in C, and is
        /// merged into the application through D with replacement before being returned. Null comes
        /// back when no encoding is detected or the text is empty; a JSON error throws up to
        /// LoadBundledData.
        /// </summary>
        private DataSet ParseBundledData(NTN dataSource, byte[] data)
        {
            Encoding encoding = GSL.Q(data);
            if (encoding == null)
                return (DataSet)null;
            string content = encoding.GetString(data);
            if (!string.IsNullOrEmpty(content))
            {
                content = content.Trim();
                if (content.StartsWith(OJK.N(117302)))
                    content = OJK.N(220139) + content + OJK.N(7559);
                JToken json = JObject.Parse(content);
                if (json != null)
                {
                    DataSet dataSet = this.R(dataSource, json);
                    if (dataSet != null)
                    {
                        this.D(dataSet, dataSource, true);
                        return dataSet;
                    }
                }
            }
            return (DataSet)null;
        }

        /// <summary>
        /// Sends the request without the cache on a thread-pool task and reports through the data
        /// source: OT with the DataSet on success, ET when cancelled, ZT with the error otherwise.
        /// A null web call result reports nothing.
        /// </summary>
        private void ExecuteDirectly(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            string url = dataSource.ash();
            if (dataSource.ServiceProvider != null && dataSource.ServiceProvider.O == ServiceProviderType.Salesforce)
            {
                TQN salesforce = new TQN(dataSource.ServiceProvider);
                url = salesforce.O(url);
            }
            // The request is built from the URL, the method, and the data source's headers and
            // body; three retries are set only when bd_ is true.
            DWL request = new DWL(url, dataSource.OT).W(dataSource.OT()).W(dataSource.asi());
            if (dataSource.bd_)
                request.RetriesOnFailure = 3;
            // When a body is present, a form-url-encoded body gets one fixed content type and
            // every other body type, None included, gets the other.
            WSL.Q(request.Body, new Action<string>(body =>
            {
                string contentType = string.Empty;
                Pelvedor.Environment.ContentTypeBody bodyType = dataSource.BodyContentType;
                if (bodyType == Pelvedor.Environment.ContentTypeBody.None || bodyType != Pelvedor.Environment.ContentTypeBody.FormUrlEncoded)
                    contentType = OJK.N(124955);
                else
                    contentType = OJK.N(134581);
                request.G(OJK.N(13782), contentType);
            }));
            // Progress events are forwarded to the data source with their percentage and message.
            request.R += new EventHandler<OFN>((sender, e) => dataSource.OT(e.Percentage, e.Message));
            if (dataSource.ServiceProvider != null && dataSource.ServiceProvider.O != ServiceProviderType.Custom)
            {
                WebHeaderCollection headers = dataSource.ServiceProvider.R(dataSource);
                if (headers != null)
                    request.W(headers);
                // Provider parameters of type ETN.N are added to the request by name, using the
                // value or, when it is null, the default value.
                List<WSInputParameter> queryParameters = Enumerable.ToList<WSInputParameter>(Enumerable.Where<WSInputParameter>((IEnumerable<WSInputParameter>)dataSource.ServiceProvider.O, parameter => parameter.ParameterType == ETN.N));
                if (queryParameters.Count > 0)
                {
                    foreach (WSInputParameter parameter in queryParameters)
                        request.O(parameter.Name, BN.aeo(parameter.Value ?? parameter.DefaultValue));
                }
                // OAuth1 replaces the whole URL with the one KAN builds; the one-legged variant
                // instead signs the current request URL into a header, stores it on the
                // authenticator and sets it on the request after removing a fixed substring.
                if (dataSource.ServiceProvider.O == ServiceProviderType.OAuth1)
                {
                    KAN oauth = new KAN(dataSource.ServiceProvider);
                    request.Url = ((object)oauth.O(dataSource)).ToString();
                }
                else if (dataSource.ServiceProvider.O == ServiceProviderType.OAuth1OneLegged)
                {
                    KAN oauth = new KAN(dataSource.ServiceProvider);
                    string header = OAuthUtil.GenerateHeader(new Uri(request.ToString()), oauth.G, oauth.U, oauth.O, oauth.Z, OJK.N(133679));
                    if (header != null)
                    {
                        oauth.O(OJK.N(135583), (object)header, true);
                        request.G(OJK.N(135583), header.Replace(OJK.N(221250), string.Empty));
                    }
                }
            }
            // Everything inside runs on a thread-pool thread, so the data source callbacks are
            // raised off the calling thread.
            Task.Run(new Action(() =>
            {
                try
                {
                    ExternalWebCallResult result = this.webCallService.Q(request);
                    if (result != null)
                    {
                        if (result.Error == null && !result.Cancelled)
                        {
                            DataSet dataSet = null;
                            WSL.Q(result.Result, new Action<string>(content =>
                            {
                                // The response is parsed only when the data source defines at
                                // least one table; otherwise OT receives null.
                                if (dataSource.OT.Count > 0)
                                    dataSet = this.C(dataSource, content);
                            }));
                            dataSource.OT(dataSet);
                            return;
                        }
                        if (result.Cancelled)
                            dataSource.ET();
                        else
                            dataSource.ZT(result.Error);
                    }
                }
                catch (Exception ex)
                {
                    dataSource.ZT(ex);
                }
            }));
        }

        /// <summary>
        /// Asks the cache for the request with forceRefresh passed through. A DataSet returned at
        /// once is used; otherwise an existing entry with the request id is returned, and as a last
        /// fallback the text stored under a fixed key of the data source is parsed with C. A
        /// pending download reports later through OnRequestCompleted or OnRequestFailed.
        /// </summary>
        private DataSet LoadFromCache(NTN dataSource, bool forceRefresh)
        {
            dataSource.ZT();
            AAL request = this.CreateRequest(dataSource);
            request.H += new EventHandler<LAL<string>>(this.OnRequestCompleted);
            request.V += new EventHandler<LAL<string>>(this.OnRequestFailed);
            DataSet dataSet = this.cache.PL((ICacheRequest<string>)request, forceRefresh);
            if (dataSet != null)
                return dataSet;
            if (this.cache.JL(request.ID))
            {
                YK.H(OJK.N(80990), OJK.N(221281), new object[] { request.ID });
                return this.cache[request.ID];
            }
            dataSet = this.C(dataSource, dataSource[OJK.N(11572)]);
            YK.H(OJK.N(80990), OJK.N(221310), new object[] { request.ID });
            return dataSet;
        }

        /// <summary>
        /// Requests the next page into the cache, always forcing a refresh, and reports through
        /// OnPrefetchCompleted and OnPrefetchFailed; when the data source reports no next page, OT
        /// is called with a null exception. For a page token the parameter carrying that data type
        /// is reset, and for a page URL the URL replaces the request's. The id is recomputed from
        /// ask(), the OT value and the URL, so the URL becomes part of the id.
        /// </summary>
        private DataSet Prefetch(NTN dataSource)
        {
            PEL.Q(OJK.N(221186), (object)dataSource);
            string url = string.Empty;
            Guid urlType = Guid.Empty;
            if (dataSource.OT(out url, out urlType))
            {
                AAL request = this.CreateRequest(dataSource);
                if (urlType == MJ.DataTypes.NextPageToken)
                {
                    WSInputParameter parameter = Enumerable.FirstOrDefault<WSInputParameter>((IEnumerable<WSInputParameter>)dataSource.OT, p => p.DataTypeId.HasValue && p.DataTypeId.Value == MJ.DataTypes.NextPageToken);
                    if (parameter != null)
                        parameter.I((object)null, true);
                }
                if (request != null)
                {
                    if (!string.IsNullOrEmpty(url) && urlType == MJ.DataTypes.NextPageUrl)
                        request.LL = url;
                    YK.H(OJK.N(221341), OJK.N(221362), new object[] { request.ID, request.LL });
                    string originalId = request.ID;
                    string id = XEL.Q(new int[] { dataSource.ask(), WSL.Q((object)dataSource.OT), WSL.Q((object)url) }).ToString();
                    if (id != originalId)
                    {
                        request.ID = id;
                        YK.H(OJK.N(221341), OJK.N(221429), new object[] { originalId, request.ID, request.LL });
                    }
                    request.OutputPath = string.Empty;
                    request.H += new EventHandler<LAL<string>>(this.OnPrefetchCompleted);
                    request.V += new EventHandler<LAL<string>>(this.OnPrefetchFailed);
                    this.cache.PL((ICacheRequest<string>)request, true);
                }
            }
            else
            {
                dataSource.OT((Exception)null);
            }
            return (DataSet)null;
        }

        /// <summary>
        /// Returns DateTime.MinValue for sources without bg_; otherwise the cache's amh answer for
        /// the request CreateRequest builds.
        /// </summary>
        public DateTime G(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            if (!dataSource.bg_)
                return DateTime.MinValue;
            PEL.Q(OJK.N(221157), (object)dataSource.ZT);
            return this.cache.amh((ICacheRequest<string>)this.CreateRequest(dataSource));
        }

        /// <summary>
        /// Asks the cache about the request CreateRequest builds, whose id matches the one
        /// LoadFromCache uses; a null request gives an empty string.
        /// </summary>
        public string U(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            AAL request = this.CreateRequest(dataSource);
            if (request != null)
                return this.cache.amg((ICacheRequest<string>)request);
            return string.Empty;
        }

        /// <summary>
        /// Same request as U, answered by the cache's XL; a null request gives false.
        /// </summary>
        public bool H(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            AAL request = this.CreateRequest(dataSource);
            if (request != null)
                return this.cache.XL(request);
            return false;
        }

        /// <summary>
        /// Keeps the cache when the new application has the same DrawingNo as the old one, and
        /// ignores a change to no application. Otherwise the old cache gets WL(false) and a new
        /// cache is built exactly as in the constructor; change both places together.
        /// </summary>
        private void OnApplicationChanged(object sender, GJN e)
        {
            if (e.NewApplication == null)
                return;
            if (e.OldApplication != null && string.Equals(e.NewApplication.DrawingNo, e.OldApplication.DrawingNo))
                return;
            if (this.cache != null)
                this.cache.WL(false);
            this.cache = new HTL<string, DataSet>((DataSet)null, new global::Pelvedor.DynamicConvertorDelegate<string, DataSet>(this.ParseDownloadedData), new global::Pelvedor.DynamicFromFileDelegate<string, DataSet>(this.LoadCachedDataSet), Path.Combine(JEL.Current.BaseDir, OJK.N(221494)));
            this.cache.Timeout = UBL.GL ? TimeSpan.FromMinutes(5.0) : TimeSpan.FromMinutes(15.0);
        }

        /// <summary>
        /// Follows pathParts step by step from token and adds every token matching the last step to
        /// results. When an intermediate step matches an array, each element is searched for the
        /// remaining steps, so one path can yield several tokens; a missing match, or an
        /// intermediate match that is neither array nor object, ends that branch.
        /// </summary>
        private void CollectTokens(int depth, string[] pathParts, JToken token, List<JToken> results)
        {
            PEL.X(OJK.N(221517), depth, 0);
            object[] parts = pathParts;
            PEL.Q(parts);
            PEL.Q(OJK.N(216539), (object)token);
            PEL.Q(OJK.N(221538), (object)results);
            JToken match = WSL.Q(token, pathParts[depth]);
            if (match == null)
                return;
            if (depth == pathParts.Length - 1)
            {
                results.Add(match);
                return;
            }
            JArray array = match as JArray;
            if (array != null)
            {
                foreach (JToken item in array)
                    this.CollectTokens(depth + 1, pathParts, item, results);
            }
            JObject jsonObject = match as JObject;
            if (jsonObject != null)
                this.CollectTokens(depth + 1, pathParts, (JToken)jsonObject, results);
        }

        /// <summary>
        /// Reads a stored cache file through UBL.MitaDex.amu with the same YXL.D.R object that
        /// ParseDownloadedData uses when it writes the serialized DataSet; the two must stay in
        /// step.
        /// </summary>
        private DataSet LoadCachedDataSet(string path, ICacheRequest<string> request)
        {
            return UBL.MitaDex.amu(path, YXL.D.R, (ApplicationInfo)null);
        }

        /// <summary>
        /// Calls U on the provider, sets canContinue from its O flag, then acts by provider type:
        /// OAuth2 and Salesforce enter the OAuth2 flow, StaticLogin and Basic their login handling,
        /// OAuth1 types go to AuthenticateOAuth1, and every other type only merges provider
        /// parameters into the data source.
        /// </summary>
        private void Authenticate(NTN dataSource, out bool canContinue)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            PEL.Q(OJK.N(221559), (object)dataSource.ServiceProvider);
            dataSource.ServiceProvider.U();
            canContinue = !dataSource.ServiceProvider.O;
            switch (dataSource.ServiceProvider.O)
            {
                case ServiceProviderType.OAuth1:
                case ServiceProviderType.OAuth1OneLegged:
                    this.AuthenticateOAuth1(dataSource, new KAN(dataSource.ServiceProvider), dataSource.ServiceProvider.O);
                    break;

                default:
                    this.MergeProviderParameters(dataSource);
                    break;

                case ServiceProviderType.OAuth2:
                case ServiceProviderType.Salesforce:
                    this.AuthenticateOAuth2(dataSource, new XXL(dataSource.ServiceProvider), dataSource.ServiceProvider.O);
                    break;

                case ServiceProviderType.StaticLogin:
                    this.AuthenticateStaticLogin(dataSource);
                    break;

                case ServiceProviderType.Basic:
                    this.AuthenticateBasic(dataSource);
                    break;
            }
        }

        /// <summary>
        /// Adds each provider parameter unless the data source already has one with the same name,
        /// ignoring case, and the same parameter type, so the data source's own entries take
        /// precedence.
        /// </summary>
        private void MergeProviderParameters(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            foreach (WSInputParameter providerParameter in dataSource.ServiceProvider.O)
            {
                if (!Enumerable.Any<WSInputParameter>((IEnumerable<WSInputParameter>)dataSource.OT, new Func<WSInputParameter, bool>(parameter => string.Equals(parameter.Name, providerParameter.Name, StringComparison.OrdinalIgnoreCase) && parameter.ParameterType == providerParameter.ParameterType)))
                    dataSource.OT.Add(providerParameter);
            }
        }

        /// <summary>
        /// Builds the cache request for a data source. The id and output file name come from ask(),
        /// combined with the hash of the data source's OT value unless be_ is set; when the two
        /// numbers differ and OT is false, a file named after the original number becomes the
        /// fallback output. Arguments carry the data source for the handlers and
        /// ParseDownloadedData, plus a flag that makes ParseDownloadedData also keep the raw bytes.
        /// </summary>
        private AAL CreateRequest(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            PEL.Q(OJK.N(221157), (object)dataSource.ZT);
            string url = dataSource.ash();
            int hash = dataSource.ask();
            int originalHash = hash;
            if (dataSource.ServiceProvider != null && dataSource.ServiceProvider.O == ServiceProviderType.Salesforce)
            {
                TQN salesforce = new TQN(dataSource.ServiceProvider);
                url = salesforce.O(url);
            }
            if (!dataSource.be_)
                hash = XEL.Q(new int[] { hash, dataSource.OT.GetHashCode() });
            AAL request = new AAL(hash.ToString(), url, string.Concat(hash.ToString(), OJK.N(107082)), dataSource.OT);
            request.Arguments[OJK.N(221612)] = (object)dataSource;
            request.Arguments[OJK.N(221649)] = (object)BN.W((object)dataSource[OJK.N(221649)]);
            if (hash != originalHash && !dataSource.OT)
                request.FallBackOutputPath = Path.Combine(dataSource.OT, string.Format(OJK.N(94150), (object)originalHash));
            request.WebHeaderCollection = dataSource.OT();
            if (dataSource.ServiceProvider != null && dataSource.ServiceProvider.O != ServiceProviderType.Custom)
            {
                WebHeaderCollection headers = dataSource.ServiceProvider.R(dataSource);
                // Provider headers are merged into the data source's own headers, or used alone
                // when it has none.
                if (headers != null)
                {
                    if (request.WebHeaderCollection == null)
                        request.WebHeaderCollection = headers;
                    else
                        ((NameValueCollection)request.WebHeaderCollection).Add((NameValueCollection)headers);
                }
                // Query parameters are appended with Add, so a name already in the URL gets a
                // second value; the collection from HttpUtility.ParseQueryString URL-encodes them
                // when turned back into a query string.
                List<WSInputParameter> queryParameters = Enumerable.ToList<WSInputParameter>(Enumerable.Where<WSInputParameter>((IEnumerable<WSInputParameter>)dataSource.ServiceProvider.O, parameter => parameter.ParameterType == ETN.N));
                if (queryParameters.Count > 0)
                {
                    UriBuilder uriBuilder = new UriBuilder(url);
                    NameValueCollection query = HttpUtility.ParseQueryString(uriBuilder.Query);
                    foreach (WSInputParameter parameter in queryParameters)
                        query.Add(parameter.Name, BN.aeo(parameter.Value ?? parameter.DefaultValue));
                    uriBuilder.Query = ((object)query).ToString();
                    request.LL = ((object)uriBuilder.Uri).ToString();
                }
                // OAuth1 replaces LL after the query step, so the signed URL is the one used;
                // one-legged OAuth signs LL into a header that replaces any header of that name.
                if (dataSource.ServiceProvider.O == ServiceProviderType.OAuth1)
                {
                    KAN oauth = new KAN(dataSource.ServiceProvider);
                    request.LL = ((object)oauth.O(dataSource)).ToString();
                }
                else if (dataSource.ServiceProvider.O == ServiceProviderType.OAuth1OneLegged)
                {
                    KAN oauth = new KAN(dataSource.ServiceProvider);
                    string header = OAuthUtil.GenerateHeader(new Uri(request.LL), oauth.G, oauth.U, oauth.O, oauth.Z, OJK.N(133679));
                    if (header != null)
                    {
                        oauth.O(OJK.N(135583), (object)header, true);
                        ((NameValueCollection)request.WebHeaderCollection).Remove(OJK.N(135583));
                        request.WebHeaderCollection.Add(header);
                    }
                }
            }
            // A header collection always exists after this point, and two fixed headers are added
            // only when absent, so values set earlier win.
            if (request.WebHeaderCollection == null)
                request.WebHeaderCollection = new WebHeaderCollection();
            if (!Enumerable.Contains<string>((IEnumerable<string>)((NameValueCollection)request.WebHeaderCollection).AllKeys, OJK.N(13632)))
                ((NameValueCollection)request.WebHeaderCollection).Add(OJK.N(13632), OJK.N(13645));
            if (!Enumerable.Contains<string>((IEnumerable<string>)((NameValueCollection)request.WebHeaderCollection).AllKeys, OJK.N(13590)))
                ((NameValueCollection)request.WebHeaderCollection).Add(OJK.N(13590), OJK.N(13611));
            return request;
        }

        private void AuthenticateOAuth1(NTN dataSource, KAN authenticator, bool showLogin = false)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            PEL.Q(OJK.N(221684), (object)authenticator);
        }

        /// <summary>
        /// Prepares the OAuth2 login view, whose callback stores the received tokens on the
        /// provider and calls OT(true) on the data source, and attaches a one-shot failure handler
        /// to the data source. The view is shown only when showLogin is true, and closing it
        /// reports an OperationCanceledException through ZT.
        /// </summary>
        private void AuthenticateOAuth2(NTN dataSource, XXL authenticator, bool showLogin = false)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            PEL.Q(OJK.N(221727), (object)authenticator);
            LXN modalService = Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN>();
            GPL loginItem = JNL.YIN(Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>().U, (MXL)authenticator, new Action<Dictionary<string, string>>(tokens =>
            {
                dataSource.ServiceProvider.O(tokens);
                dataSource.OT(true);
            }));
            EventHandler<WFN> failedHandler = null;
            failedHandler = new EventHandler<WFN>((sender, e) =>
            {
                // A 401 counts whether it arrives as a WebException carrying an HttpWebResponse or
                // as an HttpRequestException whose status VTL.amj gives as 401.
                bool unauthorized = false;
                WebException webException = e.Exception as WebException;
                if (webException != null)
                {
                    HttpWebResponse response = webException.Response as HttpWebResponse;
                    unauthorized = response != null && response.StatusCode == HttpStatusCode.Unauthorized;
                }
                HttpRequestException requestException = e.Exception as HttpRequestException;
                unauthorized |= requestException != null && 401 == VTL.amj(requestException);
                if (unauthorized)
                {
                    EventHandler authorizedHandler = null;
                    EventHandler resetHandler = null;
                    authorizedHandler = new EventHandler((s, args) =>
                    {
                        dataSource.OT(true);
                        authenticator.I -= authorizedHandler;
                    });
                    // The reset handler clears every authenticator parameter, calls U on both
                    // authenticator and provider, removes itself, and then calls OT(true) on the
                    // data source.
                    resetHandler = new EventHandler((s, args) =>
                    {
                        foreach (WSInputParameter parameter in ((MXL)authenticator).O)
                            authenticator.O(parameter.Name, (object)null, true);
                        authenticator.U();
                        authenticator.X -= resetHandler;
                        dataSource.ServiceProvider.U();
                        dataSource.OT(true);
                    });
                    authenticator.I -= authorizedHandler;
                    authenticator.X -= resetHandler;
                    authenticator.I += authorizedHandler;
                    authenticator.X += resetHandler;
                    authenticator.W(dataSource.ServiceProvider);
                }
                // The failure handler removes itself after its first call, whether or not the
                // error was a 401.
                dataSource.UF -= failedHandler;
            });
            dataSource.UF -= failedHandler;
            dataSource.UF += failedHandler;
            if (!showLogin)
                return;
            modalService.T(loginItem, new ModalViewOptions()
            {
                IsAnimated = true,
                IsStylingEnabled = false,
                ModalViewStyle = ModalViewStyle.FlipHorizontal,
                OnClose = new EventHandler((sender, e) => dataSource.ZT((Exception)new OperationCanceledException(OJK.N(571623))))
            });
        }

        /// <summary>
        /// Needs a provider that defines both credential parameters; otherwise it returns after a
        /// message. A reset handler on QT clears both values and removes itself. The login view,
        /// shown only when the provider's O flag is true, writes the entered user name and password
        /// into those parameters and executes the data source again; closing it reports
        /// cancellation through ZT.
        /// </summary>
        private void AuthenticateStaticLogin(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            MXL provider = dataSource.ServiceProvider;
            if (provider == null)
            {
                YK.H(OJK.N(221770), new object[0]);
                return;
            }
            if (Enumerable.FirstOrDefault<WSInputParameter>((IEnumerable<WSInputParameter>)provider.O, parameter => string.Equals(parameter.Name, OJK.N(94795))) == null)
            {
                YK.H(OJK.N(221966), new object[0]);
                return;
            }
            if (Enumerable.FirstOrDefault<WSInputParameter>((IEnumerable<WSInputParameter>)provider.O, parameter => string.Equals(parameter.Name, OJK.N(83673))) == null)
            {
                YK.H(OJK.N(222079), new object[0]);
                return;
            }
            EventHandler resetHandler = null;
            resetHandler = new EventHandler((sender, e) =>
            {
                dataSource.QT -= resetHandler;
                provider.O(OJK.N(94795), (object)null, true);
                provider.O(OJK.N(83673), (object)null, true);
                provider.U();
                // After a reset the data source is executed again only for OAuth1, OAuth2 and
                // Salesforce provider types.
                if (provider.O == ServiceProviderType.OAuth1 || provider.O == ServiceProviderType.OAuth2 || provider.O == ServiceProviderType.Salesforce)
                    dataSource.Execute();
            });
            dataSource.QT -= resetHandler;
            dataSource.QT += resetHandler;
            if (!provider.O)
            {
                YK.V(OJK.N(222192), new object[0]);
                return;
            }
            YK.QL(OJK.N(222239), new object[0]);
            GPL loginItem = CSL.N(XEN.YIN(AppData.Services.IApplicationService.CurrentApplicationItem, AK.J[OJK.N(18865)], AK.J[OJK.N(186609)], AK.J[OJK.N(222298)], false, new Func<string, string, bool>((userName, password) =>
            {
                provider.O(OJK.N(94795), (object)userName, true);
                provider.O(OJK.N(83673), (object)password, true);
                provider.U();
                dataSource.Execute();
                return true;
            }), (Action)null, OJK.N(106333)), OJK.N(222351), (object)true);
            AppData.Services.IUIService.ShowModalView(loginItem, new ModalViewOptions()
            {
                IsAnimated = true,
                IsStylingEnabled = true,
                ModalViewStyle = ModalViewStyle.CoverVertical,
                OnClose = new EventHandler((sender, e) => dataSource.ZT((Exception)new OperationCanceledException(OJK.N(571714))))
            });
        }

        /// <summary>
        /// Does nothing when a flag entry on the provider's item is set or the credential parameter
        /// is missing. A login view is created only when XEN.YIN finds none for the current item;
        /// its callback stores the credentials, sets a second flag entry and executes the data
        /// source again. That second entry decides whether the view is shown and whether closing it
        /// reports cancellation, and the one-shot failure, completion and reset handlers clear it.
        /// </summary>
        private void AuthenticateBasic(NTN dataSource)
        {
            PEL.Q(OJK.N(106333), (object)dataSource);
            MXL provider = dataSource.ServiceProvider;
            if (provider == null)
            {
                YK.H(OJK.N(222386), new object[0]);
                return;
            }
            if (BN.W((object)provider.ApplicationItem[OJK.N(106021)]))
                return;
            if (Enumerable.FirstOrDefault<WSInputParameter>((IEnumerable<WSInputParameter>)provider.O, parameter => string.Equals(parameter.Name, OJK.N(135583))) == null)
            {
                YK.H(OJK.N(222578), new object[0]);
                return;
            }
            EventHandler resetHandler = null;
            resetHandler = new EventHandler((sender, e) =>
            {
                dataSource.QT -= resetHandler;
                provider.O(OJK.N(135583), (object)null, true);
                provider.U();
                if (!BN.W((object)provider.ApplicationItem[OJK.N(222701)]))
                    dataSource.Execute();
                provider.ApplicationItem[OJK.N(222701)] = (string)null;
            });
            dataSource.QT -= resetHandler;
            dataSource.QT += resetHandler;
            if (!provider.O)
                return;
            GPL parentItem = AppData.Services.IApplicationService.CurrentApplicationItem;
            GPL loginItem = XEN.YIN(parentItem);
            if (loginItem == null)
            {
                GPL newLoginItem = CSL.N(XEN.YIN(parentItem, AK.J[OJK.N(18865)], AK.J[OJK.N(186609)], AK.J[OJK.N(222298)], false, new Func<string, string, bool>((userName, password) =>
                {
                    YK.QL(OJK.N(571789), new object[0]);
                    // The user name, a fixed separator and the password are joined, UTF-8 encoded
                    // and then Base64 encoded into BasicAuth, so non-ASCII characters contribute
                    // their multi-byte UTF-8 form.
                    FXL credentials = new FXL() { BasicAuth = Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(userName, OJK.N(4164), password))) };
                    provider.O(OJK.N(135583), (object)credentials, false);
                    provider.U();
                    provider.ApplicationItem[OJK.N(222701)] = OJK.N(15054);
                    dataSource.Execute();
                    return true;
                }), (Action)null, OJK.N(106333)), OJK.N(222351), (object)true);
                EventHandler<WFN> failedHandler = null;
                failedHandler = new EventHandler<WFN>((sender, e) =>
                {
                    dataSource.UF -= failedHandler;
                    if (e.Exception is OperationCanceledException)
                        BX.IL(UBL.IL);
                    provider.ApplicationItem[OJK.N(222701)] = (string)null;
                });
                dataSource.UF -= failedHandler;
                dataSource.UF += failedHandler;
                EventHandler<CFN> completedHandler = null;
                completedHandler = new EventHandler<CFN>((sender, e) =>
                {
                    dataSource.GF -= completedHandler;
                    provider.ApplicationItem[OJK.N(222701)] = (string)null;
                });
                dataSource.GF -= completedHandler;
                dataSource.GF += completedHandler;
                loginItem = newLoginItem;
            }
            // showLogin is the negation of BN.W on the same flag entry that the login callback
            // sets and the handlers clear.
            bool showLogin = !BN.W((object)provider.ApplicationItem[OJK.N(222701)]);
            if (showLogin)
            {
                AppData.Services.IUIService.ShowModalView(loginItem, new ModalViewOptions()
                {
                    IsAnimated = true,
                    IsStylingEnabled = true,
                    ModalViewStyle = ModalViewStyle.CoverVertical,
                    OnClose = new EventHandler((sender, e) =>
                    {
                        if (!BN.W((object)provider.ApplicationItem[OJK.N(222701)]))
                            dataSource.ZT((Exception)new OperationCanceledException(OJK.N(571714)));
                    })
                });
            }
        }

        /// <summary>
        /// Cache converter for downloaded bytes. cachedData starts as the raw bytes and is replaced
        /// by the serialized, YXL.D.R-transformed DataSet only when C parses the content, so an
        /// unparsed response is stored raw and yields null. A request without the data source
        /// argument, or text that decodes to empty, gives null.
        /// </summary>
        private DataSet ParseDownloadedData(byte[] data, ICacheRequest<string> request, out byte[] cachedData)
        {
            PEL.Q(OJK.N(42661), (object)data);
            PEL.Q(OJK.N(80402), (object)request);
            cachedData = data;
            NTN dataSource = request.GetArgument<NTN>(OJK.N(221612), null);
            if (dataSource == null)
                return (DataSet)null;
            string content = string.Empty;
            Encoding encoding = GSL.Q(data);
            // Any encoding other than the Encoding.UTF8 instance is read explicitly and the text
            // passed through GSL.Q; the UTF-8 branch uses StreamReader's default UTF-8 reading.
            if ((object)encoding != (object)Encoding.UTF8)
            {
                YK.QL(OJK.N(222728), new object[] { encoding.WebName });
                using (MemoryStream stream = new MemoryStream(data))
                {
                    using (StreamReader reader = new StreamReader((Stream)stream, encoding))
                    {
                        content = GSL.Q(reader.ReadToEnd());
                    }
                }
            }
            else
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    using (StreamReader reader = new StreamReader((Stream)stream))
                    {
                        content = reader.ReadToEnd();
                    }
                }
            }
            if (string.IsNullOrEmpty(content))
                return (DataSet)null;
            // When the request flag is set, the raw bytes are also written through CL while
            // OutputPath temporarily points into a fixed subfolder beside the normal file; the
            // path is restored before parsing.
            if (request.GetArgumentBool(OJK.N(221649), false))
            {
                string outputPath = request.OutputPath;
                request.OutputPath = Path.Combine(Path.GetDirectoryName(request.OutputPath), OJK.N(222767), Path.GetFileName(request.OutputPath));
                this.cache.CL(request, data);
                request.OutputPath = outputPath;
            }
            DataSet dataSet = this.C(dataSource, content);
            if (dataSet != null)
            {
                using (MemoryStream serialized = new MemoryStream())
                {
                    SN.U(dataSet, (Stream)serialized, true);
                    // The stream is rewound so the transform reads the serialized bytes from the
                    // start.
                    serialized.Position = 0L;
                    using (MemoryStream transformed = new MemoryStream())
                    {
                        YXL.D.R.I((Stream)serialized, (Stream)transformed);
                        cachedData = transformed.ToArray();
                    }
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Detaches both handlers so the request does not report again, then hands the cache's
        /// DataSet for the request to OT. Removal works with newly created delegates because
        /// delegates for the same method and target compare equal.
        /// </summary>
        private void OnRequestCompleted(object sender, LAL<string> e)
        {
            NTN dataSource = e.Request.AL<NTN>(OJK.N(221612), null);
            if (dataSource == null)
                return;
            e.Request.H -= new EventHandler<LAL<string>>(this.OnRequestCompleted);
            e.Request.V -= new EventHandler<LAL<string>>(this.OnRequestFailed);
            dataSource.OT(this.cache[e.Request]);
        }

        /// <summary>
        /// Prefetch completion passes the cached DataSet to ZT rather than OT, after detaching both
        /// prefetch handlers.
        /// </summary>
        private void OnPrefetchCompleted(object sender, LAL<string> e)
        {
            NTN dataSource = e.Request.AL<NTN>(OJK.N(221612), null);
            if (dataSource == null)
                return;
            e.Request.H -= new EventHandler<LAL<string>>(this.OnPrefetchCompleted);
            e.Request.V -= new EventHandler<LAL<string>>(this.OnPrefetchFailed);
            dataSource.ZT(this.cache[e.Request]);
        }

        /// <summary>
        /// Prefetch failure passes the exception to OT, after detaching both prefetch handlers.
        /// </summary>
        private void OnPrefetchFailed(object sender, LAL<string> e)
        {
            NTN dataSource = e.Request.AL<NTN>(OJK.N(221612), null);
            if (dataSource == null)
                return;
            e.Request.H -= new EventHandler<LAL<string>>(this.OnPrefetchCompleted);
            e.Request.V -= new EventHandler<LAL<string>>(this.OnPrefetchFailed);
            dataSource.OT(e.Exception);
        }

        /// <summary>
        /// Failure of a normal load detaches both load handlers and passes the exception to ZT.
        /// </summary>
        private void OnRequestFailed(object sender, LAL<string> e)
        {
            NTN dataSource = e.Request.AL<NTN>(OJK.N(221612), null);
            if (dataSource == null)
                return;
            e.Request.H -= new EventHandler<LAL<string>>(this.OnRequestCompleted);
            e.Request.V -= new EventHandler<LAL<string>>(this.OnRequestFailed);
            dataSource.ZT(e.Exception);
        }
    }
}

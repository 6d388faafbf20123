/*
 * Loads data for webservice definitions (PGT) and turns the responses into DataSets that are
 * merged into the current application's CMS lists. MJ is the entry point. Non-live GET services
 * read a locally stored file. Live GET services go through the shared HSJ cache, whose callbacks
 * ProcessDownloadedData and LoadCachedData parse and persist the data; other methods are sent on a
 * background task by PostData. HJ chooses XML (NJ) or JSON (ZJ) parsing, and WJ merges the parsed
 * tables into CMS lists. Results reach callers through the webservice's Fire* events. The cache
 * instance is shared by every request and is rebuilt when the application's DrawingNo changes.
 */
using System;
using System.Collections.Generic;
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
using Pelvedor.DataModel;
using MSJ = Pelvedor.CacheRequestCompletedEventArgs<string>;
using Pelvedor.IoC;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using JD = Pelvedor.Environment;
using MitaDex;

namespace A
{
    [VFT(typeof(ZOT), Pelvedor.IoC.RegistrationType.Singleton, null)]
    [YGJ(AllMembers = true)]
    internal sealed partial class LOT : ZOT
    {
        /// <summary>
        /// The constructor subscribes to this context's Z event, and SJ supplies the application
        /// info that WJ and LoadLocalData read and update.
        /// </summary>
        readonly JAT _applicationContext;
        /// <summary>
        /// Used only by the background task in PostData, which passes it the built request and
        /// reads its result.
        /// </summary>
        readonly HGU _webClient;

        /// <summary>
        /// Not readonly because Handle_ApplicationChanged swaps in a new instance. GET requests,
        /// refreshes, data age, local file lookups and pending checks all use whichever instance is
        /// current at the time of the call.
        /// </summary>
        HSJ<string, DataSet> _webservicesCache;

        /// <summary>
        /// The event subscription is made before the cache is built. Any change event is ignored
        /// until it carries a non-null new application.
        /// </summary>
        public LOT(JAT applicationContext, HGU webClient)
        {
            LST.G(BWU.J(255487), applicationContext);

            _applicationContext = applicationContext;
            _webClient = webClient;

            _applicationContext.Z += new EventHandler<XPT>(Handle_ApplicationChanged);

            // Keyed by the string request ID and holding DataSets. Downloaded bytes pass through
            // ProcessDownloadedData, stored files are read back through LoadCachedData, and files
            // live in a folder under OST.Current.BaseDir.
            _webservicesCache = new HSJ<string, DataSet>(null, new CSJ<string, DataSet>(ProcessDownloadedData),
                new DSJ<string, DataSet>(LoadCachedData),
                Path.Combine(OST.Current.BaseDir, BWU.J(512012)))
            {
                // Five minutes when MRT.EJ is true, otherwise fifteen. Handle_ApplicationChanged
                // repeats this rule, so both places must change together.
                Timeout = MRT.EJ
                    ? TimeSpan.FromMinutes(5)
                    : TimeSpan.FromMinutes(15),
            };
        }

        /// <summary>
        /// NJ uses this on a field's relative path; when it matches, its named groups give an
        /// attribute path and an optional prefix.
        /// </summary>
        static readonly Regex _functionRegex = new Regex(BWU.J(513267), RegexOptions.Compiled);
        /// <summary>
        /// NJ uses this to rewrite matches inside a relative field path through a format template
        /// before the XPath lookup.
        /// </summary>
        static readonly Regex _cmsIdAttributeRegex = new Regex(BWU.J(513503), RegexOptions.Compiled);
        /// <summary>
        /// HJ uses this to detect a wrapper around the payload. On a match it removes as many
        /// leading characters as the named group's length, trims trailing ')' characters, and
        /// treats the rest as JSON.
        /// </summary>
        static readonly Regex _absoluteXPath = new Regex(BWU.J(513582), RegexOptions.Compiled | RegexOptions.CultureInvariant);
        static readonly Regex _cmsTablePathRegex = new Regex(BWU.J(513726), RegexOptions.Compiled);

        /// <summary>
        /// Gives each row a deterministic Id taken from its address field: the same text always
        /// produces the same Guid. Rows whose value is empty or whitespace keep their existing Id.
        /// </summary>
        private void IndexContent(CJT cmsList)
        {
            // Only the first field of type JD.DataTypes.Guid whose name lacks the excluded marker is used as
            // the address source. If no field qualifies, row ids are left as they are.
            Pelvedor.DataModel.AMDataField webAddressField = cmsList.PJ.FirstOrDefault(field =>
                object.Equals(field.DataTypeId, JD.DataTypes.Guid) && !field.Name.Contains(BWU.J(244534)));

            if (webAddressField == null)
                return;

            // A single hasher instance is reused for every row of the list and disposed at the
            // end.
            using (var managedSHA256 = new SHA256Managed())
            {
                foreach (var row in cmsList)
                {
                    var value = Global.DBString(row[webAddressField.Name]);

                    if (string.IsNullOrWhiteSpace(value))
                    {
                        continue;
                    }

                    var matchString = Encoding.UTF8.GetBytes(value);
                    // The Guid constructor needs exactly 16 bytes. SHA-256 produces 32, so only
                    // the first 16 are used; for example, two rows holding the same address text
                    // get identical Ids.
                    row.Id = new Guid(managedSHA256.ComputeHash(matchString).Take(16).ToArray());
                }
            }
        }

        /// <summary>
        /// Walks the item tree depth-first and collects into indexedCMSList the Guid values of
        /// arguments whose key ends with a fixed suffix. Contains keeps the list free of
        /// duplicates, and the null or empty check stops recursion at leaves with no children.
        /// </summary>
        private void CheckIndexExistence(IEnumerable<XGT> items, List<Guid> indexedCMSList)
        {
            if (items == null || items.FirstOrDefault() == null)
                return;

            // Materialised once so the sequence is not enumerated again after the FirstOrDefault
            // probe.
            var itemList = items.ToList();
            foreach (XGT item in itemList)
            {
                if (item.Arguments != null)
                {
                    foreach (var arg in item.Arguments)
                    {
                        // Only values already boxed as Guid count; a string holding a Guid is
                        // ignored.
                        if (arg.Key.EndsWith(BWU.J(487512)) && arg.Value is Guid)
                        {
                            var id = Global.DBGuid(arg.Value);
                            if (!indexedCMSList.Contains(id))
                                indexedCMSList.Add(id);
                        }
                    }
                }

                this.CheckIndexExistence(item.Children, indexedCMSList);
            }
        }

        /// <summary>
        /// Merges each recognised DataTable into a CMS list of the current application. A list with
        /// no existing match is added at once. With deleteOldData, a matching list is queued for
        /// replacement and keeps the old Id. Without it, the new rows are appended to the old list.
        /// Replacements are installed only after every table is built and every list has had akx
        /// called.
        /// </summary>
        public void WJ(DataSet value, PGT webservice, bool deleteOldData = true)
        {
            LST.G(BWU.J(121150), value);
            LST.G(BWU.J(234858), webservice);

            if (value == null)
                PET.GJ(BWU.J(112040), BWU.J(510304), new object[] { webservice.Name });

            // allData receives every list built here. tablesToReplace receives only those that
            // must replace an existing list once the loop ends.
            List<CJT> allData = new List<CJT>(), tablesToReplace = new List<CJT>();

            var applicationInfo = _applicationContext.SJ;

            // With no current application the method returns without merging anything or calling
            // PET.GJ.
            if (applicationInfo == null)
            {
                return;
            }
            // The webservice must be one of the current application's Webservices by Id; otherwise
            // PET.GJ is called and nothing is merged.
            if (!applicationInfo.Webservices.Any(w => w.Id == webservice.Id))
            {
                PET.GJ(BWU.J(510397), new object[0]);
                return;
            }

            // Ids referenced from item arguments. Here they serve only to report old contents that
            // are still referenced when their list is replaced.
            List<Guid> indexedCMSList = new List<Guid>();
            this.CheckIndexExistence(applicationInfo.Items, indexedCMSList);

            // Only tables whose name begins with the fixed prefix, compared case-insensitively,
            // are merged; their names are copied so the loop does not depend on value.Tables.
            List<string> tableNames = value.Tables.Cast<DataTable>()
                .Where(table => table.TableName.StartsWith(BWU.J(510579), StringComparison.OrdinalIgnoreCase))
                .Select(table => table.TableName)
                .ToList();

            foreach (var tableName in tableNames)
            {
                // The text after the last '_' is parsed as the definition Id; for a name "abc_def"
                // that is "def". A name without '_' gives LastIndexOf -1, so the whole name is
                // parsed.
                Guid definitionId = Global.DBGuid(tableName.Substring(tableName.LastIndexOf('_') + 1));
                RJT cmsListDefinition = webservice.DataTables.FirstOrDefault(definition => definition.Id == definitionId);
                if (cmsListDefinition == null)
                {
                    // A table whose Id matches no definition of this webservice is reported with
                    // that Id and skipped; the other tables still go on.
                    PET.GJ(BWU.J(510500), new object[] { definitionId });
                }
                else
                {
                    // cmsListName is the lowercased table name with the prefix text removed. The
                    // title appends a separator and the webservice Id, so the same list name from
                    // two webservices gives two different titles.
                    string cmsListName = tableName.ToLower().Replace(BWU.J(510579), string.Empty);
                    string title = string.Concat(cmsListName, BWU.J(134239), webservice.Id);

                    // The fresh Id stays only when no existing list matches; both merge branches
                    // below overwrite it with the old list's Id.
                    var newCMSTable = new CJT(webservice.ApplicationItem)
                    {
                        Id = Guid.NewGuid(),
                        Name = title,
                        IsActive = true,
                        DataTableId = definitionId,
                    };
                    newCMSTable.PJ = webservice.GetDataFieldsForDataTable(cmsListDefinition).Select<XJT, Pelvedor.DataModel.AMDataField>(field => field).ToList();
                    newCMSTable.PJ = cmsListDefinition;
                    newCMSTable.PJ = true;
                    newCMSTable.PJ = SGT.C;
                    newCMSTable.LoadData = null;

                    // Fills the new list with contents converted from the DataTable of the same
                    // name.
                    newCMSTable.AddRange(PTT.GJ<Pelvedor.CMSListContent>(value.Tables[tableName], BWU.J(252665)));

                    List<CJT> existingTables;
                    // The existing lists are copied under the CmsData lock, and the name search
                    // then runs on the copy outside the lock.
                    lock (applicationInfo.CmsData)
                    {
                        existingTables = applicationInfo.CmsData.Values.ToList();
                    }

                    // An existing list matches by full title or by the bare list name, and the
                    // first match wins. Lists with an empty name never match.
                    CJT oldCMSTable = existingTables.FirstOrDefault(table =>
                        !string.IsNullOrEmpty(table.Name) && (table.Name.Equals(newCMSTable.Name) || table.Name.Equals(cmsListName)));

                    // No existing list: contents point at the new list, take their Id from
                    // AMInternalId, and the list is added right away rather than queued.
                    if (oldCMSTable == null)
                    {
                        newCMSTable.ForEach(delegate (Pelvedor.CMSListContent content)
                        {
                            content.CMSListId = newCMSTable.Id;
                            content.Id = content.AMInternalId;
                        });
                        applicationInfo.AddCmsList(newCMSTable);
                    }
                    else if (deleteOldData)
                    {
                        // Queued, because replacement happens after the loop. Old contents whose
                        // Id is among the referenced ids are passed to PET.GJ along with their
                        // count.
                        tablesToReplace.Add(newCMSTable);
                        var indexedContents = oldCMSTable.Where(content => indexedCMSList.Contains(content.Id)).ToList();
                        if (indexedContents.Count > 0)
                            PET.GJ(BWU.J(112040), BWU.J(510602), new object[] { oldCMSTable.Name, indexedContents.Count, string.Join(BWU.J(133813), indexedContents) });

                        // Reusing the old Id lets the swap after the loop find and remove the old
                        // entry under this key. Contents re-pointed here keep the same CMSListId
                        // value as before.
                        newCMSTable.Id = oldCMSTable.Id;
                        newCMSTable.ForEach(delegate (Pelvedor.CMSListContent content)
                        {
                            content.CMSListId = newCMSTable.Id;
                            content.Id = content.AMInternalId;
                        });
                    }
                    else
                    {
                        // Append mode: the old list keeps its contents and gains the new ones. The
                        // new list object is still indexed and added to allData below.
                        newCMSTable.Id = oldCMSTable.Id;
                        newCMSTable.ForEach(delegate (Pelvedor.CMSListContent content)
                        {
                            content.CMSListId = newCMSTable.Id;
                            content.Id = content.AMInternalId;
                        });

                        oldCMSTable.AddRange(newCMSTable);
                    }

                    // Runs after content Ids were set from AMInternalId, so rows with an address
                    // value end up with the hash-based Id. Reversing the order would let
                    // AMInternalId overwrite the hashes.
                    IndexContent(newCMSTable);

                    allData.Add(newCMSTable);
                }
            }

            // akx runs on every list built, including those merged in append mode, before any
            // replacement is installed.
            allData.ForEach(cmsList => cmsList.akx());

            // For each replacement, the old list is marked SGT.T and removed under the lock, then
            // the new list is added outside the lock through AddCmsList.
            foreach (var cmsList in tablesToReplace)
            {
                lock (applicationInfo.CmsData)
                {
                    if (applicationInfo.CmsData.TryGetValue(cmsList.Id, out var oldList))
                    {
                        oldList.PJ = SGT.T;
                        applicationInfo.CmsData.Remove(oldList.Id);
                    }
                }
                applicationInfo.AddCmsList(cmsList);
            }

            tableNames.Clear();
        }

        /// <summary>
        /// Parses a raw response into a DataSet. Wrapped or marker-led text is treated as JSON.
        /// Other text is tried as XML twice, first leniently, then with DTD parsing and no
        /// resolver. Whatever has not returned by then is tried as a JSON object. Failures are
        /// reported and end in null; empty or whitespace input returns null at once.
        /// </summary>
        public DataSet HJ(PGT webservice, string contents)
        {
            LST.G(BWU.J(234858), webservice);
            if (string.IsNullOrWhiteSpace(contents))
                return null;

            bool isJson = false;
            contents = contents.Trim();
            // The trimmed text is matched, so surrounding whitespace does not hide the wrapper.
            var valueMatch = _absoluteXPath.Match(contents);
            if (valueMatch?.Success == true)
            {
                isJson = true;
                var json = contents.Remove(0, valueMatch.Groups[BWU.J(494988)].Value.Length).TrimEnd(')');

                contents = json;
            }

            // Text starting with the first marker is wrapped between two fixed strings before
            // parsing. Text starting with the second marker is already JSON. ParseLocalData
            // repeats the first rule, so the two must stay in step.
            if (contents.StartsWith(BWU.J(485367)))
            {
                contents = string.Concat(BWU.J(510657), contents, BWU.J(229176));
                isJson = true;
            }
            else if (contents.StartsWith(BWU.J(229173)))
                isJson = true;

            // First XML attempt: CheckCharacters is off, comments are dropped and any DTD is
            // ignored. A document that loads goes straight to NJ.
            if (!isJson)
            {
                try
                {
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(contents)))
                    {
                        using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings()
                        {
                            CheckCharacters = false,
                            IgnoreComments = true,
                            DtdProcessing = DtdProcessing.Ignore,
                        }))
                        {
                            var xml = XDocument.Load(reader, LoadOptions.None);
                            if (xml != null)
                                return NJ(webservice, xml);
                        }
                    }
                }
                catch (Exception error1)
                {
                    // Second attempt after the first throws. It ignores whitespace, parses the DTD
                    // with XmlResolver null so external references are not resolved, and reads
                    // from a StringReader instead of UTF-8 bytes.
                    PET.GJ(BWU.J(510674), new object[] { webservice.Name });
                    try
                    {
                        using (var textReader = new StringReader(contents))
                        using (XmlReader reader = XmlReader.Create(textReader, new XmlReaderSettings()
                        {
                            IgnoreWhitespace = true,
                            DtdProcessing = DtdProcessing.Parse,
                            XmlResolver = null,
                        }))
                        {
                            var xml = XDocument.Load(reader, LoadOptions.None);
                            if (xml != null)
                                return NJ(webservice, xml);
                        }
                    }
                    catch (Exception error2)
                    {
                        // When both XML attempts fail, both exceptions go to PET.GJ and control
                        // falls through to the JSON attempt below.
                        PET.GJ(BWU.J(510846), new object[] { webservice.Name, error2, error1 });
                    }
                }
            }

            // JObject.Parse needs an object at the root; a bare array throws and is reported. Text
            // reaches this point when flagged as JSON or when both XML attempts failed.
            try
            {
                JToken jSON = JObject.Parse(contents);

                if (jSON != null)
                    return ZJ(webservice, jSON);
            }
            catch (Exception error)
            {
                PET.GJ(BWU.J(511022), new object[] { webservice.Name, error });
            }

            // Outside Production, non-empty content that none of the parsers accepted is reported
            // through PET.O. The result is null in every environment.
            if (MRT.WJ != Pelvedor.AMEnvironment.Production)
            {
                if (!string.IsNullOrEmpty(contents))
                    PET.O(BWU.J(511164), new object[] { webservice.Name });
            }
            return null;
        }

        /// <summary>
        /// Takes the segment after the last ':' if there is one, otherwise the whole value, and
        /// formats it into a fixed template. For "ns:item" the template receives "item".
        /// </summary>
        string RemoveId(string val)
        {
            if (val.Contains(':'))
            {
                string str = BWU.J(511473);
                string[] strArray = val.Split(':');
                string lastResourceId = strArray.LastOrDefault();
                string locationId = string.Format(str, lastResourceId);
                return locationId;
            }
            else
            {
                string str = BWU.J(511473);
                string resourceId = string.Format(str, val);
                return resourceId;
            }
        }

        /// <summary>
        /// Splits an XPath on '/' and passes every segment through RemoveId, including the empty
        /// segment a leading '/' produces, then joins the results with a fixed separator. For
        /// "a/ns:b" the segments "a" and "b" are each formatted.
        /// </summary>
        string ConvertPath(string path)
        {
            string separator = BWU.J(87704);

            string[] splitAndCombine = path.Split('/');
            return string.Join(separator, splitAndCombine.Select(RemoveId));
        }

        /// <summary>
        /// Builds one DataTable per XML-backed data table of the webservice. Columns follow the
        /// table's fields. Each element selected by the table path becomes a row, and each cell is
        /// read through the field path made relative to that element. Generated or inherited ids
        /// fill empty id columns. Any exception is passed to PET.V, and the partly filled DataSet
        /// is still returned.
        /// </summary>
        public DataSet NJ(PGT webservice, XDocument document)
        {
            LST.G(BWU.J(234858), webservice);
            LST.G(BWU.J(137209), document);

            XmlNamespaceManager manager = null;
            var namespaces = webservice.NameSpaces;

            var dataSet = new DataSet(webservice.Name);
            Dictionary<string, Dictionary<int, XJT>> dictionary = new Dictionary<string, Dictionary<int, XJT>>();

            // A namespace manager exists only when at least one namespace is defined. Without it,
            // paths are used as written and ConvertPath is skipped.
            if (namespaces != null)
            {
                if (namespaces.Count > 0)
                {
                    manager = new XmlNamespaceManager(new NameTable());
                    foreach (var @namespace in namespaces)
                        manager.AddNamespace(@namespace.Prefix, @namespace.Uri);
                }
            }

            try
            {
                foreach (var table in webservice.DataTables)
                {
                    if (string.IsNullOrEmpty(table.Path) || !table.Path.StartsWith(BWU.J(236626)))
                    {
                        var fields = webservice.GetDataFieldsForDataTable(table).ToList();
                        // Definitions that format to the same name share one DataTable and one
                        // field map, so their rows end up in the same table.
                        var cmsTableName = string.Format(BWU.J(511365), table.Name, table.Id);
                        DataTable dataTable = null;
                        Dictionary<int, XJT> tableFields = null;
                        // -1 means the table has no such column, which turns off the id handling
                        // below.
                        int id_value_index = -1, fallBackValue_value_index = -1;

                        // When the table is reused, these indexes stay -1 because they are only
                        // set while columns are being built.
                        if (dataSet.Tables.Contains(cmsTableName))
                        {
                            dataTable = dataSet.Tables[cmsTableName];
                            tableFields = dictionary[cmsTableName];
                        }
                        else
                        {
                            dataTable = new DataTable(cmsTableName);
                            tableFields = new Dictionary<int, XJT>();
                            for (int i = 0; i < fields.Count; i++)
                            {
                                XJT field = fields[i];

                                // A duplicate field name is logged and skipped; tableFields is
                                // keyed by column index, so the keys have no gap.
                                if (dataTable.Columns.Contains(field.Name))
                                {
                                    PET.O(BWU.J(511402), new object[] { field.Name, i });
                                    continue;
                                }
                                // The key is the column's index taken before the add, so
                                // tableFields[i] always describes row[i] even when duplicate names
                                // were skipped.
                                tableFields.Add(dataTable.Columns.Count, field);
                                dataTable.Columns.Add(new DataColumn(field.Name));

                                // Both special column names are compared case-insensitively.
                                if (string.Equals(field.Name, BWU.J(225071), StringComparison.OrdinalIgnoreCase))
                                    id_value_index = dataTable.Columns.Count - 1;
                                else if (string.Equals(field.Name, BWU.J(185176), StringComparison.OrdinalIgnoreCase))
                                    fallBackValue_value_index = dataTable.Columns.Count - 1;
                            }

                            dictionary.Add(cmsTableName, tableFields);
                            dataSet.Tables.Add(dataTable);
                        }

                        // A missing path is reported through PET.GJ; the table still exists in the
                        // DataSet, with columns but no rows.
                        if (string.IsNullOrEmpty(table.Path))
                            PET.GJ(BWU.J(511518), new object[] { table.Name });
                        else
                        {
                            // With namespaces the table path is rewritten by ConvertPath; without
                            // them it is used as given.
                            var elements = manager != null
                                ? document.XPathSelectElements(ConvertPath(table.Path), manager).ToList()
                                : document.XPathSelectElements(table.Path).ToList();

                            if (elements != null)
                            {
                                // The table path is used as a regex, and its first occurrence is
                                // removed from each field path before leading '/' is trimmed. For
                                // table "/root/item" and field "/root/item/title" the relative
                                // path is "title".
                                var tablePath = new Regex(table.Path);
                                var fieldNames = tableFields.Select(w =>
                                    new { Index = w.Key, PlainPath = tablePath.Replace(w.Value.Path, string.Empty, 1).TrimStart('/'), });

                                // The keys run from 0 to Count-1 with no gaps, which is why the
                                // loop can use i both as a key and as a column index.
                                var pathsToIndex = fieldNames.ToDictionary(w => w.Index, w => w.PlainPath);

                                foreach (var element in elements)
                                {
                                    var row = dataTable.NewRow();
                                    for (int i = 0; i < pathsToIndex.Count; i++)
                                    {
                                        var lretur = pathsToIndex[i];

                                        // An empty relative path means the field is the row
                                        // element itself, so the element's full text is used,
                                        // passed through IZT.U for multilingual fields.
                                        if (string.IsNullOrEmpty(lretur))
                                            row[i] = tableFields[i].IsMultilingual ? IZT.U(element.Value) : element.Value;
                                        else if (_functionRegex.IsMatch(lretur))
                                        {
                                            // Function form: one group gives the attribute path,
                                            // and a second, optional group is placed between two
                                            // marker strings in front of it. The value is read
                                            // through XmlHelper.GetAttributeValue with "" as
                                            // default.
                                            var function = _functionRegex.Match(lretur);

                                            var path = function.Groups[BWU.J(511581)].Value;

                                            if (!string.IsNullOrEmpty(function.Groups[BWU.J(511608)].Value))
                                                path = string.Concat(BWU.J(229173), function.Groups[BWU.J(511608)].Value, BWU.J(229176), path);

                                            row[i] = tableFields[i].IsMultilingual ? IZT.U(Pelvedor.XmlHelper.GetAttributeValue(element, path, "", true)) : Pelvedor.XmlHelper.GetAttributeValue(element, path, "", true);
                                        }
                                        else
                                        {
                                            // Matches of the cms-id regex are rewritten through a
                                            // template before the XPath lookup relative to the row
                                            // element, using the namespace manager when there is
                                            // one.
                                            lretur = _cmsIdAttributeRegex.Replace(lretur, match => string.Format(BWU.J(215117), match.Groups[BWU.J(511581)].Value));
                                            var attribute = manager != null ? element.XPathSelectElement(lretur, manager) : element.XPathSelectElement(lretur);
                                            // If the XPath finds nothing, the fallback is a direct
                                            // child whose local name equals the unrewritten
                                            // relative path. When both miss, the cell stays
                                            // DBNull.
                                            if (attribute == null)
                                                attribute = element.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, pathsToIndex[i]));

                                            if (attribute != null)
                                                row[i] = tableFields[i].IsMultilingual ? IZT.U(attribute.Value) : attribute.Value;
                                        }
                                    }
                                    //fix AM ID fields

                                    if (id_value_index >= 0)
                                    {
                                        // An id column without a valid Guid gets a new one. It is
                                        // passed to PET.O and written back as an attribute on the
                                        // source element, so the caller's XDocument is changed.
                                        if (!Global.DBGuidNull(row[id_value_index]).HasValue)
                                        {
                                            row[id_value_index] = Guid.NewGuid();
                                            PET.O(BWU.J(91476), BWU.J(511627), new object[] { row[id_value_index] });
                                            // This is the attribute read from parents in the
                                            // fallback step below. Children handled in a later
                                            // table can therefore pick up ids generated here for
                                            // their parent elements.
                                            element.SetAttributeValue(XName.Get(BWU.J(511650)), row[id_value_index]);
                                        }
                                    }

                                    // An empty fallback column takes the parent element's id
                                    // attribute. A parent without one, or with Guid.Empty, leaves
                                    // the cell empty.
                                    if (fallBackValue_value_index >= 0)
                                    {
                                        if (!Global.DBGuidNull(row[fallBackValue_value_index]).HasValue)
                                        {
                                            //Check if the parent has the id attribute, we use it as the fallback value
                                            var parentId = Global.DBGuid(Pelvedor.XmlHelper.GetAttributeValue(element.Parent, BWU.J(511650), "", true));
                                            if (parentId != Guid.Empty)
                                                row[fallBackValue_value_index] = parentId;
                                        }
                                    }

                                    dataTable.Rows.Add(row);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Any exception stops parsing; tables and rows added so far stay in the returned
                // DataSet, which is never null.
                PET.V(error);
            }

            return dataSet;
        }

        /// <summary>
        /// Same as calling the overload with forceFromWeb false, so a cached copy may be used.
        /// </summary>
        public DataSet MJ(PGT webservice)
        {
            return MJ(webservice, false);
        }

        /// <summary>
        /// A non-live GET service reads the local file and goes no further. A provider that fails
        /// authentication yields null. Otherwise FireOnPreExecute runs, then GET goes through the
        /// cache and any other method is posted. Posting always returns null; its outcome arrives
        /// later through the webservice's events.
        /// </summary>
        public DataSet MJ(PGT webservice, bool forceFromWeb)
        {
            LST.G(BWU.J(234858), webservice);

            if (!webservice.IsLive)
            {
                if (webservice.HttpMethod == JD.DataProviderMethod.GET)
                    return LoadLocalData(webservice);
            }

            if (webservice.IsLive)
                LST.G(BWU.J(511675), webservice.Url);

            bool success;

            if (webservice.ServiceProvider != null)
            {
                success = true;
                // The true assignment is overwritten by the out parameter, so only
                // AuthenticateServiceProvider's result decides.
                AuthenticateServiceProvider(webservice, out success);
                if (!success)
                    return null;
            }

            // Raised only after authentication succeeded and before any request is built.
            webservice.FireOnPreExecute();

            JD.DataProviderMethod method = webservice.HttpMethod;
            if (method == JD.DataProviderMethod.GET)
                return GetWithCache(webservice, forceFromWeb);
            PostData(webservice);

            return null;
        }

        /// <summary>
        /// Refreshes only live GET services. The return value of RefreshInBackground is not used;
        /// callers learn the outcome through the next-page events raised by OnRefreshCompleted and
        /// OnRefreshFailed.
        /// </summary>
        public void KJ(PGT webservice)
        {
            LST.G(BWU.J(511704), webservice);

            if (!webservice.IsLive || webservice.HttpMethod != JD.DataProviderMethod.GET)
                return;

            var result = RefreshInBackground(webservice);
        }

        /// <summary>
        /// Checks through UCT.amt that the file named after the webservice Id exists, reads it into
        /// memory, and hands the bytes to ParseLocalData. Any exception, including one from a
        /// buffer shorter than two bytes, goes to PET.V and yields null.
        /// </summary>
        DataSet LoadLocalData(PGT webservice)
        {
            try
            {
                if (!UCT.amt(_applicationContext.SJ, string.Format(BWU.J(255068), webservice.Id)))
                {
                    PET.V(BWU.J(234858), BWU.J(511725), new object[0]);
                    return null;
                }

                var responseStream = new MemoryStream();
                try
                {
                    // The file is read through FPT.Z.N into the in-memory stream.
                    UCT.X(_applicationContext.SJ, string.Format(BWU.J(255068), webservice.Id), FPT.Z.N, responseStream);
                    var buffer = responseStream.ToArray();

                    // Buffers whose first two bytes are 80 and 75 go through NVT.G before parsing;
                    // all others are parsed as read.
                    if (buffer[0] == 80 && buffer[1] == 75)
                    {
                        var uncompressedStream = NVT.G(buffer);
                        try
                        {
                            return ParseLocalData(webservice, uncompressedStream.ToArray());
                        }
                        finally
                        {
                            uncompressedStream?.Dispose();
                        }
                    }
                    return ParseLocalData(webservice, buffer);
                }
                finally
                {
                    responseStream?.Dispose();
                }
            }
            catch (Exception error)
            {
                PET.V(error);
            }

            return null;
        }

        /// <summary>
        /// Decodes the bytes with the encoding PHT.G reports, where null means no data, and parses
        /// them as a JSON object through ZJ. A non-null result is merged into the CMS lists through
        /// WJ with replacement before it is returned. Parse exceptions are not caught here and
        /// reach LoadLocalData.
        /// </summary>
        DataSet ParseLocalData(PGT webservice, byte[] buffer)
        {
            var encoding = PHT.G(buffer);
            if (encoding == null)
                return null;

            var contents = encoding.GetString(buffer);
            if (!string.IsNullOrEmpty(contents))
            {
                contents = contents.Trim();
                // Same wrapping rule as HJ for text starting with the first marker; there is no
                // XML path here.
                if (contents.StartsWith(BWU.J(485367)))
                    contents = BWU.J(510657) + contents + BWU.J(229176);

                JToken jSON = JObject.Parse(contents);
                if (jSON != null)
                {
                    var value = ZJ(webservice, jSON);
                    if (value != null)
                    {
                        WJ(value, webservice, true);
                        return value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sends a non-GET request without the cache. It builds the URL, headers and body, applies
        /// provider-specific headers, query parameters and URL or header signing, then sends on a
        /// background task. The method returns before any response arrives.
        /// </summary>
        void PostData(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);

            var webserviceUrl = webservice.BuildUrl();
            if (webservice.ServiceProvider != null)
            {
                if (webservice.ServiceProvider.O == Pelvedor.ServiceProviderType.Salesforce)
                {
                    var social = new CDU(webservice.ServiceProvider);
                    webserviceUrl = social.O(webserviceUrl);
                }
            }

            // The URL from BuildUrl, rewritten for one provider type, is the starting point;
            // headers and body are added in that order.
            var request = new RFT(webserviceUrl, webservice.HttpMethod).Q(webservice.BuildWebHeaderParameters()).Q(webservice.BuildBody());

            // Three retries are set only when the webservice asks for them; otherwise the request
            // default applies.
            if (webservice.RetryOnFailure)
                request.RetriesOnFailure = 3;

            CHT.G(request.Body, delegate (string arguments)
            {
                var contentType = string.Empty;
                // Form-url-encoded bodies get one content type, and every other body type gets the
                // other value.
                switch (webservice.BodyContentType)
                {
                    case JD.ContentTypeBody.FormUrlEncoded:
                        contentType = BWU.J(506261);
                        break;
                    default:
                        contentType = BWU.J(495074);
                        break;
                }
                request.I(BWU.J(468589), contentType);
            });

            // Progress reported by the request is forwarded to the webservice as percentage and
            // message.
            request.C += delegate (object sender, LOJ arguments)
            {
                webservice.FireOnProgress(arguments.Percentage, arguments.Message);
            };

            // Custom providers add nothing here. Other providers add their headers and query
            // parameters; OAuth1 then replaces the whole URL, and OAuth1OneLegged generates a
            // header, stores it on the provider, and sets a trimmed copy on the request.
            if (webservice.ServiceProvider != null)
            {
                if (webservice.ServiceProvider.O != Pelvedor.ServiceProviderType.Custom)
                {
                    var customHeaders = webservice.ServiceProvider.Y(webservice);
                    if (customHeaders != null)
                        request.Q(customHeaders);

                    var providerParameters = webservice.ServiceProvider.O.Where(parameter => parameter.ParameterType == BJT.Query).ToList();
                    if (providerParameters.Count > 0)
                    {
                        foreach (var parameter in providerParameters)
                            request.X(parameter.Name, Global.DBString(parameter.Value ?? parameter.DefaultValue));
                    }

                    if (webservice.ServiceProvider.O == Pelvedor.ServiceProviderType.OAuth1)
                    {
                        var social = new EDT(webservice.ServiceProvider);
                        request.Url = social.O(webservice).ToString();
                    }
                    else if (webservice.ServiceProvider.O == Pelvedor.ServiceProviderType.OAuth1OneLegged)
                    {
                        var social = new EDT(webservice.ServiceProvider);
                        var authenticationOAuthHeader = Pelvedor.OAuthUtil.GenerateHeader(new Uri(request.ToString()), social.JJ, social.TJ, social.O, social.GJ, BWU.J(505417));
                        if (authenticationOAuthHeader != null)
                        {
                            social.O(BWU.J(303360), authenticationOAuthHeader, true);
                            request.I(BWU.J(303360), authenticationOAuthHeader.Replace(BWU.J(511768), string.Empty));
                        }
                    }
                }
            }

            // Runs on the thread pool. A null result raises no event. Success parses the result
            // only when the webservice has data tables, otherwise it reports success with null.
            // Cancellation and errors, including exceptions thrown here, go to the matching Fire*
            // method.
            Task.Run(() =>
            {
                try
                {
                    ExternalWebCallResult result = _webClient.G(request);
                    if (result != null)
                    {
                        if (result.Error == null && !result.Cancelled)
                        {
                            DataSet data = null;
                            // The local variable data is assigned inside the callback, so
                            // FireOnSuccess sees the parsed DataSet or null.
                            CHT.G(result.Result, delegate (string contents)
                            {
                                if (webservice.DataTables.Count > 0)
                                    data = HJ(webservice, contents);
                            });
                            webservice.FireOnSuccess(data);
                            return;
                        }

                        // Cancellation takes precedence; an error is reported only when the call
                        // was not cancelled.
                        if (result.Cancelled)
                            webservice.FireOnCancelled();
                        else
                            webservice.FireOnFailed(result.Error);
                    }
                }
                catch (Exception error)
                {
                    webservice.FireOnFailed(error);
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Resets paging first, so the request ID and URL are built for the first page. The
        /// completion and failure handlers are attached before asking the cache, so a fetch that
        /// finishes later still reaches FireOnSuccess or FireOnFailed.
        /// </summary>
        DataSet GetWithCache(PGT webservice, bool forceFromWeb)
        {
            webservice.ResetPagingParameter();
            BSJ request = CreateRequest(webservice);
            request.RequestCompleted += new EventHandler<MSJ>(OnRequestCompleted);
            request.RequestFailed += new EventHandler<MSJ>(OnRequestFailed);

            // A non-null result returns at once; forceFromWeb is passed to the cache unchanged.
            DataSet data = _webservicesCache.RequestData(request, forceFromWeb);
            if (data != null)
                return data;

            // An existing entry under the request ID is returned after PET.GJ is called, even
            // though RequestData returned null.
            if (_webservicesCache.Exists(request.ID))
            {
                PET.GJ(BWU.J(219355), BWU.J(511799), new object[] { request.ID });
                return _webservicesCache[request.ID];
            }

            // As a last resort, content stored on the webservice under a fixed key is parsed
            // through HJ, and the result may be null.
            data = HJ(webservice, webservice[BWU.J(91476)]);
            PET.GJ(BWU.J(219355), BWU.J(511828), new object[] { request.ID });
            return data;
        }

        /// <summary>
        /// Loads the next page when PrepareNextPageIfAvailable provides one. The request's URL and
        /// ID are adjusted to that page, the cache is forced to fetch, and the outcome is reported
        /// through OnRefreshCompleted or OnRefreshFailed. Without a next page, FireOnNextPageFailed
        /// is raised with null. The return value is always null.
        /// </summary>
        DataSet RefreshInBackground(PGT webservice)
        {
            LST.G(BWU.J(511704), webservice);

            string value = string.Empty;
            Guid dataTypeId = Guid.Empty;
            // value holds the next-page value, and dataTypeId says whether it is a token or a URL.
            if (webservice.PrepareNextPageIfAvailable(out value, out dataTypeId))
            {
                BSJ request = CreateRequest(webservice);
                // A parameter of type JD.DataTypes.NextPageToken is reset before the refresh.
                if (dataTypeId == JD.DataTypes.NextPageToken)
                {
                    var parameter = webservice.InputParameters.FirstOrDefault(p => p.DataTypeId.HasValue && p.DataTypeId.Value == JD.DataTypes.NextPageToken);
                    if (parameter != null)
                        parameter.C(null, true);
                }

                if (request != null)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Only a URL-type value replaces the request URL. A token leaves the URL
                        // that CreateRequest built from the webservice.
                        if (dataTypeId == JD.DataTypes.NextPageUrl)
                            request.URL = value;
                    }

                    PET.GJ(BWU.J(511859), BWU.J(511880), new object[] { request.ID, request.URL });
                    string oldId = request.ID;
                    // TLT.G combines the configuration ID with hashes of the webservice Id and the
                    // page value, so each page gets its own cache key. The new ID and the old one
                    // are both reported when they differ.
                    string newId = TLT.G(new int[] { webservice.GetIdForCurrentConfiguration(), CHT.G((object)webservice.Id), CHT.G((object)value) }).ToString();
                    if (newId != oldId)
                    {
                        request.ID = newId;
                        PET.GJ(BWU.J(511859), BWU.J(511947), new object[] { oldId, request.ID, request.URL });
                    }

                    // Clearing OutputPath here changes only this page request, not the one built
                    // for the first page.
                    request.OutputPath = string.Empty;
                    request.RequestCompleted += new EventHandler<MSJ>(OnRefreshCompleted);
                    request.RequestFailed += new EventHandler<MSJ>(OnRefreshFailed);
                    // true forces a fetch; the immediate return value is not used because results
                    // come through the refresh handlers.
                    var data = _webservicesCache.RequestData(request, true);
                }
            }
            else
                webservice.FireOnNextPageFailed((Exception)null);

            return null;
        }

        /// <summary>
        /// Non-live services report DateTime.MinValue. Live ones return the age the cache reports
        /// for the request CreateRequest builds now.
        /// </summary>
        public DateTime QJ(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);
            if (!webservice.IsLive)
                return DateTime.MinValue;

            LST.G(BWU.J(511675), webservice.Url);
            return _webservicesCache.GetDataAge(CreateRequest(webservice));
        }

        /// <summary>
        /// Returns the cache's local file path for the request; the empty-string branch would apply
        /// only to a null request.
        /// </summary>
        public string XJ(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);
            BSJ request = CreateRequest(webservice);
            if (request != null)
                return _webservicesCache.LocalFile(request);

            return string.Empty;
        }

        /// <summary>
        /// Reports whether the cache still has the request built from the current configuration in
        /// progress.
        /// </summary>
        public bool RJ(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);
            BSJ request = CreateRequest(webservice);
            if (request != null)
                return _webservicesCache.IsPending(request);

            return false;
        }

        /// <summary>
        /// Rebuilds the cache for a different application. A null new application and an unchanged
        /// DrawingNo both keep the current cache.
        /// </summary>
        void Handle_ApplicationChanged(object sender, XPT e)
        {
            if (e.NewApplication == null)
                return;

            if (e.OldApplication != null)
            {
                if (string.Equals(e.NewApplication.DrawingNo, e.OldApplication.DrawingNo))
                    return;
            }

            // The old cache's memory is cleared with false before it is replaced. The new instance
            // uses the same callbacks, folder and timeout rule as the constructor.
            if (_webservicesCache != null)
                _webservicesCache.ClearMemoryCache(false);

            _webservicesCache = new HSJ<string, DataSet>(null, new CSJ<string, DataSet>(ProcessDownloadedData),
                new DSJ<string, DataSet>(LoadCachedData),
                Path.Combine(OST.Current.BaseDir, BWU.J(512012)));
            _webservicesCache.Timeout = MRT.EJ ? TimeSpan.FromMinutes(5) : TimeSpan.FromMinutes(15);
        }

        /// <summary>
        /// Walks splitValues from index onward. The token CHT.G returns for the segment is added to
        /// tokenChildren at the last segment; an array fans out into its elements and an object is
        /// followed into. A null lookup, or a non-container before the last segment, ends that
        /// branch without adding anything.
        /// </summary>
        void BuildToken(int index, string[] splitValues, JToken jToken, List<JToken> tokenChildren)
        {
            LST.D(BWU.J(512035), index, 0);
            LST.G((object[])splitValues);
            LST.G(BWU.J(262126), jToken);
            LST.G(BWU.J(512056), tokenChildren);

            var segment = splitValues[index];
            var jTokenNecessary = CHT.G(jToken, segment);
            if (jTokenNecessary != null)
            {
                // Reaching the last segment adds the token itself, whatever its kind, and stops
                // that branch.
                if (index == splitValues.Length - 1)
                {
                    tokenChildren.Add(jTokenNecessary);
                    return;
                }
                // Each array element is walked with the next segment, so one path can add many
                // tokens.
                var jTokenParent = jTokenNecessary as JArray;
                if (jTokenParent != null)
                {
                    foreach (var jTokenWithParent in jTokenParent)
                        BuildToken(index + 1, splitValues, jTokenWithParent, tokenChildren);
                }

                var jObject = jTokenNecessary as JObject;
                if (jObject != null)
                    BuildToken(index + 1, splitValues, jObject, tokenChildren);
            }
        }

        /// <summary>
        /// Reads a cached file back through MRT.MitaDex.amh with the same FPT.Z.N that
        /// ProcessDownloadedData uses to compress; the request argument is not used.
        /// </summary>
        DataSet LoadCachedData(string location, global::Pelvedor.ICacheRequest<string> request)
        {
            return MRT.MitaDex.amh(location, FPT.Z.N, null);
        }

        /// <summary>
        /// Calls TJ on the provider, sets success from the provider's flag, then sends the provider
        /// to the matching login routine. Provider types not listed have their parameters copied
        /// onto the webservice instead.
        /// </summary>
        void AuthenticateServiceProvider(PGT webservice, out bool success)
        {
            LST.G(BWU.J(234858), webservice);
            LST.G(BWU.J(512077), webservice.ServiceProvider);
            webservice.ServiceProvider.TJ();
            success = !webservice.ServiceProvider.O;
            // The default case sits in the middle of the switch, but C# still applies it only to
            // types without their own case.
            switch (webservice.ServiceProvider.O)
            {
                case Pelvedor.ServiceProviderType.OAuth1:
                case Pelvedor.ServiceProviderType.OAuth1OneLegged:
                    LoginUsingOAuth1ServiceProvider(webservice, new EDT(webservice.ServiceProvider), webservice.ServiceProvider.O);
                    return;
                default:
                    AddServiceProviderParameters(webservice);
                    return;
                case Pelvedor.ServiceProviderType.OAuth2:
                case Pelvedor.ServiceProviderType.Salesforce:
                    LoginUsingOAuth2ServiceProvider(webservice, new YDT(webservice.ServiceProvider), webservice.ServiceProvider.O);
                    return;
                case Pelvedor.ServiceProviderType.StaticLogin:
                    LoginUsingStaticLoginServiceProvider(webservice);
                    return;
                case Pelvedor.ServiceProviderType.Basic:
                    LoginUsingBasicServiceProvider(webservice);
                    return;
            }
        }

        /// <summary>
        /// Copies provider parameters onto the webservice's inputs. A parameter already present
        /// with the same name, compared case-insensitively, and the same parameter type is skipped.
        /// </summary>
        void AddServiceProviderParameters(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);
            foreach (var parameter in webservice.ServiceProvider.O)
            {
                // Matching needs both name and type, so one name can appear twice with different
                // parameter types.
                if (!webservice.InputParameters.Any(p => string.Equals(p.Name, parameter.Name, StringComparison.OrdinalIgnoreCase) && p.ParameterType == parameter.ParameterType))
                    webservice.InputParameters.Add(parameter);
            }
        }

        /// <summary>
        /// Builds the cache request for the current configuration. The ID comes from
        /// GetIdForCurrentConfiguration, and the webservice Id hash is mixed in unless the service
        /// uses a static definition. The webservice object and a bool flag go into Arguments for
        /// ProcessDownloadedData and the event handlers. Provider headers, query parameters and
        /// OAuth1 signing are applied. Two default headers are added only when not already present.
        /// </summary>
        BSJ CreateRequest(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);
            LST.G(BWU.J(511675), webservice.Url);

            var requestUrl = webservice.BuildUrl();
            int requestId = webservice.GetIdForCurrentConfiguration();
            int baseRequestId = requestId;

            if (webservice.ServiceProvider != null)
            {
                if (webservice.ServiceProvider.O == Pelvedor.ServiceProviderType.Salesforce)
                {
                    var social = new CDU(webservice.ServiceProvider);
                    requestUrl = social.O(requestUrl);
                }
            }

            // Mixing in the Id hash keeps webservices with equal configurations from sharing a
            // cache entry.
            if (!webservice.IsBasedOnStaticDefinition)
                requestId = TLT.G(new int[] { requestId, webservice.Id.GetHashCode() });

            // The ID string names the output file, with a fixed suffix appended.
            var request = new BSJ(requestId.ToString(), requestUrl, string.Concat(requestId.ToString(), BWU.J(252370)), webservice.Name);
            request.Arguments[BWU.J(512130)] = webservice;
            request.Arguments[BWU.J(512167)] = Global.DBBool(webservice[BWU.J(512167)]);

            // Only when the ID was changed above, and caching is not disabled, does the request
            // get a fallback path in a folder named after the webservice, built from the base ID.
            if (requestId != baseRequestId)
            {
                if (!webservice.DisableCaching)
                    request.FallBackOutputPath = Path.Combine(webservice.Name, string.Format(BWU.J(242766), baseRequestId));
            }

            request.WebHeaderCollection = webservice.BuildWebHeaderParameters();

            if (webservice.ServiceProvider != null)
            {
                if (webservice.ServiceProvider.O != Pelvedor.ServiceProviderType.Custom)
                {
                    var customHeaders = webservice.ServiceProvider.Y(webservice);
                    if (customHeaders != null)
                    {
                        if (request.WebHeaderCollection == null)
                            request.WebHeaderCollection = customHeaders;
                        else
                            request.WebHeaderCollection.Add(customHeaders);
                    }

                    // Query-type provider parameters are appended to the URL's existing query. A
                    // null Value falls back to DefaultValue, and names already present gain a
                    // second value.
                    var providerParameters = webservice.ServiceProvider.O.Where(parameter => parameter.ParameterType == BJT.Query).ToList();
                    if (providerParameters.Count > 0)
                    {
                        // The query is rebuilt from the URL chosen above, which for the one
                        // special provider type is already the rewritten URL.
                        var uriBuilder = new UriBuilder(requestUrl);
                        var query = HttpUtility.ParseQueryString(uriBuilder.Query);
                        foreach (var parameter in providerParameters)
                            query.Add(parameter.Name, Global.DBString(parameter.Value ?? parameter.DefaultValue));

                        uriBuilder.Query = query.ToString();
                        request.URL = uriBuilder.Uri.ToString();
                    }

                    // OAuth1 replaces the whole URL with the provider's signed version, discarding
                    // the query built just before.
                    if (webservice.ServiceProvider.O == Pelvedor.ServiceProviderType.OAuth1)
                    {
                        var social = new EDT(webservice.ServiceProvider);
                        request.URL = social.O(webservice).ToString();
                    }
                    else if (webservice.ServiceProvider.O == Pelvedor.ServiceProviderType.OAuth1OneLegged)
                    {
                        var social = new EDT(webservice.ServiceProvider);
                        // The one-legged header is signed over request.URL as it stands at this
                        // point, so it must come after the query parameters are added.
                        var authenticationOAuthHeader = Pelvedor.OAuthUtil.GenerateHeader(new Uri(request.URL), social.JJ, social.TJ, social.O, social.GJ, BWU.J(505417));
                        if (authenticationOAuthHeader != null)
                        {
                            social.O(BWU.J(303360), authenticationOAuthHeader, true);
                            request.WebHeaderCollection.Remove(BWU.J(303360));
                            request.WebHeaderCollection.Add(authenticationOAuthHeader);
                        }
                    }
                }
            }

            // The default headers need a collection, so one is created when neither the webservice
            // nor the provider supplied headers.
            if (request.WebHeaderCollection == null)
                request.WebHeaderCollection = new WebHeaderCollection();

            // Each default header is added only when its name is absent, so values set by the
            // webservice or provider win.
            if (!request.WebHeaderCollection.AllKeys.Contains(BWU.J(468439)))
                request.WebHeaderCollection.Add(BWU.J(468439), BWU.J(468452));

            if (!request.WebHeaderCollection.AllKeys.Contains(BWU.J(93457)))
                request.WebHeaderCollection.Add(BWU.J(93457), BWU.J(138280));

            return request;
        }

        void LoginUsingOAuth1ServiceProvider(PGT webservice, EDT oauthProvider, bool showLogin = false)
        {
            LST.G(BWU.J(234858), webservice);
            LST.G(BWU.J(512202), oauthProvider);
        }

        /// <summary>
        /// Sets up OAuth2 login without blocking. The login view's callback stores the returned
        /// values on the provider and re-executes the webservice. A one-shot failure handler
        /// restarts authentication on 401. The modal is shown only when showLogin is true, and
        /// closing it reports cancellation.
        /// </summary>
        void LoginUsingOAuth2ServiceProvider(PGT webservice, YDT oauthProvider, bool showLogin = false)
        {
            LST.G(BWU.J(234858), webservice);
            LST.G(BWU.J(512245), oauthProvider);

            var navigation = Pelvedor.IoC.ServiceLocator.Default.Resolve<HWJ>();
            var applicationContext = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();
            // The view's parent comes from the context resolved through the service locator, not
            // from the injected field.
            var loginView = WFJ.YKT(applicationContext.LJ, oauthProvider, delegate (Dictionary<string, string> arguments)
            {
                webservice.ServiceProvider.O(arguments);
                var cmsLists = webservice.Execute(true);
            });

            // Declared before it is assigned so the delegate can unsubscribe itself from KT.
            EventHandler<SOJ> onFailed = null;
            onFailed = delegate (object sender, SOJ e)
            {
                bool unauthorized = false;
                // A 401 from either WebException or HttpRequestException counts as unauthorized;
                // any other failure only detaches the handler.
                var webException = e.Exception as WebException;
                if (webException != null)
                {
                    var response = webException.Response as HttpWebResponse;
                    unauthorized = response != null && response.StatusCode == HttpStatusCode.Unauthorized;
                }

                var requestException = e.Exception as HttpRequestException;
                // NSJ.ajs supplies the status compared with 401 for HttpRequestException.
                unauthorized |= requestException != null && 401 == NSJ.ajs(requestException);

                if (unauthorized)
                {
                    EventHandler onAuthenticated = null;
                    EventHandler onReset = null;
                    onAuthenticated = delegate
                    {
                        var cmsLists = webservice.Execute(true);
                        oauthProvider.N -= onAuthenticated;
                    };
                    onReset = delegate
                    {
                        foreach (var parameter in ((IDT)oauthProvider).O)
                            oauthProvider.O(parameter.Name, null, true);

                        oauthProvider.TJ();
                        oauthProvider.Q -= onReset;
                        webservice.ServiceProvider.TJ();
                        var cmsLists = webservice.Execute(true);
                    };
                    // Removing before adding keeps repeated failures from stacking duplicate
                    // handlers. onAuthenticated re-executes and detaches itself. onReset clears
                    // every provider parameter, calls TJ on both providers, and re-executes.
                    oauthProvider.N -= onAuthenticated;
                    oauthProvider.Q -= onReset;
                    oauthProvider.N += onAuthenticated;
                    oauthProvider.Q += onReset;
                    oauthProvider.V(webservice.ServiceProvider);
                }

                // The handler detaches after the first failure it sees, whether or not that
                // failure was a 401.
                webservice.KT -= onFailed;
            };
            webservice.KT -= onFailed;
            webservice.KT += onFailed;

            // Without showLogin, only the failure hook is installed and no view is shown here.
            if (showLogin)
            {
                navigation.R(loginView, new ModalViewOptions()
                {
                    IsAnimated = true,
                    IsStylingEnabled = false,
                    ModalViewStyle = ModalViewStyle.FlipHorizontal,
                    OnClose = delegate
                    {
                        webservice.FireOnFailed(new OperationCanceledException(BWU.J(597257)));
                    },
                });
            }
        }

        /// <summary>
        /// Static login needs a provider with username and password parameters, matched by exact
        /// name; a missing one is reported and ends the method. After each execution the
        /// credentials are cleared and TJ is called. Unless the provider's flag stops it, a login
        /// modal is shown whose submit stores the credentials and executes the webservice.
        /// </summary>
        void LoginUsingStaticLoginServiceProvider(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);

            var serviceProvider = webservice.ServiceProvider;
            if (serviceProvider == null)
            {
                PET.GJ(BWU.J(512288), new object[0]);
                return;
            }

            var username = serviceProvider.O.FirstOrDefault(parameter => string.Equals(parameter.Name, BWU.J(243411)));
            if (username == null)
            {
                PET.GJ(BWU.J(512484), new object[0]);
                return;
            }

            var password = serviceProvider.O.FirstOrDefault(parameter => string.Equals(parameter.Name, BWU.J(222071)));
            if (password == null)
            {
                PET.GJ(BWU.J(512597), new object[0]);
                return;
            }

            // Runs once after the next execution, detaching itself from XT first. It re-executes
            // only for the OAuth1, OAuth2 and one further provider type.
            EventHandler onExecuted = null;
            onExecuted = delegate
            {
                webservice.XT -= onExecuted;
                serviceProvider.O(BWU.J(243411), null, true);
                serviceProvider.O(BWU.J(222071), null, true);
                serviceProvider.TJ();
                if (serviceProvider.O == Pelvedor.ServiceProviderType.OAuth1
                    || serviceProvider.O == Pelvedor.ServiceProviderType.OAuth2
                    || serviceProvider.O == Pelvedor.ServiceProviderType.Salesforce)
                {
                    var cmsLists = webservice.Execute();
                }
            };
            webservice.XT -= onExecuted;
            webservice.XT += onExecuted;

            // The XT handler above stays attached even when this return skips the login view.
            if (!serviceProvider.O)
            {
                PET.JJ(BWU.J(512710), new object[0]);
                return;
            }

            PET.TJ(BWU.J(512757), new object[0]);

            // On submit, the credentials are written to the provider, TJ is called and the
            // webservice executes; returning true accepts the input.
            var loginView = THT.J(UBJ.YKT(MRT.HRT.V.LJ, IZT.U[BWU.J(91632)], IZT.U[BWU.J(203747)], IZT.U[BWU.J(512816)], false,
                delegate (string user, string pass)
                {
                    serviceProvider.O(BWU.J(243411), user, true);
                    serviceProvider.O(BWU.J(222071), pass, true);
                    serviceProvider.TJ();
                    var cmsLists = webservice.Execute();
                    return true;
                }, null), BWU.J(196960), true);

            Pelvedor.AppData.Services.IUIService.ShowModalView(loginView, new ModalViewOptions()
            {
                IsAnimated = true,
                IsStylingEnabled = true,
                ModalViewStyle = ModalViewStyle.CoverVertical,
                OnClose = delegate
                {
                    webservice.FireOnFailed(new OperationCanceledException(BWU.J(597348)));
                },
            });
        }

        /// <summary>
        /// Basic login uses a marker entry on the provider's ApplicationItem to tell whether
        /// credentials were just submitted. An existing login view under the current parent is
        /// reused. A new view gets success and failure hooks that clear the marker. The modal is
        /// shown only while the marker is not set.
        /// </summary>
        void LoginUsingBasicServiceProvider(PGT webservice)
        {
            LST.G(BWU.J(234858), webservice);

            var serviceProvider = webservice.ServiceProvider;
            if (serviceProvider == null)
            {
                PET.GJ(BWU.J(512869), new object[0]);
                return;
            }

            // When this ApplicationItem entry is set, nothing is done at all, not even the hooks.
            if (Global.DBBool(serviceProvider.ApplicationItem[BWU.J(251214)]))
                return;

            var authorization = serviceProvider.O.FirstOrDefault(parameter => string.Equals(parameter.Name, BWU.J(303360)));
            if (authorization == null)
            {
                PET.GJ(BWU.J(513061), new object[0]);
                return;
            }

            // After the next execution, the Authorization value is cleared and TJ is called. The
            // webservice is re-executed only when the marker was not set. The marker is then reset
            // in both cases.
            EventHandler onExecuted = null;
            onExecuted = delegate
            {
                webservice.XT -= onExecuted;
                serviceProvider.O(BWU.J(303360), null, true);
                serviceProvider.TJ();
                // The marker set by the submit callback stops a second execution right after the
                // one the submit started.
                if (!Global.DBBool(serviceProvider.ApplicationItem[BWU.J(513184)]))
                {
                    var cmsLists = webservice.Execute();
                }
                serviceProvider.ApplicationItem[BWU.J(513184)] = null;
            };
            webservice.XT -= onExecuted;
            webservice.XT += onExecuted;

            // Like static login, the XT handler is already attached when this early return is
            // taken.
            if (!serviceProvider.O)
                return;

            XGT parentView = MRT.HRT.V.LJ;
            // A login view already present under this parent is reused as is; in that case no new
            // failure or success hooks are attached.
            XGT loginView = UBJ.YKT(parentView);
            if (loginView == null)
            {
                var newLoginView = THT.J(UBJ.YKT(parentView, IZT.U[BWU.J(91632)], IZT.U[BWU.J(203747)], IZT.U[BWU.J(512816)], false,
                    delegate (string user, string pass)
                    {
                        PET.TJ(BWU.J(597423), new object[0]);
                        var credentials = new KDT() { BasicAuth = Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(user, BWU.J(136304), pass))) };
                        serviceProvider.O(BWU.J(303360), credentials, false);
                        serviceProvider.TJ();
                        serviceProvider.ApplicationItem[BWU.J(513184)] = BWU.J(83096);
                        var cmsLists = webservice.Execute();
                        return true;
                    }, null), BWU.J(196960), true);

                // One-shot handlers. Failure clears the marker and, for cancellation, passes
                // MRT.WJ to YW.LJ; success only clears the marker.
                EventHandler<SOJ> onFailed = null;
                onFailed = delegate (object sender, SOJ e)
                {
                    webservice.KT -= onFailed;
                    if (e.Exception is OperationCanceledException)
                        YW.LJ(MRT.WJ);

                    serviceProvider.ApplicationItem[BWU.J(513184)] = null;
                };
                webservice.KT -= onFailed;
                webservice.KT += onFailed;

                EventHandler<YOJ> onSucceeded = null;
                onSucceeded = delegate (object sender, YOJ e)
                {
                    webservice.HT -= onSucceeded;
                    serviceProvider.ApplicationItem[BWU.J(513184)] = null;
                };
                webservice.HT -= onSucceeded;
                webservice.HT += onSucceeded;

                loginView = newLoginView;
            }

            // Uses the same marker, so the view is not shown again while a submitted login is
            // running.
            bool showLogin = !Global.DBBool(serviceProvider.ApplicationItem[BWU.J(513184)]);
            if (showLogin)
            {
                Pelvedor.AppData.Services.IUIService.ShowModalView(loginView, new ModalViewOptions()
                {
                    IsAnimated = true,
                    IsStylingEnabled = true,
                    ModalViewStyle = ModalViewStyle.CoverVertical,
                    OnClose = delegate
                    {
                        // Closing the view counts as cancellation only when no credentials were
                        // submitted, which is judged by the marker.
                        if (!Global.DBBool(serviceProvider.ApplicationItem[BWU.J(513184)]))
                            webservice.FireOnFailed(new OperationCanceledException(BWU.J(597348)));
                    },
                });
            }
        }

        /// <summary>
        /// Cache callback for downloaded bytes. It decodes them, optionally stores a raw copy, and
        /// parses them through HJ. When parsing succeeds it replaces outputByte with a serialized
        /// and compressed DataSet, which LoadCachedData later reads back with the same FPT.Z.N.
        /// Without a webservice argument, or with empty content, it returns null.
        /// </summary>
        DataSet ProcessDownloadedData(byte[] data, global::Pelvedor.ICacheRequest<string> request, out byte[] outputByte)
        {
            LST.G(BWU.J(121150), data);
            LST.G(BWU.J(218753), request);

            // The raw bytes are the default output, so they are what the cache keeps when parsing
            // fails.
            outputByte = data;
            var webservice = request.GetArgument<PGT>(BWU.J(512130), null);
            if (webservice == null)
                return null;

            string contents = string.Empty;
            var encoding = PHT.G(data);
            // Non-UTF-8 data is decoded with the detected encoding and the text then passes
            // through PHT.G. UTF-8 data is read with StreamReader's default detection.
            if (encoding != Encoding.UTF8)
            {
                PET.TJ(BWU.J(513211), new object[] { encoding.WebName });
                using (var stream = new MemoryStream(data))
                using (var reader = new StreamReader(stream, encoding))
                    contents = PHT.G(reader.ReadToEnd());
            }
            else
            {
                using (var stream = new MemoryStream(data))
                using (var reader = new StreamReader(stream))
                    contents = reader.ReadToEnd();
            }

            if (string.IsNullOrEmpty(contents))
                return null;

            // When the request's bool flag is set, the raw bytes are written to a subfolder beside
            // the output file. OutputPath is swapped only for that write and then restored.
            if (request.GetArgumentBool(BWU.J(512167), false))
            {
                var outputPath = request.OutputPath;
                // For OutputPath "dir/123.ext" the copy goes to "dir/<subfolder>/123.ext", where
                // <subfolder> is the fixed folder name.
                request.OutputPath = Path.Combine(Path.GetDirectoryName(request.OutputPath), BWU.J(513250), Path.GetFileName(request.OutputPath));
                _webservicesCache.WriteToDisk(request, data);
                request.OutputPath = outputPath;
            }

            // Parsing happens after the raw copy is written, so the copy exists even when parsing
            // fails.
            var dataSet = HJ(webservice, contents);
            if (dataSet != null)
            {
                using (var serializedStream = new MemoryStream())
                {
                    JUT.Y(dataSet, serializedStream, true);
                    serializedStream.Position = 0;
                    using (var compressedStream = new MemoryStream())
                    {
                        FPT.Z.N.C(serializedStream, compressedStream);
                        outputByte = compressedStream.ToArray();
                    }
                }
            }

            return dataSet;
        }

        /// <summary>
        /// Completion of a first-page GET. Both handlers are detached before FireOnSuccess receives
        /// the DataSet the cache now holds for the request. Without a webservice argument it
        /// returns early and leaves the handlers attached.
        /// </summary>
        void OnRequestCompleted(object sender, MSJ e)
        {
            var webservice = e.Request.GetArgument<PGT>(BWU.J(512130), null);
            if (webservice == null)
                return;

            // Detaching both handlers ensures a request reports at most once through this pair.
            e.Request.RequestCompleted -= new EventHandler<MSJ>(OnRequestCompleted);
            e.Request.RequestFailed -= new EventHandler<MSJ>(OnRequestFailed);
            webservice.FireOnSuccess(_webservicesCache[e.Request]);
        }

        /// <summary>
        /// Next-page counterpart of OnRequestCompleted: it detaches the refresh pair and raises
        /// FireOnNextPageAvailable with the cached DataSet.
        /// </summary>
        void OnRefreshCompleted(object sender, MSJ e)
        {
            var webservice = e.Request.GetArgument<PGT>(BWU.J(512130), null);
            if (webservice == null)
                return;

            e.Request.RequestCompleted -= new EventHandler<MSJ>(OnRefreshCompleted);
            e.Request.RequestFailed -= new EventHandler<MSJ>(OnRefreshFailed);
            webservice.FireOnNextPageAvailable(_webservicesCache[e.Request]);
        }

        /// <summary>
        /// Detaches the refresh pair and passes the cache's exception to FireOnNextPageFailed.
        /// </summary>
        void OnRefreshFailed(object sender, MSJ e)
        {
            var webservice = e.Request.GetArgument<PGT>(BWU.J(512130), null);
            if (webservice == null)
                return;

            e.Request.RequestCompleted -= new EventHandler<MSJ>(OnRefreshCompleted);
            e.Request.RequestFailed -= new EventHandler<MSJ>(OnRefreshFailed);
            webservice.FireOnNextPageFailed(e.Exception);
        }

        /// <summary>
        /// Detaches the first-page pair and passes the cache's exception to FireOnFailed.
        /// </summary>
        void OnRequestFailed(object sender, MSJ e)
        {
            var webservice = e.Request.GetArgument<PGT>(BWU.J(512130), null);
            if (webservice == null)
                return;

            e.Request.RequestCompleted -= new EventHandler<MSJ>(OnRequestCompleted);
            e.Request.RequestFailed -= new EventHandler<MSJ>(OnRequestFailed);
            webservice.FireOnFailed(e.Exception);
        }
    }
}

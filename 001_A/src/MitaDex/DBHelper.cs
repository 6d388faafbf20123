/*
 * Converts between ADO.NET DataTables and typed object lists, and merges, appends, trims, moves,
 * cleans up and logs tables within DataSets. ConvertTo maps rows onto writable properties through
 * a per-column converter chosen from TypeMap, and the two ConvertToDataTable overloads build a
 * table from a CMSList or from a list of objects. MergeTable applies a change table to a target
 * table: it resolves the key and uncounted fields from the static TableInfo registry, matches rows
 * by primary key, and adds, updates or deletes rows according to an IsDeleted flag. TrimDataTable
 * reuses MergeTable and sets the shared static IsTrimming flag around that call, so MergeTable
 * does not re-add the columns it has just dropped. The Dump and Describe helpers write table
 * contents and structure to the log or to a string.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using Pelvedor;
using Pelvedor.DataModel;
using System.Reflection;

namespace MitaDex
{
    /// <summary>
    /// Helpers for converting, merging and inspecting DataTables.
    /// </summary>
    internal static class DBHelper
    {

        /// <summary>
        /// Per-table merge settings, looked up by TableName in TableInfo and read by both
        /// MergeTable overloads.
        /// </summary>
        internal class DBTableInfo
        {
            /// <summary>
            /// Sentinel SkipFields value: when SkipFields is exactly this one-element array,
            /// MergeTable still applies the changes but reports zero changed rows.
            /// </summary>
            internal static readonly string[] SkipEverything = new string[] { "*" };

            internal string TableName { get; set; }

            /// <summary>
            /// Column names whose differences are applied but not counted as a change; they are
            /// lowercased and added to NeverCountFields during a merge.
            /// </summary>
            internal string[] SkipFields { get; set; }

            /// <summary>
            /// Key columns used to match rows. A null value makes MergeTable fall back to
            /// DefaultPrimaryKey, while an empty array makes it refuse to merge and return 0.
            /// </summary>
            internal string[] PrimaryKey { get; set; }

            /// <summary>
            /// Copied onto the target DataTable.CaseSensitive by the one-argument MergeTable before
            /// merging.
            /// </summary>
            internal bool CaseSensitive { get; set; }

            /// <summary>
            /// When true and no trim is running, MergeTable first reshapes the target's columns to
            /// match the change table: it drops target columns that are missing from the changes
            /// and adds new ones by name and type.
            /// </summary>
            internal bool MergeColumns { get; set; }

            /// <summary>
            /// Creates an entry with an empty name and no skip fields, key or case sensitivity.
            /// </summary>
            internal DBTableInfo()
                : this(string.Empty)
            {
            }

            /// <summary>
            /// Defaults leave SkipFields and PrimaryKey null and case sensitivity off, so a bare
            /// entry merges on "Id" and counts every changed field except the NeverCountFields.
            /// </summary>
            internal DBTableInfo(string TableName, string[] SkipFields = null, string[] PrimaryKey = null, bool CaseSensitive = false)
            {
                this.TableName = TableName;
                this.SkipFields = SkipFields;
                this.PrimaryKey = PrimaryKey;
                this.CaseSensitive = CaseSensitive;
                this.MergeColumns = false;
            }
        }

        /// <summary>
        /// Supported types from System to DB types;
        /// </summary>
        private static readonly Type[] TypeMap = new Type[] {
            typeof(Guid),
            typeof(Guid?),
            typeof(double),
            typeof(double?),
            typeof(TimeSpan),
            typeof(TimeSpan?),
            typeof(string)
        };

        private static readonly Type[] TypeExtraConvertorsMap = new Type[] {
            typeof(CMSListContent)
        };

        /// <summary>
        /// The key MergeTable uses when the table has no TableInfo entry or its entry's PrimaryKey
        /// is null.
        /// </summary>
        internal static readonly string[] DefaultPrimaryKey = new string[] { "Id" };

        /// <summary>
        /// Name of the boolean column that marks a row as deleted. MergeTable matches it ignoring
        /// case, while CleanupDataSet looks it up through DataColumnCollection.IndexOf.
        /// </summary>
        internal static readonly string IsDeletedKey = "IsDeleted";

        /// <summary>
        /// Shared static flag set only by TrimDataTable around its MergeTable call, which
        /// suppresses the MergeColumns reshaping.
        /// </summary>
        private static bool IsTrimming = false;

        /// <summary>
        /// ToDictionary keys the entries by exact, case-sensitive table name and throws during type
        /// initialisation if two entries share a name. MenuStyleProperties has an empty key array,
        /// so MergeTable always returns 0 for it without applying anything.
        /// </summary>
        internal static Dictionary<string, DBTableInfo> TableInfo = new DBTableInfo[] {
            new DBTableInfo("Application", new string[]{"ServerTime" }),
            new DBTableInfo("PushBerichten", DBTableInfo.SkipEverything),
            new DBTableInfo("Likes", DBTableInfo.SkipEverything),
            new DBTableInfo("ApplicationItemProperties", PrimaryKey: new string[] {"ApplicationItemId", "Key"}),
            new DBTableInfo("Properties", PrimaryKey: new string[] { "ApplicationItemId", "Key" }),
            new DBTableInfo("Translations", PrimaryKey: new string[] { "Id", "Key" }, CaseSensitive: true) { MergeColumns = true },
            new DBTableInfo("MenuStyleProperties", PrimaryKey: new string[]{})
        }.ToDictionary(kvp => kvp.TableName, kvp => kvp);

        /// <summary>
        /// These names are lowercase because MergeTable compares them against lowercased column
        /// names. Differences in these columns are copied but never make a row count as updated.
        /// </summary>
        private static readonly string[] NeverCountFields = new string[]
        {
            "timestamp", "modifiedon", "modifiedby", "createdon", "createdby"
        };


        /// <summary>
        /// Converts a <see cref="DataTable"/> to a list with generic objects
        /// </summary>
        /// <typeparam name="T">Generic object</typeparam>
        /// <param name="dt">DataTable to convert</param>
        /// <returns>Returns a list with generic objects</returns>
        internal static List<T> ConvertTo<T>(this DataTable dt, string leftovers = null) where T : new()
        {
            // A null table gives null, whereas an empty table gives an empty list.
            if (null == dt)
                return null;
            var output = new List<T>();

            if (dt.Rows.Count < 1 || dt.Columns.Count < 1)
                return output;

            try
            {
                // Builds a map from each column's index in dt to the writable property of T with
                // the same name, so each row is read by position.
                var lookup = Pelvedor.DataManager.GetProperties(typeof(T))
                                .Where(pi => dt.Columns.Contains(pi.Name) && pi.CanWrite)
                                .ToDictionary(k => dt.Columns.IndexOf(k.Name), v => v);
                // Collects the columns that have no matching property, ignoring case, apart from
                // IsDeleted. Their values go into the leftovers dictionary when one is named.
                var extras = dt.Columns
                                .Cast<DataColumn>()
                                .Where(dc => lookup.Count(p => p.Value.Name.Equals(dc.ColumnName, StringComparison.CurrentCultureIgnoreCase)) == 0 && dc.ColumnName != "IsDeleted")
                                .Select(dc => dc.ColumnName)
                                .ToList();

                PropertyInfo leftoversProp = null;
                // The leftovers property is used only if its declared type is exactly
                // Dictionary<string, object>; any other type is logged and ignored.
                if (!string.IsNullOrWhiteSpace(leftovers))
                {
                    leftoversProp = typeof(T).GetProperty(leftovers);
                    if (leftoversProp.PropertyType != typeof(Dictionary<string, object>))
                    {
                        Log.Warning("Property '{0}' is not a dictionary.", leftovers);
                        leftoversProp = null;
                    }
                }
                Dictionary<string, object> extraContainer = null;

                // Chooses one converter per mapped column, once, before the row loop. For example,
                // a double? property sits at index 3 in TypeMap, so its column is read with
                // Global.DBDoubleNull, while a type not in TypeMap falls to the default
                // Global.DBObjectNull.
                var converters = new Dictionary<int, Func<object, object>>();
                foreach (var idx in lookup.Keys)
                {
                    int typeIndex = Array.IndexOf(TypeMap, lookup[idx].PropertyType);
                    switch (typeIndex)
                    {
                        case 0:
                            converters.Add(idx, (object input) => { return Global.DBGuid(input); });
                            break;
                        case 1:
                            converters.Add(idx, (object input) => { return Global.DBGuidNull(input); });
                            break;
                        case 2:
                            converters.Add(idx, (object input) => { return Global.DBDouble(input); });
                            break;
                        case 3:
                            converters.Add(idx, (object input) => { return Global.DBDoubleNull(input); });
                            break;
                        case 4:
                            // A TimeSpan property reads the cell as a string and parses it, so a
                            // value that fails to parse becomes TimeSpan.Zero.
                            converters.Add(idx, (object input) =>
                            {
                                var result = TimeSpan.Zero;
                                if (TimeSpan.TryParse(Global.DBString(input), out result))
                                {
                                    return result;
                                }
                                return TimeSpan.Zero;
                            });
                            break;
                        case 5:
                            // The nullable TimeSpan form returns null instead of TimeSpan.Zero
                            // when parsing fails.
                            converters.Add(idx, (object input) =>
                            {
                                var result = TimeSpan.Zero;
                                if (TimeSpan.TryParse(Global.DBString(input), out result))
                                {
                                    return (TimeSpan?)result;
                                }
                                return null;
                            });
                            break;
                        case 6:
                            converters.Add(idx, (object input) => { return Global.DBString(input); });
                            break;
                        default:
                            converters.Add(idx, (object input) => { return Global.DBObjectNull(input); });
                            break;
                    }
                }

                // When there is no IsDeleted column, IndexOf gives -1 and every row is converted.
                // Otherwise, rows whose flag reads as true are left out of the output.
                int deletedIdx = dt.Columns.IndexOf("IsDeleted");
                foreach (DataRow row in dt.Rows)
                {
                    if (deletedIdx < 0 || !Global.DBBool(row[deletedIdx]))
                    {
                        T item = new T();
                        foreach (var idx in lookup.Keys)
                        {
                            lookup[idx].SetValue(item, converters[idx](row[idx]), null);
                        }

                        // An existing dictionary on the new item is reused, and a fresh one is
                        // created only when the property is null. A column name already present as
                        // a key makes Add throw, which ends the conversion through the catch
                        // below.
                        if (null != leftoversProp && extras.Count > 0)
                        {
                            extraContainer = leftoversProp.GetValue(item) as Dictionary<string, object>;
                            if (null == extraContainer)
                            {
                                extraContainer = new Dictionary<string, object>();
                                leftoversProp.SetValue(item, extraContainer);
                            }
                            foreach (var extra in extras)
                            {
                                // DBNull cells are stored as null in the leftovers dictionary.
                                extraContainer.Add(extra, DBNull.Value == row[extra] ? null : row[extra]);
                            }
                        }
                        output.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            return output;
        }

        /// <summary>
        /// Builds a table whose columns follow the list's DataFields in Order and whose rows are
        /// the list's content items.
        /// </summary>
        internal static DataTable ConvertToDataTable(CMSList cmslist, string tablename = null)
        {
            // Without an explicit name, the table is named from the list's Id formatted with the
            // "N" specifier.
            DataTable dataTable = new DataTable(tablename ?? string.Format("CmsContent_{0:N}", cmslist.Id));
            foreach (var column in cmslist.DataFields.OrderBy(itm => itm.Order))
            {
                Type dotNetType = AMDataField.GetDataType(column.DataTypeId);
                Type nullableType = Nullable.GetUnderlyingType(dotNetType);
                // DataColumn cannot take a Nullable<T> type, so the underlying type is used and
                // the column explicitly allows DBNull.
                if (null != nullableType)
                {
                    dataTable.Columns.Add(new DataColumn(column.Name, nullableType) { AllowDBNull = true });
                }
                else
                {
                    dataTable.Columns.Add(column.Name, dotNetType);
                }

            }
            var properties = typeof(CMSListContent).GetProperties().ToList();
            DataRow row;
            foreach (var cont in cmslist) // iterate the rows
            {
                row = dataTable.NewRow();

                // iterate the columns
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    string column = dataTable.Columns[i].ColumnName;

                    // A CMSListContent property whose name matches the column, ignoring case,
                    // takes precedence. Otherwise the value comes from the content's string
                    // indexer, and a null value in either case becomes DBNull.
                    var property = properties.FirstOrDefault(prop => prop.Name.Equals(column, StringComparison.CurrentCultureIgnoreCase));
                    if ((null != property) && property.CanRead)
                    {
                        row[i] = property.GetValue(cont, null) ?? DBNull.Value;
                    }
                    else
                    {
                        row[i] = cont[column] ?? DBNull.Value;

                    }
                }

                dataTable.Rows.Add(row); // add to the collection
            }
            return dataTable;
        }                    

        /// <summary>
        /// Converts a List of objects to a DataTable.
        /// </summary>
        /// <typeparam name="T">Object in the list (or IList).</typeparam>
        /// <param name="items">Items to convert to a DataTable</param>
        /// <returns>A DataTable where the object is modelled on properties name(s), and values are as-is.</returns>
        internal static DataTable ConvertToDataTable<T>(this List<T> items, string tablename = null) where T : new()
        {
            if (null == items)
                return null;

            DataTable dataTable = new DataTable(tablename ?? typeof(T).Name);
            // Only non-indexer instance properties, public or not, are considered, because an
            // indexed property cannot map to a single column.
            var propInfo = from pi in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                           where pi.GetIndexParameters().Length < 1
                           select pi;

            var propModel = new List<PropertyInfo>();
            foreach (var pi in propInfo)
            {
                if (!pi.CanRead || !pi.CanWrite)
                {
                    Log.Trace("Property '{0}' must be read/write.", pi.Name);
                    continue;
                }
                // Column names are lowercased, so a property "Name" becomes column "name".
                var column = pi.Name.ToLowerInvariant();

                // A second property whose name lowercases to an existing column is skipped with a
                // debug log, which keeps propModel aligned one-to-one with the columns.
                if (dataTable.Columns.Contains(column))
                {
                    Log.DebugWithCategory("Database", "Column '{0}' already present!", column);
                    continue;
                }
                dataTable.Columns.Add(column, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
                propModel.Add(pi);
            }

            // A type with no read/write properties gives null rather than an empty table.
            if (dataTable.Columns.Count < 1)
                return null;

            DataRow row;
            foreach (var item in items) // iterate the rows
            {
                row = dataTable.NewRow();

                for (int i = 0; i < propModel.Count; i++)  // iterate the columns
                {
                    // Column i was created from propModel[i], so the loop fills columns in the
                    // order they were added, and a null property value becomes DBNull.
                    row[i] = propModel[i].GetValue(item, null) ?? DBNull.Value;
                }

                dataTable.Rows.Add(row); // add to the collection
            }
            return dataTable;
        }

        /// <summary>
        /// Appends all rows from one table to a table of equal schema.
        /// </summary>
        /// <param name="src">Table to fill.</param>
        /// <param name="changes">Changes to add.</param>
        /// <returns>Number of rows added.</returns>
        internal static int AppendTable(DataTable src, DataTable changes)
        {
            // Null or empty changes, or a null target, add nothing and return 0.
            if (null == changes || changes.Rows.Count < 1) return 0;
            if (null == src) return 0;

            // A column-count mismatch only logs a warning. Columns are paired by name below, so
            // the merge continues with whatever names the two tables share.
            if (src.Columns.Count != changes.Columns.Count) Log.Warning("Only {0} columns in {1} will be added from {2}.", src.Columns.Count, src.TableName ?? "unnamed", changes.TableName ?? "unnamed");

            var idxMapping = new int[src.Columns.Count];

            string[] outboundColumns = (from DataColumn col in changes.Columns select col.ColumnName).ToArray();
            for (int idx = 0; idx < src.Columns.Count; ++idx)
            {
                // For each target column this gives the index of the same-named change column,
                // ignoring case; the code treats a negative result as "no such column" and leaves
                // that target cell at its default.
                idxMapping[idx] = outboundColumns.IndexOf(src.Columns[idx].ColumnName, StringComparison.OrdinalIgnoreCase);
            }
            int[] stats = new int[] { 0 };
            // All stops at the first row whose predicate returns false. Since countCol depends
            // only on the fixed idxMapping, it is the same for every row, so either every change
            // row is appended or none is. For example, if no column names match, countCol is 0 and
            // the result is 0.
            changes.Rows.Cast<DataRow>().All(row =>
            {
                var newRow = src.NewRow();
                int countCol = 0;
                for (int idx = 0; idx < idxMapping.Length; ++idx)
                {
                    if (idxMapping[idx] >= 0)
                    {
                        newRow[idx] = row[idxMapping[idx]];
                        ++countCol;
                    }
                }
                if (countCol > 0)
                {
                    src.Rows.Add(newRow);
                    stats[0]++;
                }
                return countCol > 0;
            });

            return stats[0];
        }

        /// <summary>
        /// Merge a change table into a target table.
        /// This uses the primary key configured in <see cref="TableInfo"/> to identify rows in both tables.
        /// Two or more columns make a composite <see cref="DataTable.PrimaryKey"/>.
        /// The src <see cref="DataTable.PrimaryKey"/> columns should align with those present in the target/changes table.
        /// 
        /// A boolean column, <see cref="IsDeletedKey"/>, in the target/changes table drives the deletion of a row in the src. The boolean column
        /// must be named <see cref="IsDeletedKey"/>.
        /// 
        /// Note that the columns may be in a different order between the two tables.
        /// Only columns that are present in the src will be updated.
        /// 
        /// Changes are logged with the "Database" trace category.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="changes"></param>
        /// <returns></returns>
        internal static int MergeTable(this DataTable src, DataTable changes)
        {
            DBTableInfo ti = null;
            // The registry lookup uses the exact table name. A match also forces the target's
            // CaseSensitive setting to the registered value before merging.
            if (TableInfo.ContainsKey(src.TableName))
            {
                ti = TableInfo[src.TableName];
                if (src.CaseSensitive != ti.CaseSensitive)
                {
                    Log.InfoWithCategory("Database", "Changing table '{0}' CaseSensitive from {1} to {2}", src.TableName, src.CaseSensitive, ti.CaseSensitive);
                    src.CaseSensitive = ti.CaseSensitive;
                }
                return MergeTable(src, changes, ti.PrimaryKey, ti.SkipFields);
            }
            // Unregistered tables merge on "Id" with only the NeverCountFields excluded from
            // counting.
            return MergeTable(src, changes, DefaultPrimaryKey);

        }

        /// <summary>
        /// Merge a change table into a target table.
        /// This uses the primaryKey to identify rows in both tables.
        /// Two or more columns make a composite <see cref="DataTable.PrimaryKey"/>.
        /// The src <see cref="DataTable.PrimaryKey"/> columns should align with those present in the target/changes table.
        /// 
        /// A boolean column, <see cref="IsDeletedKey"/>, in the target/changes table drives the deletion of a row in the src. The boolean column
        /// must be named <see cref="IsDeletedKey"/>.
        /// 
        /// Note that the columns may be in a different order between the two tables.
        /// Only columns that are present in the src will be updated.
        /// 
        /// Changes are logged with the "Database" trace category.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="changes"></param>
        /// <returns>Count of 'active' records. Does not include those that were only set IsDeleted=true in the change set, nor do
        /// record that counted as no-op.</returns>
        internal static int MergeTable(this DataTable src, DataTable changes, string[] primaryKey, params string[] DontCountFields)
        {
            // A null key is accepted and replaced by DefaultPrimaryKey further down, but an
            // explicitly empty key aborts the merge.
            if (null != primaryKey && primaryKey.Length < 1)
            {
                Log.Info("No Primary Key defined. Cannot match the changes to the src.");
                return 0;
            }

            if (null == changes || changes.Rows.Count < 1)
                return 0;

            // The schema reshaping happens before any index maps are built, so the maps below see
            // the final column set. Removed columns are collected first and then dropped, so the
            // collection is not changed while it is being enumerated.
            if (TableInfo.ContainsKey(src.TableName))
            {
                var info = TableInfo[src.TableName];
                if (null != info && info.MergeColumns && !IsTrimming)
                {
                    var removedColumns = new List<DataColumn>();
                    var addedColumns = new List<DataColumn>();
                    foreach (var col in src.Columns.Cast<DataColumn>())
                    {
                        if (!changes.Columns.Contains(col.ColumnName))
                        {
                            removedColumns.Add(col);
                            Log.Debug("Deleted column '{0}' that no longer exists in table '{1}'", col.ColumnName, changes.TableName);
                        }
                    }
                    foreach (var col in changes.Columns.Cast<DataColumn>())
                    {
                        if (!src.Columns.Contains(col.ColumnName))
                        {
                            addedColumns.Add(col);
                            Log.Debug("Added missing coloum '{0}' to table '{1}'", col.ColumnName, src.TableName);
                        }
                    }
                    for (int i = 0; i < removedColumns.Count; i++)
                    {
                        src.Columns.Remove(removedColumns[i].ColumnName);
                    }
                    for (int i = 0; i < addedColumns.Count; i++)
                    {
                        var added = addedColumns[i];
                        src.Columns.Add(added.ColumnName, added.DataType);
                    }
                }
            }

            // Counters for new, updated, deleted and no-op rows, in that order.
            var result = new int[] { 0, 0, 0, 0 };
            var columnMap = new Dictionary<int, int>();
            int deletedFlagColumnIdx = -1;
            primaryKey = primaryKey ?? DefaultPrimaryKey;
            // Holds indices of change columns whose values are copied but whose differences do not
            // mark the row as updated.
            var duplicateCounter = new List<int>();

            bool noCount = false;
            var FieldFilter = new List<string>(NeverCountFields);
            if (null != DontCountFields)
            {
                // noCount is set only when DontCountFields is exactly the single "*" sentinel. In
                // that case every change is still applied, but the method returns 0.
                noCount = DontCountFields.Length == 1 && DontCountFields[0] == DBTableInfo.SkipEverything[0];
                // All is used only to visit every entry, since the predicate always returns true.
                // Each skip field is lowercased and added to the filter once.
                DontCountFields.All(itm => {
                    var dc = itm.ToLowerInvariant();
                    if (!FieldFilter.Contains(dc)) FieldFilter.Add(dc);
                    return true;
                });
            }

            // pkTgtIndex[k] and pkSrcIndex[k] hold the column positions of primaryKey[k] in the
            // change table and the target table, so composite keys stay in primaryKey order
            // whatever the column order is.
            var pkTgtIndex = new int[primaryKey.Length];
            var pkSrcIndex = new int[primaryKey.Length];
            var colIdx = -1;
            int pkColumns = 0;
            // Each change column is sorted into one of four groups: the IsDeleted flag, a key
            // column, a column absent from the target that is ignored, or a data column mapped to
            // its target index.
            for (int i = 0; i < changes.Columns.Count; i++)
            {
                var column = changes.Columns[i];
                if (column.ColumnName.Equals(IsDeletedKey, StringComparison.InvariantCultureIgnoreCase))
                {
                    deletedFlagColumnIdx = i;
                    continue;
                }

                colIdx = primaryKey.IndexOf(column.ColumnName, StringComparison.OrdinalIgnoreCase);
                if (colIdx > -1)
                {
                    pkTgtIndex[colIdx] = i;
                    ++pkColumns;
                    continue;
                }

                if (src.Columns.IndexOf(column.ColumnName) < 0) continue;

                // A filtered column is still added to columnMap, so its value is copied; it only
                // stops the row from counting as updated.
                if (FieldFilter.Contains(column.ColumnName.ToLowerInvariant())) duplicateCounter.Add(i);
                columnMap.Add(i, src.Columns.IndexOf(column.ColumnName));
            }

            // A change table missing any key column throws, whereas a target missing a key column
            // (checked below) only logs and returns 0.
            if (pkColumns != primaryKey.Length)
                throw new ApplicationException(string.Format("Merge of '{0}' aborted. Delta missed (part of) PK '{1}'.", src.TableName ?? "Unnamed", string.Join(",", primaryKey)));

            pkColumns = 0;
            {
                for (int i = 0; i < src.Columns.Count; i++)
                {
                    colIdx = primaryKey.IndexOf(src.Columns[i].ColumnName, StringComparison.OrdinalIgnoreCase);
                    if (colIdx > -1)
                    {
                        pkSrcIndex[colIdx] = i;
                        ++pkColumns;
                    }
                }
                if (pkColumns != primaryKey.Length)
                {
                    Log.Warning("Merge of '{0}' aborted. Source missed (part of) PK '{1}'.",
                         src.TableName ?? "Unnamed", string.Join(",", primaryKey));
                    return 0;
                }
            }

            // Translations and tables whose names start with "lang_" are exempt from this notice.
            if (-1 == deletedFlagColumnIdx && string.Compare(src.TableName, "Translations", StringComparison.OrdinalIgnoreCase) != 0
                && !src.TableName.StartsWith("lang_"))
            {
                Log.Info("Table '{0}' has no IsDeleted column. Deletions will NOT be detected.", src.TableName ?? "Unnamed");
            }

            // Both PrimaryKey properties must be set before Rows.Find can be used. The target's
            // key columns are resolved by the change table's key column names, and setting a key
            // on a table that holds duplicate key values throws.
            changes.PrimaryKey = pkTgtIndex.Select(idx => changes.Columns[idx]).ToArray();
            src.PrimaryKey = changes.PrimaryKey.Select(inboundColumn => (src.Columns[inboundColumn.ColumnName])).ToArray();

            var pkRowValues = new object[primaryKey.Length];
            int tgtRowIdx = -1;
            foreach (DataRow changeRow in changes.Rows)
            {
                ++tgtRowIdx;
                bool changedCountAsChange = false;
                //count for any cell changed excluding not meaningful 'timestamp'

                for (int i = 0; i < pkTgtIndex.Length; i++)
                {
                    pkRowValues[i] = changeRow[pkTgtIndex[i]];
                }
                // Find takes the key values in the same order as the PrimaryKey columns, which is
                // primaryKey order here.
                DataRow srcRow = src.Rows.Find(pkRowValues);

                if (null == srcRow)
                {
                    // A delete for a row the target does not have is ignored and is counted in
                    // none of the four totals.
                    if (deletedFlagColumnIdx >= 0 && Global.DBBool(changeRow[deletedFlagColumnIdx]))
                    {
                        // No delete, as the target does not have it anyway
                    }
                    else
                    {
                        // A new row receives the key values and every mapped column, while target
                        // columns that are not in the change table keep their defaults.
                        srcRow = src.NewRow();
                        for (int i = 0; i < pkRowValues.Length; i++)
                        {
                            srcRow[pkSrcIndex[i]] = pkRowValues[i];
                        }
                        foreach (var srcIdx in columnMap.Keys)
                        {
                            srcRow[columnMap[srcIdx]] = changeRow[srcIdx];
                        }
                        src.Rows.Add(srcRow);
                        result[0]++;
                    }
                }
                else if (deletedFlagColumnIdx >= 0 && Global.DBBool(changeRow[deletedFlagColumnIdx]))
                {
                    src.Rows.Remove(srcRow);
                    result[2]++;
                }
                else
                {
                    foreach (var srcIdx in columnMap.Keys)
                    {
                        // Cells are compared by their string form. For example, DBNull and an
                        // empty string both give "", so they count as equal and that cell is left
                        // untouched.
                        if (!srcRow[columnMap[srcIdx]].ToString().Equals(changeRow[srcIdx].ToString()))
                        {
                            if (!noCount && !duplicateCounter.Contains(srcIdx))
                            {
                                changedCountAsChange = true;
                                Log.TraceWithCategory("Database", "Changed[{4}]: {0}, {3}: {1} -> {2}", src.TableName,
                                    srcRow[columnMap[srcIdx]].ToString(), changeRow[srcIdx].ToString(), src.Columns[columnMap[srcIdx]].ColumnName, tgtRowIdx);
                            }
                            srcRow[columnMap[srcIdx]] = changeRow[srcIdx];
                        }
                    }
                    // A row with only filtered differences is updated but counted as a no-op. For
                    // example, a row where only "modifiedon" changed adds 1 to result[3], not to
                    // result[1].
                    result[changedCountAsChange ? 1 : 3]++;
                }
            }

            Log.Trace("Merge {0}{5} new/upd/del/nop = {1:D}/{2:D}/{3:D}/{4:D}",
                src.TableName ?? "Unnamed", result[0], result[1], result[2], result[3], noCount ? "[nocount]" : string.Empty);

            try
            {
                // Commits all added, modified and removed rows so that the target's row states
                // read as unchanged afterwards. A DataException here is caught and does not reach
                // the caller.
                src.AcceptChanges();
            }
            catch (DataException)
            {
                if (src.HasErrors)
                {
                    string.Join("\n", src.GetErrors().Select(r => string.Format("Row:{0}, cols: {1}", r.RowError,  string.Join("\n", r.GetColumnsInError().Select(c => string.Format("{0}:{1}", c.ColumnName, r.GetColumnError(c)))))));
                }
            }

            // The returned total is new plus updated plus deleted. For example, 2 new, 1 updated,
            // 1 deleted and 5 no-op rows return 4, or 0 when noCount is set.
            return noCount ? 0 : result[0] + result[1] + result[2];
        }

        // Remove any rows that are marked as deleted. Tables named in skipTables are left alone.
        internal static bool CleanupDataSet(DataSet ds, params string[] skipTables)
        {
            if (null == ds)
                return false;

            int Removed = 0;
            var deleteList = new List<DataRow>();
            foreach (DataTable dt in ds.Tables)
            {
                // Skipped table names are matched ignoring case, and tables without an IsDeleted
                // column are passed over.
                if (null != skipTables && skipTables.Contains(dt.TableName, StringComparer.OrdinalIgnoreCase))
                {
                    Log.TraceWithCategory("Database", "Skipping table '{0}' in cleanup.", dt.TableName);
                    continue;
                }
                var deletedIdx = dt.Columns.IndexOf(IsDeletedKey);
                if (deletedIdx < 0) continue;

                deleteList.Clear();
                // Flagged rows are collected first and removed afterwards, because removing rows
                // from the collection while enumerating it would throw.
                foreach (DataRow row in dt.Rows)
                {
                    if (Global.DBBool(row[deletedIdx]))
                    {
                        deleteList.Add(row);
                    }
                }
                if (deleteList.Count > 0)
                {
                    Log.TraceWithCategory("Database", "Removed {0} rows from {1}", deleteList.Count, dt.TableName);
                    Removed += deleteList.Count;
                    deleteList.ForEach(row => dt.Rows.Remove(row));
                }
            }
            if (Removed > 0)
                Log.TraceWithCategory("Database", "Cleanup removed {0} row(s).", Removed);
            // Returns true only when at least one row was removed across all tables.
            return Removed > 0;
        }

        /// <summary>
        /// Remove columns from the current table, retaining only the present columns in supplied list.
        /// </summary>
        /// <param name="src">Table to modify. Wont be changed.</param>
        /// <param name="keepColumns">List of columns to keep.</param>
        /// <returns>A new, removed stripped table.</returns>
        internal static DataTable TrimDataTable(DataTable src, string[] keepColumns)
        {
            // Copy duplicates both the schema and the rows, so the trimmed table starts with the
            // same data as the source.
            var copy = src.Copy();

            // Column names are compared with the default case-sensitive comparison, so a
            // keepColumns entry must match the column name exactly.
            foreach (var deleteCol in (from column in copy.Columns.Cast<DataColumn>()
                                       select column.ColumnName).Except(keepColumns).ToList())
            {
                copy.Columns.Remove(deleteCol);
            }

            // Setting the flag keeps a MergeColumns table from having its dropped columns restored
            // from src during the merge.
            IsTrimming = true;
            // The copy shares src's name, so the merge uses src's TableInfo key or "Id". Both
            // tables must contain every key column, and the merge assigns PrimaryKey on both of
            // them.
            MergeTable(copy, src);
            IsTrimming = false;

            return copy;
        }

        /// <summary>
        /// Moves a table from one data set to another. The table is removed from src and added to tgt.
        /// </summary>
        /// <param name="name">Name of table to move.</param>
        /// <param name="src">Source that holds the table. Table will be removed from the source.</param>
        /// <param name="tgt">Target that will receive the moved table.</param>
        internal static void MoveDataTable(string name, DataSet src, DataSet tgt, bool ignoreIfExists = false)
        {
            // A missing source table only logs and leaves both sets unchanged.
            if (!src.Tables.Contains(name))
            {
                Log.Info("Moving a non-existent table: '{0}'", name);
                return;
            }
            var t = src.Tables[name];
            // The table is detached from src before being added, because a DataTable can belong to
            // only one DataSet at a time. An existing target table with the same name is removed
            // first unless ignoreIfExists is set.
            src.Tables.Remove(t);
            if (tgt.Tables.Contains(name))
            {
                if (ignoreIfExists)
                {
                    return;
                }
                tgt.Tables.Remove(name);
            }

            tgt.Tables.Add(t);
        }

        internal static string DumpRow(DataRow row)
        {
            // ItemArray has one entry per column, so rowarr[i] lines up with column i. For
            // example, a row in table T with Id 5 and a DBNull Name gives T{Id:5,Name:<null>}.
            string[] rowarr = (from object obj in row.ItemArray select (DBNull.Value == obj ? "<null>" : obj.ToString())).ToArray();
            string[] arr = new string[row.Table.Columns.Count];
            for (int i = 0; i < row.Table.Columns.Count; ++i)
            {
                arr[i] = string.Format("{0}:{1}", row.Table.Columns[i].ColumnName, (rowarr[i] ?? "<null>"));
            }
            return row.Table.TableName + "{" + string.Join<string>(",", arr) + "}";
        }

        internal static void DumpDataSet(DataSet ds)
        {
            foreach (DataTable dt in ds.Tables)
            {
                DumpTable(dt);
            }
        }

        internal static void DumpTable(DataTable dt)
        {
            // The counter starts at -1 and is pre-incremented, so the first row is logged as 0.
            int counter = -1;
            Log.Debug(dt.TableName ?? "Table");
            foreach (DataRow row in dt.Rows)
            {
                string[] strarr = (from object obj in row.ItemArray select obj.ToString()).ToArray();
                Log.Debug("{0:D} {1}", ++counter, string.Join<string>(",", strarr));
            }
        }

        internal static void DumpTableStructure(DataTable table)
        {
            Log.Trace("{0}[R:{1:D},C:{2:D}]", table.TableName, table.Rows.Count, table.Columns.Count);
            for (int i = 0; i < table.Columns.Count; ++i)
            {
                var col = table.Columns[i];
                // Each line gives the column position, its type name followed by "?" when the
                // column allows DBNull, and then the column name.
                Log.Trace("{0:D2} - {2}{3} {1}", i, col.ColumnName, col.DataType.Name, col.AllowDBNull ? "?" : string.Empty);
            }
        }

        internal static string Describe(this DataSet ds)
        {
            if (null == ds) return "(null)";

            // Tables are listed sorted by name, each written as its name followed by its row count
            // in brackets, after the set name and the number of tables.
            return string.Format("{0}({1}):{2}",
                ds.DataSetName.OrWhenNullOrEmpty("Unnamed"), ds.Tables.Count,
                string.Join(",", (from table in ds.Tables.Cast<DataTable>().OrderBy(table => table.TableName)
                                  select string.Format("{0}({1})", table.TableName.OrWhenNullOrEmpty("Unnamed"), table.Rows.Count))));
        }


    }
}

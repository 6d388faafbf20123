/*
 * Merges rows between DataTables and tidies datasets. The two-argument MergeDataTable looks up
 * per-table Properties in Settings, aligns CaseSensitive, and passes the key and skip list to the
 * main overload. That overload may reshape columns, matches source rows to destination rows by
 * key, then adds, updates or removes rows and commits with AcceptChanges. CopyWithColumns sets the
 * shared mergeColumnsMode flag around its merge so that reshaping is bypassed.
 * MergeDataTablePerson copies rows by column name without keys, RemoveDeleteRows drops
 * delete-flagged rows, and MoveTable moves a table between datasets.
 */
using	System;
using	System.Collections.Generic;
using	System.Data;
using	System.Linq;

namespace	Pelvedor.Agent.Utils
	{
	internal	static	partial	class	DataTableExtensions
	{
	//	Copy the rows of one datatable into another, mapping the columns by name.
	//	Returns the number of rows added.
	internal static int MergeDataTablePerson(DataTable autoFields, DataTable persons)
		{
		if (persons == null ||	persons.Rows.Count	<	1		)	return	0;
		if (autoFields == null) return 0;
		// A differing column count is only logged; the copy still proceeds for whichever names
		// match.
		if (autoFields.Columns.Count != persons.Columns.Count) Log.Warning("Destination has {0} columns - source {1} has {2}",  autoFields.Columns.Count, autoFields.TableName ?? "'null'", persons.TableName ?? "'null'");
		//	Mappings between two schemas...
		var mapping			=	new	int[autoFields.Columns.Count];

		#region		map source schema to destination schemas
		var sourceSchema	= persons.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
		for (var i	=	0;	i	<	autoFields.Columns.Count;	i++)
				{
				// A negative entry marks a destination column with no same-named source column,
				// ignoring case; that column is left at its default in new rows.
				mapping[i]	=	sourceSchema.IndexOf(autoFields.Columns[i].ColumnName, StringComparison.OrdinalIgnoreCase);
				}
		#endregion

		var added	= 0;
		// All stops at the first row that maps no columns. Because the mapping is the same for
		// every row, either every row is added or none is: with no matching names the first row
		// returns false and 0 is returned.
		var blAll = persons.Rows.Cast<DataRow>().All(person =>
			{
			var newRow		= autoFields.NewRow();
			var mapped		= 0;
			for (var c = 0; c < mapping.Length; c++)
				{
				if (mapping[c] >= 0)
					{
					newRow[c]	= person[mapping[c]];
					mapped++;
					}
				}
			if (mapped > 0)
				{
				autoFields.Rows.Add(newRow);
				added++;
				}
			return mapped > 0;
			});
		return added;
		}

	internal static int MergeDataTable(DataTable destination, DataTable source)
		{
			if (Settings.ContainsKey(destination.TableName))
			{
				var setting = Settings[destination.TableName];
				if (destination.CaseSensitive != setting.CaseSensitive)
				{
					// perhaps not the neatest place for this, but should execute pretty much as expected
					Log.Debug(LogCategory, "Datatable '{0}' has a setting for CaseSensitive({1}) but CMS DataTable instance has a value of CaseSensitive({2}). Using the setting value ({1})", destination.TableName, destination.CaseSensitive, setting.CaseSensitive);
					// The setting overrides the table's own flag, which affects how Rows.Find
					// compares string key values during the merge.
					destination.CaseSensitive = setting.CaseSensitive;
				}

				return MergeDataTable(destination, source, setting.PrimaryKey, setting.SkipFields);
			}
			else
			{
				// Tables without a setting are keyed on the default column with no extra skip
				// fields, so change notices are not suppressed.
				return MergeDataTable(destination, source, PrimaryKeyDefault /* pkOverride */, new string[0] /*skipFields*/);
			}
		}

	/// <summary>
	/// Merge the rows of the source table into the destination table, matching rows on the primary key.
	/// New rows are added, rows flagged for delete are removed and changed values are copied over.
	/// </summary>
	/// <param name="destination">table maintained at device</param>
	/// <param name="source">table returned by API</param>
	/// <param name="pkOverrides">list of primary key column name(s)</param>
	/// <param name="skipFields">columns whose changes are not reported</param>
	/// <returns>number of rows added, changed and removed; 0 when change notices are suppressed</returns>
	internal static int MergeDataTable(DataTable destination, DataTable source, string[] pkOverrides, params string[] skipFields)
		{
		// An empty key array ends the merge with 0. A null array falls back to PrimaryKeyDefault
		// further down.
		if (pkOverrides	!=	null)
			if (pkOverrides.Length	<	1)
				{
				Log.Warning("No columns to skip, returning with nothing");
					return	0;
				}
			if (source == null ||	source.Rows.Count	<	1)
				return	0;

			if (Settings.ContainsKey(destination.TableName))
			{
				var	setting		= Settings[destination.TableName];
				// Destination columns missing from the source are dropped along with their data,
				// and source-only columns are added with only name and type. This happens before
				// the key checks, so the reshape stays even if the merge later returns 0.
				if (setting != null && setting.MergeColumns && !mergeColumnsMode)
				{
					var	columnsToRemove		= new List<DataColumn>();
					var	columnsToAdd		= new List<DataColumn>();
					foreach (DataColumn dc in destination.Columns.Cast<DataColumn>())
						{
						if (!source.Columns.Contains(dc.ColumnName))
							{
							columnsToRemove.Add(dc);
							Log.Debug("Add column {0} to {1}", dc.ColumnName, source.TableName);
							}
						}
					foreach (DataColumn dc in source.Columns.Cast<DataColumn>())
						{
						if (!destination.Columns.Contains(dc.ColumnName))
							{
							columnsToAdd.Add(dc);
							Log.Debug("Remove column {0} from {1}", dc.ColumnName, destination.TableName);
							}
						}
					for (var	i	=	0;	i	<	columnsToRemove.Count;	i++)	destination.Columns.Remove(columnsToRemove[i].ColumnName);
					for (var	i	=	0;	i	<	columnsToAdd.Count;	i++)
					{
						var dc	= columnsToAdd[i];
						destination.Columns.Add(dc.ColumnName, dc.DataType);
					}
				}
			}

			// Counters: [0] added, [1] changed, [2] removed, [3] found but unchanged.
			var	activity			=	new	int[4];
			var	columnMappings		= new Dictionary<int,int>();
			var	del_mapping			= -1;
			pkOverrides				= pkOverrides ?? PrimaryKeyDefault;
			var	skippedColumns		= new List<int>();
			var	skipChangedNotice	=	false;

			List<string> skpLst		= new List<string>(AlwaysSkipFields);
			if(skipFields != null)
			{
				// A skip list equal to Properties.DeleteOnly, as set for ListContent and
				// AwsjobActionResult, suppresses change logging and makes the method return 0.
				skipChangedNotice = skipFields.Length == 1 && skipFields[0] == Properties.DeleteOnly[0];
				// All is used as a loop here; the lambda always returns true, so every skip field
				// is lowercased and added once.
				skipFields.All(s =>
				{
					var skipField	=	s.ToLowerInvariant();
					if(!skpLst.Contains(skipField)) skpLst.Add(skipField);
					return true;
				});
			}

			var	mapping_PersonFields	= new int[pkOverrides.Length];
			var	mapping_Fields		= new int[pkOverrides.Length];
			var	colMap				= -1;
			var	colMapCount			= 0;

			// Each source column becomes the delete flag, a key column stored in key order, or a
			// mapped data column. Key and delete columns are left out of columnMappings, and
			// skipped columns stay mapped so that their values are still copied.
			for	(var	i	=	0;	i	<	source.Columns.Count;	i++)
				{
					var	perCol	= source.Columns[i];
					if (perCol.ColumnName.Equals(DeleteField, StringComparison.InvariantCultureIgnoreCase))
						{
							del_mapping		= i;
						}
					else if ((colMap = pkOverrides.IndexOf(perCol.ColumnName, StringComparison.OrdinalIgnoreCase)) > -1)
						{
							mapping_PersonFields[colMap]	= i;
							colMapCount++;
						}
					else if (destination.Columns.IndexOf(perCol.ColumnName) >= 0)
						{
							if (skpLst.Contains(perCol.ColumnName.ToLowerInvariant()))
								skippedColumns.Add(i);
							columnMappings.Add(i, destination.Columns.IndexOf(perCol.ColumnName));
						}
				}
				// A source lacking any key column is an error and throws, whereas a destination
				// lacking one only logs and returns 0.
				if (colMapCount != pkOverrides.Length)
				{
					throw new ApplicationException(string.Format("DataTableExtensions::MergeDataTable: Incoming table ({0}) does not have specified primary key column(s) ({1}).",
					destination.TableName ?? value.NullNoName, string.Join(", ", pkOverrides)));
				}
				colMapCount	= 0;
				//	Find column mappings for primary key fields so the PK can be inserted for new rows
				for (var	i	=	0;	i	<	destination.Columns.Count;	i++)
				{
					if ((colMap = pkOverrides.IndexOf(destination.Columns[i].ColumnName, StringComparison.OrdinalIgnoreCase)) > -1)
					{
						mapping_Fields[colMap]				= i;
						colMapCount++;
					}
				}
				if (colMapCount != pkOverrides.Length)
				{
					Log.Info("Destination table {0} does not have specified primary key column(s) {1}.",
					destination.TableName ?? value.NullNoName, string.Join(", ", pkOverrides));
					return 0;
				}

			// A missing delete column is only warned about, and not for AwsActionJobStatus or for
			// tables with the local prefix.
			if (del_mapping < 0)
				{
				if (string.Compare(destination.TableName, ReservedDataTables.AwsActionJobStatus, StringComparison.OrdinalIgnoreCase) != 0)
					{
					if (!destination.TableName.StartsWith(ReservedDataTables.LocalPrefix))
						Log.Warning("DataTable '{0}': incoming data has no delete column", destination.TableName ?? value.NullNoName);
					}
				}

			// Assigning PrimaryKey adds a unique constraint, so duplicate key values already in
			// either table make these assignments throw. The destination key uses the same columns
			// by name so that Rows.Find can take source key values directly.
			source.PrimaryKey		= mapping_PersonFields.Select(z => source.Columns[z]).ToArray();
			destination.PrimaryKey	= source.PrimaryKey.Select(z => destination.Columns[z.ColumnName]).ToArray();
			// One buffer is reused for each source row and holds the key values in key order.
			var	drx					= new object[pkOverrides.Length];

			var rowNdx = -1;
			foreach(DataRow person in source.Rows) 
				{
				++rowNdx;
				var	changed		=	false;
				for (var i	=	0;	i	<	mapping_PersonFields.Length;	i++)
					drx[i]	= person[mapping_PersonFields[i]];
				var ad				= destination.Rows.Find(drx);
				if (ad ==	null)			// Can't find this row, so insert it, unless it is marked for delete
					{
					// An unmatched row flagged for delete is dropped without being counted.
					if (del_mapping < 0	|| !person[del_mapping].IsValueTrue())
						{
						var newRow			= destination.NewRow();
						// Primary key inserted here!
						for	(var	i	=	0; i <	drx.Length;	i++)		newRow[mapping_Fields[i]]	=	drx[i];
						foreach			(var	key	in columnMappings.Keys)
							newRow[columnMappings[key]]	=	person[key];

						destination.Rows.Add	(newRow);
						activity[0]++;
						}
					}
					else
						{
						// Removed rows are counted and skip the value comparison.
						if (del_mapping >= 0	&&	person[del_mapping].IsValueTrue())
							{
							destination.Rows.Remove(ad);
							activity[2]++;
							continue;
							}
						foreach (var key in columnMappings.Keys)
							{
							// Values are compared as strings, so an int 5 and a string "5" count
							// as equal. For example, if only "modified" differs, the value is
							// copied but the row is counted as unchanged.
							if (!ad[columnMappings[key]].ToString().Equals(person[key].ToString()))
								{
								if (!skipChangedNotice && !skippedColumns.Contains(key))
									{
									changed	= true;
									Log.Info(LogCategory, "Changed row in {0}, was {1}, now {2} on column {3}[{4}]", destination.TableName, ad[columnMappings[key]].ToString(),
									person[key].ToString(), destination.Columns[columnMappings[key]].ColumnName, rowNdx);
									}
								ad[columnMappings[key]]	=	person[key];
								}
							}
						activity[changed	?	1	:	3]++;
						}
				}
			Log.Verbose("{0} : Rows Added:{1}, Rows Changed:{2}, Rows Removed:{3}, Rows unchanged: {4} {5}", destination.TableName ?? value.NullNoName,
			 activity[0], activity[1], activity[2], activity[3], skipChangedNotice ? "(change notices suppressed)" : string.Empty);
			// A DataException from committing is caught, so the counts are still returned.
			try
				{
				destination.AcceptChanges();
				}
			catch(DataException)
				{
			  if (destination.HasErrors)
				{
					var errs = string.Join("; ", destination.GetErrors().Select(row => string.Format("{0} ({1})", row.RowError,
						string.Join("; ", row.GetColumnsInError().Select(c => string.Format("{0}='{1}'", c.ColumnName, row.GetColumnError(c)))))));
				}
				}
			// For example, 2 added, 1 changed and 0 removed returns 3; with notices suppressed it
			// returns 0 whatever was done.
			return skipChangedNotice	?	0	:	activity[0] + activity[1] + activity[2];
		}

	internal	static	bool	RemoveDeleteRows(this	DataSet ds, params	string[] NotThese)
		{
		if (ds == null )	return	false;
			var	deletes		= 0;
			var	rows		= new List<DataRow>();

			foreach (DataTable table in ds.Tables)
				{
				if (NotThese != null && NotThese.Contains(table.TableName, System.StringComparer.OrdinalIgnoreCase))
					{
					Log.Info(LogCategory, "DataTable '{0}' is on the exclusion list for RemoveDeleteRows - skipping...",	table.TableName);
					continue;
					}
				// Tables without the delete column are skipped.
				var	del			= table.Columns.IndexOf(DeleteField);
				if (del < 0)	continue;

				rows.Clear();
				foreach (DataRow dr in table.Rows)
					{
					// Rows are collected first and removed after the loop, because removing from
					// Rows while enumerating it throws.
					if (dr[del].IsValueTrue())
					rows.Add(dr);
					}
				if (rows.Count > 0)
				{
				Log.Info(LogCategory, "Removing {0} marked for delete from {1}", rows.Count, table.TableName);
				deletes	+= rows.Count;
				rows.ForEach(row => table.Rows.Remove(row));
				}
				}
				if (deletes > 0)
				Log.Info(LogCategory, "Total {0} rows removed", deletes);

			// True when at least one row was removed in any table.
			return deletes > 0;
		}

	//	Copy a table keeping only the given columns, then merge the original rows back into the copy
	internal	static	DataTable	CopyWithColumns(this	DataTable table, string[] columnNames)
		{
			// Except uses the default case-sensitive string comparison, so a requested name must
			// match the column name exactly to be kept.
			var	copy		= table.Copy();
			var	remove		= copy.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Except(columnNames).ToList();
			foreach (var name in remove)
				copy.Columns.Remove(name);
			// The flag stops MergeDataTable from re-adding the dropped columns for MergeColumns
			// tables. The finally block clears it even if the merge throws.
			mergeColumnsMode	= true;
			try
				{
				MergeDataTable(copy, table);
				}
			finally
				{
				mergeColumnsMode	= false;
				}
			return copy;
		}

	//	Move a table from one dataset to another, replacing a table of the same name unless keepExisting is set
	internal	static	void	MoveTable(string tableName, DataSet from, DataSet to, bool keepExisting = false)
		{
			if (!from.Tables.Contains(tableName))
			{
				Log.Warning("DataTable '{0}' not found in source dataset", tableName);
				return;
			}
			var	table		= from.Tables[tableName];
			// With keepExisting set and a same-named table already in the target, the table stays
			// in the source dataset untouched.
			if (keepExisting && to.Tables.Contains(tableName))
				return;
			// The table is removed from its own dataset first, because a DataTable can belong to
			// only one DataSet and Add would throw otherwise.
			from.Tables.Remove(table);
			if (to.Tables.Contains(tableName))
			{
				if (keepExisting)
					return;
				to.Tables.Remove(tableName);
			}
			to.Tables.Add(table);
		}
		} // mergeDataTableFunctions
	}

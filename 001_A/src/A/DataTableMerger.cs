/*
 * Builds DataTable objects from CMSList data and reconciles one table into another. ToDataTable
 * turns list fields and items into columns and rows. Merge picks per-table MergeSettings by target
 * table name and hands key and skip fields to MergeRows, which matches source rows to target rows
 * by primary key to insert, update or remove them, and can first reshape the target's columns.
 * AppendRows copies rows by column name without keys, RemoveDeletedRows drops flagged rows across
 * a DataSet, and CopyColumns narrows a copy of a table and merges the original into it with column
 * reshaping turned off through a shared static flag. The remaining methods move tables between
 * DataSets or turn tables and rows into text passed to ZWI members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using Pelvedor;

namespace A{
	internal static class DataTableMerger{

		/// <summary>
		/// Per-table merge options. A null PrimaryKey makes MergeRows fall back to
		/// DefaultPrimaryKey, while an empty one makes it return 0 without merging.
		/// </summary>
		internal sealed class MergeSettings{

			/// <summary>
			/// A SkipFields array holding exactly this one name makes MergeRows treat the table as
			/// silent: differing values are still copied but not reported, and it returns 0.
			/// </summary>
			internal static readonly string[] Silent = {
				WEB.U(96064)
			};

			internal MergeSettings() : this( String.Empty)
			{
			}
			internal MergeSettings( string tableName, string[] skipFields = null, string[] primaryKey = null, bool caseSensitive = false)
			{

				this.TableName = tableName;
				this.SkipFields = skipFields;
				this.PrimaryKey = primaryKey;
				this.CaseSensitive = caseSensitive;
				this.MergeColumns = false;
			}

			string tableName;

			internal string TableName{
				get { return this.tableName; }
				set { this.tableName = value; }
			}

			string[] skipFields;

			internal string[] SkipFields{
				get { return this.skipFields; }
				set { this.skipFields = value; }
			}

			string[] primaryKey;

			internal string[] PrimaryKey{
				get { return this.primaryKey; }
				set { this.primaryKey = value; }
			}

			bool caseSensitive;

			internal bool CaseSensitive{
				get { return this.caseSensitive; }
				set { this.caseSensitive = value; }
			}

			bool mergeColumns;

			internal bool MergeColumns{
				get { return this.mergeColumns; }
				set { this.mergeColumns = value; }
			}
		}

		static readonly Type[] ConvertibleTypes = {
			typeof( Guid),
			typeof( Guid?),
			typeof( Double),
			typeof( Double?),
			typeof( TimeSpan),
			typeof( TimeSpan?),
			typeof( String)
		};
		static readonly Type[] ContentTypes = {
			typeof( CMSListContent)
		};

		internal static readonly string[] DefaultPrimaryKey = {
			WEB.U(236206)
		};
		internal static readonly string DeletedColumn = WEB.U(234435);

		/// <summary>
		/// Set only by CopyColumns for the length of its Merge call, so that MergeRows does not add
		/// back the columns CopyColumns has just removed.
		/// </summary>
		static bool suppressColumnMerge = false;
		/// <summary>
		/// Keyed by TableName. ToDictionary throws on a repeated name, which would fail the class's
		/// static initialization. Merge reads this for keys, skip fields and case sensitivity, and
		/// MergeRows reads it again for MergeColumns.
		/// </summary>
		internal static Dictionary<string,MergeSettings> Settings = new [] {
				new MergeSettings( WEB.U(91074), new [] {
					WEB.U(236211)
				}),
				new MergeSettings( WEB.U(236232), DataTableMerger.MergeSettings.Silent),
				new MergeSettings( WEB.U(220628), DataTableMerger.MergeSettings.Silent),
				new MergeSettings( WEB.U(236259), null, new [] {
					WEB.U(150382),
					WEB.U(236310)
				}),
				new MergeSettings( WEB.U(236317), null, new [] {
					WEB.U(150382),
					WEB.U(236310)
				}),
				new MergeSettings( WEB.U(235390), null, new [] {
					WEB.U(236206),
					WEB.U(236310)
				}, true) {
					MergeColumns = true
				},
				new MergeSettings( WEB.U(236338), null, new string[] {})
			}.ToDictionary(
					x => x.TableName
					, x => x);

		/// <summary>
		/// Columns whose differences MergeRows copies without marking the row as changed. MergeRows
		/// extends a copy of this list with the lower-cased skip fields.
		/// </summary>
		static readonly string[] QuietColumns = {
			WEB.U(152683),
			WEB.U(185191),
			WEB.U(185212),
			WEB.U(185233),
			WEB.U(185252)
		};

		/// <summary>
		/// Columns follow the fields' Order. Without a tableName, the name is formatted from
		/// list.Id.
		/// </summary>
		internal static DataTable ToDataTable( CMSList list, string tableName = null){

			tableName = tableName ?? String.Format( WEB.U(234454),list.Id );
			DataTable table = new DataTable( tableName);

			foreach( Pelvedor.DataModel.AMDataField field in list.DataFields.OrderBy( x => x.Order )){

				var type = Pelvedor.DataModel.AMDataField.GetDataType( field.DataTypeId);

				// DataColumn does not accept Nullable<T> types, so a nullable field type becomes
				// its underlying type with nulls allowed; for example, int? becomes an Int32
				// column.
				var underlyingType = Nullable.GetUnderlyingType( type);
				if (underlyingType != null) {
					table.Columns.Add(new DataColumn(field.Name, underlyingType) { AllowDBNull = true });
				}else{
					DataColumn column = table.Columns.Add( field.Name, type);
				}
			}

			var properties = typeof(CMSListContent).GetProperties().ToList();
			foreach( var item in list){

				var row = table.NewRow();
				for(var i = 0; i < table.Columns.Count; i++){

					var columnName = table.Columns[i].ColumnName;

					// A readable CMSListContent property whose name matches the column, ignoring
					// case, wins over the item's indexer. A null from either source becomes
					// DBNull.Value.
					var property = properties.FirstOrDefault( x => x.Name.Equals( columnName, StringComparison.CurrentCultureIgnoreCase));
					if (property != null && property.CanRead) {
						row[i] = property.GetValue( item, null) ?? DBNull.Value;
					}else{
						row[i] = item[columnName] ?? DBNull.Value;
					}
				}
				table.Rows.Add( row);
			}

			return table;
		}

		internal static int AppendRows( DataTable target, DataTable source){

			// One-element array so that the lambda below can increment the count.
			int[] added = {0};

			if (source == null || source.Rows.Count < 1) {
				return 0;
			}

			if (target == null) {
				return 0;
			}

			// A column count mismatch only reaches ZWI.C; copying still goes ahead by matching
			// names.
			if (target.Columns.Count != source.Columns.Count) {
				ZWI.C( WEB.U(234632), new object[]{ target.Columns.Count, target.TableName ?? WEB.U(220031), source.TableName ?? WEB.U(220031)});
			}

			var columnMap = new int[target.Columns.Count];

			var sourceNames = source.Columns.Cast<DataColumn>()
				.Select(x => x.ColumnName)
				.ToArray();
			// columnMap[i] is the source index of target column i, matched by name ignoring case,
			// or -1, in which case that column keeps its default value in new rows.
			for( var i = 0; i < target.Columns.Count; i++){
				columnMap[i] = LinqExtensions.IndexOf( sourceNames, target.Columns[i].ColumnName, StringComparison.OrdinalIgnoreCase);
			}

			// The map is the same for every row, so copied is the same for all rows. If any name
			// matches, every row is appended; if none match, All stops at the first row and
			// nothing is added.
			bool all = source.Rows.Cast<DataRow>()
				.All( x => {

						DataRow row = target.NewRow();

						int copied = 0;
						for( int c = 0; c < columnMap.Length; c++){
							if (columnMap[c] >= 0) {
								row[c] = x[columnMap[c]];
								copied++;
							}
						}

						if (copied > 0) {
							target.Rows.Add( row);
							added[0]++;
						}

						return copied > 0;
					});

			return added[0];
		}

		internal static int Merge( DataTable target, DataTable source){

			// Tables named in Settings take their key and skip fields, and target.CaseSensitive is
			// forced to the settings' value first. Any other table merges on DefaultPrimaryKey
			// with no skip fields.
			MergeSettings settings = null;

			if (Settings.ContainsKey( target.TableName)) {

				settings = Settings[target.TableName];

				if (target.CaseSensitive != settings.CaseSensitive) {
					ZWI.NU( WEB.U(234556), WEB.U(234727), new object[]{ target.TableName, target.CaseSensitive, settings.CaseSensitive});

					target.CaseSensitive = settings.CaseSensitive;
				}
				return DataTableMerger.MergeRows( target, source, settings.PrimaryKey, settings.SkipFields);
			}
			return DataTableMerger.MergeRows( target, source, DefaultPrimaryKey);
		}

		/// <summary>
		/// Returns inserted plus updated plus removed rows. It returns 0 when silent, when the key
		/// is empty, when the source has no rows, or when the target lacks a key column, and throws
		/// when the source lacks one.
		/// </summary>
		internal static int MergeRows( DataTable target, DataTable source, string[] primaryKey, params string[] skipFields){

			if (primaryKey != null) {
				if (primaryKey.Length < 1) {
					ZWI.IU( WEB.U(234828), new object[0]);
					return 0;
				}
			}

			if (source == null || source.Rows.Count < 1) {
				return 0;
			}

			if (Settings.ContainsKey(target.TableName)) {

				var settings = Settings[target.TableName];

				if (settings != null) {

					// Target columns absent from the source are removed and source columns absent
					// from the target are added, carrying only name and type. Both lists are built
					// before anything changes, since changing Columns while enumerating it would
					// throw.
					if (settings.MergeColumns && !DataTableMerger.suppressColumnMerge) {

						var removedColumns = new List<DataColumn>() {};

						var addedColumns = new List<DataColumn>() {};
						foreach( var column in target.Columns.Cast<DataColumn>()) {
							if (!source.Columns.Contains(column.ColumnName)){
								removedColumns.Add(column);
								ZWI.NU( WEB.U(234949), new object[]{ column.ColumnName, source.TableName});
							}
						}

						foreach( var column in source.Columns.Cast<DataColumn>()) {
							if (!target.Columns.Contains(column.ColumnName)){
								addedColumns.Add(column);
								ZWI.NU( WEB.U(235064), new object[]{ column.ColumnName, target.TableName});
							}
						}

						for( var r = 0; r < removedColumns.Count; r++){
							target.Columns.Remove( removedColumns[r].ColumnName);
						}

						for( var a = 0; a < addedColumns.Count; a++){
							var newColumn = addedColumns[a];
							DataColumn addedColumn = target.Columns.Add( newColumn.ColumnName, newColumn.DataType);
						}
					}
				}
			}

			// counts[0] is inserted, counts[1] is updated with a reported change, counts[2] is
			// removed by the deleted flag, and counts[3] is matched with no reported change.
			int[] counts = {0,0,0,0};
			Dictionary<int,int> columnMap = new Dictionary<int,int>();
			int deletedIndex = -1;

			primaryKey = primaryKey ?? DataTableMerger.DefaultPrimaryKey;

			var quietIndexes = new List<int>();

			bool silent = false;

			List<string> quietColumns = new List<string>( QuietColumns);
			if (skipFields != null) {

				silent = skipFields.Length == 1 && skipFields[0] == DataTableMerger.MergeSettings.Silent[0];

				// All is used only to run the lambda over each skip field; the lambda always
				// returns true.
				bool all = skipFields.All( x => {
							var lowerName = x.ToLowerInvariant();
							if (!quietColumns.Contains( lowerName)) {
								quietColumns.Add( lowerName);
							}
							return true;
						});
			}

			int[] sourceKey = new int[primaryKey.Length];
			int[] targetKey = new int[primaryKey.Length];

			int keyIndex = -1;
			int found = 0;
			// Each source column falls into one class: the deleted-flag column, a key column (its
			// sourceKey slot follows its position in primaryKey), or a shared column mapped to its
			// target index. Key and flag columns never enter columnMap, and source columns missing
			// from the target are ignored.
			for( var i = 0; i < source.Columns.Count; i++){

				DataColumn sourceColumn = source.Columns[i];

				if (sourceColumn.ColumnName.Equals( DataTableMerger.DeletedColumn, StringComparison.InvariantCultureIgnoreCase)) {
					deletedIndex = i;
				}else	if ((keyIndex = LinqExtensions.IndexOf( primaryKey, sourceColumn.ColumnName, StringComparison.OrdinalIgnoreCase)) > -1) {
					sourceKey[keyIndex] = i;
					found++;
				}else	if (target.Columns.IndexOf( sourceColumn.ColumnName) >= 0) {

					if (quietColumns.Contains( sourceColumn.ColumnName.ToLowerInvariant())) {
						quietIndexes.Add(i);
					}

					columnMap.Add(i, target.Columns.IndexOf( sourceColumn.ColumnName));
				}
			}

			if (found != primaryKey.Length) {
				throw new ApplicationException( String.Format( WEB.U(235147),target.TableName ?? WEB.U(235260), String.Join( WEB.U(133534), primaryKey)));
			}

			found = 0;
			for (var i = 0; i < target.Columns.Count; i++) {
				if ((keyIndex = LinqExtensions.IndexOf( primaryKey, target.Columns[i].ColumnName, StringComparison.OrdinalIgnoreCase)) > -1) {
					targetKey[keyIndex] = i;
					found++;
				}
			}
			// Reached after any column reshaping above has already been applied to the target.
			if (found != primaryKey.Length) {
				ZWI.C( WEB.U(235275), new object[]{ target.TableName ?? WEB.U(235260), String.Join( WEB.U(133534), primaryKey)});
				return 0;
			}

			// Without a deleted-flag column, rows can only be inserted or updated. ZWI.IU is
			// called unless the table name matches one of the two WEB.U values tested here.
			if (deletedIndex < 0) {
				if( String.Compare( target.TableName, WEB.U(235390), StringComparison.OrdinalIgnoreCase) != 0) {
					if (!target.TableName.StartsWith( WEB.U(235415))) {
						ZWI.IU( WEB.U(235426), new object[]{ target.TableName ?? WEB.U(235260)});
					}
				}
			}

			// Rows.Find needs PrimaryKey set. Target key columns are looked up by the source key
			// names, so their order matches keyValues.
			source.PrimaryKey = sourceKey.Select( x => source.Columns[x] ).ToArray();
			target.PrimaryKey = source.PrimaryKey.Select( x => target.Columns[x.ColumnName] ).ToArray();

			object[] keyValues = new object[primaryKey.Length];
			var rowIndex = -1;
			foreach( DataRow sourceRow in source.Rows) {
				rowIndex++;

				var changed = false;
				for( var k = 0; k < sourceKey.Length; k++){
					keyValues[k] = sourceRow[sourceKey[k]];
				}

				// Example: with key columns A and B, the source row A = 1, B = 2 finds the target
				// row whose A is 1 and B is 2, or null.
				var targetRow = target.Rows.Find( keyValues);
				if (targetRow == null) {

					// A new key that is flagged as deleted is skipped and counted nowhere.
					if (deletedIndex < 0 || !global::MitaDex.Global.DBBool( sourceRow[ deletedIndex])) {

						targetRow = target.NewRow();

						for( var k = 0; k < keyValues.Length; k++){
							targetRow[targetKey[k]] = keyValues[k];
						}

						foreach( var key in columnMap.Keys){
							targetRow[columnMap[key]] = sourceRow[key];
						}

						target.Rows.Add(targetRow);

						counts[0]++;
					}
				}else{

					if (deletedIndex >= 0){
						if (global::MitaDex.Global.DBBool( sourceRow[deletedIndex])) {
							target.Rows.Remove(targetRow);
							counts[2]++;
							continue;
						}
					}

					foreach( var key in columnMap.Keys){

						// Values are compared as text, so DBNull and an empty string count as
						// equal and nothing is copied for them.
						if (!targetRow[columnMap[key]].ToString().Equals( sourceRow[key].ToString())) {

							if (!silent) {

								if (!quietIndexes.Contains( key)) {
									changed = true;
									ZWI.C( WEB.U(234556), WEB.U(235564), new object[]{ target.TableName,
										targetRow[columnMap[key]].ToString(), sourceRow[key].ToString(),
										target.Columns[columnMap[key]].ColumnName, rowIndex});
								}

							}

							// The new value is written even when the table is silent or the column
							// is quiet. Those cases only keep the row from counting as changed and
							// skip the ZWI.C call.
							targetRow[columnMap[key]] = sourceRow[key];
						}
					}

					counts[changed ? 1 : 3]++;
				}
			}

			ZWI.UU( WEB.U(235633), new object[]{ target.TableName ?? WEB.U(235260), counts[0], counts[1], counts[2], counts[3], silent ? WEB.U(235742) : string.Empty});

			// AcceptChanges commits inserts, edits and removals. A DataException from it is
			// caught, so the counts are still returned.
			try {
				target.AcceptChanges();
			}catch( DataException){
			}

			return silent ? 0 : counts[0] + counts[1] + counts[2];
		}

		/// <summary>
		/// Returns true when any table not excluded had rows whose deleted flag read as true.
		/// </summary>
		internal static bool RemoveDeletedRows( DataSet dataSet, params string[] excludedTables){

			if (dataSet == null) {
				return false;
			}

			int removed = 0;

			var rows = new List<DataRow> {};

			foreach( DataTable table in dataSet.Tables) {

				if (excludedTables != null && excludedTables.Contains( table.TableName, StringComparer.OrdinalIgnoreCase)) {
					ZWI.C( WEB.U(234556), WEB.U(235761), new object[]{ table.TableName});
					continue;
				}

				var deletedIndex = table.Columns.IndexOf( DataTableMerger.DeletedColumn);
				if (deletedIndex >= 0) {
					// Rows are gathered first and removed after the loop, since removing them
					// while enumerating table.Rows would throw.
					rows.Clear();
					foreach( DataRow row in table.Rows) {
						if (global::MitaDex.Global.DBBool( row[deletedIndex])) {
							rows.Add( row);
						}
					}

					if (rows.Count > 0) {

						ZWI.C( WEB.U(234556), WEB.U(235826), new object[]{ rows.Count, table.TableName});

						removed = removed + rows.Count;

						rows.ForEach( x => table.Rows.Remove( x));
					}
				}

			}

			if (removed > 0) {
				ZWI.C( WEB.U(234556), WEB.U(235877), new object[]{ removed});
			}

			return removed > 0;
		}

		/// <summary>
		/// Except compares names exactly, so a requested name written in a different case still
		/// leaves that column removed. If a key column is removed, MergeRows finds no target key
		/// and returns 0.
		/// </summary>
		internal static DataTable CopyColumns( DataTable table, string[] columns){

			var copy = table.Copy();

			var obsoleteColumns = copy.Columns.Cast<DataColumn>()
				.Select(x => x.ColumnName)
				.ToList().Except(columns).ToList();

			foreach( var columnName in obsoleteColumns){
				copy.Columns.Remove(columnName);
			}

			// The finally block resets the shared flag even if Merge throws, so later merges
			// reshape columns again.
			DataTableMerger.suppressColumnMerge = true;
			try {
				var merged = DataTableMerger.Merge( copy, table);
			} finally {
				DataTableMerger.suppressColumnMerge = false;
			}

			return copy;
		}

		/// <summary>
		/// The table is removed from the source set before it is added, because a DataTable can
		/// belong to only one DataSet. With keepExisting and a same-named table already in the
		/// target, the table is put back into the source set.
		/// </summary>
		internal static void MoveTable( string tableName, DataSet from, DataSet to, bool keepExisting = false){

			// An absent table leads to ZWI.IU, and nothing is moved.
			if (!from.Tables.Contains( tableName)) {
				ZWI.IU( WEB.U(235932), new object[]{ tableName});
				return;
			}

			var table = from.Tables[ tableName];

			from.Tables.Remove( table);

			if (to.Tables.Contains( tableName)) {
				if (keepExisting) {
					from.Tables.Add( table);
					return;
				}
				// Without keepExisting, the same-named table in the target is dropped and
				// replaced.
				to.Tables.Remove(tableName);
			}

			to.Tables.Add( table);
		}

		internal static string FormatRow( DataRow row){

			// DBNull becomes the WEB.U(82277) value. fields has one slot per column, matching the
			// length of ItemArray.
			var values = row.ItemArray.Select( x => (DBNull.Value != x) ? x.ToString() : WEB.U(82277)).ToArray();

			var fields = new string[row.Table.Columns.Count];
			for( var i = 0; i < values.Length; i++){
				fields[i] = String.Format( WEB.U(216573), row.Table.Columns[i].ColumnName, values[i] ?? WEB.U(82277));
			}

			return row.Table.TableName + WEB.U(228658) + String.Join( WEB.U(133534), fields) + WEB.U(228661);
		}

		internal static void DumpTables( DataSet dataSet){

			foreach( DataTable table in dataSet.Tables) {
				DumpTable(table);
			}
		}

		internal static void DumpTable( DataTable table){

			int rowIndex = -1;

			var tableName = table.TableName ?? WEB.U(236001);
			ZWI.NU( tableName, new object[0]);

			foreach( DataRow row in table.Rows) {

				// DBNull prints as an empty string here, unlike in FormatRow.
				var values = row.ItemArray.Select(x => x.ToString()).ToArray();

				ZWI.NU( WEB.U(236012), new object[]{ ++rowIndex, String.Join(WEB.U(133534), values)});
			}
		}

		internal static void DescribeTable( DataTable table){

			ZWI.UU( WEB.U(236031), new object[]{ table.TableName, table.Rows.Count, table.Columns.Count});
			for( var i = 0; i < table.Columns.Count; i++){
				var column = table.Columns[i];
				ZWI.UU( WEB.U(236072), new object[]{ i, column.ColumnName, column.DataType.Name, (column.AllowDBNull ? WEB.U(236111) : String.Empty)});
			}
		}

		/// <summary>
		/// Tables are listed in name order with their row counts, and a null or empty name is
		/// replaced by WEB.U(235260).
		/// </summary>
		internal static string Describe( DataSet dataSet){

			if (dataSet == null) {
				return WEB.U(236114);
			}

			return String.Format( WEB.U(236127), BasicExtensions.OrWhenNullOrEmpty( dataSet.DataSetName, WEB.U(235260)), dataSet.Tables.Count, String.Join( WEB.U(133534), dataSet.Tables.Cast<DataTable>().OrderBy(x => x.TableName ).Select(x => String.Format( WEB.U(236189), BasicExtensions.OrWhenNullOrEmpty( x.TableName, WEB.U(235260)), x.Rows.Count ) ) ) );
		}
	}

}

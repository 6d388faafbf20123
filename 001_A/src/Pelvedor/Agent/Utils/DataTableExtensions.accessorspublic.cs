/*
 * Builds text views of DataSets, DataTables and rows for logging. AllDataSetsToDescription gives a
 * one-line summary of a dataset's tables, sorted by name. ToRowString renders one row as
 * name='value' pairs. Dump and DumpSchema write tables' rows and column definitions to the Debug
 * and Verbose logs.
 */
using	System;
using	System.Data;
using	System.Linq;

namespace	Pelvedor.Agent.Utils
	{
	internal	static	partial	class	DataTableExtensions
		{

		internal	static	string	AllDataSetsToDescription(this	DataSet ds)
		{
			return ds == null ? "(Null dataset)" :
				string.Format("DataSet '{0}' with {1} tables ({2})", ds.DataSetName ?? value.NullNoName, ds.Tables.Count, string.Join(", ", ds.Tables.Cast<DataTable>().OrderBy(t =>	t.TableName).Select(t =>	string.Format("{0} with {1} rows", t.TableName ?? value.NullNoName, t.Rows.Count))));
		}

		internal	static	string	ToRowString(this	DataRow row)
		{
			// DBNull cells are swapped for value.NullNotApplicable before formatting, so empty
			// cells show as that marker rather than as an empty string.
			var	values		= row.ItemArray.Select(o => o == DBNull.Value ? value.NullNotApplicable : o.ToString()).ToArray();
			var	fields		= new string[row.Table.Columns.Count];
			for (var i = 0; i < row.Table.Columns.Count; i++)
				fields[i]	= string.Format("{0}='{1}'", row.Table.Columns[i].ColumnName, values[i] ?? value.NullNotApplicable);
			return row.Table.TableName + " (" + string.Join(", ", fields) + ")";
		}

		internal	static	void	Dump(this	DataSet ds)
		{
			foreach (DataTable table in ds.Tables)
				table.Dump();
		}

		internal	static	void	Dump(this	DataTable table)
		{
			// Starting at -1 lets the pre-increment in the log call number the first row 0.
			var	rowNdx		= -1;
			Log.Debug(table.TableName ?? "(unnamed table)");
			foreach (DataRow row in table.Rows)
			{
				var	values	= row.ItemArray.Select(o => o.ToString()).ToArray();
				Log.Debug("Row {0}: {1}", ++rowNdx, string.Join(", ", values));
			}
		}

		internal	static	void	DumpSchema(this	DataTable table)
		{
			Log.Verbose("{0}: {1} rows, {2} columns", table.TableName, table.Rows.Count, table.Columns.Count);
			for (var i = 0; i < table.Columns.Count; i++)
			{
				var	column	= table.Columns[i];
				Log.Verbose("  [{0}] {1} {2}{3}", i, column.ColumnName, column.DataType.Name, column.AllowDBNull ? " (nullable)" : string.Empty);
			}
		}
		}
	}

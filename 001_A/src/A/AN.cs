using System.Collections.Generic;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// MitaDex.DBHelper under the names that a copy of the framework in this folder gives its members: D turns
	/// a table into objects (ConvertTo), C turns objects into a table (ConvertToDataTable), R merges the changes
	/// of one table into another on the given key columns (MergeTable, the count of changed rows).
	/// </summary>
	internal static class AN
	{
		internal static List<T> D<T>(DataTable table, string leftovers = null) where T : new()
		{
			return DBHelper.ConvertTo<T>(table, leftovers);
		}

		internal static DataTable C<T>(List<T> items, string tableName = null) where T : new()
		{
			return DBHelper.ConvertToDataTable(items, tableName);
		}

		internal static int R(DataTable source, DataTable changes, string[] primaryKey)
		{
			return DBHelper.MergeTable(source, changes, primaryKey);
		}
	}
}

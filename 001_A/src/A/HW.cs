using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them (aeo is DBString, aen DBInt, ael DBGuid, ...: Global's methods in one
	/// sequence, as the callers show by the types they take: a date, a Guid, a count, a flag).
	/// </summary>
	internal static class HW
	{
		internal static object T(DataRow row, params string[] fields)
		{
			return Global.FirstField(row, fields);
		}

		internal static object T(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}

		internal static object T(DataSet data, string table, params string[] fields)
		{
			return Global.FirstField(data, table, fields);
		}
	}
}

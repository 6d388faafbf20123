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
	internal static class BN
	{
		internal static object R(DataRow row, params string[] fields)
		{
			return Global.FirstField(row, fields);
		}

		internal static object R(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}

		internal static object R(DataSet data, string table, params string[] fields)
		{
			return Global.FirstField(data, table, fields);
		}
	}
}

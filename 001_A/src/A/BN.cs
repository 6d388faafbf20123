using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// MitaDex.Global.FirstField (of a row, a table or a table of a data set) under the name R that a copy of
	/// the framework in this folder gives it.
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

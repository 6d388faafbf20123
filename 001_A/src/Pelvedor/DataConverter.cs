using System;
using System.Data;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Reading values out of result tables: the MitaDex.Global readers under the names the older
	/// screens use.
	/// </summary>
	internal static class DataConverter
	{
		/// <summary>
		/// The first row's value of the first of the fields the table has, or null.
		/// </summary>
		internal static object GetValue(DataTable table, string[] fields)
		{
			return Global.FirstField(table, fields);
		}

		internal static object GetValue(DataRow row, string[] fields)
		{
			return Global.FirstField(row, fields);
		}

		internal static DataRow FirstRow(DataTable table)
		{
			return Global.FirstRow(table);
		}

		internal static bool ConvertToBool(object value)
		{
			return Global.DBBool(value);
		}

		internal static ulong ConvertToUInt64(object value)
		{
			return Global.DBULong(value);
		}

		internal static Guid ConvertToGuid(object value)
		{
			return Global.DBGuid(value);
		}

		internal static int ConvertToInt(object value)
		{
			return Global.DBInt(value);
		}

		internal static int ToInt(object value)
		{
			return Global.DBInt(value);
		}

		internal static string ToText(object value)
		{
			return Global.DBString(value);
		}
	}
}

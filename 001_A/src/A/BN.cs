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
		internal static bool W(object value)
		{
			return Global.DBBool(value);
		}

		internal static ulong aej(object value)
		{
			return Global.DBULong(value);
		}

		internal static Guid ael(object value)
		{
			return Global.DBGuid(value);
		}

		internal static Guid? aem(object value)
		{
			return Global.DBGuidNull(value);
		}

		internal static int aen(object value)
		{
			return Global.DBInt(value);
		}

		internal static string aeo(object value)
		{
			return Global.DBString(value);
		}

		internal static int? aep(object value)
		{
			return Global.DBIntNull(value);
		}

		internal static DateTime aeq(object value)
		{
			return Global.DBDateTime(value);
		}

		internal static DateTimeOffset aes(object value)
		{
			return Global.DBDateTimeOffset(value);
		}

		internal static DateTimeOffset? aet(object value)
		{
			return Global.DBDateTimeOffsetNull(value);
		}

		internal static double? aeu(object value)
		{
			return Global.DBDoubleNull(value);
		}

		internal static double aev(object value)
		{
			return Global.DBDouble(value);
		}

		internal static DateTime? aex(object value)
		{
			return Global.DBDateTimeNull(value);
		}

		internal static bool R(string value, bool defaultValue)
		{
			return Global.StringToBool(value, defaultValue);
		}

		internal static DataRow R(DataTable table)
		{
			return Global.FirstRow(table);
		}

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

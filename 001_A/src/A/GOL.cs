using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them, in the numbering that ZRI uses too (ams DBGuid, amu DBInt, amv DBString,
	/// anc DBDouble). U reads a flag and Y the first field of a table.
	/// </summary>
	internal static class GOL
	{
		internal static bool U(object value)
		{
			return Global.DBBool(value);
		}

		internal static object Y(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}

		internal static ulong amq(object value)
		{
			return Global.DBULong(value);
		}

		internal static Guid ams(object value)
		{
			return Global.DBGuid(value);
		}

		internal static Guid? amt(object value)
		{
			return Global.DBGuidNull(value);
		}

		internal static int amu(object value)
		{
			return Global.DBInt(value);
		}

		internal static string amv(object value)
		{
			return Global.DBString(value);
		}

		internal static DateTimeOffset? ana(object value)
		{
			return Global.DBDateTimeOffsetNull(value);
		}

		internal static double? anb(object value)
		{
			return Global.DBDoubleNull(value);
		}

		internal static double anc(object value)
		{
			return Global.DBDouble(value);
		}

		internal static DateTime? anf(object value)
		{
			return Global.DBDateTimeNull(value);
		}
	}
}

using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them: the numbering of BN two steps on (BN's ael, aen, aeo are jvn, jvp, jvq:
	/// DBGuid, DBInt, DBString). C reads a flag; D is StringToBool for a text and FirstField for a
	/// table.
	/// </summary>
	internal static class ALL
	{
		internal static bool C(object value)
		{
			return Global.DBBool(value);
		}

		internal static bool D(string input, bool defaultValue)
		{
			return Global.StringToBool(input, defaultValue);
		}

		internal static object D(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}

		internal static Guid jvn(object value)
		{
			return Global.DBGuid(value);
		}

		internal static Guid? jvo(object value)
		{
			return Global.DBGuidNull(value);
		}

		internal static int jvp(object value)
		{
			return Global.DBInt(value);
		}

		internal static string jvq(object value)
		{
			return Global.DBString(value);
		}

		internal static int? jvr(object value)
		{
			return Global.DBIntNull(value);
		}

		internal static DateTime jvs(object value)
		{
			return Global.DBDateTime(value);
		}

		internal static DateTimeOffset jvu(object value)
		{
			return Global.DBDateTimeOffset(value);
		}

		internal static double? jvw(object value)
		{
			return Global.DBDoubleNull(value);
		}

		internal static double jvx(object value)
		{
			return Global.DBDouble(value);
		}
	}
}

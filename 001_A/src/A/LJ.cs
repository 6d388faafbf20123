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
	internal static class LJ
	{
		internal static bool Z(object value)
		{
			return Global.DBBool(value);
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

		internal static double aev(object value)
		{
			return Global.DBDouble(value);
		}
	}
}

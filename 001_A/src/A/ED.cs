using System;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them, in SK's numbering (aem DBInt, aen DBString, aet DBDoubleNull, aeu
	/// DBDouble). Z reads a flag.
	/// </summary>
	internal static class ED
	{
		internal static bool Z(object value)
		{
			return Global.DBBool(value);
		}

		internal static int aem(object value)
		{
			return Global.DBInt(value);
		}

		internal static string aen(object value)
		{
			return Global.DBString(value);
		}

		internal static int? aeo(object value)
		{
			return Global.DBIntNull(value);
		}

		internal static double? aet(object value)
		{
			return Global.DBDoubleNull(value);
		}

		internal static double aeu(object value)
		{
			return Global.DBDouble(value);
		}
	}
}

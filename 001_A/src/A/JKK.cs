using System;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them, in ALL's numbering (jvr DBIntNull, jvx DBDouble). G reads a flag.
	/// </summary>
	internal static class JKK
	{
		internal static bool G(object value)
		{
			return Global.DBBool(value);
		}

		internal static int? jvr(object value)
		{
			return Global.DBIntNull(value);
		}

		internal static double jvx(object value)
		{
			return Global.DBDouble(value);
		}
	}
}

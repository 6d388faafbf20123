using System;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them, in ALL's numbering 24 steps on (ALL's jvq and jvw are jwo and jwu:
	/// DBString, DBDoubleNull).
	/// </summary>
	internal static class JAA
	{
		internal static string jwo(object value)
		{
			return Global.DBString(value);
		}

		internal static double? jwu(object value)
		{
			return Global.DBDoubleNull(value);
		}
	}
}

using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// A/ gives them. The copies number Global's methods in one sequence; the callers show which is which
	/// (a date, a Guid, a count, a price), and the other copies (ZRI, PHB) use the same sequence from
	/// the same start as ZRI. G reads a flag.
	/// </summary>
	internal static class OJY
	{
		internal static bool G(object value)
		{
			return value.DBBool();
		}

		internal static int amu(object value)
		{
			return value.DBInt();
		}

		internal static string amv(object value)
		{
			return value.DBString();
		}

		internal static DateTime amx(object value)
		{
			return value.DBDateTime();
		}
	}
}

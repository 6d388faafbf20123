using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// A/ gives them. The copies number Global's methods in one sequence; the callers show which is which
	/// (a date, a Guid, a count, a price), and the other copies (ZRI, PHB) use the same sequence from
	/// another start (WQR's amr is ZRI's ams). U reads a flag.
	/// </summary>
	internal static class WQR
	{
		internal static bool U(object value)
		{
			return value.DBBool();
		}

		internal static Guid amr(object value)
		{
			return value.DBGuid();
		}

		internal static Guid? ams(object value)
		{
			return value.DBGuidNull();
		}

		internal static int amt(object value)
		{
			return value.DBInt();
		}

		internal static string amu(object value)
		{
			return value.DBString();
		}

		internal static DateTime amw(object value)
		{
			return value.DBDateTime();
		}

		internal static DateTimeOffset? amz(object value)
		{
			return value.DBDateTimeOffsetNull();
		}

		internal static DateTime? ane(object value)
		{
			return value.DBDateTimeNull();
		}
	}
}

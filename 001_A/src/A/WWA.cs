using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// A/ gives them. The copies number Global's methods in one sequence (ams, amt, amu, ...); the
	/// callers show which is which (a date, a Guid, a count, a price), and the copies that use the other
	/// numbering (ZRI) name each of them one step higher. Z reads a flag and T the first field of a result.
	/// </summary>
	internal static class WWA
	{
		internal static bool Z(object value)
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

		internal static int? amv(object value)
		{
			return value.DBIntNull();
		}

		internal static DateTime amw(object value)
		{
			return value.DBDateTime();
		}

		internal static DateTimeOffset amy(object value)
		{
			return value.DBDateTimeOffset();
		}

		internal static DateTimeOffset? amz(object value)
		{
			return value.DBDateTimeOffsetNull();
		}

		internal static double anb(object value)
		{
			return value.DBDouble();
		}

		internal static DateTime? ane(object value)
		{
			return value.DBDateTimeNull();
		}
	}
}

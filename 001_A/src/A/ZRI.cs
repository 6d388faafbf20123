using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// A/ gives them. The copies number Global's methods in one sequence (ams, amt, amu, ...); the
	/// callers show which is which (a date, a Guid, a count, a price), and the copies that use the other
	/// numbering of the sequence (PHB, WWA, VVI) name each of them one step lower. T reads a flag and
	/// Y the first field of a result.
	/// </summary>
	internal static class ZRI
	{
		internal static bool T(object value)
		{
			return value.DBBool();
		}

		internal static ulong amq(object value)
		{
			return value.DBULong();
		}

		internal static Guid ams(object value)
		{
			return value.DBGuid();
		}

		internal static Guid? amt(object value)
		{
			return value.DBGuidNull();
		}

		internal static int amu(object value)
		{
			return value.DBInt();
		}

		internal static string amv(object value)
		{
			return value.DBString();
		}

		internal static int? amw(object value)
		{
			return value.DBIntNull();
		}

		internal static DateTime amx(object value)
		{
			return value.DBDateTime();
		}

		internal static DateTimeOffset? ana(object value)
		{
			return value.DBDateTimeOffsetNull();
		}

		internal static double? anb(object value)
		{
			return value.DBDoubleNull();
		}

		internal static double anc(object value)
		{
			return value.DBDouble();
		}

		internal static DateTime? anf(object value)
		{
			return value.DBDateTimeNull();
		}
	}
}

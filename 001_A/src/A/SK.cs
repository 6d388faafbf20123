using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// A/ gives them. The copies number Global's methods in one sequence; the callers show which is which
	/// (a date, a Guid, a count, a price), and the other copies (ZRI, PHB) use the same sequence from
	/// another start (SK's aek is ZRI's ams). R reads a flag and X the first field of a result.
	/// </summary>
	internal static class SK
	{
		internal static bool R(object value)
		{
			return value.DBBool();
		}

		internal static ulong aei(object value)
		{
			return value.DBULong();
		}

		internal static Guid aek(object value)
		{
			return value.DBGuid();
		}

		internal static Guid? ael(object value)
		{
			return value.DBGuidNull();
		}

		internal static int aem(object value)
		{
			return value.DBInt();
		}

		internal static string aen(object value)
		{
			return value.DBString();
		}

		internal static int? aeo(object value)
		{
			return value.DBIntNull();
		}

		internal static DateTime aep(object value)
		{
			return value.DBDateTime();
		}

		internal static double aeu(object value)
		{
			return value.DBDouble();
		}

		internal static DateTime? aew(object value)
		{
			return value.DBDateTimeNull();
		}
	}
}

using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them, in ZRI's numbering (ams DBGuid, amu DBInt, amv DBString). Q reads the
	/// first field of a table.
	/// </summary>
	internal static class GES
	{
		internal static object Q(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}
	}
}

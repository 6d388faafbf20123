using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them, in the numbering that ZRI uses too (ams DBGuid, amu DBInt, amv DBString,
	/// anc DBDouble). U reads a flag and Y the first field of a table.
	/// </summary>
	internal static class GOL
	{
		internal static object Y(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}
	}
}

using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// The database-value conversions of MitaDex.Global under the names that a copy of the framework in
	/// this folder gives them: the numbering of BN two steps on (BN's ael, aen, aeo are jvn, jvp, jvq:
	/// DBGuid, DBInt, DBString). C reads a flag; D is StringToBool for a text and FirstField for a
	/// table.
	/// </summary>
	internal static class ALL
	{
		internal static object D(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}
	}
}

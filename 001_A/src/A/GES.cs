using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// MitaDex.Global.FirstField for a table under the name Q that a copy of the framework in this folder
	/// gives it.
	/// </summary>
	internal static class GES
	{
		internal static object Q(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}
	}
}

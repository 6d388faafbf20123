using System;
using System.Data;
using MitaDex;

namespace A
{
	/// <summary>
	/// MitaDex.Global.FirstField for a table under the name D that a copy of the framework in this folder
	/// gives it.
	/// </summary>
	internal static class ALL
	{
		internal static object D(DataTable table, params string[] fields)
		{
			return Global.FirstField(table, fields);
		}
	}
}

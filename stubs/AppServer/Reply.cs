// Part of the app builder's server stand-in (stubs/AppServer): the data set that answers a call, built table by table in
// the column types that the app's data stream format carries (Guids and large numbers as text, as the app reads them
// back with its DBGuid and DBULong).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace AppServer
{
	internal sealed class Reply
	{
		internal Reply(DataSet data = null)
		{
			Data = data ?? new DataSet("Reply");
		}

		internal DataSet Data { get; }

		/// <summary>Adds a table of one row: name, value, name, value...</summary>
		internal Reply Row(string table, params object[] pairs)
		{
			return Rows(table, new[] { pairs });
		}

		/// <summary>Adds a table with a row for each list of name, value pairs (the names of the first row give the columns).</summary>
		internal Reply Rows(string table, IEnumerable<object[]> rows, params string[] columns)
		{
			var result = new DataTable(table);
			foreach (var column in columns)
				result.Columns.Add(column, typeof(string));
			foreach (var pairs in rows)
			{
				for (int i = 0; i < pairs.Length; i += 2)
				{
					var name = (string)pairs[i];
					if (!result.Columns.Contains(name))
						result.Columns.Add(name, ColumnType(pairs[i + 1]));
				}
				var row = result.NewRow();
				for (int i = 0; i < pairs.Length; i += 2)
					row[(string)pairs[i]] = Store(pairs[i + 1], result.Columns[(string)pairs[i]].DataType);
				result.Rows.Add(row);
			}
			Data.Tables.Add(result);
			return this;
		}

		/// <summary>Adds a copy of a table, with its rows.</summary>
		internal Reply Copy(DataTable table)
		{
			Data.Tables.Add(table.Copy());
			return this;
		}

		/// <summary>The usual answer of a change: a Result row with its Status (0 done) and Message, and more pairs.</summary>
		internal static Reply Result(int status, string message, params object[] pairs)
		{
			return new Reply().Row("Result", new object[] { "Status", status, "Message", message ?? string.Empty }.Concat(pairs).ToArray());
		}

		static Type ColumnType(object value)
		{
			switch (value)
			{
				case bool _: return typeof(bool);
				case int _: return typeof(int);
				case double _: return typeof(double);
				case DateTime _: return typeof(DateTime);
				case DateTimeOffset _: return typeof(DateTimeOffset);
				default: return typeof(string);
			}
		}

		static object Store(object value, Type type)
		{
			if (value == null)
				return DBNull.Value;
			if (type == typeof(string))
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			return value;
		}
	}
}

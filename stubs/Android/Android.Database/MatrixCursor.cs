// Stand-in for Mono.Android's Android.Database.MatrixCursor: a cursor over rows held in memory.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Database
{
	internal sealed partial class MatrixCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly List<object[]> rows = new List<object[]>();
		int position = -1;

		public MatrixCursor(string[] columnNames)
		{
			columns = columnNames;
		}

		public void AddRow(object[] columnValues)
		{
			if (columnValues.Length != columns.Length)
				throw new ArgumentException("columnNames.length = " + columns.Length + ", columnValues.length = " + columnValues.Length);
			rows.Add(columnValues);
		}

		public int Count
		{
			get { return rows.Count; }
		}

		public bool MoveToFirst()
		{
			position = 0;
			return rows.Count > 0;
		}

		public int GetColumnIndexOrThrow(string columnName)
		{
			int index = Array.IndexOf(columns, columnName);
			if (index < 0)
				throw new ArgumentException("column '" + columnName + "' does not exist");
			return index;
		}

		object Get(int column)
		{
			if (position < 0 || position >= rows.Count)
				throw new IndexOutOfRangeException("Index " + position + " requested, with a size of " + rows.Count);
			return rows[position][column];
		}

		public int GetInt(int columnIndex)
		{
			var v = Get(columnIndex);
			return v == null ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
		}

		public string GetString(int columnIndex)
		{
			return Convert.ToString(Get(columnIndex), CultureInfo.InvariantCulture);
		}

		public void Close()
		{
			rows.Clear();
		}
	}
}

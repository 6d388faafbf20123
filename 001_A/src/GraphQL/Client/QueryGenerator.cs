/*
 * Exposes a DataTable to a visitor-style consumer: callers read the table name and the row and
 * column counts, then fetch each column's description and each row's values by index. VisitBegin
 * and VisitEnd do nothing.
 */
using System;
using System.Data;

namespace GraphQL.Client
{
	internal sealed class QueryGenerator : IGraphQLVisitor
	{
		internal DataTable table;

		internal QueryGenerator(DataTable table)
		{
			this.table = table;
		}

		public void VisitBegin() { }
		public void VisitEnd() { }

		/// <summary>
		/// Guid and DateTimeOffset are matched by full name first because neither has its own
		/// TypeCode. Any type code not listed, such as Int64 or Single, falls back to 2, the same
		/// code as String.
		/// </summary>
		internal byte TranslateType(Type field)
		{
			if (field.FullName == "System.Guid")
				return 6;
			if (field.FullName == "System.DateTimeOffset")
				return 8;

			Type type = field;
			TypeCode code = Type.GetTypeCode(type);

			switch (code)
			{
				case TypeCode.Boolean:
					return 1;

				case TypeCode.String:
					return 2;

				case TypeCode.DateTime:
					return 3;

				case TypeCode.Int32:
					return 4;

				case TypeCode.Double:
				case TypeCode.Decimal:
					return 5;
			}
			return 2;
		}

		public void VisitColumn(int index, out ColumnDescription column)
		{
			DataColumn items = table.Columns[index];
			column.Name = items.ColumnName;
			column.Type = TranslateType(items.DataType);
			column.Length = items.MaxLength;
			column.ReadOnly = items.ReadOnly;

			column.Caption = items.Caption;
			// Missing extended properties fall back to false, 0 and an empty string. A present
			// value of the wrong type makes the bool or int casts throw, while a non-string
			// DefaultValue becomes null.
			column.IsRowIdentifier = items.ExtendedProperties["IsRowIdentifier"] != null ? (bool)items.ExtendedProperties["IsRowIdentifier"] : false;
			column.Sequence = (items.ExtendedProperties["Sequence"] == null ? 0 : (int)items.ExtendedProperties["Sequence"]);
			column.DefaultValue = items.ExtendedProperties["DefaultValue"] == null ? string.Empty : items.ExtendedProperties["DefaultValue"] as string;
		}
		public void VisitRow(int index, ref object[] values)
		{
			values = table.Rows[index].ItemArray;
		}
		public string GetTableName()
		{
			return table.TableName;
		}
		public bool IsNoColumn()
		{
			return table.Columns.Count == 0;
		}

		public int ColumnCount()
		{
			return table.Columns.Count;
		}

		public int RowCount()
		{
			return table.Rows.Count;
		}
	}
}

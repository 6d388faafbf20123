namespace GraphQL.Client
{
	/// <summary>
	/// A table as a query writer walks it: begin, its name and columns (described one by one), its
	/// rows (values one row at a time), end.
	/// </summary>
	internal interface IGraphQLVisitor
	{
		void VisitBegin();

		void VisitEnd();

		void VisitColumn(int index, out ColumnDescription column);

		void VisitRow(int index, ref object[] values);

		string GetTableName();

		bool IsNoColumn();

		int ColumnCount();

		int RowCount();
	}
}

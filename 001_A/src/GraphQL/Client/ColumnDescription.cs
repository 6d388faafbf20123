namespace GraphQL.Client
{
	/// <summary>
	/// One column of a table for the query writer. Type is the writer's type code (1 boolean,
	/// 2 string, 3 date-time, 4 integer, 5 decimal number, 6 guid, 8 date-time with offset).
	/// </summary>
	internal struct ColumnDescription
	{
		public string Name;
		public byte Type;
		public int Length;
		public bool ReadOnly;
		public string Caption;
		public bool IsRowIdentifier;
		public int Sequence;
		public string DefaultValue;
	}
}

namespace A
{
	/// <summary>
	/// What BinarySerializer.ReadTable fills (DataTableTarget in NotesIBI writes it into a DataTable): the
	/// copies' form of MitaDex.IDataSetWriterIntf, with the column described by VBI. V is SetTableName, G
	/// StartFieldDefs, U AddField, R EndFieldDefs, D StartRows, I AddRow, Q EndRows.
	/// </summary>
	internal interface RBI
	{
		void V(string name);

		void G(int count);

		void U(int index, VBI column);

		void R();

		void D(int count);

		void I(int index, object[] values);

		void Q();
	}
}

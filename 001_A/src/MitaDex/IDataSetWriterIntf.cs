namespace MitaDex
{
    /// <summary>
    /// Writes the field definitions and rows of a dataset.
    /// </summary>
    internal interface IDataSetWriterIntf
    {
        void AddField(int fieldIndex, TFieldInfo fieldInfo);

        /// <summary>
        /// Takes the array by value, unlike the reader's GetRow, so the writer cannot hand back a
        /// replacement array.
        /// </summary>
        void AddRow(int rowIndex, object[] varArray);

        void EndFieldDefs();

        void EndRows();

        void SetTableName(string name);

        void StartFieldDefs(int fieldCount);

        void StartRows(int rowCount);
    }
}

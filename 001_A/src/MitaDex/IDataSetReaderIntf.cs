namespace MitaDex
{
    /// <summary>
    /// Reads the field definitions and rows of a dataset.
    /// </summary>
    internal interface IDataSetReaderIntf
    {
        void EndFieldDefs();

        void EndRows();

        void GetField(int fieldIndex, out TFieldInfo fieldInfo);

        /// <summary>
        /// Passed by ref, so the reader may replace the array; reread varArray after each call.
        /// </summary>
        void GetRow(int rowIndex, ref object[] varArray);

        string GetTableName();

        bool IsEmpty();

        int StartFieldDefs();

        int StartRows();
    }
}

namespace MitaDex
{
    /// <summary>
    /// Describes a single field of a dataset.
    /// </summary>
    internal struct TFieldInfo
    {
        /// <summary>
        /// A struct, so GetField and AddField pass copies, and edits to a copy do not flow back.
        /// </summary>
        internal string FieldName;
        internal byte FieldType;
        internal int FieldSize;
        internal string DisplayLabel;
        internal int DisplayWidth;
        internal bool Visible;
        internal bool FReadOnly;
        internal string EditMask;
    }
}

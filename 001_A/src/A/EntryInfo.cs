/*
 * Plain value type grouping eight internal fields; as a struct, assigning it copies all of them.
 */
namespace A
{
    using System;

    internal struct EntryInfo
    {
        internal string Name;
        internal byte Flags;
        internal int Code;
        internal string Value;
        internal int Count;
        internal bool Enabled;
        internal bool Visible;
        internal string Tag;
    }
}

/*
 * Describes one table column as a value type: its type code, position, size, constraints and
 * format.
 */
using System;

namespace A {
    internal struct ColumnDefinition {
        internal string Name;
        internal byte TypeCode;
        internal int Ordinal;
        internal string DefaultValue;
        internal int Size;
        internal bool IsNullable;
        internal bool IsPrimaryKey;
        internal string Format;
    }
}

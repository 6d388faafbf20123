/*
 * Adapts a DataTable to the BBI source and RBI target callbacks that BinarySerializer.WriteTable
 * and ReadTable drive. DataTableSource reports an existing table's name, columns, per-column
 * settings and row values. DataTableTarget clears a table when constructed, then rebuilds it from
 * the callbacks by adding typed columns and rows and accepting changes at the end. Column types
 * travel as one-byte codes: GetColumnTypeCode produces them and AddColumn turns them back into
 * column types, with unknown codes becoming string columns.
 */
using System;
using System.Data;

namespace A
{
    internal sealed class DataTableSource : BBI
    {
        internal DataTable table;

        internal DataTableSource(DataTable table)
        {
            this.table = table;
        }

        public void U() { }

        public void I() { }

        /// <summary>
        /// Two type names, compared by full name, are checked first and get codes 6 and 8; every
        /// other type goes by TypeCode. Decimal shares code 5 with Double, so a decimal column
        /// comes back as a double column. Any type not listed, such as Int64, gets 2 and comes back
        /// as a string column.
        /// </summary>
        internal byte GetColumnTypeCode(Type type)
        {
            if (type.FullName == WEB.U(236617))
            {
                return 6;
            }
            if (type.FullName == WEB.U(236644))
            {
                return 8;
            }
            switch (Type.GetTypeCode(type))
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
                default:
                    break;
            }
            return 2;
        }

        /// <summary>
        /// Missing extended properties default to false, 0 and an empty string. MaxLength is copied
        /// as is, so the DataColumn default of -1 reaches the reader, which then leaves MaxLength
        /// unset.
        /// </summary>
        public void R(int index, out VBI column)
        {
            DataColumn c = this.table.Columns[index];

            column.N = c.ColumnName;
            column.U = GetColumnTypeCode(c.DataType);
            column.I = c.MaxLength;
            column.G = c.ReadOnly;
            column.R = c.Caption;
            column.V = (c.ExtendedProperties[WEB.U(236687)] == null) ? false : (bool)c.ExtendedProperties[WEB.U(236687)];
            column.Q = (c.ExtendedProperties[WEB.U(236702)] == null) ? 0 : (int)c.ExtendedProperties[WEB.U(236702)];
            column.D = c.ExtendedProperties[WEB.U(236727)] == null ? string.Empty : c.ExtendedProperties[WEB.U(236727)] as string;
        }

        /// <summary>
        /// ItemArray returns a fresh array, which replaces the buffer WriteTable passed in.
        /// </summary>
        public void Q(int index, ref object[] values)
        {
            values = this.table.Rows[index].ItemArray;
        }

        public string V()
        {
            return this.table.TableName;
        }

        public bool G()
        {
            return this.table.Columns.Count == 0;
        }

        public int D()
        {
            return this.table.Columns.Count;
        }

        public int Z()
        {
            return this.table.Rows.Count;
        }
    }

    internal sealed class DataTableTarget : RBI
    {
        internal DataTable table;

        internal DataTableTarget(DataTable table)
        {
            this.table = table;
            this.table.Clear();

            // DataTable cannot change the number of columns when there are one or more rows in the DataTable
            // Invalid column sort, must remove all rows first.
            this.table.Rows.Clear();
            this.table.Columns.Clear();
        }

        /// <summary>
        /// Applies the settings that DataTableSource.R fills, using the same three
        /// extended-property keys, so these settings round-trip. DataColumnCollection.Add throws
        /// DuplicateNameException when a column name repeats.
        /// </summary>
        public void U(int index, VBI column)
        {
            DataColumn c = this.AddColumn(column.N, column.U);
            if (column.I > 0)
            {
                c.MaxLength = column.I;
            }
            c.ReadOnly = column.G;
            c.Caption = column.R;
            c.ExtendedProperties.Add(WEB.U(236687), column.V);
            c.ExtendedProperties.Add(WEB.U(236702), column.Q);
            c.ExtendedProperties.Add(WEB.U(236727), column.D);
        }

        public DataColumn AddColumn(string name, byte typeCode)
        {
            switch (typeCode)
            {
                case 1:
                    return this.table.Columns.Add(name, typeof(bool));
                case 2:
                    return this.table.Columns.Add(name, typeof(string));
                case 3:
                    return this.table.Columns.Add(name, typeof(DateTime));
                case 4:
                    return this.table.Columns.Add(name, typeof(int));
                case 5:
                    return this.table.Columns.Add(name, typeof(double));
                case 6:
                    return this.table.Columns.Add(name, typeof(byte[]));
                case 8:
                    return this.table.Columns.Add(name, typeof(DateTimeOffset));
            }
            return this.table.Columns.Add(name, typeof(string));
        }

        /// <summary>
        /// Rows.Add throws ArgumentException when a row has more values than the table has columns.
        /// </summary>
        public void I(int index, object[] values)
        {
            DataRow r = this.table.Rows.Add(values);
        }

        public void R()
        { /* IGNORE */ }

        public void Q()
        {
            // AcceptChanges marks the loaded rows Unchanged rather than Added.
            this.table.AcceptChanges();
        }

        public void V(string name)
        {
            // A null or empty name keeps the table's existing name.
            if (!string.IsNullOrEmpty(name))
            {
                this.table.TableName = name;
            }
        }

        public void G(int count)
        { /* IGNORE */ }

        public void D(int count)
        { /* IGNORE */ }
    }
}

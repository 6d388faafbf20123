/*
 * Loads column definitions and then rows into a caller-supplied DataTable, which the constructor
 * empties first. AddColumn turns each column description into a typed DataColumn through
 * CreateColumn and copies its length limit, read-only flag, caption and three further values into
 * ExtendedProperties. Rows must come after the columns because values are matched to columns by
 * position.
 */
namespace A {
    internal sealed class DataTableWriter : NHZ {
        internal System.Data.DataTable table;
        internal DataTableWriter(System.Data.DataTable table) {
            this.table = table;
            this.table.Clear();
            this.table.Rows.Clear();
            this.table.Columns.Clear();
        }
        public void AddColumn(int index, UHZ column) {
            System.Data.DataColumn dataColumn = this.CreateColumn(column.H, column.fwv);
            // A zero or negative length leaves the DataColumn default of -1, meaning no limit.
            if (column.fww > 0) {
                dataColumn.MaxLength = column.fww;
            }
            dataColumn.ReadOnly = column.fwz;
            dataColumn.Caption = column.Z;
            ((System.Collections.Hashtable)dataColumn.ExtendedProperties).Add((object)YWC.H(234439), (object)column.fwy);
            ((System.Collections.Hashtable)dataColumn.ExtendedProperties).Add((object)YWC.H(234454), (object)column.fwx);
            ((System.Collections.Hashtable)dataColumn.ExtendedProperties).Add((object)YWC.H(234479), (object)column.C);
        }
		public System.Data.DataColumn CreateColumn(string name, byte type) {
            // Codes 1 to 6 and 8 pick a CLR type; 7 or any other code becomes a string column. A
            // repeated column name makes Columns.Add throw.
            switch (type) {
                case 1:
                    {
                        return table.Columns.Add(name, typeof (bool));
                    }
                case 2:
                    {
                        return table.Columns.Add(name, typeof (string));
                    }
                case 3:
                    {
                        return table.Columns.Add(name, typeof (System.DateTime));
                    }
                case 4:
                    {
                        return table.Columns.Add(name, typeof (int));
                    }
                case 5:
                    {
                        return table.Columns.Add(name, typeof (double));
                    }
                case 6:
                    {
                        return table.Columns.Add(name, typeof (byte[]));
                    }
                case 8:
                    {
                        return table.Columns.Add(name, typeof (System.DateTimeOffset));
                    }
                default:
                    {
                        return table.Columns.Add(name, typeof (string));
                    }
            }
        }
		public void AddRow(int index, object[] values) {
			// The values fill columns in order, so an array longer than the column count throws.
			System.Data.DataRow row = table.Rows.Add(values);
		}

		public void EndColumns() {
		}

		public void AcceptChanges() {
			// Marks the added rows as unchanged, so the table no longer reports them as pending
			// inserts.
			table.AcceptChanges();
		}

		public void SetTableName(string name) {
			// A null or empty name keeps whatever name the table already had.
			if (!(string.IsNullOrEmpty(name))) {
                table.TableName = name;
            }
        }
		public void BeginRows(int count) {
		}

		public void EndRows(int count) {
		}
    }
}

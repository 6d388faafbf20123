/*
 * Immutable pair of a TForeignKeyColumn value and a TForeignColumn value, with value equality over
 * both. Unlike the second component, the first is read through the method foreignKeyColumn(),
 * which is marked with SpecialNameAttribute. Callers therefore need call syntax to get it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
namespace A {
    sealed class ForeignKeyColumnPair<TForeignKeyColumn, TForeignColumn> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TForeignKeyColumn _foreignKeyColumn;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TForeignColumn _foreignColumn;
        [DebuggerHidden]
        public ForeignKeyColumnPair (TForeignKeyColumn foreignKeyColumn, TForeignColumn foreignColumn) {
            this._foreignKeyColumn = foreignKeyColumn;
            this._foreignColumn = foreignColumn;
        }
        [SpecialName]
        public TForeignKeyColumn foreignKeyColumn () {
            return this._foreignKeyColumn;
        }
        public TForeignColumn foreignColumn {
            get {
                return _foreignColumn;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // Starts with key 594405 and uses 594472 in the middle. That middle key is also used
            // by ClassificationColumnPair, whose second component is likewise a TForeignColumn.
            builder.Append (BVI.I (594405));
            builder.Append (this._foreignKeyColumn);
            builder.Append (BVI.I (594472));
            builder.Append (_foreignColumn);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            ForeignKeyColumnPair<TForeignKeyColumn, TForeignColumn> other = value as ForeignKeyColumnPair<TForeignKeyColumn, TForeignColumn>;
            // Compares the foreign key columns first; if they differ, the check ends without
            // touching the foreign columns.
            if (other != null)
                if (EqualityComparer<TForeignKeyColumn>.Default.Equals (this._foreignKeyColumn, other._foreignKeyColumn))
                    return EqualityComparer<TForeignColumn>.Default.Equals (_foreignColumn, other._foreignColumn);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Order dependence: result = m*m*85819297 + m*h1 + h2 with m = -1521134295, where h1
            // comes from the foreign key column and h2 from the foreign column.
            Int32 hash = 85819297;
            hash = -1521134295 * hash + EqualityComparer<TForeignKeyColumn>.Default.GetHashCode (this._foreignKeyColumn);
            hash = -1521134295 * hash + EqualityComparer<TForeignColumn>.Default.GetHashCode (_foreignColumn);
            return hash;
        }
    }
}

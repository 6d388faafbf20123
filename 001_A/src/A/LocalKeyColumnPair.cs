/*
 * Immutable pair of a TLocalKeyColumn value and a TLocalColumn value, with value equality, a
 * matching hash and a text form. The first value is returned by the SpecialName-marked method
 * localKeyColumn(), not by a property, so reading it needs call syntax. The second value is the
 * property localColumn.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
namespace A {
    sealed class LocalKeyColumnPair<TLocalKeyColumn, TLocalColumn> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TLocalKeyColumn _localKeyColumn;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TLocalColumn _localColumn;
        [DebuggerHidden]
        public LocalKeyColumnPair (TLocalKeyColumn localKeyColumn, TLocalColumn localColumn) {
            this._localKeyColumn = localKeyColumn;
            this._localColumn = localColumn;
        }
        [SpecialName]
        public TLocalKeyColumn localKeyColumn () {
            return this._localKeyColumn;
        }
        public TLocalColumn localColumn {
            get {
                return _localColumn;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // The middle key 594347 is also used by CmsListColumnPair, whose second component is
            // likewise a TLocalColumn.
            builder.Append (BVI.I (594280));
            builder.Append (this._localKeyColumn);
            builder.Append (BVI.I (594347));
            builder.Append (_localColumn);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            LocalKeyColumnPair<TLocalKeyColumn, TLocalColumn> other = value as LocalKeyColumnPair<TLocalKeyColumn, TLocalColumn>;
            // Null or a different closed type fails the as cast. Otherwise the key columns are
            // compared first, and the local columns only if the key columns match.
            if (other != null)
                if (EqualityComparer<TLocalKeyColumn>.Default.Equals (this._localKeyColumn, other._localKeyColumn))
                    return EqualityComparer<TLocalColumn>.Default.Equals (_localColumn, other._localColumn);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Seed 245443655. The key column's hash carries an extra factor of -1521134295
            // relative to the local column's hash.
            Int32 hash = 245443655;
            hash = -1521134295 * hash + EqualityComparer<TLocalKeyColumn>.Default.GetHashCode (this._localKeyColumn);
            hash = -1521134295 * hash + EqualityComparer<TLocalColumn>.Default.GetHashCode (_localColumn);
            return hash;
        }
    }
}

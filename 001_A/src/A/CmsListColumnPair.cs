/*
 * Immutable pair of a TCmsList value and a TLocalColumn value, with member-wise value equality and
 * a matching hash code, so equal pairs land on the same key in a dictionary or set. Both fields
 * are set only by the constructor and are exposed through get-only properties.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class CmsListColumnPair<TCmsList, TLocalColumn> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TCmsList _cmsList;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TLocalColumn _localColumn;
        [DebuggerHidden]
        public CmsListColumnPair (TCmsList cmsList, TLocalColumn localColumn) {
            this._cmsList = cmsList;
            this._localColumn = localColumn;
        }
        public TCmsList cmsList {
            get {
                return this._cmsList;
            }
        }
        public TLocalColumn localColumn {
            get {
                return _localColumn;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // Output is the BVI.I text for key 594380, the first value, the text for 594347, the
            // second value, and finally the text for 582789. A null component appends nothing.
            builder.Append (BVI.I (594380));
            builder.Append (this._cmsList);
            builder.Append (BVI.I (594347));
            builder.Append (_localColumn);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            CmsListColumnPair<TCmsList, TLocalColumn> other = value as CmsListColumnPair<TCmsList, TLocalColumn>;
            if (other != null)
                if (EqualityComparer<TCmsList>.Default.Equals (this._cmsList, other._cmsList))
                    return EqualityComparer<TLocalColumn>.Default.Equals (_localColumn, other._localColumn);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Null components hash as 0 under EqualityComparer<T>.Default, so a pair of two nulls
            // still gets a fixed hash derived only from the seed.
            Int32 hash = 234599247;
            hash = -1521134295 * hash + EqualityComparer<TCmsList>.Default.GetHashCode (this._cmsList);
            hash = -1521134295 * hash + EqualityComparer<TLocalColumn>.Default.GetHashCode (_localColumn);
            return hash;
        }
    }
}

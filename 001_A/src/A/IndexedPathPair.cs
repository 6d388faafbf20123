/*
 * Ties a TIndex value to a TPlainPath value in one immutable object whose Equals, GetHashCode and
 * ToString all use both values, index first. Equal pairs always hash alike, so instances can serve
 * as keys in hash-based collections.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class IndexedPathPair<TIndex, TPlainPath> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TIndex _index;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TPlainPath _plainPath;
        /// <summary>
        /// Performs no checks: either argument may be null or default, and a default TIndex such as
        /// 0 is stored unchanged.
        /// </summary>
        [DebuggerHidden]
        public IndexedPathPair (TIndex index, TPlainPath plainPath) {
            this._index = index;
            this._plainPath = plainPath;
        }
        public TIndex Index {
            get {
                return this._index;
            }
        }
        public TPlainPath PlainPath {
            get {
                return _plainPath;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            builder.Append (BVI.I (596620));
            builder.Append (this._index);
            builder.Append (BVI.I (596641));
            builder.Append (_plainPath);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            // Non-null pairs of this exact type are equal only when the indexes match and then the
            // plain paths also match.
            IndexedPathPair<TIndex, TPlainPath> other = value as IndexedPathPair<TIndex, TPlainPath>;
            if (other != null)
                if (EqualityComparer<TIndex>.Default.Equals (this._index, other._index))
                    return EqualityComparer<TPlainPath>.Default.Equals (_plainPath, other._plainPath);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Seed 548938107 starts the hash. Two rounds of multiplying by -1521134295 and adding
            // fold in the index, then the path.
            Int32 hash = 548938107;
            hash = -1521134295 * hash + EqualityComparer<TIndex>.Default.GetHashCode (this._index);
            hash = -1521134295 * hash + EqualityComparer<TPlainPath>.Default.GetHashCode (_plainPath);
            return hash;
        }
    }
}

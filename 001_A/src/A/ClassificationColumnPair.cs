/*
 * Holds two values of independent generic types, fixed at construction, and gives them value
 * semantics. Two instances are equal when both components match under their default comparers,
 * checked in order, and the hash code mixes both components, so pairs can serve as dictionary keys
 * or set members. ToString renders the two components between text pieces obtained from BVI.I.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class ClassificationColumnPair<TClassificationColumn, TForeignColumn> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TClassificationColumn _classificationColumn;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TForeignColumn _foreignColumn;
        [DebuggerHidden]
        public ClassificationColumnPair (TClassificationColumn classificationColumn, TForeignColumn foreignColumn) {
            this._classificationColumn = classificationColumn;
            this._foreignColumn = foreignColumn;
        }
        /// <summary>
        /// Returns the first component under the name tc; the constructor takes this value as its
        /// first argument.
        /// </summary>
        public TClassificationColumn tc {
            get {
                return this._classificationColumn;
            }
        }
        public TForeignColumn foreignColumn {
            get {
                return _foreignColumn;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            builder.Append (BVI.I (594509));
            builder.Append (this._classificationColumn);
            builder.Append (BVI.I (594472));
            builder.Append (_foreignColumn);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            ClassificationColumnPair<TClassificationColumn, TForeignColumn> other = value as ClassificationColumnPair<TClassificationColumn, TForeignColumn>;
            // A null argument, or a pair with other type arguments, fails the as cast and yields
            // false. The second components are compared only when the first ones match.
            if (other != null)
                if (EqualityComparer<TClassificationColumn>.Default.Equals (this._classificationColumn, other._classificationColumn))
                    return EqualityComparer<TForeignColumn>.Default.Equals (_foreignColumn, other._foreignColumn);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // A seed, then two multiply-and-add rounds: result = m*m*seed + m*h1 + h2 with m =
            // -1521134295. Swapping the components therefore changes the hash unless their hashes
            // are equal. In C#'s default unchecked context the products wrap around rather than
            // throw.
            Int32 hash = -1034583551;
            hash = -1521134295 * hash + EqualityComparer<TClassificationColumn>.Default.GetHashCode (this._classificationColumn);
            hash = -1521134295 * hash + EqualityComparer<TForeignColumn>.Default.GetHashCode (_foreignColumn);
            return hash;
        }
    }
}

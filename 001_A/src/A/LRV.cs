/*
 * Immutable generic pair of an Index and a PlainPath with value-style equality. Two instances are
 * equal when both fields match under the default comparers. GetHashCode mixes the same two fields,
 * so equal pairs hash alike and the type can serve as a dictionary or set key. ToString places the
 * two values between text pieces looked up from HRV.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A
{
    internal sealed class LRV<TIndex, TPlainPath>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TIndex index;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TPlainPath plainPath;

        [global::System.Diagnostics.DebuggerHidden]
        public LRV(TIndex index, TPlainPath plainPath)
        {
            this.index = index;
            this.plainPath = plainPath;
        }

        public TIndex Index
        {
            get
            {
                return this.index;
            }
        }

        public TPlainPath PlainPath
        {
            get
            {
                return this.plainPath;
            }
        }

        [global::System.Diagnostics.DebuggerHidden]
        public override string ToString()
        {
            // StringBuilder appends nothing for a null object, so a null field shows up as an
            // empty gap between the surrounding HRV pieces.
            StringBuilder builder = new StringBuilder();
            builder.Append(HRV.O(591415));
            builder.Append(this.index);
            builder.Append(HRV.O(591436));
            builder.Append(this.plainPath);
            builder.Append(HRV.O(577963));
            return builder.ToString();
        }

        [global::System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value)
        {
            // The as cast yields null for null input and for any other type, including LRV with
            // different type arguments, so all of those fall through to false.
            LRV<TIndex, TPlainPath> other = value as LRV<TIndex, TPlainPath>;
            if (other != null && EqualityComparer<TIndex>.Default.Equals(this.index, other.index))
            {
                // The default comparers treat two nulls as equal, so pairs whose fields are both
                // null still match.
                return EqualityComparer<TPlainPath>.Default.Equals(this.plainPath, other.plainPath);
            }

            return false;
        }

        [global::System.Diagnostics.DebuggerHidden]
        public override int GetHashCode()
        {
            // Each step multiplies the running hash by a fixed factor before adding the next
            // field's hash. Order therefore matters, and (a, b) usually hashes differently from
            // (b, a). A null field contributes 0, and in the default unchecked context any
            // overflow wraps around instead of throwing.
            int hash = 548938107;
            hash = -1521134295 * hash + EqualityComparer<TIndex>.Default.GetHashCode(this.index);
            hash = -1521134295 * hash + EqualityComparer<TPlainPath>.Default.GetHashCode(this.plainPath);
            return hash;
        }
    }
}

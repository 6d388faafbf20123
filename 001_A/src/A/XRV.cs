/*
 * Immutable generic pair of an e value and a video value with value-style equality. Instances
 * match when both fields are equal under the default comparers, and the hash combines the same
 * fields, so the type works as a hashed key. ToString wraps the values in HRV text pieces and ends
 * with the same closing piece as LRV.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A
{
    internal sealed class XRV<TE, TVideo>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TE eValue;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TVideo videoValue;

        [global::System.Diagnostics.DebuggerHidden]
        public XRV(TE eValue, TVideo videoValue)
        {
            this.eValue = eValue;
            this.videoValue = videoValue;
        }

        public TE e
        {
            get
            {
                return this.eValue;
            }
        }

        public TVideo video
        {
            get
            {
                return this.videoValue;
            }
        }

        [global::System.Diagnostics.DebuggerHidden]
        public override string ToString()
        {
            // A null field appends nothing, leaving only the HRV pieces around an empty gap.
            StringBuilder builder = new StringBuilder();
            builder.Append(HRV.O(589315));
            builder.Append(this.eValue);
            builder.Append(HRV.O(593227));
            builder.Append(this.videoValue);
            builder.Append(HRV.O(577963));
            return builder.ToString();
        }

        [global::System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value)
        {
            // Null input, unrelated types and XRV with other type arguments all fail the as cast
            // and return false.
            XRV<TE, TVideo> other = value as XRV<TE, TVideo>;
            if (other != null && EqualityComparer<TE>.Default.Equals(this.eValue, other.eValue))
            {
                // The default comparers treat two nulls as equal, so a pair whose video values are
                // both null still matches when the e values agree.
                return EqualityComparer<TVideo>.Default.Equals(this.videoValue, other.videoValue);
            }

            return false;
        }

        [global::System.Diagnostics.DebuggerHidden]
        public override int GetHashCode()
        {
            // The seed differs from LRV's, so pairs with identical field values in the two types
            // hash differently. Each field's hash is added after the running value is multiplied,
            // null contributes 0, and in the default unchecked context overflow wraps.
            int hash = -1482188473;
            hash = -1521134295 * hash + EqualityComparer<TE>.Default.GetHashCode(this.eValue);
            hash = -1521134295 * hash + EqualityComparer<TVideo>.Default.GetHashCode(this.videoValue);
            return hash;
        }
    }
}

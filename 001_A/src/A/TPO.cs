/*
 * Immutable two-value pair with value-based equality. The constructor fixes both values, and the
 * read-only properties return them. ToString, Equals and GetHashCode all work from the same two
 * fields through the default comparers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace A
{
    internal sealed class TPO<T0, T1>
    {
        /// <summary>
        /// Hidden from the debugger view so each value shows once, through its property.
        /// </summary>
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private readonly T0 element;
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private readonly T1 videoValue;

        /// <summary>
        /// Stores both arguments as given; the fields are readonly, so the pair never changes after
        /// this, though mutable objects it refers to still can.
        /// </summary>
        [DebuggerHidden]
        public TPO (T0 e, T1 video)
        {
            this.element = e;
            this.videoValue = video;
        }

        public T0 e
        {
            get
            {
                return this.element;
            }
        }

        public T1 video
        {
            get
            {
                return this.videoValue;
            }
        }

        /// <summary>
        /// Formats the pair as "(first, second)"; for example, 3 and "x" give "(3, x)", and a null
        /// value appends nothing, giving "(, x)".
        /// </summary>
        [DebuggerHidden]
        public override string ToString ()
        {
            StringBuilder builder = new StringBuilder ("(");
            StringBuilder builder2 = builder.Append (this.element);
            StringBuilder builder3 = builder.Append (", ");
            StringBuilder builder4 = builder.Append (this.videoValue);
            StringBuilder builder5 = builder.Append (")");
            return builder.ToString ();
        }

        /// <summary>
        /// Returns false when value is null or not exactly this pair type; otherwise both positions
        /// are compared with the default comparers, so two nulls count as equal.
        /// </summary>
        [DebuggerHidden]
        public override bool Equals (object value)
        {
            TPO<T0, T1> th = value as TPO<T0, T1>;
            if (th != null)
            {
                return (EqualityComparer<T0>.Default.Equals (this.element, th.element) && EqualityComparer<T1>.Default.Equals (this.videoValue, th.videoValue));
            }
            return false;
        }

        /// <summary>
        /// Mixes the two hashes with a fixed seed and multiplier; the multiplications wrap around
        /// in the default unchecked context instead of throwing.
        /// </summary>
        [DebuggerHidden]
        public override int GetHashCode ()
        {
            int num = -1482188473;
            num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode (this.element);
            return ((-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode (this.videoValue));
        }
    }
}

/*
 * Immutable pair of a TType value and a TAttribute value, exposed as type and attr, with value
 * equality and a consistent hash over both components. ToString emits type, then attr, between
 * BVI.I text pieces.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class TypeAttributePair<TType, TAttribute> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TType _type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TAttribute _attr;
        [DebuggerHidden]
        public TypeAttributePair (TType type, TAttribute attr) {
            this._type = type;
            this._attr = attr;
        }
        public TType type {
            get {
                return this._type;
            }
        }
        public TAttribute attr {
            get {
                return _attr;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // Components are appended in declaration order, type then attr; a null component
            // contributes no characters.
            builder.Append (BVI.I (595989));
            builder.Append (this._type);
            builder.Append (BVI.I (596008));
            builder.Append (_attr);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            TypeAttributePair<TType, TAttribute> other = value as TypeAttributePair<TType, TAttribute>;
            // The type is checked before attr; when the types differ, the attribute comparison is
            // skipped.
            if (other != null)
                if (EqualityComparer<TType>.Default.Equals (this._type, other._type))
                    return EqualityComparer<TAttribute>.Default.Equals (_attr, other._attr);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Example: two null components both hash to 0, leaving m*m*(-1790165964) with m =
            // -1521134295. Every all-null pair of this class shares that constant.
            Int32 hash = -1790165964;
            hash = -1521134295 * hash + EqualityComparer<TType>.Default.GetHashCode (this._type);
            hash = -1521134295 * hash + EqualityComparer<TAttribute>.Default.GetHashCode (_attr);
            return hash;
        }
    }
}

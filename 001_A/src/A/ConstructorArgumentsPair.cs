/*
 * Pairs a TConstructor value with a TParameters value, fixed after construction, and builds
 * Equals, GetHashCode and ToString from both components. If TParameters is an array type, the
 * default comparer compares references. Two pairs holding separate arrays with equal contents are
 * then not equal.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class ConstructorArgumentsPair<TConstructor, TParameters> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TConstructor _constructor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TParameters _parameters;
        [DebuggerHidden]
        public ConstructorArgumentsPair (TConstructor constructor, TParameters parameters) {
            this._constructor = constructor;
            this._parameters = parameters;
        }
        public TConstructor Constructor {
            get {
                return this._constructor;
            }
        }
        public TParameters Parameters {
            get {
                return _parameters;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // Each component goes through StringBuilder.Append(object), so value types are boxed
            // and formatted by their own ToString.
            builder.Append (BVI.I (596398));
            builder.Append (this._constructor);
            builder.Append (BVI.I (595042));
            builder.Append (_parameters);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            ConstructorArgumentsPair<TConstructor, TParameters> other = value as ConstructorArgumentsPair<TConstructor, TParameters>;
            if (other != null)
                if (EqualityComparer<TConstructor>.Default.Equals (this._constructor, other._constructor))
                    return EqualityComparer<TParameters>.Default.Equals (_parameters, other._parameters);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            Int32 hash = 838985494;
            // Worked form: with seed s = 838985494 and m = -1521134295, the result is m*m*s +
            // m*h(constructor) + h(parameters), wrapping modulo 2^32.
            hash = -1521134295 * hash + EqualityComparer<TConstructor>.Default.GetHashCode (this._constructor);
            hash = -1521134295 * hash + EqualityComparer<TParameters>.Default.GetHashCode (_parameters);
            return hash;
        }
    }
}

/*
 * Immutable pair of a TConstructor value and a TParameters value, exposed through the lowercase
 * properties constructor and parameters. Equality, hashing and text output all use both
 * components, first then second.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class ConstructorParametersPair<TConstructor, TParameters> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TConstructor _constructor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TParameters _parameters;
        [DebuggerHidden]
        public ConstructorParametersPair (TConstructor constructor, TParameters parameters) {
            this._constructor = constructor;
            this._parameters = parameters;
        }
        public TConstructor constructor {
            get {
                return this._constructor;
            }
        }
        public TParameters parameters {
            get {
                return _parameters;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // A null first component leaves only the surrounding text pieces, because
            // StringBuilder.Append(object) adds nothing for null.
            builder.Append (BVI.I (596254));
            builder.Append (this._constructor);
            builder.Append (BVI.I (596287));
            builder.Append (_parameters);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            ConstructorParametersPair<TConstructor, TParameters> other = value as ConstructorParametersPair<TConstructor, TParameters>;
            // x.Equals(null) returns false here. For non-null pairs the result is symmetric
            // whenever the component types' own Equals is symmetric.
            if (other != null)
                if (EqualityComparer<TConstructor>.Default.Equals (this._constructor, other._constructor))
                    return EqualityComparer<TParameters>.Default.Equals (_parameters, other._parameters);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Example: components with hashes h1 and h2 give m*m*(-1750476964) + m*h1 + h2 for m =
            // -1521134295, with wraparound.
            Int32 hash = -1750476964;
            hash = -1521134295 * hash + EqualityComparer<TConstructor>.Default.GetHashCode (this._constructor);
            hash = -1521134295 * hash + EqualityComparer<TParameters>.Default.GetHashCode (_parameters);
            return hash;
        }
    }
}

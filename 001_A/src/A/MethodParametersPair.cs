/*
 * Immutable pair of a TMethod value and a TParameters value that behaves as a value: two instances
 * with an equal method and equal parameters are equal and hash alike. If TParameters is an array,
 * separate arrays with the same elements make the pairs unequal, because the default comparer for
 * arrays compares references.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class MethodParametersPair<TMethod, TParameters> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TMethod _method;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TParameters _parameters;
        [DebuggerHidden]
        public MethodParametersPair (TMethod method, TParameters parameters) {
            this._method = method;
            this._parameters = parameters;
        }
        public TMethod Method {
            get {
                return this._method;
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
            // The middle key 595042 matches ConstructorArgumentsPair, which also names its second
            // component Parameters.
            builder.Append (BVI.I (595019));
            builder.Append (this._method);
            builder.Append (BVI.I (595042));
            builder.Append (_parameters);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            MethodParametersPair<TMethod, TParameters> other = value as MethodParametersPair<TMethod, TParameters>;
            if (other != null)
                if (EqualityComparer<TMethod>.Default.Equals (this._method, other._method))
                    return EqualityComparer<TParameters>.Default.Equals (_parameters, other._parameters);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Negative seed -3967964. For each component the running hash is multiplied by
            // -1521134295 and the component hash is added, wrapping on overflow in the default
            // unchecked context.
            Int32 hash = -3967964;
            hash = -1521134295 * hash + EqualityComparer<TMethod>.Default.GetHashCode (this._method);
            hash = -1521134295 * hash + EqualityComparer<TParameters>.Default.GetHashCode (_parameters);
            return hash;
        }
    }
}

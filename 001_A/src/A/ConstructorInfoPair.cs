/*
 * Keeps a TConstructorInfo value and a TParameterTypes value together as one immutable, key-like
 * object. Equal components give equal pairs and equal hash codes, which hash-based collections
 * need. The text form lists both components among fixed pieces of text from BVI.I.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class ConstructorInfoPair<TConstructorInfo, TParameterTypes> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TConstructorInfo _constructorInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TParameterTypes _parameterTypes;
        /// <summary>
        /// Reference-typed arguments are stored as references. If a component's own Equals or
        /// GetHashCode depends on mutable state, changing that state after the pair is used as a
        /// hash key breaks lookups.
        /// </summary>
        [DebuggerHidden]
        public ConstructorInfoPair (TConstructorInfo constructorInfo, TParameterTypes parameterTypes) {
            this._constructorInfo = constructorInfo;
            this._parameterTypes = parameterTypes;
        }
        public TConstructorInfo ConstructorInfo {
            get {
                return this._constructorInfo;
            }
        }
        public TParameterTypes ParameterTypes {
            get {
                return _parameterTypes;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            builder.Append (BVI.I (596318));
            builder.Append (this._constructorInfo);
            builder.Append (BVI.I (596359));
            builder.Append (_parameterTypes);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            ConstructorInfoPair<TConstructorInfo, TParameterTypes> other = value as ConstructorInfoPair<TConstructorInfo, TParameterTypes>;
            // Short-circuits: the parameter types are compared only after the constructor infos
            // are found equal.
            if (other != null)
                if (EqualityComparer<TConstructorInfo>.Default.Equals (this._constructorInfo, other._constructorInfo))
                    return EqualityComparer<TParameterTypes>.Default.Equals (_parameterTypes, other._parameterTypes);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // The seed for this class. Each component then multiplies the running value by
            // -1521134295 and adds its own hash.
            Int32 hash = -1265929243;
            hash = -1521134295 * hash + EqualityComparer<TConstructorInfo>.Default.GetHashCode (this._constructorInfo);
            hash = -1521134295 * hash + EqualityComparer<TParameterTypes>.Default.GetHashCode (_parameterTypes);
            return hash;
        }
    }
}

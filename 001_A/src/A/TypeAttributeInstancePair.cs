/*
 * Keeps a TType value and a TAttributeInstance value together as one immutable value, with
 * equality, hashing and text output over both. Equality of the attribute instance comes from
 * TAttributeInstance's own Equals through the default comparer. Pairs therefore match only as far
 * as that type's Equals allows.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class TypeAttributeInstancePair<TType, TAttributeInstance> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TType _type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TAttributeInstance _attributeInstance;
        /// <summary>
        /// Both fields are readonly and assigned only here, so a pair's hash code changes only if a
        /// component's own hash changes.
        /// </summary>
        [DebuggerHidden]
        public TypeAttributeInstancePair (TType type, TAttributeInstance attributeInstance) {
            this._type = type;
            this._attributeInstance = attributeInstance;
        }
        public TType Type {
            get {
                return this._type;
            }
        }
        public TAttributeInstance AttributeInstance {
            get {
                return _attributeInstance;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            builder.Append (BVI.I (596027));
            builder.Append (this._type);
            builder.Append (BVI.I (596046));
            builder.Append (_attributeInstance);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            TypeAttributeInstancePair<TType, TAttributeInstance> other = value as TypeAttributeInstancePair<TType, TAttributeInstance>;
            // A null argument, or any object that is not this exact closed type, returns false
            // without comparing anything.
            if (other != null)
                if (EqualityComparer<TType>.Default.Equals (this._type, other._type))
                    return EqualityComparer<TAttributeInstance>.Default.Equals (_attributeInstance, other._attributeInstance);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Seed 370334698 separates this class's hashes from those of other pair classes
            // holding the same components.
            Int32 hash = 370334698;
            hash = -1521134295 * hash + EqualityComparer<TType>.Default.GetHashCode (this._type);
            hash = -1521134295 * hash + EqualityComparer<TAttributeInstance>.Default.GetHashCode (_attributeInstance);
            return hash;
        }
    }
}

/*
 * Bundles a TCommandHandlerLib value with a TCommandMethod value as an immutable pair that can be
 * compared for equality. Equality and hashing follow both components in declaration order through
 * EqualityComparer<T>.Default, so each component is compared by its own type's Equals.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class CommandHandlerPair<TCommandHandlerLib, TCommandMethod> {
        /// <summary>
        /// These fields are hidden from debugger variable windows; the properties below show the
        /// same values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TCommandHandlerLib _commandHandlerLib;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TCommandMethod _commandMethod;
        /// <summary>
        /// Stores both arguments as given, including null, with no validation.
        /// </summary>
        [DebuggerHidden]
        public CommandHandlerPair (TCommandHandlerLib commandHandlerLib, TCommandMethod commandMethod) {
            this._commandHandlerLib = commandHandlerLib;
            this._commandMethod = commandMethod;
        }
        public TCommandHandlerLib commandHandlerLib {
            get {
                return this._commandHandlerLib;
            }
        }
        public TCommandMethod commandMethod {
            get {
                return _commandMethod;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            builder.Append (BVI.I (595907));
            builder.Append (this._commandHandlerLib);
            builder.Append (BVI.I (595952));
            builder.Append (_commandMethod);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            // Because the class is sealed, the as cast succeeds only for this exact closed generic
            // type; anything else, including null, returns false.
            CommandHandlerPair<TCommandHandlerLib, TCommandMethod> other = value as CommandHandlerPair<TCommandHandlerLib, TCommandMethod>;
            if (other != null)
                if (EqualityComparer<TCommandHandlerLib>.Default.Equals (this._commandHandlerLib, other._commandHandlerLib))
                    return EqualityComparer<TCommandMethod>.Default.Equals (_commandMethod, other._commandMethod);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // With m = -1521134295 odd, m*m is invertible modulo 2^32. Pairs of different classes
            // that hold the same components therefore get different hashes, because their seeds
            // differ.
            Int32 hash = 1487197059;
            hash = -1521134295 * hash + EqualityComparer<TCommandHandlerLib>.Default.GetHashCode (this._commandHandlerLib);
            hash = -1521134295 * hash + EqualityComparer<TCommandMethod>.Default.GetHashCode (_commandMethod);
            return hash;
        }
    }
}

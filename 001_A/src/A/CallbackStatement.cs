/*
 * Script statement that, when run, first passes an action one context object per configured
 * mnemonic and then evaluates its XML element through MQT, handing the result to the caller's
 * callback.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Pelvedor;
    using Pelvedor.Scripting;

    internal sealed class CallbackStatement : HQT {
        private string[] mnemonics;
        private Action<object[]> statementCallback;
        private JQT valueGetter;

        /// <summary>
        /// The order of mnemonics fixes the order of the array passed to the callback.
        /// </summary>
        public CallbackStatement(XElement element, Action<object[]> callback, params string[] mnemonics) : base(element) {
            statementCallback = callback;
            this.mnemonics = mnemonics;
            valueGetter = new MQT(element);
        }

        public override void JT(Scope scope, Action<object> callback, Dictionary<string, object> substitutionList) {
            if (statementCallback != null) {
                // The side-effect callback runs before the value is evaluated; with no callback,
                // the value is still produced.
                statementCallback.Invoke(Enumerable.ToArray(Enumerable.Select(mnemonics, mnemonic => GetContextObject(mnemonic, scope, substitutionList))));
            }
            valueGetter.GT(scope, callback);
        }

        /// <summary>
        /// Two mnemonics read DataList or SelectedItem from the screen proxy variable; if no proxy
        /// is found, or for any other mnemonic, the substitution list is searched, and null is
        /// returned when nothing matches.
        /// </summary>
        private object GetContextObject(string mnemonic, Scope scope, Dictionary<string, object> substitutionList) {
            if (string.Equals(mnemonic, BWU.J(595841), StringComparison.OrdinalIgnoreCase)) {
                ScreenProxy proxy = scope.GetVariable(BWU.J(103165)).Value as ScreenProxy;
                if (proxy != null) {
                    return proxy.DataList;
                }
            }

            if (string.Equals(mnemonic, BWU.J(595872), StringComparison.OrdinalIgnoreCase)) {
                ScreenProxy proxy = scope.GetVariable(BWU.J(103165)).Value as ScreenProxy;
                if (proxy != null) {
                    return proxy.SelectedItem;
                }
            }

            // Keys are lowercased with the current culture and the mnemonic with the invariant
            // culture; a null mnemonic is compared as empty.
            var arguentResult = Enumerable.FirstOrDefault(substitutionList, kvpArgument => kvpArgument.Key.ToLower() == (mnemonic ?? string.Empty).ToLowerInvariant());
            // FirstOrDefault returns a default pair when nothing matches, so comparing with that
            // default tells a miss from a hit.
            if (!arguentResult.Equals(default(KeyValuePair<string, object>))) {
                return arguentResult.Value;
            }
            return null;
        }
    }
}

/*
 * Connections that each produce a value from an evaluation context: BNN runs a conversion on its
 * parent's value, CNN turns the context into a string, RNN returns a stored value, and WNN chooses
 * text by the current language.
 */
using System;
using Pelvedor.Expressions;
using Pelvedor.Collections;
using System.Text.RegularExpressions;
using Pelvedor;

namespace A {
    // Lazy connection than can be evaluated later.
    sealed class BNN : DNN {
        readonly DNN f_parent;
        readonly string f_property;
        readonly Func<object, string, object> f_conversion;
        public BNN ( DNN parent, string property, Func<object, string, object> getter ) {
            f_parent = parent;
            f_property = property;
            f_conversion = getter;
        }
        public object PL ( object evaluationContext ) {
            // The parent is evaluated on every call, and the stored string is passed as the
            // converter's second argument; UNN.I stores the format string there.
            return f_conversion( f_parent.PL( evaluationContext ), f_property );
        }
    }

    // Text binding to convert something to a string.
    sealed class CNN : DNN {
        public object PL ( object evaluationContext ) {
            // The context goes through DBDouble and is returned as that result's string form.
            return global::MitaDex.Global.DBDouble( evaluationContext ).ToString();
        }
    }

    sealed class RNN : DNN {
        object f_value;
        public RNN ( object value ) {
            Value = value;
        }
        public object Value {
            get { return f_value; }
            set { f_value = value; }
        }
        object DNN.PL ( object evaluationContext ) {
            return Value;
        }
    }

    sealed class WNN : DNN {
        DNN f_defaultValue;
        string f_text;
        public WNN ( string key ) {
            // Each match splits into a code and its text. With "de(Hallo)" and language "de-DE",
            // the codes differ but the first two letters agree, so "Hallo" is kept. An exact match
            // stops the loop, while a prefix match keeps scanning so a later exact match can
            // replace it. An empty language leaves f_text null.
            var matches = Regex.Matches( key, "(.+)\\((.+)\\)" );
            for ( int i = 0; i < matches.Count; i++ ) {
                var c = matches[i].Groups[1].Value.ToLower();
                var cc = System.L.Language;
                if ( !string.IsNullOrEmpty( cc ) ) {
                    cc = cc.ToLower();
                    if ( cc == c ) {
                        f_text = matches[i].Groups[2].Value;
                        break;
                    } else {
                        if ( c.Substring( 0, 2 ) == cc.Substring( 0, 2 ) ) {
                            f_text = matches[i].Groups[2].Value;
                        }
                    }
                }
            }
        }

        public DNN DefaultValue {
            get { return f_defaultValue; }
            set { f_defaultValue = value; }
        }

        public string JL () {
            return f_text ?? string.Empty;
        }

        object DNN.PL ( object evaluationContext ) {
            // Matched text wins. Without it, DefaultValue is evaluated, and with neither the
            // result is null, whereas JL returns an empty string.
            if ( f_text != null ) {
                return f_text;
            }
            if ( DefaultValue != null ) {
                return DefaultValue.PL( evaluationContext );
            }
            return null;
        }
    }

}

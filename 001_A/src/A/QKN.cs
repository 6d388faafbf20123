/*
 * Turns one source string into either a scripting expression, when it is written as "{=...}", or a
 * connection built by UNN.I, and passes the resulting value to a callback. The constructor sets at
 * most one of the two fields. UL prefers the connection, passes null when neither field was set,
 * and otherwise evaluates the expression and waits for its completion event.
 */
using System;
using Pelvedor;
using Pelvedor.Collections;
using Pelvedor.Expressions;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace A {
    //Connection based on a standard evaluation expression.
    sealed class QKN : NKN {
        Expression f_expression;
        DNN f_connection;

        public QKN ( string s ) {
            if ( string.IsNullOrEmpty( s ) ) {
                FFN.I( Resources.Expression_is_empty_ZA0ZA1 );
                return;
            }
            if ( s.StartsWith( "{=" ) ) {
                if ( s.EndsWith( "}" ) ) {
                    // Substring(2, Length - 3) drops the leading "{=" and the trailing "}":
                    // "{=a+b}" (length 7) gives "a+b". A string starting with "{=" but not ending
                    // in "}" falls through to UNN.I.
                    f_expression = ScriptEngine.ParseExpression( s.Substring( 2, s.Length - 3 ) );
                    return;
                }
            }
            f_connection = UNN.I( s, QML.XL, null );
        }

        public override void UL ( Scope scope, Action<object> callback ) {
            if ( f_expression == null && f_connection == null ) {
                callback( null );
                return;
            }
            if ( f_connection != null ) {
                callback( f_connection.PL( scope ) );
                return;
            }
            EventHandler<ResultEventArgs> handler = null;
            // The handler detaches itself before it calls back, so each Evaluate call adds one
            // handler and fires the callback once, and later UL calls do not stack handlers.
            handler = ( ni, e ) => {
                f_expression.EvaluationCompleted -= handler;
                callback( e.Result );
            };
            f_expression.EvaluationCompleted += handler;
            f_expression.Evaluate( scope );
        }

    }

}

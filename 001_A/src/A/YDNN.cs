/*
 * Setter-side connections: ONN declares R(context), and ZNN keeps a parent connection in Y. GNN
 * builds a binding from a string through UNN.I and keeps it only when the result is a VCL.WCL.
 */
using System;
using Pelvedor;
using Pelvedor.Expressions;
using Pelvedor.Collections;

namespace A {
    // Interface for setters connections.
    abstract class ONN {
        public abstract void R ( object evaluationContext );
    }

    // Base class for action based connections (setters).
    abstract class ZNN : ONN {
        protected DNN Y;
        public ZNN ( DNN parent ) {
            Y = parent;
        }
        public abstract void C ( object evaluationContext );
    }

    // Setter connection.
    sealed class GNN : ONN {
        VCL.WCL f_setter;
        public GNN ( string s, VCL viewModel, UNN.ENN dynamicResolver ) {
            // The "{" prefix forces the binding-expression path in UNN.I: "Name" becomes "{Name",
            // and UNN.I strips that first brace again.
            if ( !s.StartsWith( "{" ) ) {
                s = "{" + s;
            }
            var p = UNN.I( s, viewModel, dynamicResolver );
            if ( !(p is VCL.WCL) ) {
                YK.U( Resources.Cannot_create_setter_for_expression_ZE0ZE1 );
            }
            // A result that is not a VCL.WCL leaves f_setter null, so R does nothing. When set, R
            // evaluates it and the returned value is not used.
            f_setter = p as VCL.WCL;
        }
        public override void R ( object evaluationContext ) {
            if ( f_setter != null ) {
                var setvalue = f_setter.PL( evaluationContext );
            }
        }
    }

}

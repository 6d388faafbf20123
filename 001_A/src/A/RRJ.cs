using Pelvedor.Expressions;

namespace A {
    // RRJ is the expression that XVJ and RVJ.2 (control bindings, base CVJ) bind to a control:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed O. The interface joins both, so an RRJ is an
    // IExpression wherever the framework takes one.
    internal interface RRJ : IExpression {
        object O ( object context );

        object IExpression.Evaluate ( object context ) {
            return O( context );
        }
    }
}

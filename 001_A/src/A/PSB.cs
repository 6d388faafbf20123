using Pelvedor.Expressions;

namespace A {
    // PSB is the expression that QPB and SPB (control bindings, base OPB) bind to a control:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed A. The interface joins both, so a PSB is an
    // IExpression wherever the framework takes one.
    internal interface PSB : IExpression {
        object A ( object context );

        object IExpression.Evaluate ( object context ) {
            return A( context );
        }
    }
}

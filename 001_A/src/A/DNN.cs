using Pelvedor.Expressions;

namespace A {
    // DNN is the copies' name (UNN, VDNN, IYL, Layout, ...) for a connection that is evaluated later:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed PL. The interface joins both, so a DNN
    // is an IExpression wherever the framework takes one.
    internal interface DNN : IExpression {
        object PL ( object evaluationContext );

        object IExpression.Evaluate ( object context ) {
            return PL( context );
        }
    }
}

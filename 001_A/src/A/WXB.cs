using Pelvedor.Expressions;

namespace A {
    // WXB is the expression that ValueBinding and VisibilityBinding (control bindings, base UUB) bind to a
    // control: Pelvedor.Expressions.IExpression, with Evaluate renamed A. The interface joins both, so a WXB is
    // an IExpression wherever the framework takes one.
    internal interface WXB : IExpression {
        object A ( object context );

        object IExpression.Evaluate ( object context ) {
            return A( context );
        }
    }
}

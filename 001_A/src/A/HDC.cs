using Pelvedor.Expressions;

namespace A {
    // HDC is the expression that CallbackBinding and LocationBinding (control bindings, base EAC) bind to a
    // control: Pelvedor.Expressions.IExpression, with Evaluate renamed A. The interface joins both, so a HDC is
    // an IExpression wherever the framework takes one.
    internal interface HDC : IExpression {
        object A ( object context );

        object IExpression.Evaluate ( object context ) {
            return A( context );
        }
    }
}

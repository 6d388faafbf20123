using Pelvedor.Expressions;

namespace A {
    // USB is the expression that VPB, XPB, UPB and WPB (control bindings, base TPB) bind to a control:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed A. The interface joins both, so a USB is an
    // IExpression wherever the framework takes one.
    internal interface USB : IExpression {
        object A ( object context );

        object IExpression.Evaluate ( object context ) {
            return A( context );
        }
    }
}

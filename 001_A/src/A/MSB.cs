using Pelvedor.Expressions;

namespace A {
    // MSB is the expression that DPB and FPB (control bindings, base BPB) bind to a control:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed A. The interface joins both, so a MSB is an
    // IExpression wherever the framework takes one.
    internal interface MSB : IExpression {
        object A ( object context );

        object IExpression.Evaluate ( object context ) {
            return A( context );
        }
    }
}

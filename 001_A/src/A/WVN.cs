using Pelvedor.Expressions;

namespace A {
    // WVN is the expression that PAN's bindings (TAN, RAN, KAN) bind to a control:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed G. The interface joins both, so a WVN is an
    // IExpression wherever the framework takes one.
    internal interface WVN : IExpression {
        object G ( object context );

        object IExpression.Evaluate ( object context ) {
            return G( context );
        }
    }
}

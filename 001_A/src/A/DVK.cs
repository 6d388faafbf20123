using Pelvedor.Expressions;

namespace A {
    // DVK is the expression that SQK's bindings (WQK, PQK, YQK, DQK, CQK) bind to a control:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed T. The interface joins both, so a DVK is an
    // IExpression wherever the framework takes one.
    internal interface DVK : IExpression {
        object T ( object context );

        object IExpression.Evaluate ( object context ) {
            return T( context );
        }
    }
}

using Pelvedor.Expressions;

namespace A {
    // IEI is the name gazzo_, MAI, OAI, SAI, ... give to an expression evaluated against a context:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed VU. The interface joins both, so an IEI
    // is an IExpression wherever the framework takes one.
    internal interface IEI : IExpression {
        object VU ( object context );

        object IExpression.Evaluate ( object context ) {
            return VU( context );
        }
    }
}

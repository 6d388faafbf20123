using Pelvedor.Expressions;

namespace A {
    // ERG is the name that QBG (a copy of ARA, the localized text "xx-YY#(text)") gives to a value evaluated
    // against a context: Pelvedor.Expressions.IExpression, with Evaluate renamed RX, as LNA. The interface joins
    // both, so an ERG is an IExpression wherever the framework takes one.
    internal interface ERG : IExpression {
        object RX ( object Z );

        object IExpression.Evaluate ( object context ) {
            return RX( context );
        }
    }
}

using Pelvedor.Expressions;

namespace A {
    // LNA is the copies' name (ARA, the localized text "xx-YY#(text)"; the context of VisibilityBinding and
    // TextValueBinding) for a value evaluated against a context: Pelvedor.Expressions.IExpression, with Evaluate
    // renamed NQ. The interface joins both, so an LNA is an IExpression wherever the framework takes one.
    internal interface LNA : IExpression {
        object NQ ( object data );

        object IExpression.Evaluate ( object context ) {
            return NQ( context );
        }
    }
}

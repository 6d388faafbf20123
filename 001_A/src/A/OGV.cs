using Pelvedor.Expressions;

namespace A {
    // OGV is the expression that CJV and OJV (control bindings, base UJV) bind to a control:
    // Pelvedor.Expressions.IExpression, with Evaluate renamed I. The interface joins both, so an OGV is an
    // IExpression wherever the framework takes one.
    internal interface OGV : IExpression {
        object I ( object context );

        object IExpression.Evaluate ( object context ) {
            return I( context );
        }
    }
}

/*
 * Operator kinds for script expressions; Add is 0 and is the default.
 */
namespace Pelvedor.Scripting.Expressions
{
    public enum ExpressionType
    {
        Add,
        AndAlso,
        Divide,
        Multiply,
        Subtract,
        Equals,
        NotEquals,
    }
}

/*
 * DisplayTypes names the formats a value can be shown in. IExpression evaluates against an
 * arbitrary context object and returns an untyped result.
 */
using System.Reflection;

namespace Pelvedor.Expressions
{
    [Obfuscation(Exclude = true)]
    internal enum DisplayTypes
    {
        Date,
        UtcDate,
        Time,
        Currency,
        Distance,
        Decimal,
        Duration,
        DurationInMilliseconds,
        Number,
        Speed,
    }

    internal interface IExpression
    {
        object Evaluate(object context);
    }
}

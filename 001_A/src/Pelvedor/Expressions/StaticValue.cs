/*
 * Evaluates to its stored Value whatever the context, until Value is reassigned.
 */
namespace Pelvedor.Expressions
{
	class StaticValue :
		IExpression
	{
		public object Value { get; set; }

		public StaticValue(object value)
		{
			Value = value;
		}

		object IExpression.Evaluate(object context)
		{
			return this.Value;
		}
    }
}

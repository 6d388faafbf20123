/*
 * Formatter evaluates an inner expression and passes that value with a fixed format string to a
 * converter function. DistanceFormatter ignores sub-expressions and converts the context object
 * itself through MitaDex.Global.DBDouble, returning the result's string form.
 */
using System;
using Pelvedor.Expressions;

namespace Pelvedor.Expressions
{
	class Formatter :
		IExpression
    {
        string format;
		IExpression input;
        Func<object, string, object> converter;

        public Formatter(IExpression input, string format, Func<object, string, object> converter)
        {
            this.input = input;
            this.format = format;
            this.converter = converter;
        }

        public object Evaluate(object context)
        {
            return converter.Invoke(input.Evaluate(context),format);
        }
    }

    class DistanceFormatter : IExpression
	{
        public DistanceFormatter()
        {
        }

        public object Evaluate(object context)
        {
            return MitaDex.Global.DBDouble(context).ToString();
        }
    }
}

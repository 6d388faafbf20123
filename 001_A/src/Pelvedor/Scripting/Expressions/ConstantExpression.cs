using System;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
	/// <summary>
	/// A literal of the script: text, a number, true, false or null.
	/// </summary>
	public class ConstantExpression : Expression
	{
		public ConstantExpression(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }

		public override void Evaluate(Scope scope)
		{
			var handler = EvaluationCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(Value));
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

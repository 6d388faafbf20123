using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// Hands the value of the expression, as text, to the output action.
	/// </summary>
	public class WriteLineStatement : Statement
	{
		private readonly Action<string> action;
		private readonly Expression expression;

		public WriteLineStatement(Action<string> action, Expression expression)
		{
			this.action = action;
			this.expression = expression;
		}

		public override void Execute(Scope scope)
		{
			ScriptValues.Evaluate(expression, scope, value =>
			{
				if (action != null)
					action(ControlProxy.ToText(value));
				var handler = ExecutionCompleted;
				if (handler != null)
					handler(this, new ResultEventArgs(value));
			});
		}

		public override event EventHandler<ResultEventArgs> ExecutionCompleted;
	}
}

using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// Ends the function (or event handler) it is in, with the value of its expression.
	/// </summary>
	public class ReturnStatement : Statement
	{
		private readonly Expression expression;

		public ReturnStatement(Expression expression)
		{
			this.expression = expression;
		}

		public override void Execute(Scope scope)
		{
			if (expression == null)
			{
				Completed(null);
				return;
			}
			ScriptValues.Evaluate(expression, scope, Completed);
		}

		void Completed(object value)
		{
			var handler = ExecutionCompleted;
			if (handler != null)
				handler(this, new ReturnEventArgs(value));
		}

		public override event EventHandler<ResultEventArgs> ExecutionCompleted;
	}
}

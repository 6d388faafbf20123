using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// A call made for its effect; it completes when the call has (see FunctionCallExpression).
	/// </summary>
	public class FunctionCallStatement : Statement
	{
		private readonly FunctionCallExpression call;

		public FunctionCallStatement(string name, List<string> fields, List<Expression> arguments)
		{
			call = new FunctionCallExpression(name, fields, arguments);
		}

		public override void Execute(Scope scope)
		{
			ScriptValues.Evaluate(call, scope, result =>
			{
				var handler = ExecutionCompleted;
				if (handler != null)
					handler(this, new ResultEventArgs(result));
			});
		}

		public override event EventHandler<ResultEventArgs> ExecutionCompleted;
	}
}

using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// Runs the true statements when the condition holds, else the false ones (if any). A return
	/// inside a branch passes on to the enclosing function.
	/// </summary>
	public class IfStatement : Statement
	{
		private readonly Expression expression;
		private readonly List<Statement> trueStatements;
		private readonly List<Statement> falseStatements;

		public IfStatement(Expression expression, List<Statement> trueStatements, List<Statement> falseStatements)
		{
			this.expression = expression;
			this.trueStatements = trueStatements;
			this.falseStatements = falseStatements;
		}

		public override void Execute(Scope scope)
		{
			ScriptValues.Evaluate(expression, scope, value =>
			{
				Block.Run(ScriptValues.IsTrue(value) ? trueStatements : falseStatements, scope, e =>
				{
					var handler = ExecutionCompleted;
					if (handler != null)
						handler(this, e);
				});
			});
		}

		public override event EventHandler<ResultEventArgs> ExecutionCompleted;
	}
}

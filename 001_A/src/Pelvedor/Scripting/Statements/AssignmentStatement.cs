using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// Sets a variable, or a member reached through a field expression, to the value of the
	/// expression. A variable not found in any scope is made in the current one.
	/// </summary>
	public class AssignmentStatement : Statement
	{
		private readonly string name;
		private readonly Expression target;
		private readonly Expression expression;

		public AssignmentStatement(string name, Expression expression)
		{
			this.name = name;
			this.expression = expression;
		}

		public AssignmentStatement(Expression field, Expression expression)
		{
			this.target = field;
			this.expression = expression;
		}

		public override void Execute(Scope scope)
		{
			ScriptValues.Evaluate(expression, scope, value =>
			{
				var field = target as FieldExpression;
				if (field != null)
					field.Assign(scope, value);
				else if (target != null)
					throw new ScriptExecuteException("Only a variable or a member can be assigned");
				else
				{
					var symbol = scope.GetVariable(name) ?? scope.DefineVariable(name, typeof(object), false);
					symbol.Value = symbol.Type != null && symbol.Type != typeof(object) && !(symbol is PropertyVariableSymbol) ? ScriptValues.ConvertTo(value, symbol.Type) : value;
				}
				var handler = ExecutionCompleted;
				if (handler != null)
					handler(this, new ResultEventArgs(value));
			});
		}

		public override event EventHandler<ResultEventArgs> ExecutionCompleted;
	}
}

using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// Makes a variable in the current scope, of the given type (null: any), with the value of the
	/// expression or, without one, the type's empty value.
	/// </summary>
	public class DeclarationStatement : Statement
	{
		private readonly string name;
		private readonly Type type;
		private readonly Expression expression;

		public DeclarationStatement(string name, Type type, Expression expression)
		{
			this.name = name;
			this.type = type;
			this.expression = expression;
		}

		public override void Execute(Scope scope)
		{
			if (expression == null)
			{
				Declare(scope, null);
				return;
			}
			ScriptValues.Evaluate(expression, scope, value => Declare(scope, value));
		}

		void Declare(Scope scope, object value)
		{
			var symbol = scope.DefineVariable(name, type ?? typeof(object), true);
			symbol.Value = ScriptValues.ConvertTo(value, type);
			var handler = ExecutionCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(symbol.Value));
		}

		public override event EventHandler<ResultEventArgs> ExecutionCompleted;
	}
}

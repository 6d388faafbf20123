using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting.Expressions
{
	/// <summary>
	/// A call. Without fields, name is a function of the script; with fields, name is a variable,
	/// the fields but the last lead to the object, and the last field is the method called on it,
	/// as in "app.OpenWebSite(url)". The arguments are evaluated first, in order.
	/// </summary>
	public class FunctionCallExpression : Expression
	{
		public FunctionCallExpression(string name, List<string> fields, List<Expression> arguments)
		{
			Name = name;
			Fields = fields ?? new List<string>();
			Arguments = arguments ?? new List<Expression>();
		}

		public string Name { get; private set; }

		public List<string> Fields { get; private set; }

		public List<Expression> Arguments { get; private set; }

		public override void Evaluate(Scope scope)
		{
			ScriptValues.EvaluateAll(Arguments, scope, values =>
			{
				if (Fields.Count == 0)
				{
					FunctionStatement function = scope != null ? scope.GetFunction(Name) : null;
					if (function == null)
						throw new ScriptExecuteException(string.Format("Unknown function '{0}'", Name));
					function.Invoke(values, Completed);
					return;
				}
				var target = ScriptValues.GetPath(ScriptValues.GetVariable(scope, Name), Fields.Take(Fields.Count - 1));
				ScriptValues.Invoke(target, Fields[Fields.Count - 1], values, Completed);
			});
		}

		void Completed(object result)
		{
			var handler = EvaluationCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(result));
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

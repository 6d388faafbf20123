using System;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
	/// <summary>
	/// The value of a variable, looked up in the scope (and its parents) when evaluated.
	/// </summary>
	public class ParameterExpression : Expression
	{
		public ParameterExpression(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public override void Evaluate(Scope scope)
		{
			var value = ScriptValues.GetVariable(scope, Name);
			var handler = EvaluationCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(value));
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

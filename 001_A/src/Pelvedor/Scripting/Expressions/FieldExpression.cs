using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
	/// <summary>
	/// A variable and a chain of members read from it, as in "screen.datalist.count". As the
	/// target of an assignment the last member is the one that is set.
	/// </summary>
	public class FieldExpression : Expression
	{
		public FieldExpression(string name, List<string> fields)
		{
			Name = name;
			Fields = fields ?? new List<string>();
		}

		public string Name { get; private set; }

		public List<string> Fields { get; private set; }

		public override void Evaluate(Scope scope)
		{
			var value = ScriptValues.GetPath(ScriptValues.GetVariable(scope, Name), Fields);
			var handler = EvaluationCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(value));
		}

		/// <summary>
		/// Sets the last member of the chain (the variable itself when there are no fields).
		/// </summary>
		internal void Assign(Scope scope, object value)
		{
			if (Fields.Count == 0)
			{
				var symbol = scope.GetVariable(Name) ?? scope.DefineVariable(Name, typeof(object), false);
				symbol.Value = value;
				return;
			}
			var owner = ScriptValues.GetPath(ScriptValues.GetVariable(scope, Name), Fields.Take(Fields.Count - 1));
			ScriptValues.SetMember(owner, Fields[Fields.Count - 1], value);
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

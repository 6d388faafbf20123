using System;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// RuleSet's expression statement (RuleSet.CreateTextNode of a text): it runs the framework's Pelvedor.Logic.ScriptExpression of the
	/// same text ("!{...}" a script expression, anything else a layout expression) and calls back with its value.
	/// </summary>
	internal sealed class MTZ : STZ
	{
		private readonly Pelvedor.Logic.Statement expression;

		public MTZ(string text)
		{
			this.expression = Pelvedor.Logic.LogicEngine.ParseExpression(text);
		}

		public override void H(Scope scope, Action<object> callback = null)
		{
			this.expression.Execute(scope, callback);
		}
	}
}

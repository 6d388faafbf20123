using System;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// The copy's expression statement (KBA.R of a text): it runs the framework's Pelvedor.Logic.ScriptExpression of
	/// the same text ("!{...}" a script expression, anything else a layout expression) and calls back with its value.
	/// </summary>
	internal sealed class AVA : RFA
	{
		private readonly Pelvedor.Logic.Statement expression;

		public AVA(string text)
		{
			this.expression = Pelvedor.Logic.LogicEngine.ParseExpression(text);
		}

		public override void PA(Scope scope, Action<object> callback = null)
		{
			this.expression.Execute(scope, callback);
		}
	}
}

using System;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's expression statement (CCD.G of a text): it runs the framework's Pelvedor.Logic.ScriptExpression of the
	/// same text ("!{...}" a script expression, anything else a layout expression) and calls back with its value.
	/// </summary>
	internal sealed class FBD : DBD
	{
		private readonly Pelvedor.Logic.Statement expression;

		public FBD(string text)
		{
			this.expression = Pelvedor.Logic.LogicEngine.ParseExpression(text);
		}

		public override void TX(Scope scope, Action<object> callback = null)
		{
			this.expression.Execute(scope, callback);
		}
	}
}

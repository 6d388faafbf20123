using System;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor
{
	/// <summary>
	/// Script node of one attribute value. As in Logic's ScriptExpression, a value wrapped as "!{...}" is a
	/// script expression (the wrapper removed); any other value goes through the expression parser. A value
	/// that cannot be parsed reports null.
	/// </summary>
	internal sealed class ExpressionNode : ScriptNode
	{
		private readonly Expression _scriptExpression;
		private readonly Pelvedor.Expressions.IExpression _expression;

		public ExpressionNode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			if (value.StartsWith("!{") && value.EndsWith("}"))
			{
				_scriptExpression = ScriptEngine.ParseExpression(value.Substring(2, value.Length - 3));
			}
			else
			{
				_expression = Pelvedor.Expressions.Parser.Parse(value, LayoutDefinition.CommandHandler);
			}
		}

		public override void Execute(Scope scope, Action<object> callback)
		{
			if (_expression != null)
			{
				callback(_expression.Evaluate(scope));
				return;
			}

			if (_scriptExpression == null)
			{
				callback(null);
				return;
			}

			// The handler removes itself on the first completion, so a later run does not call this callback.
			EventHandler<ResultEventArgs> completed = null;
			completed = (sender, e) =>
			{
				_scriptExpression.EvaluationCompleted -= completed;
				callback(e.Result);
			};
			_scriptExpression.EvaluationCompleted += completed;
			_scriptExpression.Evaluate(scope);
		}
	}
}

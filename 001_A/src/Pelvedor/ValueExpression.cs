using System;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor
{
	/// <summary>
	/// Expression yielding the value of a script value source.
	/// </summary>
	internal sealed class ValueExpression : Expression
	{
		private IScriptValue _source;

		public ValueExpression(IScriptValue source)
		{
			_source = source;
		}

		public override void Evaluate(Scope scope)
		{
			// Completes synchronously inside Evaluate; the source is read again on every
			// evaluation.
			EvaluationCompleted(this, new ResultEventArgs(_source.GetValue(scope)));
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

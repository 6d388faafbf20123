/*
 * Wraps an ADD source as an expression: evaluating passes the scope to GX and raises
 * EvaluationCompleted with that result synchronously.
 */
using System;

using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace A
{
	sealed class XBD : Expression
	{
		private ADD valueSource;

		public XBD (ADD valueSource)
		{
			this.valueSource = valueSource;
		}

		public override void Evaluate(Scope scope)
		{
			EvaluationCompleted(this, new ResultEventArgs(valueSource.GX(scope)));
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

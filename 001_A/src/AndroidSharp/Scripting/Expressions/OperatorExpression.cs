/*
 * Adapts an SPL operator to the Expression interface: Evaluate passes the scope to the operator's
 * D and raises EvaluationCompleted with its return value before Evaluate itself returns.
 */
using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Model;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Operators;

namespace AndroidSharp.Scripting.Expressions
{
	internal sealed class OperatorExpression : Expression
	{
		private SPL _operator;

		public OperatorExpression(SPL op)
		{
			this._operator = op;
		}

		public override void Evaluate(Scope scope)
		{
			EvaluationCompleted(this,
				new ResultEventArgs(this._operator.D(scope)));
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

/*
 * Wraps a DYR as an Expression whose evaluation passes the scope to YE and reports the value
 * through EvaluationCompleted.
 */
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;
using System;

namespace A
{
    sealed class ComputedExpression : Expression
    {
        private DYR source;

        public ComputedExpression(DYR source) => this.source = source;

        /// <summary>
        /// The result is raised synchronously inside Evaluate, so handlers must subscribe before
        /// the call to receive it.
        /// </summary>
        public override void Evaluate(Pelvedor.Scripting.Scope scope) => evaluationCompleted.Invoke(this, new ResultEventArgs(source.YE(scope)));

        private EventHandler<ResultEventArgs> evaluationCompleted;
        public override event EventHandler<ResultEventArgs> EvaluationCompleted { add => evaluationCompleted += value; remove => evaluationCompleted -= value; }
    }
}

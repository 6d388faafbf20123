/*
 * Wraps a ValueSource as an expression: evaluating it resolves the source against the given scope
 * and reports the result through EvaluationCompleted before returning.
 */
using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.BuiltinExpressions
{
    internal sealed class ConstantValue : Expression
    {
        /// <summary>
        /// Resolved anew on each Evaluate call, so the result can differ with the scope passed.
        /// </summary>
        private ValueSource _value;
        
        public ConstantValue(ValueSource value)
        {
            _value = value;
        }

        public override void Evaluate(Scope scope)
        {
            EvaluationCompleted(this, new ResultEventArgs(_value.GetValue(scope)));
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;
    }
}

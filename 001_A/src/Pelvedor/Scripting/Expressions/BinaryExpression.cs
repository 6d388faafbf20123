using System;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
	/// <summary>
	/// Two operands and the operator that the node type names. AndAlso evaluates the right side
	/// only when the left one holds.
	/// </summary>
	public class BinaryExpression : Expression
	{
		public BinaryExpression(ExpressionType nodeType, Expression left, Expression right)
		{
			_nodeType = nodeType;
			Left = left;
			Right = right;
		}

		public Expression Left { get; private set; }

		public Expression Right { get; private set; }

		public ExpressionType NodeType
		{
			get { return _nodeType; }
		}

		public override void Evaluate(Scope scope)
		{
			ScriptValues.Evaluate(Left, scope, left =>
			{
				if (_nodeType == ExpressionType.AndAlso && !ScriptValues.IsTrue(left))
				{
					Completed(false);
					return;
				}
				ScriptValues.Evaluate(Right, scope, right => Completed(ScriptValues.Apply(_nodeType, left, right)));
			});
		}

		void Completed(object result)
		{
			var handler = EvaluationCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(result));
		}

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;
	}
}

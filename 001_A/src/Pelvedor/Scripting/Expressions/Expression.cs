/*
 * Defines the abstract expression node and static factories for the concrete node types. Evaluate
 * returns nothing; a result reaches callers through the EvaluationCompleted event. Arithmetic,
 * comparison and logical-and factories all build one BinaryExpression type, told apart by an
 * ExpressionType tag.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor.Scripting.Expressions
{
    public abstract class Expression
    {
        /// <summary>
        /// Nothing in this class reads or writes this tag; only subclasses can give it meaning.
        /// </summary>
        protected ExpressionType _nodeType;

        /// <summary>
        /// The value is not returned but raised through EvaluationCompleted, so a caller subscribes
        /// to that event to receive it.
        /// </summary>
        public abstract void Evaluate(Scope scope);
        public abstract event EventHandler<Internals.ResultEventArgs> EvaluationCompleted;

        #region Factory methods

        public static BinaryExpression Add(Expression left, Expression right)
        {
            return new BinaryExpression(ExpressionType.Add, left, right);
        }

        public static BinaryExpression Multiply(Expression left, Expression right)
        {
            return new BinaryExpression(ExpressionType.Multiply, left, right);
        }

        public static BinaryExpression Divide(Expression left, Expression right)
        {
            return new BinaryExpression(ExpressionType.Divide, left, right);
        }

        public static BinaryExpression Subtract(Expression left, Expression right)
        {
            return new BinaryExpression(ExpressionType.Subtract, left, right);
        }

        public static ConstantExpression Constant(object value)
        {
            return new ConstantExpression(value);
        }

        /// <summary>
        /// Unlike the other factories this returns the base Expression type, so callers who need
        /// ParameterExpression members must cast.
        /// </summary>
        public static Expression Parameter(string name)
        {
            return new ParameterExpression(name);
        }

        public static FunctionCallExpression FunctionCall(string name, List<string> fields, List<Expression> arguments)
        {
            return new FunctionCallExpression(name, fields, arguments);
        }

        /// <summary>
        /// Because this overload is static and typed on Expression, a call such as
        /// Expression.Equals(a, b) with two expressions builds an equality node instead of
        /// comparing the two objects.
        /// </summary>
        public static BinaryExpression Equals(Expression left, Expression right)
        {
            return new BinaryExpression(ExpressionType.Equals, left, right);
        }

        public static BinaryExpression NotEquals(Expression left, Expression right)
        {
            return new BinaryExpression(ExpressionType.NotEquals, left, right);
        }

        /// <summary>
        /// Internal, unlike the other factories, so only code in this assembly can build
        /// logical-and nodes.
        /// </summary>
        internal static BinaryExpression AndAlso(Expression left, Expression right)
        {
            return new BinaryExpression(ExpressionType.AndAlso, left, right);
        }

        public static FieldExpression Field(string name, List<string> fields)
        {
            return new FieldExpression(name, fields);
        }

        #endregion
    }
}

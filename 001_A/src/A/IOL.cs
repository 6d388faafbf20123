using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.SortExpression (one ordering of a list: a key, a direction) under the names that copies of
	/// the framework in this folder give it: J orders a sequence (Apply), or orders further an ordered one.
	/// </summary>
	internal sealed class IOL<T>
	{
		readonly SortExpression<T> expression;

		public IOL(Func<T, object> expression)
		{
			this.expression = new SortExpression<T>(expression);
		}

		public IOL(JWL direction, Func<T, object> expression)
		{
			this.expression = new SortExpression<T>((Pelvedor.SortDirection)direction, expression);
		}

		internal IOrderedEnumerable<T> J(IEnumerable<T> input)
		{
			return expression.Apply(input);
		}

		internal IOrderedEnumerable<T> J(IOrderedEnumerable<T> input, bool useThenBy = true)
		{
			return expression.Apply(input, useThenBy);
		}
	}
}

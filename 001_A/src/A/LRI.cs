using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.SortExpression (one ordering of a list: a key, a direction) under the names that copies of
	/// the framework in this folder give it: O orders a sequence (Apply), or orders further an ordered one.
	/// </summary>
	internal sealed class LRI<T>
	{
		readonly SortExpression<T> expression;

		public LRI(Func<T, object> expression)
		{
			this.expression = new SortExpression<T>(expression);
		}

		public LRI(AMI direction, Func<T, object> expression)
		{
			this.expression = new SortExpression<T>((Pelvedor.SortDirection)direction, expression);
		}

		internal IOrderedEnumerable<T> O(IEnumerable<T> input)
		{
			return expression.Apply(input);
		}

		internal IOrderedEnumerable<T> O(IOrderedEnumerable<T> input, bool useThenBy = true)
		{
			return expression.Apply(input, useThenBy);
		}
	}
}

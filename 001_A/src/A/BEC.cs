/*
 * Holds a key selector and a sort direction, and applies them either as the first ordering of a
 * sequence or as a further key on one already ordered. The constructors reject a null selector,
 * and the one-argument constructor uses Ascending.
 */
namespace A
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	/// <summary>
	/// Orders a sequence by an expression in a given direction.
	/// </summary>
	internal sealed class BEC<T>
	{
		private Func<T, Object> orderExpression;

		private Pelvedor.SortDirection orderDirection;

		private BEC()
		{
		}

		public BEC(Func<T, Object> expression) : this(Pelvedor.SortDirection.Ascending, expression)
		{
		}

		public BEC(Pelvedor.SortDirection direction, Func<T, Object> expression) : this()
		{
			Pelvedor.Arg.NotNull("expression", expression);

			Direction = direction;
			Expression = expression;
		}

		internal Func<T, Object> Expression
		{
			get
			{
				return orderExpression;
			}

			private set
			{
				orderExpression = value;
			}
		}

		internal Pelvedor.SortDirection Direction
		{
			get
			{
				return orderDirection;
			}

			private set
			{
				orderDirection = value;
			}
		}

		internal IOrderedEnumerable<T> A(IEnumerable<T> list)
		{
			Pelvedor.Arg.NotNull("list", list);

			var direction = Direction;

			// Any direction other than Pelvedor.SortDirection.Descending sorts ascending.
			if (direction == Pelvedor.SortDirection.Descending)
				return list.OrderByDescending(Expression);
			else
				return list.OrderBy(Expression);
		}

		/// <summary>
		/// With thenBy true and a direction of Descending or Ascending, this key is appended as a
		/// tie-breaker. With thenBy false, or any other direction value, a new primary sort is
		/// started over the list.
		/// </summary>
		internal IOrderedEnumerable<T> A(IOrderedEnumerable<T> list, Boolean thenBy = true)
		{
			Pelvedor.Arg.NotNull("list", list);

			if (thenBy)
				switch (Direction)
				{
				case Pelvedor.SortDirection.Descending:
					return list.ThenByDescending(Expression);

				case Pelvedor.SortDirection.Ascending:
					return list.ThenBy(Expression);
				}

			// The cast selects the IEnumerable overload. Without it, this call would bind back to
			// this method.
			return A((IEnumerable<T>)list);
		}
	}
}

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

		private NCC orderDirection;

		private BEC()
		{
		}

		public BEC(Func<T, Object> expression) : this(NCC.A, expression)
		{
		}

		public BEC(NCC direction, Func<T, Object> expression) : this()
		{
			EIC.A("expression", expression);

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

		internal NCC Direction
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
			EIC.A("list", list);

			var direction = Direction;

			// Any direction other than NCC.B sorts ascending.
			if (direction == NCC.B)
				return list.OrderByDescending(Expression);
			else
				return list.OrderBy(Expression);
		}

		internal IOrderedEnumerable<T> A(IOrderedEnumerable<T> list, Boolean thenBy = true)
		{
			EIC.A("list", list);

			// With thenBy false, or a direction matching neither case, earlier orderings are
			// discarded and the list is sorted afresh.
			if (thenBy)
				switch (Direction)
				{
				case NCC.B:
					return list.ThenByDescending(Expression);

				case NCC.A:
					return list.ThenBy(Expression);
				}

			return A((IEnumerable<T>)list);
		}
	}
}

/*
 * Holds one sort key made of a key selector, an optional comparer for the keys and a direction. It
 * applies that key to a sequence either as the first ordering or after an existing ordering. The
 * key selector must be non-null, and the shortest constructor defaults the direction to Ascending.
 * A null comparer leaves key comparison to the default comparer.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal sealed class POL<T0>
	{
		Func<T0, object> hrh;
		IComparer<object> hri;
		Pelvedor.SortDirection hrj;

		POL()
		{
		}

		public POL(Func<T0, object> keyExpression) : this(Pelvedor.SortDirection.Ascending, keyExpression)
		{
			//no-op
		}

		public POL(Pelvedor.SortDirection direction, Func<T0, object> keyExpression) : this(direction, keyExpression, null)
		{
			//no-op
		}

		public POL(Pelvedor.SortDirection direction, Func<T0, object> keyExpression, IComparer<object> comparer) : this()
		{
			Pelvedor.Arg.NotNull("keyExpression", keyExpression);

			Direction = direction;
			Expression = keyExpression;
			Comparer = comparer;
		}

		internal Func<T0, object> Expression
		{
			get { return hrh; }
			private set { hrh = value; }
		}

		internal IComparer<object> Comparer
		{
			get { return hri; }
			private set { hri = value; }
		}

		internal Pelvedor.SortDirection Direction
		{
			get { return hrj; }
			private set { hrj = value; }
		}

		/// <summary>
		/// Pelvedor.SortDirection.Descending sorts descending; Pelvedor.SortDirection.Ascending and any other value sort ascending. A null comparer uses
		/// the default one.
		/// </summary>
		internal IOrderedEnumerable<T0> D(IEnumerable<T0> data)
		{
			Pelvedor.Arg.NotNull("data", data);
			switch (Direction)
			{
				case Pelvedor.SortDirection.Descending:
					return data.OrderByDescending(Expression, Comparer);
				case Pelvedor.SortDirection.Ascending:
				default:
					return data.OrderBy(Expression, Comparer);
			}
		}

		internal IOrderedEnumerable<T0> D(IOrderedEnumerable<T0> data, bool thenBy = true)
		{
			Pelvedor.Arg.NotNull("data", data);
			// With thenBy set and a direction of Ascending or Descending, the key is added after
			// the existing order. If thenBy is false, or the direction is any other value, the
			// existing ordering is dropped and a fresh sort by this key alone is started,
			// ascending for unknown directions.
			if (thenBy)
			{
				switch (Direction)
				{
					case Pelvedor.SortDirection.Descending:
						return data.ThenByDescending(Expression, Comparer);
					case Pelvedor.SortDirection.Ascending:
						return data.ThenBy(Expression, Comparer);
				}
			}
			return D((IEnumerable<T0>)data);
		}
	}
}

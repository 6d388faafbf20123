namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal sealed class POL<T0>
	{
		Func<T0, object> hrh;
		IComparer<object> hri;
		VXL hrj;

		POL()
		{
		}

		public POL(Func<T0, object> keyExpression) : this(VXL.D, keyExpression)
		{
			//no-op
		}

		public POL(VXL direction, Func<T0, object> keyExpression) : this(direction, keyExpression, null)
		{
			//no-op
		}

		public POL(VXL direction, Func<T0, object> keyExpression, IComparer<object> comparer) : this()
		{
			Requires.NotNull("keyExpression", keyExpression);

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

		internal VXL Direction
		{
			get { return hrj; }
			private set { hrj = value; }
		}

		/// <summary>
		/// VXL.C sorts descending; VXL.D and any other value sort ascending. A null comparer uses
		/// the default one.
		/// </summary>
		internal IOrderedEnumerable<T0> D(IEnumerable<T0> data)
		{
			Requires.NotNull("data", data);
			switch (Direction)
			{
				case VXL.C:
					return data.OrderByDescending(Expression, Comparer);
				case VXL.D:
				default:
					return data.OrderBy(Expression, Comparer);
			}
		}

		/// <summary>
		/// With thenBy false, or an unknown direction, this discards the earlier ordering and
		/// starts a fresh sort.
		/// </summary>
		internal IOrderedEnumerable<T0> D(IOrderedEnumerable<T0> data, bool thenBy = true)
		{
			Requires.NotNull("data", data);
			if (thenBy)
			{
				switch (Direction)
				{
					case VXL.C:
						return data.ThenByDescending(Expression, Comparer);
					case VXL.D:
						return data.ThenBy(Expression, Comparer);
				}
			}
			return D((IEnumerable<T0>)data);
		}
	}
}

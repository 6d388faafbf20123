/*
 * Holds one sort key, made of a selector, a direction and an optional comparer, and applies it
 * with LINQ. R on a plain sequence starts an ordering, and R on an ordered sequence adds the key
 * as a secondary key.
 */
using System;
using A;

namespace Pelvedor.Core
{
	sealed class NSI<T>
	{
		private NSI()
		{
		}

		public NSI(System.Func<T, object> myExpression) : this( Pelvedor.SortDirection.Ascending, myExpression )
		{
		}

		public NSI(Pelvedor.SortDirection direction, System.Func<T, object> myExpression) : this( direction, myExpression, null )
		{
		}

		/// <summary>
		/// The selector is required. A null comparer makes LINQ use Comparer&lt;object&gt;.Default,
		/// which throws on enumeration if keys do not implement IComparable.
		/// </summary>
		public NSI(Pelvedor.SortDirection direction, System.Func<T, object> myExpression, System.Collections.Generic.IComparer<object> comparer) : this()
		{
			Guard.NotNull( ( "myExpression" ), myExpression );

			Direction = direction;
			Expression = myExpression;
			Comparer = comparer;
		}

		internal System.Func<T, object> Expression
		{
			get
			{
				return this._expression;
			}
			private set
			{
				this._expression = value;
			}
		}

		internal System.Collections.Generic.IComparer<object> Comparer
		{
			get
			{
				return _comparer;
			}
			private set
			{
				_comparer = value;
			}
		}

		internal Pelvedor.SortDirection Direction
		{
			get
			{
				return _sortDirection;
			}
			private set
			{
				_sortDirection = value;
			}
		}

		/// <summary>
		/// As with OrderBy, nothing is sorted until the result is enumerated.
		/// </summary>
		internal System.Linq.IOrderedEnumerable<T> R(System.Collections.Generic.IEnumerable<T> rootNode)
		{
			Guard.NotNull( ( "rootNode" ), rootNode );

			switch( Direction )
			{
				case Pelvedor.SortDirection.Descending:
					// Only Descending sorts descending; any other value falls through to ascending.
					return System.Linq.Enumerable.OrderByDescending( rootNode, Expression, Comparer );
				default:
					return System.Linq.Enumerable.OrderBy( rootNode, Expression, Comparer );
			}
		}

		internal System.Linq.IOrderedEnumerable<T> R(System.Linq.IOrderedEnumerable<T> rootNode, bool useComparerDirection = true)
		{
			Guard.NotNull( ( "rootNode" ), rootNode );

			// With useComparerDirection false, or a Direction other than Descending or Ascending, the earlier
			// ordering is discarded and the sequence is sorted again from scratch.
			if( useComparerDirection )
			{
				switch( Direction )
				{
					case Pelvedor.SortDirection.Descending:
						return System.Linq.Enumerable.ThenByDescending( rootNode, Expression, Comparer );
					case Pelvedor.SortDirection.Ascending:
						return System.Linq.Enumerable.ThenBy( rootNode, Expression, Comparer );
				}
			}
			// The cast selects the plain-sequence overload, so this is a fresh sort rather than a
			// call back into this method.
			return R( rootNode as System.Collections.Generic.IEnumerable<T> );
		}

		private System.Func<T, object> _expression = null;

		private System.Collections.Generic.IComparer<object> _comparer = null;

		private Pelvedor.SortDirection _sortDirection = Pelvedor.SortDirection.Ascending;
	}
}

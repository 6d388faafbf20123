/*
 * Holds one sort key selector, a direction and an optional comparer, and applies them to a
 * sequence either as its first sort key or as a further key of an existing ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	internal sealed class SortExpression<TObject>
	{
		internal Func<TObject, object> Expression
		{
			get;
			private set;
		}

		internal IComparer<object> Comparer
		{
			get;
			private set;
		}

		internal SortDirection Direction
		{
			get;
			private set;
		}

		private SortExpression()
		{

		}

		public SortExpression( Func<TObject, object> expression )
			: this( SortDirection.Ascending, expression )
		{

		}


		public SortExpression( SortDirection direction, Func<TObject, object> expression )
			: this( direction, expression, null )
		{

		}


		/// <summary>
		/// Only expression is checked; comparer may be null.
		/// </summary>
		public SortExpression( SortDirection direction, Func<TObject, object> expression, IComparer<object> comparer )
			: this()
		{
			Arg.NotNull( "expression", expression );
			this.Direction = direction;
			this.Expression = expression;
			this.Comparer = comparer;
		}

		/// <summary>
		/// A null Comparer makes LINQ use the default comparer for object, so the selected keys
		/// must be comparable with each other when the result is enumerated.
		/// </summary>
		internal IOrderedEnumerable<TObject> Apply( IEnumerable<TObject> input )
		{
			Arg.NotNull( "input", input );
			if( this.Direction == SortDirection.Descending )
			{
				return input.OrderByDescending<TObject, object>( this.Expression, this.Comparer );
			}
			return input.OrderBy<TObject, object>( this.Expression, this.Comparer );
		}

		/// <summary>
		/// With useThenBy false, the earlier ordering is discarded and this expression sorts the
		/// input afresh. A direction other than Ascending or Descending also ends there, and sorts
		/// ascending.
		/// </summary>
		internal IOrderedEnumerable<TObject> Apply( IOrderedEnumerable<TObject> input, bool useThenBy = true )
		{
			Arg.NotNull( "input", input );
			if( useThenBy )
			{
				switch( this.Direction )
				{
					case SortDirection.Ascending:
						return input.ThenBy<TObject, object>( this.Expression, this.Comparer );

					case SortDirection.Descending:
						return input.ThenByDescending<TObject, object>( this.Expression, this.Comparer );
				}
			}
			return this.Apply( (IEnumerable<TObject>)input );
		}
	}
}

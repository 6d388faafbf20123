using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{

	/// <summary>
	/// Represents a ordering clause used in a LINQ query.
	/// </summary>
	internal sealed class SEB<TEntity>
	{
		/// <summary>
		/// Expression used to determine order.
		/// </summary>
		internal Func<TEntity, object> Expression{ get; private set; }

		// Direction for this order.
		internal Pelvedor.SortDirection Direction { get; private set; }


		/// Empty constructor.
		private SEB()
		{
		}

		/// <summary>
		/// Propertie constructor. The passed lambda is expected to return a property of the involved entity.
		/// </summary>
		/// <param name="expression"></param>
		public SEB(Func<TEntity, object> expression) : this(Pelvedor.SortDirection.Ascending, expression)
		{ 
		}

		/// <summary>
		/// Propertie constructor. The passed lambda is expected to return a property of the involved entity.
		/// </summary>
		/// <param name="direction"></param>
		/// <param name="expression"></param>
    public SEB(Pelvedor.SortDirection direction, Func<TEntity, object> expression) : this()
		{
      // The expression is required. The single-argument constructor defaults the direction to
      // Pelvedor.SortDirection.Ascending.
      Pelvedor.Arg.NotNull(VQB.A(35616), expression);
			this.Direction = direction;
      this.Expression = expression;
		}


		/// <summary>
		/// Extends the passed IEnumerable with this order clause by its values/direction. You will get a IOrderedEnumerable back.
		/// </summary>
		/// <param name="target"></param>
		internal IOrderedEnumerable<TEntity> A(IEnumerable<TEntity> target)
    {
			Pelvedor.Arg.NotNull(VQB.A(35490), target);
			switch (this.Direction)
			{
				case Pelvedor.SortDirection.Ascending:
					return Enumerable.OrderBy(target, Expression);
				case Pelvedor.SortDirection.Descending:
					return Enumerable.OrderByDescending(target, Expression);
				// Any direction other than Pelvedor.SortDirection.Descending sorts ascending.
				default:
          return Enumerable.OrderBy(target, Expression);
			}
		}

    /// <summary>
    /// Extends the passed IOrderedEnumerable with this order clause by it's values/direction. You will get a IOrderedEnumerable back.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="thenBy"></param>
    internal IOrderedEnumerable<TEntity> A(IOrderedEnumerable<TEntity> target, bool thenBy = true)
		{
			Pelvedor.Arg.NotNull(VQB.A(35490), target);
			// When thenBy is false, or the direction is neither A nor B, the existing ordering is
			// dropped and this clause becomes the primary sort key.
			if (thenBy)
			{
				switch (this.Direction)
				{
					case Pelvedor.SortDirection.Ascending:
						return Enumerable.ThenBy(target, Expression);
					case Pelvedor.SortDirection.Descending:
						return Enumerable.ThenByDescending(target, Expression);
				}
			}
			// The cast selects the IEnumerable overload; without it this method would call itself.
			return this.A(target as IEnumerable<TEntity>);
		}
  }
}

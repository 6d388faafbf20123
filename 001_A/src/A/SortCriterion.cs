using System;
using System.Collections.Generic;
using System.Linq;


namespace A // Pelvedor
{
    /// <summary>
    /// Creates a sorting criterion on T0 by specifying a sorting expression.
    /// Each key extracted by Expression is compared with other keys and used to sort T0.
    /// </summary>
    /// <typeparam name="T0"></typeparam>
    internal sealed class SortCriterion<T0>
    {
        /// <summary>
        /// The expression from the original creation.
        /// It is called for elements of T0 in enumeration to resolve a value to be used for comparison.
        /// </summary>
        private Func<T0, object> expression = null;

        /// <summary>
        /// A possible custom comparer that compares objects returned by Expression.
        /// </summary>
        private IComparer<object> comparer = null;

        /// <summary>
        /// Enum for <see cref="Pelvedor.SortDirection.Descending"/> or <see cref="Pelvedor.SortDirection.Ascending"/>
        /// </summary>
        private Pelvedor.SortDirection direction;

        private SortCriterion()
        {
        }
        /// <summary>
        /// The single-argument form sorts in Pelvedor.SortDirection.Ascending direction.
        /// </summary>
        public SortCriterion(Func<T0, object> expression)
            : this(Pelvedor.SortDirection.Ascending, expression)
        {
        }
        public SortCriterion(Pelvedor.SortDirection direction, Func<T0, object> expression)
            : this(direction, expression, null)
        {
        }
        /// <summary>
        /// A null comparer makes OrderBy and ThenBy fall back to the default comparer for the key
        /// objects. The keys must then be mutually comparable, or sorting throws at enumeration.
        /// </summary>
        public SortCriterion(Pelvedor.SortDirection direction, Func<T0, object> expression, IComparer<object> comparer)
            : this()
        {
            // Checks the expression argument before anything is stored, so no criterion is built
            // with an invalid expression.
            Pelvedor.Guard.NotNull(BWU.J(121301), expression);
            Direction = direction;
            Expression = expression;
            Comparer = comparer;
        }


        /// <summary>
        /// The expression from the original creation.
        /// It is called for elements of T0 in enumeration to resolve a value to be used for comparison.
        /// </summary>
        internal Func<T0, object> Expression
        {
            get
            {
                return expression;
            }
            private set
            {
                expression = value;
            }
        }
        /// <summary>
        /// A possible custom comparer that compares objects returned by Expression.
        /// </summary>
        internal IComparer<object> Comparer
        {
            get
            {
                return comparer;
            }
            private set
            {
                comparer = value;
            }
        }
        /// <summary>
        /// Enum for Direction (DESC or ASC)
        /// </summary>
        internal Pelvedor.SortDirection Direction
        {
            get
            {
                return this.direction;
            }
            private set
            {
                this.direction = value;
            }
        }


        /// <summary>
        /// Sorts the elements by this criterion.
        /// </summary>
        /// <param name="source">An <see cref="IEnumerable{T0}"/> that contains T0 elements to sort</param>
        internal IOrderedEnumerable<T0> Apply(IEnumerable<T0> source)
        {
            // Checks source before the lazy ordering is built.
            Pelvedor.Guard.NotNull(BWU.J(121150), source) ;


            // Only Pelvedor.SortDirection.Descending sorts descending. Any other value, including unnamed enum values, sorts
            // ascending.
            if (this.Direction == Pelvedor.SortDirection.Descending)
            {
                return source.OrderByDescending(Expression, Comparer);
            }

            return source.OrderBy(Expression, Comparer);
        }

        /// <summary>
        /// Sorts already ordered elements further by this criterion.
        /// </summary>
        /// <param name="source">An <see cref="IOrderedEnumerable{T0}"/> that contains T0 elements to sort</param>
        internal IOrderedEnumerable<T0> Apply(IOrderedEnumerable<T0> source, bool thenBy = true)
        {
            // Checks source before the lazy ordering is built.
            Pelvedor.Guard.NotNull(BWU.J(121150), source) ;

            // With thenBy, this criterion becomes a secondary key under the existing order. A Pelvedor.SortDirection
            // value other than J or G falls through to the full re-sort below.
            if (thenBy)
            {
                switch (this.Direction)
                {
                    case Pelvedor.SortDirection.Descending:
                        return
                            source.ThenByDescending(this.Expression, this.Comparer);

                    case Pelvedor.SortDirection.Ascending:
                        return
                            source.ThenBy(this.Expression, this.Comparer);
                }
            }

            // The cast selects the IEnumerable overload, which starts a fresh primary sort and
            // discards the earlier ordering. Without the cast, this call would recurse back into
            // this method.
            return Apply((IEnumerable<T0>)source);
        }
    }
}

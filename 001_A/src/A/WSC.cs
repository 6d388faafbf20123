namespace A {
    using Pelvedor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Provides a generic sort class.
    /// </summary>
    /// <typeparam name="T0">Typed list to sort, so that a sort expression can be parsed on a supplied Type.</typeparam>
    internal sealed class WSC<T0> {
        /// <summary>
        /// The Parser Expression used to identify key to sort list T0.
        /// </summary>
        internal System.Func<T0, object> Expression {
            get { return this.expression; }
            private set { this.expression = value; }
        }
        /// <summary>
        /// The comparer to use when sorting.
        /// When none is given, the default comparer is applied.
        /// </summary>
        internal System.Collections.Generic.IComparer<object> Comparer {
            get { return this.comparer; }
            private set { this.comparer = value; }
        }

        /// <summary>
        /// Sorting direction of result.
        /// </summary>
        internal Pelvedor.SortDirection Direction {
            get { return this.direction; }
            private set { this.direction = value; }
        }
        // Private

        private Func<T0, object> expression;
        private System.Collections.Generic.IComparer<object> comparer;
        private Pelvedor.SortDirection direction;
        /// <summary>
        /// Empty ctor, useless without a key parser.
        /// </summary>
        private WSC() { }
        /// <summary>
        /// Default ctor.
        /// </summary>
        /// <param name="expression">Key mapping expression to get data value from entity.</param>
        public WSC(Func<T0, object> expression) : this(Pelvedor.SortDirection.Ascending, expression) { }
        /// <summary>
        /// Ctor with known direction preference.
        /// </summary>
        /// <param name="direction">Direction.</param>
        /// <param name="expression">Key mapping Expression to get data value from entity.</param>
        public WSC(Pelvedor.SortDirection direction, Func<T0, object> expression) : this(direction, expression, null) { }
        /// <summary>
        /// Ctor with known direction preference and comparer.
        /// </summary>
        /// <param name="direction">Direction.</param>
        /// <param name="expression">Key mapping Expression to get data value from entity.</param>
        /// <param name="comparer">Comparer for the keys.</param>
        public WSC(Pelvedor.SortDirection direction, Func<T0, object> expression, System.Collections.Generic.IComparer<object> comparer):this() {
            // Only the key expression is required. A null comparer makes Enumerable use
            // Comparer<object>.Default.
            Guard.NotNull(MGB.Q(120856), expression);
            Direction = direction;
            Expression = expression;
            Comparer = comparer;
        }

        /// <summary>
        /// Sorts the list in the configured direction.
        /// </summary>
        internal System.Linq.IOrderedEnumerable<T0> N(System.Collections.Generic.IEnumerable<T0> source) {
            Guard.NotNull(MGB.Q(120705), source);
            switch (Direction) {
                // Any value other than Pelvedor.SortDirection.Descending sorts ascending.
                default:
                case Pelvedor.SortDirection.Ascending:
                    return System.Linq.Enumerable.OrderBy(source, Expression,this.Comparer);
                case Pelvedor.SortDirection.Descending:
                    return System.Linq.Enumerable.OrderByDescending(source, Expression, this.Comparer);
            }
        }
        /// <summary>
        /// Method for ThenBy.
        /// </summary>
        internal System.Linq.IOrderedEnumerable<T0> N(System.Linq.IOrderedEnumerable<T0> source, bool thenBy = true) {
            Guard.NotNull(MGB.Q(120705), source);
            // A thenBy of false, or a direction that is neither Q nor Z, discards the existing
            // ordering and starts a new primary sort.
            if (thenBy)
                switch (Direction) {
                    case Pelvedor.SortDirection.Descending:
                        return System.Linq.Enumerable.ThenByDescending(source, Expression,this.Comparer);
                    case Pelvedor.SortDirection.Ascending:
                        return System.Linq.Enumerable.ThenBy(source, Expression,this.Comparer);
                }
            return N((System.Collections.Generic.IEnumerable<T0>)source);
        }

    }
}

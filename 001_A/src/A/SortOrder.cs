/*
 * Holds one sort key for sequences of T0: a key selector, an optional comparer for its keys, and a
 * direction, applied with LINQ ordering. Apply on a plain sequence starts a new order, and on an
 * ordered one it adds a secondary key, so several instances chain by calling the first with a
 * plain sequence and the rest with each result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
  internal sealed class SortOrder<T0>
  {
    private Func<T0, object> expression;

    private IComparer<object> comparer;

    private JWL direction;

    private SortOrder()
    {
    }

    public SortOrder(Func<T0, object> expression) : this(JWL.Q, expression)
    {
    }

    public SortOrder(JWL direction, Func<T0, object> expression) : this(direction, expression, null)
    {
    }

    /// <summary>
    /// A null comparer is passed on to LINQ, which then uses the default comparer for the keys.
    /// </summary>
    public SortOrder(JWL direction, Func<T0, object> expression, IComparer<object> comparer) : this()
    {
      Pelvedor.Guard.NotNull(OJK.N(42833), expression);
      this.Direction = direction;
      this.Expression = expression;
      this.Comparer = comparer;
    }

    internal Func<T0, object> Expression
    {
      get
      {
        return this.expression;
      }
      private set
      {
        this.expression = value;
      }
    }

    internal IComparer<object> Comparer
    {
      get
      {
        return this.comparer;
      }
      private set
      {
        this.comparer = value;
      }
    }

    internal JWL Direction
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

    internal IOrderedEnumerable<T0> Apply(IEnumerable<T0> source)
    {
      Pelvedor.Guard.NotNull(OJK.N(42661), source);
      // Only JWL.N sorts descending; any other direction sorts ascending.
      if (this.Direction == JWL.N)
        return Enumerable.OrderByDescending<T0, object>(source, Expression, Comparer);
      return Enumerable.OrderBy<T0, object>(source, Expression, Comparer);
    }

    internal IOrderedEnumerable<T0> Apply(IOrderedEnumerable<T0> source, bool thenBy = true)
    {
      Pelvedor.Guard.NotNull(OJK.N(42661), source);
      if (thenBy)
      {
        switch (Direction)
        {
          case JWL.Q:
            return Enumerable.ThenBy<T0, object>(source, Expression, Comparer);
          case JWL.N:
            return Enumerable.ThenByDescending<T0, object>(source, Expression, Comparer);
        }
      }
      // Reached when thenBy is false or Direction is neither Q nor N; this starts a fresh primary
      // order and drops the earlier ordering of source.
      return Apply((IEnumerable<T0>) source);
    }
  }
}

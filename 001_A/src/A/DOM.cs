/*
 * Describes one sort key for T0 items: a key selector, a direction and an optional comparer over
 * object keys. Y applies it either as the first ordering of a plain sequence or as a further level
 * on an already ordered one, so instances can be chained to sort by several keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace  A                 {
   internal sealed class DOM<T0>
    {private DOM(){}

    private Func<T0, Object> expression;
    private IComparer  <Object> comparer;
    private Pelvedor.SortDirection direction;

    /// <summary>
    /// The default direction is Pelvedor.SortDirection.Ascending, which the ThenBy switch treats as ascending.
    /// </summary>
    public DOM(Func<T0, Object                                    > T) : this(Pelvedor.SortDirection.Ascending, T     , null){}
    public DOM(Pelvedor.SortDirection T , Func<T0, Object                            > C) : this(T    , C     , null){}
    /// <summary>
    /// A null comparer reaches LINQ as null, which then falls back to the default comparer for
    /// object and so to the keys' IComparable.
    /// </summary>
    public DOM(Pelvedor.SortDirection T , Func<T0, Object                            > C
                     , IComparer    <Object                       > G) : this()
            {  
             Pelvedor.Arg.NotNull(OYF.C(42782),C);
             Direction  = T;
             Expression = C;
             Comparer   = G;
            }
    internal  Func<T0, Object                            >Expression
            {get {return expression;}     private set {expression=value;}}
    internal IComparer    <Object                       >  Comparer
            {get {return comparer;}     private set {comparer=value;}}
    internal Pelvedor.SortDirection              Direction
            {get {return direction;}     private set {direction=value;}}

 internal IOrderedEnumerable<T0>         Y(IEnumerable<T0>
                                           T)
            {
             // Pelvedor.SortDirection.Descending sorts descending; every other value sorts ascending.
             Pelvedor.Arg.NotNull(OYF.C(42610),T); return     this.Direction==Pelvedor.SortDirection.Descending   ? 
                                         System.Linq.Enumerable.OrderByDescending(T,Expression,Comparer):
                                         System.Linq.Enumerable.     OrderBy     (T,Expression,Comparer);
            }
        internal IOrderedEnumerable<T0>         Y(IOrderedEnumerable<T0>T
                                                , Boolean              Fr=true)
            {
             // With Fr true and direction Ascending or Descending, the earlier ordering is kept
             // and this key only breaks ties. With Fr false, or any other direction value, control
             // falls to the first Y, which re-sorts by this key alone.
             Pelvedor.Arg.NotNull(OYF.C(42610),T);if(Fr)
                  {switch(Direction)
                          {case Pelvedor.SortDirection.Ascending:return    Enumerable.     ThenBy(T,Expression,Comparer);
                           case Pelvedor.SortDirection.Descending   :return    Enumerable.ThenByDescending(T,Expression,Comparer);
               }}return  Y((IEnumerable<T0>)T);
            }
    }
}

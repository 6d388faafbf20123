using System;
using System.Collections.Generic;
using System.Linq;

namespace  A                 {
   internal sealed class DOM<T0>
    {private DOM(){}

    private Func<T0, Object> expression;
    private IComparer  <Object> comparer;
    private YKM direction;

    /// <summary>
    /// The default direction is YKM.T, which the ThenBy switch treats as ascending.
    /// </summary>
    public DOM(Func<T0, Object                                    > T) : this(YKM.T, T     , null){}
    public DOM(YKM T , Func<T0, Object                            > C) : this(T    , C     , null){}
    /// <summary>
    /// A null comparer makes OrderBy use the default comparer.
    /// </summary>
    public DOM(YKM T , Func<T0, Object                            > C
                     , IComparer    <Object                       > G) : this()
            {  
             GXM.T(OYF.C(42782),C);
             Direction  = T;
             Expression = C;
             Comparer   = G;
            }
    internal  Func<T0, Object                            >Expression
            {get {return expression;}     private set {expression=value;}}
    internal IComparer    <Object                       >  Comparer
            {get {return comparer;}     private set {comparer=value;}}
    internal YKM              Direction
            {get {return direction;}     private set {direction=value;}}

 internal IOrderedEnumerable<T0>         Y(IEnumerable<T0>
                                           T)
            {
             // YKM.C sorts descending; every other value sorts ascending.
             GXM.T(OYF.C(42610),T); return     this.Direction==YKM.C   ? 
                                         System.Linq.Enumerable.OrderByDescending(T,Expression,Comparer):
                                         System.Linq.Enumerable.     OrderBy     (T,Expression,Comparer);
            }
        internal IOrderedEnumerable<T0>         Y(IOrderedEnumerable<T0>T
                                                , Boolean              Fr=true)
            {
             // With Fr true, the rule is added as a secondary key. With false, or an unknown
             // direction, the existing order is replaced by a fresh sort on this key alone.
             GXM.T(OYF.C(42610),T);if(Fr)
                  {switch(Direction)
                          {case YKM.   T:return    Enumerable.     ThenBy(T,Expression,Comparer);
                           case YKM.C   :return    Enumerable.ThenByDescending(T,Expression,Comparer);
               }}return  Y((IEnumerable<T0>)T);
            }
    }
}

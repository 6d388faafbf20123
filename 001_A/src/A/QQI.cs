/*
 * Contract exposing a read-only CMSListContent predicate Z, a flag N and the CMSList
 * ListDefinition.
 */
using System;

namespace A {
  internal interface QQI {
    Func<Pelvedor.CMSListContent,bool> Z { get;}

    bool N { get;}

    Pelvedor.CMSList ListDefinition { get;}
  }
}

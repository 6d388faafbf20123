/*
 * Interface with a predicate over Pelvedor.CMSListContent, a bool, and a Pelvedor.CMSList
 * definition.
 */
namespace A
{
  using System;

  interface OKV
  {
    Func<Pelvedor.CMSListContent, bool> I { get; }

    bool V { get; }

    Pelvedor.CMSList ListDefinition { get; }
  }
}

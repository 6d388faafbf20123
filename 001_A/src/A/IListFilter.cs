/*
 * Exposes a content predicate, whether filtering applies, and the list definition.
 */
using System;
namespace A
{
    interface IListFilter
    {
        Func<Pelvedor.CMSListContent, bool> Filter { get; }
        bool IsFiltered { get; }
        Pelvedor.CMSList ListDefinition { get; }
    }
}

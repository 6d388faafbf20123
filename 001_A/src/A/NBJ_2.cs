/*
 * Delegate that maps one data object to a list of items of another type.
 */
using System.Collections.Generic;

namespace A
{
    internal delegate IList<TItem> NBJ<TData, TItem>(TData dataObject);
}

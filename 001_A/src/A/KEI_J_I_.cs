/*
 * Delegate that extracts a list of items from a source object.
 */
namespace A
{
    using CLU;
    using System.Collections.Generic;

    internal delegate IList<TItem> ListSelector<TSource, TItem>(TSource dataObject);
}

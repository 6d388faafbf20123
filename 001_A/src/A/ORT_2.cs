/*
 * Selects a list of child items from a single source object.
 */
using System.Collections.Generic;

namespace A
{
	internal delegate IList<TItem> ChildSelector<TSource, TItem>(TSource dataObject);
}

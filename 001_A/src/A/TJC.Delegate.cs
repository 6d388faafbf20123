/*
 * Delegate extracting a list of items from a source object.
 */
using System.Collections.Generic;

namespace A
{
	internal delegate IList<TItem> TJC<TSource, TItem>(TSource dataObject);
}

/*
 * Delegate that picks a list of items out of a source object.
 */
using System.Collections.Generic;

namespace Pelvedor.Core
{
	internal delegate IList<TItem> ItemSelector<TSource, TItem>(TSource dataObject);
}

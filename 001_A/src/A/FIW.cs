/*
 * Delegate that picks a list of items out of a source data object.
 */
using System.Collections.Generic;
namespace A
{
	internal delegate IList<TItem> ListSelector<TSource, TItem>(TSource dataObject);
}

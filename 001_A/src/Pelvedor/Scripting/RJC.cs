/*
 * Delegate that extracts a list of items from a source data object.
 */
namespace Pelvedor.Scripting
{
	using System.Collections.Generic;

	internal delegate IList<TItem> RJC<TSource, TItem>(TSource dataObject);
}

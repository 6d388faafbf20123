/*
 * Delegate that maps a single source object to a list of results.
 */
using System.Collections.Generic;
namespace A
{
    internal delegate IList<TResult> ItemSelector<TSource, TResult>(TSource dataObject);
}

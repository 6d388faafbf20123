using System.Collections.Generic;

namespace A {
    /// <summary>
    /// A delegate that maps an object of type TSource to a list of type TItem
    /// </summary>
    /// <typeparam name="TSource">Type of the top-level object being mapped</typeparam>
    /// <typeparam name="TItem">Type of items in the mapped list</typeparam>
    /// <param name="dataObject">Object that needs to be mapped to a list</param>
    /// <returns>The mapped list</returns>
    internal delegate IList<TItem> ListMapper<TSource, TItem>(TSource dataObject);
}

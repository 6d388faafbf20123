using System.Collections.Generic;
namespace A {
    /// <summary>
    /// Maps a data object to a list of W.
    /// </summary>
    internal delegate IList<W> QLE<I, W>(I dataObject);
}

using System.Collections;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Delegate that turns one H into a list of O values.
    /// </summary>
    internal delegate IList<O> VQL<H, O>(H dataObject);
}

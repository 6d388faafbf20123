using System.Collections;

namespace A
{
    /// <summary>
    /// Interface for view controls with a data template
    /// </summary>
    internal interface RRR : FJ
    {
        /// <summary>
        /// The current data
        /// </summary>
        System.Collections.IList SB{get;}
        /// <summary>
        /// The data item specified by the filter/predicate
        /// </summary>
        object EB{get;}

        /// <summary>
        /// Grab and bind the data item from the specified position within <c>SB</c>
        /// </summary>
        RUR VB(object position);
    }
}

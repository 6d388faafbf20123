namespace A
{
    /// <summary>
    /// Interface for objects that may receive a download request
    /// </summary>
    internal interface PXK<Q>
    {
        /// <summary>
        /// Holds the download request assigned to this receiver.
        /// </summary>
        RHR<Q> CS{get;set;}
    }
}

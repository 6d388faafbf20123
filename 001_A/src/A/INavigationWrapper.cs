namespace A
{
    /// <summary>
    /// Interface for the wrapper 
    /// </summary>
    internal interface INavigationWrapper
    {
        /// <summary>
        /// Open should be called only when CanOpen returns true.
        /// </summary>
        bool CanOpen(Pelvedor.ApplicationItem item, bool animated);
        bool Open(Pelvedor.ApplicationItem item, bool animated);
    }
}

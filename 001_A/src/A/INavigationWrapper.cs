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
        bool CanOpen(GPL item, bool animated);
        bool Open(GPL item, bool animated);
    }
}

using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Navigates the session to content, urls or lists.
    /// </summary>
    internal interface ISessionNavigator
    {
        void Navigate(Pelvedor.CMSListContent content);
        void Navigate(string url);
        void Navigate(FOL url);
        void Navigate(Pelvedor.CMSList list);
        /// <summary>
        /// Navigates through several urls in the given order.
        /// </summary>
        void Navigate(List<string> urls);
        void Navigate(List<FOL> urls);
        // Used for restoring the session back to a previously existing item ID
        void RestoreSession(string itemId);
    }
}

using System;

namespace A
{
    /// <summary>
    /// Class for utility EXTENSION methods.
    /// </summary>
    internal static class SZT
    {
        /// <summary>
        /// Raises an event. This exception is NOT thrown if the caller is NULL.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        internal static void G(this EventHandler caller, object sender, EventArgs e)
        {
            EventHandler handler = caller;
            if (handler != null)
            {
                // Invoking the local copy guards against the delegate being swapped for null
                // between the check and the call.
                handler(sender, e);
            }
        }
        internal static void G(this Action action)
        {
            // A null action does nothing, and exceptions from the action are logged and swallowed.
            if (action != null)
                try
                {
                    action();
                }
                catch
                {
                    PET logged = PET.TJ(BWU.J(465527), action);
                }
        }
    }
}

/*
 * Null-tolerant invocation helpers: the event overload skips a null handler, and the action
 * overload also swallows any exception the action throws.
 */
using MitaDex;
using System;

namespace Pelvedor
{
    internal static class EventHandlerExtensions
    {
        internal static void SafeInvoke(this EventHandler handler, object sender, EventArgs e)
        {
            var xhandler = handler;
            if (xhandler != null)
            {
                xhandler(sender, e);
            }
        }
        internal static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                try
                {
                    action();
                }
                catch
                {
                    // The exception is not rethrown; the log line shows the delegate's ToString,
                    // not the exception.
                    Log.Info("Failed to invoke action: '{0}'", action);
                }
            }
        }
    }
}

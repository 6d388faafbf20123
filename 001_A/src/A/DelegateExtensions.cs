/*
 * Null-tolerant ways to call delegates: Raise calls an event handler only if one is attached, and
 * SafeInvoke runs an action and logs any exception instead of throwing it.
 */
using System;

namespace A
{
    internal static class DelegateExtensions
	{
        internal static void Raise(this EventHandler handler, object sender, EventArgs args)
		{
			EventHandler eventHandler = handler;
			if (eventHandler != null)
			{
				eventHandler(sender, args);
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
					YK.QL("Web Action exception", new object[]
					{
					action
					});
				}
			}
		}
	}
}

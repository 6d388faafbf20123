using System;

namespace A
{
	/// <summary>
	/// Raises events only when someone listens (as Pelvedor.EventHandlerExtensions.SafeInvoke).
	/// </summary>
	internal static class XSL
	{
		/// <summary>
		/// Calls the handler with sender and args when it is set; the handler is copied to a local so that the check
		/// and the call use the same delegate.
		/// </summary>
		internal static void Q<T>(T handler, object sender, EventArgs args) where T : Delegate
		{
			var xhandler = handler;
			if (xhandler != null)
			{
				xhandler.DynamicInvoke(sender, args);
			}
		}
	}
}

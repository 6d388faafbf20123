using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The delegate helpers of <see cref="SystemExtensions"/> under the name that copies of the framework
	/// in this folder call them by: N raises an event handler when it has handlers (Dispatch).
	/// </summary>
	internal static class HBU
	{
		internal static void N(EventHandler handler, object sender, EventArgs e)
		{
			handler.Dispatch(sender, e);
		}
	}
}

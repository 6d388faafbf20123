using System;

namespace A
{
	/// <summary>
	/// Pelvedor.UIManager under the name that copies of the framework in this folder give it: XJ(action) is
	/// Execute, which runs the action on the UI thread.
	/// </summary>
	internal static class YI
	{
		internal static void XJ(Action action)
		{
			Pelvedor.UIManager.Execute(action);
		}
	}
}

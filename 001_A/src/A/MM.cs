using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The runtime and the UI thread under the names that copies of the framework in this folder give them:
	/// AZ is the running runtime (RuntimeBase.Base, null before one starts), ND posts an action to the main
	/// thread (UIManager.Post), agy creates the screen fragment of an item (UIManager.CreateForm).
	/// </summary>
	internal static class MM
	{
		internal static RuntimeBase AZ
		{
			get { return RuntimeBase.Base; }
		}
	}
}

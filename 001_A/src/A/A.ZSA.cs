using System;

namespace A
{
	/// <summary>
	/// Delegate for notifying that data should be refreshed and/or redrawn..
	/// </summary>
	internal delegate void RefreshHandler();
}

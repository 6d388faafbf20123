using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The device facts and stored settings of <see cref="SystemInfo"/> under the names that a copy of the
	/// framework in A/ gives them: KU with a list of keys clears those settings, the rest are SystemInfo's own
	/// properties.
	/// </summary>
	internal static class USI
	{
		internal static void KU(string[] names)
		{
			SystemInfo.ClearSetting(names);
		}
	}
}

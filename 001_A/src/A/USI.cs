using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The stored settings of <see cref="SystemInfo"/> under the name that a copy of the
	/// framework in A/ gives them: KU with a list of keys clears those settings.
	/// </summary>
	internal static class USI
	{
		internal static void KU(string[] names)
		{
			SystemInfo.ClearSetting(names);
		}
	}
}

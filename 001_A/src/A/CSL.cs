using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.ApplicationItemExtensions under the names that copies of the framework in this folder give
	/// them: Q reads an item's argument with a default (GetArgument).
	/// </summary>
	internal static class CSL
	{
		internal static T Q<T>(ApplicationItem item, string key, T defaultValue)
		{
			return item.GetArgument(key, defaultValue);
		}
	}
}

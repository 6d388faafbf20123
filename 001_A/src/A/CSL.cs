using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.ApplicationItemExtensions under the names that copies of the framework in this folder give
	/// them: Q reads an item's argument with a default (GetArgument), aor is the id to use towards the server
	/// (GetServerId: the server id when set, else the item's own).
	/// </summary>
	internal static class CSL
	{
		internal static T Q<T>(ApplicationItem item, string key, T defaultValue)
		{
			return item.GetArgument(key, defaultValue);
		}

		internal static Guid aor(ApplicationItem item)
		{
			return item.GetServerId();
		}
	}
}

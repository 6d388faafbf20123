using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Pelvedor.GlobalExtensions under the name that RuleSet, a copy of Pelvedor.Logic.LogicEngine, gives it: H is
	/// GetChildren (the item and its descendants depth first, the item left out when excludeRoot).
	/// </summary>
	internal static class VQZ
	{
		internal static List<Pelvedor.ApplicationItem> H(Pelvedor.ApplicationItem item, bool excludeRoot = false)
		{
			return Pelvedor.GlobalExtensions.GetChildren(item, excludeRoot);
		}
	}
}

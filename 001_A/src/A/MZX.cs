using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Pelvedor.GlobalExtensions under the name that CCD, a copy of Pelvedor.Logic.LogicEngine, gives it: X is
	/// GetChildren (the item and its descendants depth first, the item left out when excludeRoot).
	/// </summary>
	internal static class MZX
	{
		internal static List<Pelvedor.ApplicationItem> X(Pelvedor.ApplicationItem item, bool excludeRoot = false)
		{
			return Pelvedor.GlobalExtensions.GetChildren(item, excludeRoot);
		}
	}
}

using System;

namespace A
{
	/// <summary>
	/// Pelvedor.Widget under the name that KBA, the copy of Pelvedor.Logic.LogicEngine, gives it: W is MissingWidget,
	/// the controller type of an item whose widget is not known.
	/// </summary>
	internal static class CCA
	{
		internal static Type W
		{
			get { return Pelvedor.Widget.MissingWidget; }
		}
	}
}

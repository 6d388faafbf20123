using System;

namespace A
{
	/// <summary>
	/// Pelvedor.Widget under the name that copies of the framework in this folder give it: C is MissingWidget,
	/// the controller type of an item whose widget is not known.
	/// </summary>
	internal static class RZX
	{
		internal static Type C
		{
			get { return Pelvedor.Widget.MissingWidget; }
		}
	}
}

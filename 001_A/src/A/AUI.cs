using System;

namespace A
{
	/// <summary>
	/// The look-ups of Pelvedor.Widget under the names that copies of the framework in this folder give them:
	/// U finds the screen class registered for a widget name and variant (FindView), W the data connector
	/// for a data source's widget (FindDataconnector).
	/// </summary>
	internal static class AUI
	{
		internal static Type U(string name)
		{
			return Pelvedor.Widget.FindView(name);
		}

		internal static Type U(string name, int weergave)
		{
			return Pelvedor.Widget.FindView(name, weergave);
		}

		internal static Type W(string name, int dataSourceID)
		{
			return Pelvedor.Widget.FindDataconnector(name, dataSourceID);
		}
	}
}

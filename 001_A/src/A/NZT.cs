using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="Widget"/> under the names that a copy of the framework in this folder gives its members:
	/// U is the Application widget name (the root child holding the app-wide settings).
	/// </summary>
	internal static class NZT
	{
		internal static string U
		{
			get { return Widget.Application; }
		}
	}
}

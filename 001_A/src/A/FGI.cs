using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The widget registry of <see cref="Widget"/> under the names that copies of the framework in this
	/// folder call it by: R is the name of the application's own settings item (Widget.Application, the
	/// item that InstagramService and SBI look up among the root's children, as the framework's
	/// InstagramAccess and MitaDexManager do).
	/// </summary>
	internal static class FGI
	{
		internal static string R
		{
			get { return Widget.Application; }
		}
	}
}

using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The rest of NDL: J with an event's delegate unwires its subscribers (DataExtensions.Unwire, as the
	/// framework's listeners do on Dispose).
	/// </summary>
	internal static partial class NDL
	{
		internal static void J(Delegate handler)
		{
			DataExtensions.Unwire(handler);
		}
	}
}

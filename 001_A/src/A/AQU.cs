using System;

namespace A
{
	internal interface AQU
	{
		/// <summary>
		/// Raised with PVI event data (PVI: the NetworkRequest, as in the UrlCache copy A/EUI.cs).
		/// </summary>
		event EventHandler<Pelvedor.NetworkRequest> BNU;
	}
}

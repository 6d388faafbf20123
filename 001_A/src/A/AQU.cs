using System;

namespace A
{
	internal interface AQU
	{
		/// <summary>
		/// Raised with PVI event data.
		/// </summary>
		event EventHandler<PVI> BNU;
	}
}

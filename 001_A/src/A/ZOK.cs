namespace A
{
	/// <summary>
	/// Specifies what format a route's output is (e.g. Raw Data as Text/JSON/XML etc.)
	/// </summary>
	internal enum ZOK
	{
		/// <summary>
		/// Output data contains plain text
		/// </summary>
		Q = 0,
		/// <summary>
		/// Output data contains JSON structured data
		/// </summary>
		R = 1
	}
}

namespace A
{
	/// <summary>
	/// Exposes a settable ITH request typed by H.
	/// </summary>
	internal interface AKA<H>
	{
		ITH<H> AI { get; set; }
	}
}

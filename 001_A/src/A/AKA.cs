namespace A
{
	/// <summary>
	/// Exposes a settable ICacheRequest typed by H.
	/// </summary>
	internal interface AKA<H>
	{
		Pelvedor.ICacheRequest<H> AI { get; set; }
	}
}

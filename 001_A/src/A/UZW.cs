namespace A
{
	/// <summary>
	/// Three-state enum; it is passed to XZW.I.
	/// </summary>
	internal enum UZW
	{
		I,
		W,
		V
	}
}

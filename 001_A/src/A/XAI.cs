namespace A
{
	/// <summary>
	/// Exposes a settable request of type PXU&lt;N&gt;.
	/// </summary>
	internal interface XAI<N>
	{
		PXU<N> VZI { get; set; }
	}
}

namespace A
{
	/// <summary>
	/// Like the byte decoder, but also returns compressed bytes.
	/// </summary>
	internal delegate TResult ERB<TRequest, TResult>(byte[] input, QRB<TRequest> request, out byte[] compressed);
}

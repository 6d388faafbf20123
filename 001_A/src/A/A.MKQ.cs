namespace A
{
	/// <summary>
	/// Handler for the deserialization.
	/// </summary>
	internal delegate TResult DeserializeHandler<TId, TResult>(byte[] input, IRequest<TId> request);
}

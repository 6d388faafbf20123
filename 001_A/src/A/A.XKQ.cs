namespace A
{
	/// <summary>
	/// Handler for the serialization.
	/// </summary>
	internal delegate TResult FallbackHandler<TId, TResult>(TResult fallback, IRequest<TId> request);
}

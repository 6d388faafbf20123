namespace A
{
	/// <summary>
	/// Handler for downloaded image data.
	/// </summary>
	internal delegate TResult FileResultHandler<TId, TResult>(string filepath, IRequest<TId> request);
}

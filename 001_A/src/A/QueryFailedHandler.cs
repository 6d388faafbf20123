namespace A
{
	/// <summary>
	/// Raised by an IQuery when part of its query failed: the query, the error object and the request that failed (as
	/// KYJ's FeedErrorHandler does for an ITweetFeed, and the framework's DidUpdateFailedEventHandler).
	/// </summary>
	internal delegate void QueryFailedHandler(IQuery sender, object exceptionObject, IFileRequest request);
}

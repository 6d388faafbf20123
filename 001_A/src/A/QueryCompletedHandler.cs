namespace A
{
	/// <summary>
	/// Raised by an IQuery when its query has completed, with the query as sender (as NYJ's FeedUpdatedHandler does for
	/// an ITweetFeed, and the framework's DidUpdateEventHandler for an ITwitterDataSource).
	/// </summary>
	internal delegate void QueryCompletedHandler(IQuery sender);
}

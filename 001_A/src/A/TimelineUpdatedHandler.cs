namespace A
{
	/// <summary>
	/// Raised by an ITimelineSource when its items changed, with the source as sender (as NYJ's FeedUpdatedHandler
	/// does for an ITweetFeed).
	/// </summary>
	internal delegate void TimelineUpdatedHandler(ITimelineSource sender);
}

/*
 * Handler that receives the ITweetFeed raising an update.
 */
namespace A
{
	internal delegate void FeedUpdatedHandler(ITweetFeed sender);
}

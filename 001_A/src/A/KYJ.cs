/*
 * Reports a feed error with the sending feed, an exception object and a request.
 */
namespace A
{
	internal delegate void FeedErrorHandler(ITweetFeed sender, object exceptionObject, IFileRequest request);
}

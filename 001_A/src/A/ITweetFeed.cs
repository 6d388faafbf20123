/*
 * Declares a cancellable tweet feed whose Refresh takes force, defaulting to false.
 */
using System.Collections.Generic;

namespace A
{
	internal interface ITweetFeed
	{
		void Refresh(bool force = false);

		event FeedUpdatedHandler Updated;

		event FeedErrorHandler Failed;

		void Cancel();

		List<ITweet> GetItems();
	}
}

/*
 * Declares a tweet timeline source that refreshes, raises change and error events, and clears its
 * cache.
 */
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	internal interface ITimelineSource
	{
		void Refresh(bool force = false);
		event TimelineUpdatedHandler DataChanged;
		event TimelineErrorHandler ErrorOccurred;
		void ClearCache();
		List<ITweet> GetItems();
	}
}

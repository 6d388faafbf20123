/*
 * Holds items constrained to IGalleryItem, with Load plus Loaded and LoadFailed events.
 */
using System.Collections.Generic;

namespace Pelvedor.Core
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface IGalleryViewModel<TItem> where TItem : IGalleryItem
	{
		List<TItem> Items { get; }

		void Load();

		event GalleryLoadedHandler Loaded;
		event DataSourceUpdateFailedEventHandler LoadFailed;
	}
}

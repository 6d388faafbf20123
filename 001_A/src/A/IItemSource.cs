/*
 * Declares a loadable list of items, each implementing IPhoto, with events that report a completed
 * or failed load.
 */
using System.Collections.Generic;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface IItemSource<TItem> where TItem : Pelvedor.IPhoto
	{
		List<TItem> Items { get; }

		void Load();

		event Pelvedor.PhotoSourceUpdatedEventHandler ItemsLoaded;

		event Pelvedor.DataSourceUpdateFailedEventHandler LoadFailed;
	}
}

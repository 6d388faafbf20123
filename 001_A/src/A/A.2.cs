/*
 * Declares a generic item collection with a refresh call and change events, and a non-generic list
 * source with a current item.
 */
using System.Collections;
using System.Collections.Generic;

namespace A
{
	[global::TV(AllMembers = true)]
	internal interface IItemCollection<TItem> where TItem : CXE
	{
		List<TItem> Items { get; }

		void Refresh();

		event WAE ItemsChanged;

		event VAE StateChanged;
	}

	internal interface IListSource : YAE
	{
		IList Items { get; }

		object CurrentItem { get; }

		FQE Resolve(object item);
	}
}

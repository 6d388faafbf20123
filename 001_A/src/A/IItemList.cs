/*
 * Declares a loadable list of NNH items that exposes its items and raises change and failure
 * events.
 */
using System.Collections.Generic;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface IItemList<TItem>
	where TItem:NNH
	{
		List<TItem> Items {get;}
		void Load();
		event ListChangedHandler Changed;
		event FailedHandler Failed;
	}
}

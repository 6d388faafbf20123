using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Asynchronous source of items; results arrive through ItemsLoaded and failures through
	/// LoadFailed.
	/// </summary>
	[YGJ(AllMembers = true)]
	internal interface IItemSource<TItem> where TItem : HST
	{
		List<TItem> Items { get; }

		void Load();

		event YIT ItemsLoaded;

		event VIT LoadFailed;
	}
}

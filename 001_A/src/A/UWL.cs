namespace A
{
	/// <summary>
	/// A screen that shows one item of a list (the framework's RewardFragment calls it IHasListItems): WLN is the
	/// list (ItemList), CLN the item shown (ItemObject) and BLN shows another state of the screen (UpdateState).
	/// </summary>
	internal interface UWL
	{
		System.Collections.IList WLN { get; }

		object CLN { get; }

		void BLN(Pelvedor.ApplicationItem item);
	}
}

using System;
namespace Pelvedor.Services
{
	/// <summary>
	/// Event arguments for CMSListContent item change
	/// </summary>
	internal class CMSListContentItemChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the old CMSListContent.
		/// </summary>
		/// <value>The old CMSListContent item.</value>
		internal CMSListContent OldCMSListContentItem { get; private set; }
		/// <summary>
		/// Gets the new CMSListContent item.
		/// </summary>
		/// <value>The new CMSListContent item.</value>
		internal CMSListContent NewCMSListContentItem { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.Services.CMSListContentItemChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldCMSListContentItem">The old CMSListContent item.</param>
		/// <param name="newCMSListContentItem">The new CMSListContent item.</param>
		public CMSListContentItemChangedEventArgs(CMSListContent oldCMSListContentItem, CMSListContent newCMSListContentItem)
		{
			// Unlike the other change arguments, both items are required here, so a handler can
			// always read both without a null check.
			Arg.NotNull("oldCMSListContentItem", oldCMSListContentItem);
			Arg.NotNull("newCMSListContentItem", newCMSListContentItem);

			// The properties have private setters, so the items seen by handlers are the ones
			// passed in.
			OldCMSListContentItem = oldCMSListContentItem;
			NewCMSListContentItem = newCMSListContentItem;
		}
	}
}

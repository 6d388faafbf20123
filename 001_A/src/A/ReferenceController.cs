/*
 * Resolves the item a reference points to. PreInitializeWidget returns null when no target is
 * found. It returns the item unchanged for a reference to its own parent or for a lock it keeps.
 * Otherwise it returns a copy of the target carrying this item's caption, image and filter.
 * GetScriptDataList builds the target's data list, filtered by the same property.
 */
using System;
using Android.Runtime;
using Pelvedor;

namespace A
{
	[UCU ("Reference")]
	[UCU ("GoTo")]
	sealed class ReferenceController : VK
	{
		public ReferenceController (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public ReferenceController () : base (2130903095, 2131427447)
		{
		}

		static ApplicationItem FindReferencedItem (ApplicationItem item)
		{
			return AJI.MitaDex.BI.BV (ZRI.ams (item [WEB.U (568413)]));
		}

		internal static ApplicationItem PreInitializeWidget (ApplicationItem item)
		{
			var mentionedItem = FindReferencedItem (item);

			if (mentionedItem == null) {
				return null;
			}

			// A target whose BV value equals the parent's is logged. Unless in single-app mode, a
			// confirmation is also shown, and the item is returned unchanged.
			if (mentionedItem.BV.HasValue) {
				if (item.Parent != null) {
					if (item.Parent.BV.HasValue)
					if (item.Parent.BV.Value == mentionedItem.BV.Value) {
				
						ZWI.C (WEB.U (568444), new object[0]);
				
						if (!VV.SB.SingleAppMode) {
							var confirmation = Pelvedor.IoC.ServiceLocator.Default.Resolve<HVU> ();
				
							confirmation.N (string.Empty, HGI.R [WEB.U (568505)], ENB.I);
						}
				
						return item;
					}
				}
			}
						
			// A lock on the item with ch_ set wins. Otherwise a target lock with ch_ set is copied
			// onto the item, which is then returned.
			if (item.ContentLock != null) {
				if (item.ContentLock.ch_) {
					return item;
				}
			}
			if (item.ContentLock == null) {
				if (mentionedItem.ContentLock != null) {
					if (mentionedItem.ContentLock.ch_) {
						item.ContentLock = mentionedItem.ContentLock;
						return item;
					}
				}
			}
						
			var newItem = NAI.T (null, null, mentionedItem, item, false);
			
			newItem.Caption = item.Caption;
			newItem.Image = item.Image;
			newItem [WEB.U (159031)] = item [WEB.U (120747)];
			
			// The copy carries no lock, since the lock cases returned earlier.
			newItem.ContentLock = null;
			
			newItem.BV.Z = item.BV.Z;
			
			return newItem;
		}
		
		[QCU ("DataList")]
		[LCU ("DataList", false)]
		public new static CMSList GetScriptDataList (ApplicationItem item)
		{
			var mentionedItem = FindReferencedItem (item);

			if (mentionedItem == null) {
				return null;
			}
			
			var recursiveDataList = NAI.T (mentionedItem, true, null);
			if (recursiveDataList == null) {
				return null;
			}
			
			var filter = item [WEB.U (120747)];
			
			if (!String.IsNullOrEmpty (filter)) {
				recursiveDataList = recursiveDataList.Filter (filter);
			}
			
			recursiveDataList = NAI.J (recursiveDataList, mentionedItem);
			
			return recursiveDataList;
		}
	}
}

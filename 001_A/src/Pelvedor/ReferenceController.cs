/*
 * Implements a link block that shows another block's content: WidgetReference names the target
 * item, PreInitializeWidget builds a templated copy of it with the link's own caption, image,
 * filter and top margin, and GetScriptDataList gives scripts the target's data, filtered and
 * ordered.
 */
using System;
using System.Reflection;
using Pelvedor.Services;
using Pelvedor.IoC;
using Android.Content;
using Android.Graphics;
using Pelvedor.Dataconnectors;

namespace Pelvedor
{
	[Widget("GoTo"), Widget("Reference")]
	internal class ReferenceController : WidgetBase {

		// This is a must have for every activity
		public ReferenceController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer ) 
			: base (handle, transfer) {
		}

		public ReferenceController()
			: base(Resource.Layout.vwBlock, Resource.Drawable.block_nopicture)
		{
		}

		private static ApplicationItem Source(ApplicationItem item) {
			return AppData.MitaDex.DreamApp.FindById(MitaDex.Global.DBGuid(item["WidgetReference"]));
		}
		
		#region WidgetInterface
		[Obfuscation(Exclude=true)]
		internal static ApplicationItem PreInitializeWidget (ApplicationItem item)
		{
			var refItem = Source(item);
			if(refItem == null) return null;
			
			// When the link's parent is the very block it points to, the link is returned
			// unchanged, with a message unless the app runs in single-app mode.
			if(refItem.ServerId != null && item.Parent != null) {
				if( item.Parent.ServerId != null) {
					if(item.Parent.ServerId.Value == refItem.ServerId.Value) {
						Log.Warning("Circular reference detected...");
						if( ! RuntimeBase.Base.SingleAppMode) {
							ServiceLocator.Default.Resolve<IMessageService>().ShowMessage(string.Empty,
							 L.S["You cannot add the Link block as a child of the referred block."], MessageType.Messagebox);
						}
						return item;
					}
				}
			}
			
			// lock general if not present and reference is, then unlock it
			if(item.ContentLock != null && item.ContentLock.IsLocked) {
				return item;
			}
			// A locked target passes its lock to an unlocked link, which is then returned in place
			// of a copy so the lock applies.
			if(item.ContentLock == null && refItem.ContentLock != null && refItem.ContentLock.IsLocked) {
				item.ContentLock = refItem.ContentLock;
				return item;
			}
			
			var makeReference = DataManager.MakeTemplatedItems(
				null, // Dreamboard
				null, // Dreamapp or whatever
				refItem,// Data to be read for item
				item, // The parent and the data to override
				false // Do not make children
			);
			makeReference.Caption = item.Caption;
			makeReference.Image = item.Image;
			makeReference["FilterExpression"] = item["Filter"];
			// The copy carries no lock, because a locked link or target has already returned
			// above.
			makeReference.ContentLock = null;
			makeReference.Style.ContentTopMargin = item.Style.ContentTopMargin;
			return makeReference;
		}
		
		#endregion 
		
		#region Scriptable
		[ScriptProperty("DataList", false), ScriptMethod("DataList"), Obfuscation(Exclude = true)]
		public static CMSList GetScriptDataList(ApplicationItem item) {
			var refItem = Source(item);
			if(refItem == null) return null;
			
			var cmsList = DataManager.GetCMSList(refItem, true);
			if(cmsList == null) return null;
			
			var filter = item["Filter"];
			if(!string.IsNullOrEmpty(filter)) {
				// Filtering runs before ordering, and the order comes from the target's settings.
				cmsList = cmsList.Filter(filter);
			}

			cmsList = DataManager.Order(cmsList, refItem);

			return cmsList;
		}

		#endregion
	}
}

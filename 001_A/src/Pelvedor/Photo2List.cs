/*
 * Lists photo items (CMSListContent) in photo cells, each showing a title, a description with HTML
 * stripped, an image and an optional count label. The image selector rewrites thumbnail URLs. Data
 * is assigned asynchronously once the activity has wired. A tap opens a child screen: a PhotoGrid
 * for items carrying a FacebookAlbumId, otherwise a Photo2Slider positioned on the tapped photo.
 * One child item is kept and reused across taps.
 */
#region Using Directives

using System;
using System.IO;

using Android.Widget;

#endregion

namespace Pelvedor
{
	class Photo2List : BaseList<CMSListContent, LinearLayout, PhotoViewHolder<CMSListContent>>
	{
		/// <summary>
		/// Created lazily on the first tap and kept for later taps; its ControllerType is switched
		/// whenever a tap takes the other branch.
		/// </summary>
		ApplicationItem child;

		internal override bool IsSharingEnabled
		{
			get { return false; }
		}

		public Photo2List () : base (
			i => i.Name,
			i => i.Description.RemoveHtmlTags (),
			i =>
			{
				// The image source prefers the item's thumbnail URL and falls back to ImageId. For
				// flickr URLs the "_q" suffix goes before the extension, e.g. ".../abc.jpg"
				// becomes ".../abc_q.jpg". If the rewrite throws, the exception is logged and the
				// URL is returned unchanged.
				if (!string.IsNullOrEmpty (i.Url))
				{
					var thumbnailUrl = i.GetThumbnailUrl ();
					try {
						if (thumbnailUrl.Contains ("flickr.com")) {
							thumbnailUrl =
								thumbnailUrl.Remove (thumbnailUrl.LastIndexOf (".")) +
								"_q" + Path.GetExtension (thumbnailUrl); }
					}
					catch (Exception e) { e.Debug (); }

					return thumbnailUrl;
				}
				else if (!string.IsNullOrEmpty (i.ImageId))
					return i.ImageId;

				// When the item has neither Url nor ImageId, an empty string is returned.
				return "";
			},
			null, null, null, null,
			cellLayout: Resource.Layout.Widget_Photo_List_Cell)
		{
		}

		#region ctor because of the Android view contructor

		public Photo2List (IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{
		}

		#endregion

		#region implemented abstract members of BaseListWidget

		protected override void ActivityDidWire ()
		{
			base.ActivityDidWire ();
			// The task is not awaited; the list fills whenever the data source finishes.
			this.AutoAssignDataSourceAsync ().ConfigureAwait (false);
		}

		protected override void DrawCell (int position, PhotoViewHolder<CMSListContent> view, CMSListContent item)
		{
			base.DrawCell (position, view, item);

			// A missing or non-string "aantalFotos" value becomes empty, and SetAdditionInfo then
			// collapses the label.
			view.SetAdditionInfo (item ["aantalFotos"] as string ?? string.Empty);
		}

		protected override void ItemClick (PhotoViewHolder<CMSListContent> view)
		{
			base.ItemClick (view);
			if (view.DataObject == null)
				return;
			
			// if it is a Facebook album
			var facebookAlbumId = view.DataObject ["FacebookAlbumId"] as string;
			if (facebookAlbumId != null)
			{
				// The child gets an empty caption at creation, but the caption is overwritten with
				// the parent's a few lines below.
				child = child ?? ApplicationItem.CreateChild (string.Empty, typeof (PhotoGrid), true);

				if (child.ControllerType != typeof (PhotoGrid))
					child.ControllerType = typeof (PhotoGrid);

				child.Caption = ApplicationItem.Caption;
				child.Widget = ApplicationItem.Widget;

				child ["datasource"] = "3";
				child ["albumId"] = facebookAlbumId;

				// The whole tapped item is passed as the Album argument, next to its album id.
				child.Arguments ["Album"] = view.DataObject;

				// The likable flag is set on the parent returned by Util.FindValidParent, not on
				// the child.
				var validparent = Util.FindValidParent (ApplicationItem);
				validparent ["IsLikable"] = "true";

				StartActivity (child);
			}
			else
			{
				child = child ?? ApplicationItem.CreateChild (ApplicationItem.Caption, typeof (Photo2Slider), true);

				if (child.ControllerType != typeof (Photo2Slider))
					child.ControllerType = typeof (Photo2Slider);

				child.Caption = ApplicationItem.Caption;
				child.Widget = ApplicationItem.Widget;
				// Copying datasource and SearchPhrase lets the slider load the same set. In
				// Photo2Slider.BindData, ExternalId is tried first to pick the start page, then
				// the Id string placed in DataObject.
				child ["datasource"] = ApplicationItem ["datasource"];
				child ["SearchPhrase"] = ApplicationItem ["SearchPhrase"];
				child.DataObject = view.DataObject.Id.ToString ();
				child.Arguments ["ExternalId"] = view.DataObject.ExternalDataSourceID;

				StartActivity (child);
			}
		}

		#endregion
	}
}

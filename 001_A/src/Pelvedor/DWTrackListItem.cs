/*
 * List cell for an audio track that reuses the three-line image cell and adds duration and
 * track-number text views found in the same inflated view. Theming runs the base theme first, then
 * colors the duration with the subscript color and the number with the title color.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using static Android.App.ActionBar;

namespace Pelvedor
{
	internal class DWTrackListItem<TObject> : DWTripleListItemWithImage<TObject>
	{
		public TextView TextDuration { get; set; }
		public TextView TextTrackNr { get; set; }

		public DWTrackListItem(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public DWTrackListItem() : this((Style)null)
		{
		}

		public DWTrackListItem(Style style) : base(style)
		{
		}

		public DWTrackListItem(BaseView instance) : this(instance, null)
		{
		}

		public DWTrackListItem(BaseView instance, Style style) : base(instance, style)
		{
			TextDuration = instance.FindView<TextView>(Resource.Id.View_DWTrackCell_Duration);
			TextTrackNr = instance.FindView<TextView>(Resource.Id.View_DWTrackCell_TrackNumber);
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			TextDuration.SetTextColor(Style.SubscriptColor);
			TextDuration.SetFont(Style);

			TextTrackNr.SetTextColor(Style.TitleColor);
			TextTrackNr.SetFont(Style);
		}

		/// <summary>
		/// This override is left empty, so the track cell never loads an image, unlike the base
		/// cell.
		/// </summary>
		public override void SetImage(string imageUrl)
		{
		}
	}
}

/*
 * Holds the views of one video row and themes them. The LayoutView constructor finds the title,
 * duration, placed-at, view-count, image and information views. SetSubtitle writes to the duration
 * view and SetImageUrl to the image.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal sealed class VideoViewHolder<T> : ViewHolder<T>
	{
		public VideoViewHolder(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		/// <summary>
		/// This constructor looks up no views, so the view properties stay null.
		/// </summary>
		public VideoViewHolder(Style style) : base(style)
		{
		}

		public VideoViewHolder(LayoutView view, Style style) : base(view, style)
		{
			TextViewTitle = view.FindView<TextView>(2131493072);
			TextViewDuration = view.FindView<TextView>(2131493286);
			TextViewPlacedAt = view.FindView<TextView>(2131493334);
			TextViewNumberOfViews = view.FindView<TextView>(2131493331);
			Image = view.FindView<DWImageView>(2131493332);
			// Asks the image view for 250 by 150 images.
			Image.RequestedDimensions = new System.Drawing.Size(250, 150);
			VideoInformation = view.FindView<LinearLayout>(2131493341);
		}

		public TextView TextViewTitle { get; private set; }

		public TextView TextViewDuration { get; private set; }

		public TextView TextViewPlacedAt { get; private set; }

		public TextView TextViewNumberOfViews { get; private set; }

		public DWImageView Image { get; private set; }

		public LinearLayout VideoInformation { get; private set; }

		public override LayoutView View { get; set; }

		public override T DataObject { get; set; }

		public override object Tag { get; set; }

		public override void ApplyTheme()
		{
			var colorStates = new List<KeyValuePair<int, int>>();
			// Selected and pressed states get the selection color only when the theme has one. The
			// entry with state 0, added last, gives TitleColor as the fallback.
			if (Theme.HasThemeValue("selection_color", true))
			{
				colorStates.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, (int)Theme.CachedThemeValues["selection_color"]));
				colorStates.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, (int)Theme.CachedThemeValues["selection_color"]));
			}
			colorStates.Add(new KeyValuePair<int, int>(0, (int)Theme.TitleColor));

			TextViewTitle.SetTextColor(ThemeHelper.CreateColorStateList(colorStates.ToArray()));
			TextViewTitle.ApplyTheme(Theme, TypefaceStyle.Bold, "ItemTitle");
			TextViewPlacedAt.SetTextColor(Theme.SubscriptColor);
			TextViewPlacedAt.ApplyTheme(Theme, "LargeBody");
			TextViewDuration.SetTextColor(Theme.SubscriptColor);
			TextViewDuration.ApplyTheme(Theme, "LargeBody");
			TextViewNumberOfViews.SetTextColor(Theme.SubscriptColor);
			TextViewNumberOfViews.ApplyTheme(Theme, "LargeBody");

			if (VideoInformation != null)
			{
				Color backgroundColor = Theme.CachedThemeValues["background_color"];
				Color itemColor = Theme.CachedThemeValues["item_color"];
				// Uses the more opaque of the two colors; for example, alpha 255 against 128 picks
				// the background color. When the alphas are equal, the item color is used.
				VideoInformation.SetBackgroundColor(backgroundColor.A > itemColor.A ? backgroundColor : itemColor);
			}
		}

		public override void SetTitle(string text)
		{
			AndroidExtensions.SetHtmlOrHide(TextViewTitle, text, true);
		}

		public override void SetSubtitle(string text)
		{
			// The subtitle text is written to the duration view.
			AndroidExtensions.SetTextOrHide(TextViewDuration, text, true);
		}

		public override void SetImageUrl(string url)
		{
			Image.ImageUrl = url;
		}
	}
}

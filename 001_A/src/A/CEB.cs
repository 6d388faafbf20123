/*
 * Binds one list row's title, description, date, extra-info text and image views, styles them from
 * the current style and theme, and fills them with text and an image URL. The constructor that
 * takes the row view looks up each view once. ApplyTheme then sets colors and fonts, hides the
 * extra text and draws a border around the image. The setters fill in content afterwards. If
 * ApplyTheme ran after SetAdditionInfo, it would hide extra text that had been shown. Cleanup,
 * which Dispose also runs, destroys the image view and drops the view references.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NineOldAndroids.View;
using Object = Java.Lang.Object;
using Pelvedor;
using NineOldAndroids.Animation;
using System.Linq;
using System.Collections.Generic;
using Android.Graphics.Drawables;
namespace A {
	sealed class CEB<T0>: DWViewHolder<T0>, IDisposable {
		// Title
		Android.Widget.TextView title;
		public Android.Widget.TextView Title {
			get => title;
			private set => title = value;
		}
		// Description
		Android.Widget.TextView description;
		public Android.Widget.TextView Description {
			get => description;
			private set => description = value;
		}
		// Date
		Android.Widget.TextView date;
		public Android.Widget.TextView Date {
			get => date;
			private set => date = value;
		}
		// AdditionalInformation
		Android.Widget.TextView additionalInformation;
		public Android.Widget.TextView AdditionalInformation {
			get => additionalInformation;
			private set => additionalInformation = value;
		}
		// ImageView
		DWImageView imageView;
		public DWImageView ImageView {
			get => imageView;
			private set => imageView = value;
		}
		// View
		BaseView view;
		public override BaseView View {
			get => view;
			set => view = value;
		}
		// DataObject
		T0 dataObject;
		public override T0 DataObject {
			get => dataObject;
			set => dataObject = value;
		}
		// Tag
		object tag;
		public override object Tag {
			get => tag;
			set => tag = value;
		}
		// CEB
		public CEB () {}
		public CEB (BaseView itemView) : base (itemView)
		{
			// These resource ids must exist in the row layout; a missing id leaves the matching
			// property null and ApplyTheme or the setters would fail on it.
			Title = itemView.FindView<TextView> (Resource.Id.lvActiveWidget_7f060075);
			Description = itemView.FindView<TextView> (Resource.Id.lblTitle_7f060076);
			AdditionalInformation = itemView.FindView<TextView> (Resource.Id.textViewAdditionalInformation_7f0600aa);
			ImageView = itemView.FindView<DWImageView> (Resource.Id.ImageView_7f060074);
			Date = itemView.FindView<TextView> (Resource.Id.textViewDate_7f0600fe);
		}
		// Cleanup
		public override void Cleanup ()
		{
			System.Log context = System.Log.Trace (ZQC.A (147500));
			// The image view is destroyed before its reference is dropped. Date, View and
			// DataObject are not cleared here.
			if(ImageView != null) ImageView.Destroy ();
			ImageView = null;
			Title = null;
			Description = null;
			AdditionalInformation = null;
			Tag = null;
			base.Cleanup ();
		}
		// ApplyTheme
		public override void ApplyTheme ()
		{
			// Selected and pressed entries are added only when the style defines that color, and
			// both use the same value. Without it, the list holds just the default entry, keyed 0,
			// with the theme's title color.
			var colors = new List<KeyValuePair<int, int>>();
			if (Style.HasColor(ZQC.A(40259), true))
			{
				colors.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StateSelected, (int)Style.Colors[ZQC.A(40259)]));
				colors.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StatePressed, (int)Style.Colors[ZQC.A(40259)]));
			}
			colors.Add(new KeyValuePair<int, int>(0, (int)Theme.TitleColor));
			Title.SetTextColor(ColorUtil.CreateColorStateList(colors.ToArray()));
			Title.SetFont(Style, "");

			Description.SetTextColor(Style.BodyColor);
			Description.SetFont(Style, "");

			Description.SetTextColor(Style.BodyColor);
			Description.SetFont(Style, "");

			AdditionalInformation.SetTextColor(Android.Graphics.Color.Black);
			AdditionalInformation.SetFont(Style, "");
			// Reset hides the extra text while keeping its space; SetAdditionInfo later switches it to Gone or
			// Visible.
			AdditionalInformation.Visibility = ViewStates.Invisible;
			Date.SetTextColor(Style.SubscriptColor);
			Date.SetFont(Style, "");

			// The border is the body color at 0.2 alpha, drawn 2 wide, and the image is inset by 7
			// on each side so the border shows around it.
			ApplyImageBorder(ColorUtil.FromAlpha(Style.BodyColor, 0.2f), 2, 7);
		}
		// SetTitle
		public override void SetTitle (string text)
		{
			var a = Pelvedor.AndroidExtensions.SetNormalText(Title, text, true);
		}
		// SetSubTitle
		public override void SetSubTitle (string text)
		{
			var a = Pelvedor.AndroidExtensions.SetNormalText(Description, text, true);
		}
		// SetImage
		public override void SetImage (string url)
		{
			ImageView.ImageUrl = url;
		}
		/// <summary>
		/// Unlike the Invisible reset in ApplyTheme, null or empty text sets Gone, so the row gives
		/// up the space. Any other text makes the view Visible.
		/// </summary>
		public void SetAdditionInfo(string text){
			var a = Pelvedor.AndroidExtensions.SetNormalText(AdditionalInformation, text, false);
			AdditionalInformation.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
		}

		void ApplyImageBorder (Android.Graphics.Color borderColor, int strokeWidth = 1, int padding = 0)
		{
			Rect bounds = new Rect ();
			// The shape takes its size from the view's current drawing rect. Before layout this is
			// 0 by 0.
			ImageView.GetDrawingRect (bounds);
			var Shape = new Android.Graphics.Drawables.GradientDrawable ();
			Shape.SetColor ((int)Color.White);
			Shape.SetSize (bounds.Width (), bounds.Height ());
			Shape.SetStroke (strokeWidth, borderColor);
			// The padding is only changed when it is positive, so the default of 0 keeps the
			// view's existing padding.
			if (padding > 0) {
				ImageView.SetPadding (padding, padding, padding, padding);
			}
			ImageView.SetBackgroundDrawable (Shape);
			ImageView.Invalidate ();
		}

		public void Dispose()
		{
			// Dispose only runs Cleanup, so it clears the same references as explicit cleanup.
			this.Cleanup ();
		}
	}
}

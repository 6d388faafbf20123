/*
 * Holds the views of one list row: a title, a description, an extra-info line, a date and an
 * image. The view constructor looks up each child view once. ApplyTheme styles them from Style and
 * Theme, and the Set methods fill them with content. Cleanup destroys the image view and drops
 * references, and Dispose runs the same path.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace Pelvedor
{
	internal sealed class ImageListItemHolder<T0> : DWViewHolder<T0>, IDisposable
	{
		public ImageListItemHolder (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public ImageListItemHolder (Style style)
			: base(style)
		{
		}

		/// <summary>
		/// The image shows its default picture until SetImage provides a URL.
		/// </summary>
		public ImageListItemHolder (BaseView itemView, Style style)
			: base(itemView, style)
		{
			Title = itemView.FindView<TextView>(Resource.Id.textView1);
			Description = itemView.FindView<TextView>(Resource.Id.textViewDescription);
			AdditionalInformation = itemView.FindView<TextView>(Resource.Id.textViewAdditionalInformation);
			ImageView = itemView.FindView<DWImageView>(Resource.Id.ImageView);
			Date = itemView.FindView<TextView>(Resource.Id.textViewDate);
			ImageView.ShowDefaultImage = true;
		}

		public TextView Title {
			get {
				return title;
			}
			private set {
				title = value;
			}
		}

		private TextView title;

		public TextView Description {
			get {
				return description;
			}
			private set {
				description = value;
			}
		}

		private TextView description;

		public TextView Date {
			get {
				return date;
			}
			private set {
				date = value;
			}
		}

		private TextView date;

		public TextView AdditionalInformation {
			get {
				return additionalInformation;
			}
			private set {
				additionalInformation = value;
			}
		}

		private TextView additionalInformation;

		public DWImageView ImageView {
			get {
				return imageView;
			}
			private set {
				imageView = value;
			}
		}

		private DWImageView imageView;

		public override BaseView View {
			get {
				return view;
			}
			set {
				view = value;
			}
		}

		private BaseView view;

		public override T0 DataObject {
			get {
				return dataObject;
			}
			set {
				dataObject = value;
			}
		}

		private T0 dataObject;

		public override object Tag {
			get {
				return tag;
			}
			set {
				tag = value;

			}
		}

		private object tag;

		/// <summary>
		/// The image view is destroyed before its reference is cleared, then the other references
		/// are dropped before base cleanup.
		/// </summary>
		public override void Cleanup ()
		{
			System.Log.Trace (UQI.Z(204174));
			if (ImageView != null) {
				ImageView.Destroy ();
			}
			ImageView = null;
			Title = null;
			Description = null;
			AdditionalInformation = null;
			Tag = null;

			base.Cleanup ();
		}

		public override void ApplyTheme ()
		{
			// When the style defines that colour, two state entries use it. The entry keyed 0 with
			// the theme title colour is added after them as the fallback for all other states.
			var colors = new List <KeyValuePair <int, int>> ();

			if (Style.HasColor (UQI.Z(86768), true)) {
				colors.Add (new KeyValuePair <int, int>(16842913, (int)Style.Colors [UQI.Z(86768)]));
				colors.Add (new KeyValuePair <int, int>(16842919, (int)Style.Colors [UQI.Z(86768)]));
			}

			colors.Add (new KeyValuePair <int, int> (0, (int)Theme.TitleColor));
			Title.SetTextColor (ColorUtil.CreateColorStateList (colors.ToArray ()));

			Title.SetFont (Style);
			Description.SetTextColor (Style.BodyColor);
			Description.SetFont (Style);

			Description.SetTextColor (Style.BodyColor);
			Description.SetFont (Style);
			AdditionalInformation.SetTextColor (Color.Black);
			AdditionalInformation.SetFont (Style);
			// Hidden until SetAdditionInfo supplies text, which then shows it or removes it from layout.
			AdditionalInformation.Visibility = ViewStates.Invisible;

			Date.SetTextColor (Style.SubscriptColor);
			Date.SetFont (Style);

			// The border uses the body colour at 0.2 alpha, with a stroke width of 2 and padding
			// of 7 on each side.
			ApplyImageBorder (ColorUtil.FromAlpha (Style.BodyColor, 0.2f), 2, 7);
		}

		public override void SetTitle (string text)
		{
			Title.SetNormalText (text, true);
		}

		public override void SetSubTitle (string text)
		{
			Description.SetNormalText (text, true);
		}

		public override void SetImage (string url)
		{
			ImageView.ImageUrl = url;
		}

		/// <summary>
		/// Empty or null text sets Gone, so the line takes no layout space; any other text makes it
		/// Visible, replacing the Invisible state set in ApplyTheme.
		/// </summary>
		public void SetAdditionInfo (string text)
		{
			AdditionalInformation.SetNormalText (text, false);

			AdditionalInformation.Visibility = string.IsNullOrEmpty (text) ? ViewStates.Gone : ViewStates.Visible;
		}

		/// <summary>
		/// Paints a white background with a coloured stroke, sized to the image view's current
		/// drawing rect. Padding is applied only when it is above zero, so the default call leaves
		/// the existing padding. Nothing happens once the view is destroyed.
		/// </summary>
		private void ApplyImageBorder (Color color, int strokeWidth = 1, int padding = 0)
		{
			if (ImageView.IsDestroyed ())
				return;
			Rect rect = new Rect ();
			ImageView.GetDrawingRect (rect);
			GradientDrawable background = new GradientDrawable ();
			background.SetColor ((int)Color.White);
			background.SetSize (rect.Width (), rect.Height ());
			background.SetStroke (strokeWidth, color);
			if (padding > 0) {
				ImageView.SetPadding (padding, padding, padding, padding);
			}
			ImageView.SetBackgroundDrawable (background);
			ImageView.Invalidate ();
		}

		/// <summary>
		/// Dispose simply runs the same cleanup as Cleanup.
		/// </summary>
		public void Dispose ()
		{
			Cleanup ();
		}
	}
}

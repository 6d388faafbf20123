/*
 * Holds the views of one photo list cell. The constructor that takes an inflated view looks up
 * title, description, info label, date and image; the other constructors leave them null.
 * ApplyTheme colors and fonts each text view from the style, hides the info label and draws a
 * border around the image. SetAdditionInfo later shows or collapses that label. Cleanup, which
 * Dispose also runs, destroys the image view and drops the references.
 */
using System;
using System.Collections.Generic;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using Pelvedor.Core.Base;

namespace Pelvedor
{
	class PhotoViewHolder<TObject> : DWViewHolder<TObject>, IDisposable
	{
		public TextView Title { get; private set; }

		public TextView Description { get; private set; }

		public TextView Date{ get; private set; }

		public TextView AdditionalInformation { get; private set; }

		public DWImageView ImageView { get; private set; }

		public override BaseView View { get; set; }

		public override TObject DataObject { get; set; }

		public override object Tag { get; set; }

		#region ctor that necessary for Android view -inflate- constructor

		public PhotoViewHolder (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		#endregion
		#region ctor for manual contsruction

		public PhotoViewHolder (Style style) : base (style)
		{
		}

		#endregion

		public PhotoViewHolder (BaseView instance, Style style) : base (instance, style)
		{
			Title = instance.FindView<TextView> (Resource.Id.photoListTitle);
			Description = instance.FindView<TextView> (Resource.Id.photoListDescription);
			AdditionalInformation = instance.FindView<TextView> (Resource.Id.photoListInfoLabel);
			ImageView = instance.FindView<DWImageView> (Resource.Id.photoListImageView);
			Date = instance.FindView<TextView> (Resource.Id.photoListDateLabel);

			// Set only in this constructor, because it is the only one that looks up the image
			// view.
			ImageView.ShowDefaultImage = true;
		}

		/// <summary>
		/// After this the text and image properties are null, so ApplyTheme, the setters and
		/// AddBorder must not be called on this holder again.
		/// </summary>
		public override void Cleanup ()
		{
			Log.Trace ("Cleanup PhotoViewHolder");
			if (ImageView != null)
				ImageView.Destroy ();

			ImageView = null;
			Title = null;
			Description = null;
			AdditionalInformation = null;
			Tag = null;
			base.Cleanup ();
		}

		public override void ApplyTheme ()
		{
			// With SelectionTextColor defined, selected and pressed titles use it. The entry with
			// state 0 is added last as the fallback for every other state.
			var stateTitleColor = new List<KeyValuePair<int, int>> ();

			if (Style.HasColor ("SelectionTextColor"))
			{
				stateTitleColor.Add (new KeyValuePair<int, int> (global::Android.Resource.Attribute.StateSelected, (int)Style.Colors ["SelectionTextColor"]));
				stateTitleColor.Add (new KeyValuePair<int, int> (global::Android.Resource.Attribute.StatePressed, (int)Style.Colors ["SelectionTextColor"]));
			}

			// Without SelectionTextColor the list holds only this entry, so the title keeps the
			// theme title color in every state.
			stateTitleColor.Add (new KeyValuePair<int, int> (0, (int)Theme.TitleColor));

			Title.SetTextColor (ColorUtil.CreateColorStateList (stateTitleColor.ToArray ()));
			Title.SetFont (Style);

			Description.SetTextColor (Style.BodyColor);
			Description.SetFont (Style);
			Description.SetTextColor (Style.BodyColor);
			Description.SetFont (Style);

			AdditionalInformation.SetTextColor (global::Android.Graphics.Color.Black);
			AdditionalInformation.SetFont (Style);
			// Starts hidden; SetAdditionInfo then makes it Visible or Gone depending on whether
			// text was given.
			AdditionalInformation.Visibility = ViewStates.Invisible;

			Date.SetTextColor (Style.SubscriptColor);
			Date.SetFont (Style);

			// The border is a 2-pixel stroke in the body color at 0.2 alpha, with 7 pixels of
			// padding on every side of the image.
			AddBorder (ColorUtil.FromAlpha (Style.BodyColor, 0.2f), 2, 7);
		}

		public override void SetTitle (string value)
		{
			Title.SetNormalText (value);
		}

		public override void SetSubTitle (string value)
		{
			Description.SetNormalText (value);
		}

		public override void SetImage (string imageUrl)
		{
			ImageView.ImageUrl = imageUrl;
		}

		public void SetAdditionInfo (string info)
		{
			AdditionalInformation.SetNormalText (info, visibleIfTextEmpty: false);
			// Gone instead of Invisible, so an empty count takes no space in the cell.
			AdditionalInformation.Visibility = string.IsNullOrEmpty (info) ? ViewStates.Gone : ViewStates.Visible;
		}

		void AddBorder (Color color, int width = 1, int padding = 0)
		{
			// A destroyed image view gets no border.
			if (ImageView.IsDestroyed ())
				return;

			// work around - raw image needed to calculate the size to draw the border
			var rect = new global::Android.Graphics.Rect ();
			ImageView.GetDrawingRect (rect);

			GradientDrawable gd = new GradientDrawable ();
			// trick to remove additional black border
			gd.SetColor ((int)global::Android.Graphics.Color.White);
			// The drawable is sized from the view's current drawing rect, so the border matches
			// the view's size at the time ApplyTheme runs.
			gd.SetSize (rect.Width (), rect.Height ());

			gd.SetStroke (width, color);

			// The default padding of 0 leaves the image view's existing padding untouched.
			if (padding > 0)
				ImageView.SetPadding (padding, padding, padding, padding);
			
			ImageView.SetBackgroundDrawable (gd);
			ImageView.Invalidate ();
		}

		/// <summary>
		/// Dispose only runs Cleanup, so the same null-reference rules apply afterwards.
		/// </summary>
		public void Dispose ()
		{
			Cleanup ();
		}
	}
}

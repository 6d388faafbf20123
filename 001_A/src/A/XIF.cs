using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Pelvedor;

namespace A
{
	/// <summary>
	/// News list item.
	/// </summary>
	sealed class XIF<T0> : KW<T0>, IDisposable
	{
		
		#region Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="XIF`1"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		/// <param name="transfer">Transfer.</param>
		public XIF(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="XIF`1"/> class.
		/// </summary>
		/// <param name="style">Style of the item.</param>
		public XIF(Style style) : base(style) {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="XIF`1"/> class.
		/// </summary>
		/// <param name="view">Active view.</param>
		/// <param name="style">Style of the item.</param>
		public XIF(OA view, Style style) : base(view, style) {
			// Views
			Title = view.D<TextView>(Resource.Id.TitleTextView);
			Description = view.D<TextView>(Resource.Id.DescriptionTextView);
			AdditionalInformation = view.D<TextView>(Resource.Id.AdditionalInformationTextView);
			ImageView = view.D<DWImageView>(Resource.Id.ImageView);
			Date = view.D<TextView>(Resource.Id.DateTextView);
			
			// Placeholder image is shown until an image URL is set.
			ImageView.ShowDefaultImage = true;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public TextView Title { get; private set; }
		
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public TextView Description { get; private set; }
		
		/// <summary>
		/// Gets or sets the date.
		/// </summary>
		/// <value>The date.</value>
		public TextView Date { get; private set; }
		
		/// <summary>
		/// Gets or sets the additional information.
		/// </summary>
		/// <value>The additional information.</value>
		public TextView AdditionalInformation { get; private set; }
		
		/// <summary>
		/// Gets or sets the image view.
		/// </summary>
		/// <value>The image view.</value>
		public DWImageView ImageView { get; private set; }
		
		public override OA View { get; set; }
		
		public override T0 DataObject { get; set; }
		
		public override object Tag { get; set; }
		#endregion
		
		#region Overrides
		/// <summary>
		/// Interrupt this instance.
		/// </summary>
		public override void IZ()
		{
			// Image view is unhooked before its reference is dropped, then the fields are cleared
			// before the base call so later theme or text calls on this item fail instead of
			// touching a recycled view.
			IIL.G("Interrupt", new object[0]);
			if (ImageView != null) {
				AndroidExtensions.U(ImageView);
			}
			ImageView = null;
			Title = null;
			Description = null;
			AdditionalInformation = null;
			Tag = null;
			
			base.IZ();
		}
		
		public override void ApplyTheme()
		{
			// Selector
			var states = new List<KeyValuePair<int, int>>();
			// Selected and pressed states come first because a selector picks the first matching
			// entry; the trailing 0 entry is the default colour and must stay last.
			if (VZ.C ("activeShade", true)) {
				states.Add (new KeyValuePair<int, int> (Android.Resource.Attribute.StateSelected, (int)VZ.D ["activeShade"]));
				states.Add (new KeyValuePair<int, int> (Android.Resource.Attribute.StatePressed, (int)VZ.D ["activeShade"]));
			}
			states.Add (new KeyValuePair<int, int> (0, (int)MB.D));

			// Title text follows the selector, so it changes colour while the item is pressed or
			// selected.
			Title.SetTextColor (DZF.D (states.ToArray ()));
			AndroidExtensions.D (Title, VZ, "");
			
			// This same colour and style step is applied to Description twice.
			Description.SetTextColor (VZ.BodyColor);
			AndroidExtensions.D (Description, VZ, "");
			
			Description.SetTextColor (VZ.BodyColor);
			AndroidExtensions.D (Description, VZ, "");
			
			AdditionalInformation.SetTextColor (Android.Graphics.Color.Black);
			AndroidExtensions.D (AdditionalInformation, VZ, "");
			// Hidden by default but still takes space; RS switches it between Visible and Gone.
			AdditionalInformation.Visibility = ViewStates.Invisible;
			
			Date.SetTextColor (VZ.SubscriptColor);
			AndroidExtensions.D (Date, VZ, "");
			
			// The frame is a stroke of 2 at 20% of the body colour, with 7 padding so the image
			// sits inside it.
			AddShadowToImageView (DZF.D (VZ.BodyColor, 0.2f), 2, 7);
		}
		
		public override void HZ (string text)
		{
			AndroidExtensions.jkq (Title, text, true);
		}
		
		public override void MZ (string text)
		{
			AndroidExtensions.jkq (Description, text, true);
		}
		
		/// <summary>
		/// Setting the URL alone triggers the image load.
		/// </summary>
		public override void XZ(string url)
		{
			this.ImageView.ImageUrl = url;
		}
		#endregion
		
		#region Helper
		/// <summary>
		/// Sets the additional information.
		/// </summary>
		/// <param name="text">Text.</param>
		public void RS(string text)
		{
			// Empty or null text collapses the view with Gone, so it no longer reserves space in
			// the row.
			AndroidExtensions.jkq (AdditionalInformation, text, false);
			AdditionalInformation.Visibility = (!string.IsNullOrEmpty(text))?ViewStates.Visible:ViewStates.Gone;
		}
		
		void AddShadowToImageView (Android.Graphics.Color color, int strokeWidth = 1, int padding = 0)
		{
			// Returns early when the image view check fails, leaving it without a frame.
			if (AndroidExtensions.jkm (ImageView))
				return;
			
			// Drawing rect is read at theme time; if the view has not been laid out yet the
			// background is sized 0 by 0.
			Rect drawingRect = new Rect ();
			ImageView.GetDrawingRect (drawingRect);
			
			GradientDrawable gd = new GradientDrawable ();
			gd.SetColor ((int)Android.Graphics.Color.White);
			gd.SetSize (drawingRect.Width (), drawingRect.Height ());
			gd.SetStroke (strokeWidth, color);
			
			// Zero or negative padding leaves the current padding unchanged.
			if (padding > 0)
				ImageView.SetPadding (padding, padding, padding, padding);
			
			ImageView.SetBackgroundDrawable (gd);
			ImageView.Invalidate ();
		}
		#endregion

		/// <summary>
		/// Dispose only runs IZ, so calling it twice runs IZ again on already-cleared fields.
		/// </summary>
		public void Dispose ()
		{
			IZ();
		}
	}
}

using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// The customer's loyalty card as the card screens (CCCardController, CustomerCardController and their copies in
	/// A/) place it in their root: a vertical frame holding the QR code of the user's token, which the screen renders
	/// (200 by 200 pixels) and hands in through UpdateQRCodeImage.
	/// </summary>
	internal class CCCardView : LinearLayout
	{
		private ImageView qrCodeImage;

		public CCCardView(Context context) : base(context)
		{
			Orientation = Orientation.Vertical;
			qrCodeImage = new ImageView(context);
			AddView(qrCodeImage);
		}

		protected CCCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Shows the given QR code; a later call replaces the one shown.
		/// </summary>
		internal void UpdateQRCodeImage(Bitmap qrCode)
		{
			qrCodeImage?.SetImageBitmap(qrCode);
		}
	}
}

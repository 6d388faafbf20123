using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// An icon button of a screen (e.g. the search bar's filter button): the image alone on a clear
	/// background, scaled to fit, in the style given (else the style of the screen it is in).
	/// </summary>
	internal class DWImageButton : ImageButton
	{
		public DWImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public DWImageButton(Context context, Style style) : base(context)
		{
			Style = style ?? Style.FetchByContext(context);
			SetBackgroundColor(Color.Transparent);
			SetScaleType(ScaleType.FitCenter);
		}

		internal Style Style { get; private set; }
	}
}

/*
 * A support-library fragment that shows one image under a caption. The image URL and text come in
 * through the constructor, are saved to the instance-state bundle and are read back in OnCreate.
 * That lets them survive recreation through the parameterless constructor. OnCreateView stacks a
 * center-cropped image, a gradient overlay and a white two-line bold caption in a FrameLayout.
 */
using System;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Text;

namespace Pelvedor.Controls
{
	internal class SlidingImageFragment : global::Android.Support.V4.App.Fragment
	{
		private string _imageUrl;
		private string _text;

	    #region Activity lifecycle

		public SlidingImageFragment(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) { }

		/// <summary>
		/// Used when the fragment is recreated; the fields are then filled from saved state in
		/// OnCreate.
		/// </summary>
		public SlidingImageFragment() { }

        public SlidingImageFragment(string img, string txt)
        {
            _imageUrl = img;
            _text = txt;
        }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

		    // Null on first creation, in which case the constructor values are kept.
		    if (savedInstanceState != null)
		    {
		        _imageUrl = savedInstanceState.GetString("imageUrl");
		        _text = savedInstanceState.GetString("text");
		    }
		}

        /// <summary>
        /// The keys must match the ones OnCreate reads.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString("imageUrl", _imageUrl);
            outState.PutString("text", _text);
            base.OnSaveInstanceState(outState);
        }

	    /// <summary>
		/// Creates an compound image, textview over a gradient background
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            FrameLayout frame   = new FrameLayout(Activity);
            DWImageView image   = new DWImageView(Activity);
            View overlay        = new View(Activity);

            TextView text       = new TextView(Activity);
            text.SetMaxLines(2);
			text.Ellipsize      = TextUtils.TruncateAt.End;

			frame.SetBackgroundColor(Color.Transparent);
			image.SetBackgroundColor(Color.Transparent);
			text.SetBackgroundColor(Color.Transparent);

			overlay.DestroyBackground(false);

			// The gradient runs from transparent at the top to black at 60% alpha at the bottom,
			// darkening the area behind the white caption.
			overlay.SetBackgroundDrawable(
                new global::Android.Graphics.Drawables.GradientDrawable(
                    global::Android.Graphics.Drawables.GradientDrawable.Orientation.TopBottom, 
                        new int[2]{ 
                            Color.Transparent.ToArgb(), 
                            Color.Black.FromAlpha(0.6f).ToArgb() 
                        }));

			text.Gravity        = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
			text.SetPadding(10, 10, 10, 10);
			text.SetShadowLayer(1, 0, 1, Color.Black);
			text.SetTextColor(Color.White);
			text.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 20);
			text.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
			// Fixes the height at two lines; longer text is cut with an ellipsis at the end.
			text.SetLines(2);

			image.SetScaleType(ImageView.ScaleType.CenterCrop);

            // The order of adding sets the stacking: image at the bottom, overlay above it, text
            // on top.
            frame.AddView(image);
            frame.AddView(overlay);
            frame.AddView(text);

            image.ImageUrl = _imageUrl;
            text.Text = _text;

		    return frame;
		}

		#endregion
	}
}

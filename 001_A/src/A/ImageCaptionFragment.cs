/*
 * Shows one image under a two-line caption, with the whole view built in code. The URL and caption
 * come in through the two-argument constructor. OnSaveInstanceState writes them to the saved-state
 * bundle and OnCreate reads them back, so a fragment recreated through the empty constructor still
 * has them when OnCreateView assigns them to the image and the label.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

// ReSharper disable once CheckNamespace

namespace A
{
    sealed class ImageCaptionFragment : Android.Support.V4.App.Fragment
    {
        string imageUrl;
        string caption;

        /// <summary>
        /// Runtime constructor for wrapping an existing Java object; it leaves both fields null.
        /// </summary>
        public ImageCaptionFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Android uses this empty constructor when it recreates the fragment; the fields stay null
        /// until OnCreate finds them in the bundle.
        /// </summary>
        public ImageCaptionFragment()
        {
        }

        public ImageCaptionFragment(string imageUrl, string caption)
        {
            this.imageUrl = imageUrl;
            this.caption = caption;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // On a first creation there is no bundle, so the values from the constructor are kept.
            if (savedInstanceState != null)
            {
                imageUrl = savedInstanceState.GetString(OJK.N(71821));
                caption = savedInstanceState.GetString(OJK.N(15973));
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // These keys must match the ones OnCreate reads, or the values are lost after
            // recreation.
            outState.PutString(OJK.N(71821), imageUrl);
            outState.PutString(OJK.N(15973), caption);
            base.OnSaveInstanceState(outState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var frame  = new Android.Widget.FrameLayout(Activity);
            var image  = new Pelvedor.DWImageView(Activity);
            var shade  = new Android.Views.View(Activity);
            var label  = new Android.Widget.TextView(Activity);

            //set max lines and add elipses if longer
            label.SetMaxLines(2);
            label.Ellipsize = Android.Text.TextUtils.TruncateAt.End;

            frame.SetBackgroundColor(Android.Graphics.Color.Transparent);
            image.SetBackgroundColor(Android.Graphics.Color.Transparent);
            label.SetBackgroundColor(Android.Graphics.Color.Transparent);

            Pelvedor.AndroidExtensions.SetInteractive(shade, false);
            // The shade fades from transparent at the top to black at 0.6 alpha at the bottom,
            // darkening the area behind the white caption at the bottom.
            shade.SetBackgroundDrawable(
                new Android.Graphics.Drawables.GradientDrawable(
                    Android.Graphics.Drawables.GradientDrawable.Orientation.TopBottom,
                    new[] { Android.Graphics.Color.Transparent.ToArgb(), Pelvedor.ColorUtil.FromAlpha(Android.Graphics.Color.Black, 0.6f).ToArgb() }
                    ));

            label.Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.CenterHorizontal;
            label.SetPadding(10, 10, 10, 10);

            label.SetShadowLayer(1, 0, 1, Android.Graphics.Color.Black);
            label.SetTextColor(Android.Graphics.Color.White);
            label.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
            label.SetTypeface(Android.Graphics.Typeface.DefaultBold, Android.Graphics.TypefaceStyle.Bold);
            // This fixes the label height at two lines even when the caption fits on one.
            label.SetLines(2);

            image.SetScaleType(Android.Widget.ImageView.ScaleType.CenterCrop);

            // FrameLayout draws its children in the order they are added, so the shade covers the
            // image and the label covers both.
            frame.AddView(image);
            frame.AddView(shade);
            frame.AddView(label);

            image.ImageUrl = imageUrl;
            label.Text     = caption;

            return frame;
        }
    }
}

/*
 * Placeholder widget that inflates the Placeholder layout when created. Once its view exists, it
 * colors the root layout from the theme and shows a fixed message in white text over the theme's
 * Trans50 background.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using Pelvedor;
namespace Pelvedor
{
    [WidgetName("Placeholder")]
    class PlaceholderFragment : AppKit2Fragment
    {
        #region Construct
        public PlaceholderFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public PlaceholderFragment() : base() { }
        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            InflateContentView(Resource.Layout.Placeholder);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var rlLayout = this.FindViewById<RelativeLayout>(Resource.Id.rlLayout);
            // The using blocks dispose the C# wrappers once styling is done, while the views
            // themselves stay in the inflated layout.
            using (rlLayout)
            {
                rlLayout.SetBackgroundColor(ThemeColors.Main[Strings1.Apple]);
            }
            using (var texview1= this.FindViewById<TextView>(Resource.Id.textView1))
            {
                texview1.SetTextColor(ThemeColors.White);
                texview1.SetBackgroundColor(ThemeColors.Main[Strings1.Trans50]);
                texview1.SetTextIfChanged(Strings1.Youvesuccessfullyskippedtheseenhancedfeaturesonyourdevice, hideIfEmpty: false);
            }
        }
        #endregion
    }


}

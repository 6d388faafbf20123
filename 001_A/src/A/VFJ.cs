/*
 * A placeholder screen that inflates a fixed layout, colours its header from the theme, and sets
 * its title's colours and text from IZT.U.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	[FLJ("Placeholder")]
	class VFJ : PN
	{
		public VFJ(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public VFJ() { }
		public override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(2130903146);
		}

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
			var headerView = FindViewById<RelativeLayout>(2131427583);
			try
			{
				// Both lookups in OnViewCreated need the content view that OnCreate set. The
				// header is disposed even if setting its colour throws.
				headerView.SetBackgroundColor(Theme.Colors[BWU.J(110779)]);
			}
			finally
			{
				headerView?.Dispose();
			}
			using (var titleTextView = FindViewById<TextView>(2131427560))
			{
				titleTextView.SetTextColor(Theme.BodyColor);
				titleTextView.SetBackgroundColor(Theme.Colors[BWU.J(123281)]);
				titleTextView.SetNormalText(IZT.U[BWU.J(208326)], false);
			}
        }
    }
}

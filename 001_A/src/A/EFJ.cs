/*
 * A full-size zoomable image screen. It fills the content area with an image view that zooms up to
 * 10×, and it loads the URL stored on its application item, or an empty string if none is stored.
 * While shown, it forces rotation on and restores the previous setting when hidden.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls.ActionBar;

namespace A
{
	sealed class EFJ : Pelvedor.WidgetBase
	{
		internal const string WIJ = "imageUrl";
		global::Pelvedor.DWImageView imageView;
		bool savedFlagE;
		public EFJ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public EFJ() { }
		public override void OnViewCreated(View v, Bundle savedInstanceState)
		{
			imageView = new global::Pelvedor.DWImageView(Activity);
			imageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			var container = SetContent(imageView);
			imageView.SetMaxZoom(10);
			imageView.EnableZoom();
			// Devices below API level 16 request the thumbnail size; level 16 and above request
			// the raw image.
			imageView.RequestSize = (int)Android.OS.Build.VERSION.SdkInt < 16 ? ImageRequestSize.Thumb : ImageRequestSize.Raw;
			imageView.ImageUrl = ApplicationItem[BWU.J(86421)] ?? string.Empty;
			base.OnViewCreated(v, savedInstanceState);
		}
		public override void OnShow()
		{
			base.OnShow();
			// The shared rotation flag (UIManager.AllowRotation) is saved and forced on while shown, then restored on hide.
			savedFlagE = UIManager.AllowRotation;
			UIManager.AllowRotation = true;
		}

		public override void OnHide()
		{
			base.OnHide();
			UIManager.AllowRotation = savedFlagE;
		}
	}
}

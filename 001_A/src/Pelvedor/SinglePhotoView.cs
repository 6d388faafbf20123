/*
 * Shows one zoomable image filling the screen, with its URL read from the application item's
 * "imageUrl" key. Rotation is allowed while the widget is shown, and the previous setting is
 * restored on hide.
 */
using Android.Views;
using L = System.L;

namespace Pelvedor
{
	class SinglePhotoView : WidgetBase
	{
		internal const string IMAGE_URL_KEY = "imageUrl";

		DWImageView view;

		bool _allowRotationBackup;

		#region ctor that necessary for Android view -inflate- constructor

		public SinglePhotoView (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		#endregion
		public SinglePhotoView ()
		{
		}

		public override void OnViewCreated (View v, global::Android.OS.Bundle savedInstanceState)
		{
			// Built in code, not inflated; the -1 layout values mean match parent in both
			// directions.
			view = new DWImageView (Activity); 
			view.LayoutParameters = new ViewGroup.LayoutParams (-1, -1);
			SetContent (view);
			view.SetMaxZoom (10);
			view.EnableZoom ();
			// JellyBean and later request the Mobile size; older versions request Raw.
			view.RequestSize = global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.JellyBean ? ImageRequestSize.Mobile : ImageRequestSize.Raw;
			// A missing key gives an empty URL.
			view.ImageUrl = ApplicationItem [IMAGE_URL_KEY] ?? string.Empty;
			// The base is called only after the content view is set and configured.
			base.OnViewCreated (v, savedInstanceState);
		}

		public override void OnShow ()
		{
			base.OnShow ();

			_allowRotationBackup = UIManager.AllowRotation;
			UIManager.AllowRotation = true;
		}

		public override void OnHide ()
		{
			base.OnHide ();

			UIManager.AllowRotation = _allowRotationBackup;
		}
	}
}

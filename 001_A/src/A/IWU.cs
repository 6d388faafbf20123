/*
 * Shows a single image full screen in a zoomable DWImageView. OnViewCreated builds the image view,
 * places it as content, configures zoom and request size, loads the URL from ApplicationItem, and
 * only then calls the base. NBI saves WE.e_ and forces it true. UBI restores the saved value, so
 * each UBI must follow its NBI.
 */
using System;
using Android.OS;
using Android.Views;
using Pelvedor;

namespace A
{
	internal sealed class IWU : VK
	{
        internal const string RMU = "imageUrl";
        private DWImageView imageView;
        private bool previousFlag;

        public IWU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public IWU()
        {
        }

        public override void OnViewCreated(Android.Views.View v, Android.OS.Bundle savedInstanceState)
        {
            imageView = new DWImageView(base.Activity);
            imageView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(-1, -1);
            var contentView = this.SetContent(imageView);
            imageView.SetMaxZoom(10.0f);
            imageView.SZI();

            // SDK levels below 16 request Window-sized images and the rest request Screen-sized
            // ones.
            imageView.RequestSize = ((int)Android.OS.Build.VERSION.SdkInt < 16) ? ImageRequestSize.Window : ImageRequestSize.Screen;

            // A missing entry becomes an empty string instead of null.
            imageView.ImageUrl = base.ApplicationItem[WEB.U(85983)] ?? string.Empty;

            base.OnViewCreated(v, savedInstanceState);
        }

        public override void NBI()
        {
            base.NBI();
            // The value saved here is what UBI puts back.
            previousFlag = WE.e_;
            WE.e_ = true;
        }

        public override void UBI()
        {
            base.UBI();
            WE.e_ = previousFlag;
        }
	}
}

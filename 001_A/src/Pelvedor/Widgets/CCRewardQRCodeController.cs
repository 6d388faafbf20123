/*
 * Shows a header and a QR code that encodes the user id and reward id passed in by the reward
 * details screen. The layout is built from an inline template inside the scroll view when the
 * widget starts.
 */
using System;
using Android.Support.V4.App;
using Android.Widget;
using Pelvedor.DataModel;
using Pelvedor.UI;
using ZXing;
using ZXing.Common;
using Environment = Pelvedor.Environment;

namespace Pelvedor.Widgets
{
    class CCRewardQRCodeController : WidgetBase
    {
        #region Constructor

        public CCRewardQRCodeController () : base (Resource.Layout.CCRewardQrCodeController, Resource.Id.widget_view)
        {
        }

        public CCRewardQRCodeController (IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
        {
        }

        #endregion

        #region Controls

        [AMLayoutID(Resource.Id.widget_scrollview)]
        protected DWScrollView ScrollView { get; set; }

        #endregion

        #region WidgetBase

        /// <summary>
        /// The template is built into the scroll view before base.OnWidgetStart runs.
        /// </summary>
        protected override void OnWidgetStart ()
        {
            CreateTemplate ();

            base.OnWidgetStart ();
        }

        private void CreateTemplate ()
        {
            var template = LayoutManager.BuildView (LayoutTemplate.LoadDefinition ("<container direction=\"V\"><webview name=\"webview\" padding=\"11\"  /><image name=\"qrcode\" padding=\"0,11,11,11\" /></container>"), Context, ScrollView, ApplicationItem.Style, this);

            var webview = template.FindControl<DWWebView> ("webview");
            webview.LoadHtml (HeaderText, false);

            var imageview = template.FindControl<DWImageView> ("qrcode");
            CreateQRCode (imageview);
        }

        private void CreateQRCode (DWImageView imageview)
        {
            // No image is drawn when either id argument is missing.
            if (string.IsNullOrEmpty (RedeemCode)) {
                return;
            }

            // ZXing encodes the code text as a 200 by 200 QR bitmap, which is then placed in the
            // image control.
            var writer = new BarcodeWriter {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions { Width = 200, Height = 200 },
                Renderer = new ZXing.Rendering.BitmapRenderer ()
            };

            imageview.SetImageBitmap (writer.Write (RedeemCode));
        }

        #endregion

        protected Guid ApplicationUserId { get { return this.ApplicationItem.GetArgument ("ApplicationUserId", Guid.Empty); } }

        protected Guid RewardId { get { return this.ApplicationItem.GetArgument ("RewardId", Guid.Empty); } }

        protected string RedeemCode
        {
            get
            {
                // Produces CID:[user id],RID:[reward id], matching RedeemCode in
                // CCRewardDetailsController; for example, a missing RewardId argument yields an
                // empty string.
                if (ApplicationUserId == Guid.Empty || RewardId == Guid.Empty) {
                    return string.Empty;
                }

                return string.Format ("CID:[{0}],RID:[{1}]", ApplicationUserId, RewardId);
            }
        }

        protected string HeaderText
        {
            // Uses the item's RedeemRewardHeaderText, falling back to an h3 heading when that
            // value is null or empty.
            get { return this["RedeemRewardHeaderText"].OrWhenNullOrEmpty(string.Format("<h3>{0}</h3>", L.S["Show this QR code to the employee"])); }
        }
    }
}

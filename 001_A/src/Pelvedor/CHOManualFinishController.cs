/*
 * Shows a final thank-you page whose HTML comes from the widget's "ThankYouMessage" value, with a
 * Done button in place of the back button. Pressing Done, or the back key while the page is shown,
 * sends a close broadcast and finishes the widget. The back-key hook is added in OnShow and
 * removed in OnHide, so it only applies while the page is visible.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Content;
using Android.Webkit;
using Pelvedor.Helpers;

namespace Pelvedor
{
    [Pelvedor.UI.AMLayout(Resource.Layout.ManualFinishController)]
    [Pelvedor.UI.AMRootID(Resource.Id.Root)]
    class CHOManualFinishController : WidgetBase
    {
        private ApplicationItem child;

        [Pelvedor.UI.AMLayoutID(Resource.Id.wvContent)]
        protected DWWebView wvContent { get; set; }

        public CHOManualFinishController(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public CHOManualFinishController()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The CSS braces are doubled because the template is used as a format string with {0}
            // and {1} slots, and formatting turns them back into single braces.
            wvContent.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
            // With overview mode and the wide viewport off, the page is laid out at the web view's
            // own width instead of zoomed out.
            wvContent.Settings.LoadWithOverviewMode = false;
            wvContent.Settings.UseWideViewPort = false;
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            this.BuildForm();
        }

        public override void OnShow()
        {
            base.OnShow();
            UIManager.OnBackPressedAction += FinishAndSendCloseBroadcast;
        }

        public override void OnHide()
        {
            base.OnHide();
            UIManager.OnBackPressedAction -= FinishAndSendCloseBroadcast;
        }

        /// <summary>
        /// Unsubscribes itself first so that a second back press cannot run it again, then
        /// broadcasts the close and finishes. It always returns true to the back-press hook.
        /// </summary>
        private bool FinishAndSendCloseBroadcast()
        {
            UIManager.OnBackPressedAction -= FinishAndSendCloseBroadcast;
            CloseBroadcastReceiver.Send(Context);
            Finish();

            return true;
        }

        internal string ThankYouTitle
        {
            get { return this["ThankYouTitle"]; }
        }

        internal string ThankYouMessage
        {
            get { return this["ThankYouMessage"]; }
        }

        private void BuildForm()
        {
            // The content loads when the widget starts, before the action bar is changed.
            wvContent.LoadHtml(ThankYouMessage, false);

            // NotDestroyed skips the action bar change when the bar is gone.
            this.AMActionBar.NotDestroyed(actionbar =>
            {
                actionbar.RemoveBackButton();
                actionbar.AddButton(L.S["Done"], () =>
                {
                    FinishAndSendCloseBroadcast();
                });
            });
        }
    }
}

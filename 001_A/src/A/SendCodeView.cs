/*
 * A view holding a button and a centred message label that checks access for a container. The full
 * constructor validates its arguments, stores the parent as ContentLock and the container as T,
 * builds the layout with H, and then runs D once with a new KGI. D shows a message and returns
 * false when QGI.JSI.D.QI gives no user or one with an empty AccountId, or when ContentLock.G.Y
 * returns false for the container. On success it clears the message and calls ContentLock.G with a
 * zero TimeSpan. The button awaits an authorization call and then runs D again.
 */
using System;
using Android.Content;
using Android.Webkit;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;

namespace A
{
    internal sealed class SendCodeView : ATK
    {
        private Pelvedor.DWButton sendCodeButton;
        private LW messageLabel;

        public SendCodeView(CEK parent, FTK container) : base(parent)
        {
            BHI.Q(MBZ.I(65064), parent);
            BHI.Q(MBZ.I(65089), container);
            ContentLock = parent;
            // T must be set before H, because H creates the button and label from T.Activity.
            this.T = container;
            this.H();
            this.D(new KGI());
        }

        /// <summary>
        /// Unlike the other constructor, this one neither stores a container nor calls H.
        /// </summary>
        public SendCodeView(CEK parent) : base(parent)
        {
        }

        internal override void H()
        {
            var ll = new Android.Widget.LinearLayout(Context);
            Pelvedor.AndroidExtensions.aiw(ll, true, true);
            ll.Orientation = Android.Widget.Orientation.Vertical;
            sendCodeButton = new Pelvedor.DWButton(T.Activity);
            sendCodeButton.SetText(NZ.O[MBZ.I(64787)], Android.Widget.TextView.BufferType.Normal);
            sendCodeButton.PDI += HandleSendCodeClicked;
            var layout = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.MatchParent, Android.Widget.LinearLayout.LayoutParams.WrapContent) { Gravity = Android.Views.GravityFlags.Top };
            layout.SetMargins(10, 10, 10, 10);
            sendCodeButton.LayoutParameters = layout;
            sendCodeButton.Gravity = Android.Views.GravityFlags.Center;

            ll.AddView(sendCodeButton);

            messageLabel = new LW(T.Activity);
            messageLabel.TextAlignment = TextAlignment.Center;
            messageLabel.SetTextColor(FL.D);

            layout = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.MatchParent, Android.Widget.LinearLayout.LayoutParams.WrapContent) { Gravity = Android.Views.GravityFlags.Bottom };
            layout.SetMargins(10, 10, 10, 10);
            messageLabel.LayoutParameters = layout;
            messageLabel.Gravity = Android.Views.GravityFlags.Center;
            ll.AddView(messageLabel);

            AddView(ll);
        }
        internal override void J()
        {
        }

        internal override bool D(KGI container)
        {
            BHI.Q(MBZ.I(64800), container);

            var user = QGI.JSI.D.QI();

            if (user == null || user.AccountId == Guid.Empty)
            {
                ShowMessage(NZ.O[MBZ.I(64819)]);
                return false;
            }

            if (ContentLock.G.Y(container))
            {
                ShowMessage(string.Empty);
                ContentLock.G(container, default(TimeSpan));
                return true;
            }

            ShowMessage(NZ.O[MBZ.I(64892)]);
            return false;
        }

        private async void HandleSendCodeClicked(object sender, EventArgs e)
        {
            await QGI.JSI.D.X(PB.AuthorizationLevel.Authorized, true, MBZ.I(45153));
            // Runs after the awaited call finishes, checking the user and lock again with a fresh
            // KGI; the result is discarded.
            D(new KGI());
        }
        
        private void ShowMessage(string message)
        {
            // The label text is set inside a callback passed to SF.BI rather than assigned
            // directly.
            SF.BI(() => messageLabel.BPK = message);
        }
    }
}

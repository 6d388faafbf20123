/*
 * Covers locked content with a button and a status line, and decides whether the lock opens for
 * the current user. W returns false and shows the lock description when there is no user or the
 * AccountId is Guid.Empty. Otherwise it asks ContentLock.Z.W about the action; if that passes, it
 * clears the text and calls ContentLock.Z with TimeSpan.Zero. The constructor runs W once after
 * building the views, and the button awaits the session's T call at the Authorized level before
 * running W again.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Pelvedor.DataModel;
using System;

using static Pelvedor.AndroidExtensions;

namespace Pelvedor
{
    internal sealed class ContentLockWidget : FJU
    {
        private DWButton m_Button;
        private HF m_RefreshText;

        public ContentLockWidget(YUI contentLock, RFU hostControl) : base(contentLock)
        {
            BHI.N("Activity", contentLock);
            BHI.N("WellightControl", hostControl);
            ContentLock = contentLock;
            N = hostControl;
            // SetUpViews reads N.Activity, so the host control must be assigned before this call.
            SetUpViews();
            bool unlocked = W(new PJI());
        }

        public ContentLockWidget(YUI contentLock) : base(contentLock) { }

        internal override void SetUpViews()
        {
            var Root = new LinearLayout(Context);
			Root.aaq(true, true);
			Root.Orientation = global::Android.Widget.Orientation.Vertical;
            m_Button = new DWButton(N.Activity);
            m_Button.SetText(HGI.R["KontenObtainAccountBtn"], global::Android.Widget.TextView.BufferType.Normal);
            m_Button.YM += OnCreateAccountBtnClick;

            // Both children fill the width, wrap their height and get a 10-pixel margin on every
            // side. The button is added first, so it sits above the status text.
            LinearLayout.LayoutParams lparams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Top
            };
            lparams.SetMargins(10, 10, 10, 10);
            m_Button.LayoutParameters = lparams;
            m_Button.Gravity = GravityFlags.Center;
            Root.AddView(m_Button);

            m_RefreshText = new HF(N.Activity);
            ((View)m_RefreshText).TextAlignment = TextAlignment.Center;
            m_RefreshText.SetTextColor(JV.UU);

            lparams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Bottom,
            };
            lparams.SetMargins(10, 10, 10, 10);
            m_RefreshText.LayoutParameters = lparams;
            m_RefreshText.Gravity = GravityFlags.Center;
            Root.AddView(m_RefreshText);

            AddView(Root);
        }

        internal override void UpdateViews() { }

        private void SetText(string text)
        {
            WE.HU(() => m_RefreshText.OKI = text);
        }

        internal override bool W(PJI action)
        {
            BHI.N(nameof(action), action);
            PelveDor session = PelveDorApplication.Instance.Session;
            DataModel.ApplicationUser user = session.W();
            if (user == null || user.AccountId == Guid.Empty)
            {
                SetText(HGI.R["KontenLockDesc"]);
                return false;
            }
            else
            {
                // The status line ends up in one of three states: lock description, empty text on
                // success, or the lock error description. W returns true only in the empty case.
                if (ContentLock.Z.W(action))
                {
                    SetText(string.Empty);
                    ContentLock.Z(action, TimeSpan.Zero);
                    return true;
                }
                else
                {
                    SetText(HGI.R["KontenLockErrorDesc"]);
                    return false;
                }
            }
        }
        private async void OnCreateAccountBtnClick(object sender, EventArgs e)
        {
            bool loggedin = await PelveDorApplication.Instance.Session.T(IL.AuthorizationLevel.Authorized, true);
            bool success = W(new PJI());
        }
    }
}

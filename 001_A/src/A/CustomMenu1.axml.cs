/*
 * Starts a mail intent the first time QQK runs on a fragment instance, built from the recipient,
 * subject and body that Pelvedor.MLHelper reads from ApplicationItem, and then calls RKK.
 */
using System;
using Android.App;
using A;

namespace A
{
    [GK("Mailen")]
    internal sealed class MailFragment : AR<Android.Widget.LinearLayout>
    {
        private bool isFirstShow = true;
        public MailFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public MailFragment() : base(2130903095, 2131493001) { }

        public override void QQK()
        {
            base.QQK();

            if (!isFirstShow) return;
            isFirstShow = false;

            var intent = Pelvedor.Helpers.IntentHelper.CreateMailIntent(Pelvedor.MLHelper.GetRecipient(ApplicationItem), Pelvedor.MLHelper.GetSubject(ApplicationItem), Pelvedor.MLHelper.GetBody(ApplicationItem));

            // A null intent skips both the activity start and RKK, but the flag is already
            // cleared, so later calls do not try again.
            if (intent != null)
            {
                StartActivity(intent);
                this.RKK();
            }
        }
    }
}

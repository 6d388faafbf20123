/*
 * Opens an external mail composer with the recipient, subject and body taken from the application
 * item, the first time NBI runs.
 */
using System;
using Android.Content;

using static Pelvedor.AndroidExtensions;

namespace Pelvedor
{
    [Pelvedor.Widget("Mailen")]
    internal sealed class MailenController : A.TS<global::Android.Widget.LinearLayout>
    {
        private bool m_ActivityLaunched = true;
        public MailenController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        public MailenController() : base(2130903095, Resource.Id.RootContainer) { }

        public override void NBI()
        {
            base.NBI();
            if (!m_ActivityLaunched)
            {
                return;
            }
            // The flag is cleared before the intent is built. Later NBI calls therefore return
            // early even if CreateMailIntent returned null, and in that case OnResult never runs.
            m_ActivityLaunched = false;
            Intent intent = Helpers.IntentHelper.CreateMailIntent(ApplicationItem.GetRecipient(), ApplicationItem.GetSubject(), ApplicationItem.GetBody(), null);
            if (intent != null)
            {
                StartActivity(intent);
                OnResult();
            }
        }
    }
}

/*
 * Starts an activity built from the application item's contact type, area code and number, once,
 * the first time the action bar is set up, and then reports a result. If EditGetinfo.TryProcessing
 * returns a null intent, nothing is launched and no result is reported.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Pelvedor.Droid.Getinfo;
using Pelvedor.Scripting;
using Pelvedor.Scripting.PackageDefinitions;
using Pelvedor.Services;

namespace Pelvedor.Droid
{
    [ApplicationDescriptionWidget("Mailen")]
    internal sealed class MailenWidget : WidgetActivity<LinearLayout>
    {
        bool firstRun = true;

        #region Constructors
        public MailenWidget(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public MailenWidget()
            : base(2130903093, 2131427434)
        {
        }
        #endregion

        #region Methods
        public override void SetupActionBarWidget()
        {
            base.SetupActionBarWidget();

            // The flag is cleared before the launch, so every later call returns here and the
            // activity starts at most once per widget instance.
            if (!this.firstRun)
            {
                return;
            }

            this.firstRun = false;

            Intent itelMail = EditGetinfo.TryProcessing(this.ApplicationItem.GetContactType(), this.ApplicationItem.GetAreaCode(), this.ApplicationItem.GetNumber());

            if (itelMail != null)
            {
                this.StartActivity(itelMail);
                this.OnResult();
            }

        }

        #endregion // Methods
    }
}

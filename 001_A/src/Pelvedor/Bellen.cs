/*
 * Starts a phone call to its item's number the first time the widget is shown, then removes the
 * widget from the UI stack. When hosted in a simulator it only shows a toast. When the device
 * reports no telephony, or starting the dialer throws, it shows a "Phone not supported" toast and,
 * if its view still exists, a centered message panel.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;

namespace Pelvedor
{
    [Pelvedor.Widget("Bellen")]
    class Bellen : DataWidgetBase<LinearLayout>
    {
        /// <summary>
        /// Cleared on the first non-hosted show, so later shows do not dial again.
        /// </summary>
        bool firstTime = true;

        public Bellen(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public Bellen() : base(Resource.Layout.Bellen, Resource.Id.Root)
        {
        }


        public override void OnShow()
        {
            base.OnShow();

            // The hosted check runs before firstTime is cleared, so every show in a simulator
            // repeats the toast.
            if (AppData.IsHosted)
            {
                Toast.MakeText(Context, L.S["Not available in a simulator."], ToastLength.Long).Show();
                return;
            }

            if (!firstTime)
            {
                return;
            }

            firstTime = false;

            Intent intent = BELHelper.GetPhoneNumber(this.ApplicationItem).CreateDialIntent();

            // When no dial intent can be made from the number, the widget stays on screen and
            // nothing else happens.
            if (intent != null)
            {
                // The widget is popped before the dialer starts.
                UIManager.Pop(this.ApplicationItem);

                try
                {
                    if (IsTelephonyEnabled)
                    {
                        StartActivity(intent);
                    }
                    else
                    {
                        HandleTelephonyUnsupported();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from starting the activity falls back to the same message and
                    // is then logged through Debug.
                    HandleTelephonyUnsupported();
                    ex.Debug();
                }
            }
        }

        void HandleTelephonyUnsupported()
        {
            string message = L.S["Phone not supported"];
            Toast.MakeText(Context, message, ToastLength.Short).Show();

            // The panel is added only while the widget's view is not destroyed. It fills the
            // parent and centers the message on a rounded background in the cell color.
            if (View.IsDestroyed() == false)
            {
                var tv = new TextView(Context);
                tv.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { Gravity = GravityFlags.Center };
                tv.SetRoundedBackground(this.ApplicationItem.Style.Colors["CellBackgroundColor"], 14);
                tv.TextSize = 14;
                tv.SetTextColor(this.ApplicationItem.Style.BodyColor);
                tv.SetNormalText(message, true);
                tv.Gravity = GravityFlags.Center;
                tv.TextAlignment = global::Android.Views.TextAlignment.Center;
                this.AddView(tv);
            }
        }

        bool IsTelephonyEnabled
        {
            // Checks the platform feature flag for telephony hardware.
            get { return this.Activity.PackageManager.HasSystemFeature("android.hardware.telephony"); }
        }

        bool IsSimcardInstalled
        {
            get
            {
                // True only when the phone service is available and the SIM state is Ready.
                var t = global::Android.App.Application.Context.GetSystemService("phone").JavaCast<TelephonyManager>();
                return ((t != null) && (t.SimState == SimState.Ready));
            }
        }
    }
}

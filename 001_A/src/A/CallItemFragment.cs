/*
 * A LinearLayout-based fragment that, when NBI runs, tries once to start an intent built from its
 * ApplicationItem. When that cannot be done, it tells the user with a toast and an inline text
 * view. The parameterless constructor passes two fixed resource ids to the base class. The IntPtr
 * constructor serves handle-based creation by the Android runtime.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Telephony;
using Android.Support.V4.Content;
using A;
using Pelvedor;

namespace A
{
    [UCU("Bellen")]
    sealed class CallItemFragment : TS<Android.Widget.LinearLayout>
    {
        public CallItemFragment() : base(2130903095, 2131427447)
        {
        }

        public CallItemFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer){ }

        /// <summary>
        /// Runs the base step first; when AJI.WU is set, only a long toast is shown. The enabled
        /// flag is cleared before the intent is built and is never set back in this class, so later
        /// calls return early even if the first found no intent.
        /// </summary>
        public override void NBI()
        {
            base.NBI();
            if (AJI.WU)
            {
                global::Android.Widget.Toast.MakeText(((VK)this).Context, HGI.R[WEB.U(162806)], global::Android.Widget.ToastLength.Long).Show();
                return;
            }

            if (!enabled) return;
            enabled = false;


            String geoUri = TUB.N(ApplicationItem);
            var gmmIntentUri = QLU.R(geoUri);

            // With a non-null intent, the activity starts only if the device reports a required
            // system feature; a missing feature or any exception while starting leads to
            // ShowFallback.
            if (gmmIntentUri != null)
            {
                WE.HU(ApplicationItem);
                try
                {
                    if (HasRequiredFeature)
                    {
                        StartActivity(gmmIntentUri);
                    }
                    else
                    {
                        ShowFallback();
                    }
                }
                catch (System.Exception ex)
                {
                    ShowFallback();
                    ex.Debug();
                }
            }
        }

        /// <summary>
        /// Always shows a short toast. Unless aay on TZI returns true, it also builds a full-size
        /// centered TextView with a rounded background (radius 14) from the item's style and text
        /// size 14, and passes it to JZI.
        /// </summary>
        private void ShowFallback()
        {
            var message = HGI.R[WEB.U(162865)];
            global::Android.Widget.Toast.MakeText(((VK)this).Context, message, global::Android.Widget.ToastLength.Short).Show();

            if (AndroidExtensions.aay((global::Android.Views.View)((OD<CUU>)this).TZI))
            {
                return;
            }

            var textView = new global::Android.Widget.TextView(((VK)this).Context)
                    {
                        LayoutParameters = new global::Android.Widget.FrameLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.MatchParent)
                                {
                                    Gravity = global::Android.Views.GravityFlags.Center
                                }
                    };
            textView.SetRoundedBackground(ApplicationItem.Style.Z[WEB.U(123002)], 14f);
            textView.TextSize = 14f;
            textView.SetTextColor(ApplicationItem.Style.BodyColor);
            AndroidExtensions.abc(textView, message, true);
            textView.Gravity = global::Android.Views.GravityFlags.Center;
            textView.TextAlignment = global::Android.Views.TextAlignment.Center;

            JZI(textView);
        }

        bool HasRequiredFeature { get { return Activity.PackageManager.HasSystemFeature(WEB.U(162904)); } }

        bool enabled = true;

        /// <summary>
        /// True only when the telephony service is obtained and the SIM state is Ready.
        /// </summary>
        bool IsSimReady
        {
            get
            {
                TelephonyManager telephony = Android.Runtime.Extensions.JavaCast<TelephonyManager>(global::Android.App.Application.Context.GetSystemService(WEB.U(83553)));

                return telephony!=null && telephony.SimState == SimState.Ready;
            }
        }

    }
}

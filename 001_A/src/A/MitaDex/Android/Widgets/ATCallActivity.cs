/*
 * Places a phone call to the number PhoneNumbers.GetNumber resolves for the current
 * ApplicationItem, the first time the view gains focus. Emulators only get a toast. Devices
 * without the telephony feature, or where starting the call throws, get ShowSimulator's toast and
 * centred text overlay instead. A null call intent skips everything after the flag is cleared.
 */
using TextAlignment = Android.Views.TextAlignment;
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Telephony;
using A.MitaDex.Mobile;
using Valvonix.Signature;
using Pelvedor;


namespace A.MitaDex.Android.Widgets
{
    [ControllerViewIdentifier ("Bellen")]
    internal sealed class ATCallActivity : MaterialIBehaviorLinearLayoutWidgetActivity<global::Android.Widget.LinearLayout>
    {
		/// <summary>
		/// Cleared on the first real attempt so later focus changes don't dial again. The emulator
		/// path returns before clearing it, so its toast repeats on every focus.
		/// </summary>
		bool mRequestCall = true;
        #region MaterialPushableMenuWidgetActivity Members
        public ATCallActivity (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
        {
        }
        public ATCallActivity (): base (2130903093, 2131427434)
        {
		}
        #endregion

		public override void OnGainingFocus ()
		{
			base.OnGainingFocus ();

			if (App.IsEmulator)
			{
				Toast.MakeText (HostActivity, Defines.GetLiteral ("ThereIsNoPhone"), ToastLength.Long).Show ();
				return;
			}
			if (!mRequestCall)
				return;
			mRequestCall = false;
			string phoneNumber = PhoneNumbers.GetNumber (ApplicationItem);
			Intent callIntent = RedirectIntents.CallIntent (phoneNumber);
			if (callIntent != null)
			{
				// The version check runs before both the call path and the simulator path.
				Functions.CheckVersion (ApplicationItem);
				try
				{
					if (IsPhone)
						StartActivity (callIntent);
					else
						ShowSimulator ();
				}
				catch (System.Exception e)
				{
					ShowSimulator ();
					Pelvedor.AndroidExtensions.Debug (e, null, true, false);
				}
			}
		}

        private void ShowSimulator()
        {
			string statement = Defines.GetLiteral ("Simulator");
			Toast.MakeText (HostActivity, statement, ToastLength.Short).Show ();
			// The toast always shows, but no second overlay is stacked on one already visible.
			if (TabletView.IsShowingOverlay ())
				return;

			var tv = new TextView (HostActivity);
			tv.LayoutParameters = new FrameLayout.LayoutParams (FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent) { Gravity = GravityFlags.Center };
			tv.SetRoundedBackground (ApplicationItem.Palette.BackgroundColors [CG.Palette.Color_Grey5], 14F);
			tv.TextSize = 14F;
			tv.SetTextColor (ApplicationItem.Palette.BodyColor);
			var tvv = tv.SetHtmlWithBase (statement, true);
			tv.Gravity = GravityFlags.Center;
			tv.TextAlignment = TextAlignment.Center;
			ShowOverlay (tv);
        }

        private bool IsPhone
        {
            get
            {
                return Activity.PackageManager.HasSystemFeature (PackageManager.FeatureTelephony);
            }
        }

        private bool TestAvailability
        {
            get
            {
                // True only when the TelephonyManager exists and reports SimState.Ready; any other
                // SIM state gives false.
                TelephonyManager tMgr = global::Android.Runtime.Extensions.JavaCast<TelephonyManager>(global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.TelephonyService));
                if (tMgr != null)
                {
                    bool mIsSimAvailable = tMgr.SimState == SimState.Ready;

                    return mIsSimAvailable;
                }
                return false;
            }
        }
    }
}

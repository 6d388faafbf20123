/*
 * Chooses and applies the activity transition animations. Resolve picks an EEC value: a one-shot
 * ForceNext override first, then Default when there is no account, otherwise the theme's "m"
 * transition for that account. adc and D each map that value to a pair of enter and exit
 * animations through OverridePendingTransition. They share the same mapping for None, Up, Zoom and
 * Down and differ for Side, Forward, Fade and Backward. Neither handles Default or Platform, so
 * for those values no override call is made.
 */
using Android.App;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Transition factory.
	/// A central class to define the transitions applied when activities are opened or closed.
	/// </summary>
	sealed class QEC{
        /// <summary>
        /// Theme values are cast straight to this enum, so any integer outside -2 to 7 also matches
        /// no case and leaves the transition untouched.
        /// </summary>
        internal enum EEC{
			None=-2,Default=-1,Fade=0,Forward=1,Backward=2,Up=3,Platform=4,Down=5,Zoom=6,Side=7 
		}
        /// <summary>
        /// One-shot override: the next Resolve call uses it and then clears it.
        /// </summary>
        static EEC? forceNext;
        internal static EEC? ForceNext {
            get { return forceNext; }
			set { forceNext=value; }
		}

        static EEC Resolve(Activity activity, Pelvedor.ApplicationItem account)
        {
			if(ForceNext.HasValue)
			{
				var forced = ForceNext.Value;
				// Cleared before returning, so the forced value affects only one transition.
				ForceNext=null;
                return forced;
			}
			// With no account the result is Default, which neither switch handles.
			if(account==null)
            return EEC.Default;

			return (EEC)Pelvedor.Theme.Transition("m", account);
		}

		/// <summary>
		/// Apply the specified activity and account.
		/// </summary>
		/// <param name="activity">Activity.</param>
		/// <param name="account">Account.</param>
        public static void adc(Activity activity, Pelvedor.ApplicationItem account)
        {
            // Each case passes an enter and an exit animation; for example, Forward here slides in
            // from the left and out to the right.
            switch(Resolve(activity, account))
            {
                case EEC.None:
                    // Zero for both resources turns off the enter and exit animations.
                    activity.OverridePendingTransition(0, 0);
                    break;
                case EEC.Up:
                    activity.OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
                    break;
                case EEC.Zoom:
                    activity.OverridePendingTransition(Resource.Animation.flipright_in, Resource.Animation.flipright_out);
                    break;
                case EEC.Down:
                    activity.OverridePendingTransition(Resource.Animation.flipdown_in, Resource.Animation.flipdown_out);
                    break;
                case EEC.Side:
                    activity.OverridePendingTransition(Resource.Animation.popup_show, Resource.Animation.hide);
                    break;
                case EEC.Forward:
                    activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                    break;
                case EEC.Fade:
                    activity.OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                    break;
                case EEC.Backward:
                    activity.OverridePendingTransition(Resource.Animation.slide_in_bottom, Resource.Animation.hide);
                    break;
            }
        }

		/// <summary>
		/// Apply the specified activity and account.
		/// </summary>
		/// <param name="activity">Activity.</param>
		/// <param name="account">Account.</param>
		public static void D(Activity activity, Pelvedor.ApplicationItem account=null)
        {
            // Same choice as adc, but the account may be omitted, and Side, Forward, Fade and
            // Backward use different pairs.
            switch (Resolve(activity, account))
            {
                case EEC.None:
                    activity.OverridePendingTransition(0, 0);
                    break;
                case EEC.Up:
                    activity.OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
                    break;
                case EEC.Zoom:
                    activity.OverridePendingTransition(Resource.Animation.flipright_in, Resource.Animation.flipright_out);
                    break;
                case EEC.Down:
                    activity.OverridePendingTransition(Resource.Animation.flipdown_in, Resource.Animation.flipdown_out);
                    break;
                case EEC.Side:
                    // A zero enter resource means only the exit animation plays.
                    activity.OverridePendingTransition(0, Resource.Animation.popup_hide);
                    break;
                case EEC.Forward:
                    activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                    break;
                case EEC.Fade:
                    activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                    break;
                case EEC.Backward:
                    activity.OverridePendingTransition(0, Resource.Animation.slide_out_bottom);
                    break;
            }
		}
	}
}

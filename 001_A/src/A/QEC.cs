using Android.App;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Transition factory.
	/// A central class to define the transitions applied when activities are opened or closed.
	/// </summary>
	sealed class QEC{
        internal enum EEC{
			None=-2,Default=-1,Fade=0,Forward=1,Backward=2,Up=3,Platform=4,Down=5,Zoom=6,Side=7 
		}
        /// <summary>
        /// This is a one-shot override: Resolve clears it when it reads it, so it affects only the
        /// next transition.
        /// </summary>
        static EEC? forceNext;
        internal static EEC? ForceNext {
            get { return forceNext; }
			set { forceNext=value; }
		}

        static EEC Resolve(Activity activity, NID account)
        {
			if(ForceNext.HasValue)
			{
				var forced = ForceNext.Value;
				ForceNext=null;
                return forced;
			}
			if(account==null)
            return EEC.Default;

			// The stored value is cast directly. Platform, Default and any value outside the enum
			// match no case and apply no override.
			return (EEC)Pelvedor.Theme.Transition("m", account);
		}

		/// <summary>
		/// Apply the specified activity and account.
		/// </summary>
		/// <param name="activity">Activity.</param>
		/// <param name="account">Account.</param>
        public static void adc(Activity activity, NID account)
        {
            // adc and D resolve the transition the same way but use different animation pairs for
            // Side, Forward, Fade and Backward. Keep both switches in step when adding a kind.
            switch(Resolve(activity, account))
            {
                case EEC.None:
                    // A resource id of 0 means no animation for that side.
                    activity.OverridePendingTransition(0, 0);
                    break;
                case EEC.Up:
                    activity.OverridePendingTransition(2130968586, 2130968587);
                    break;
                case EEC.Zoom:
                    activity.OverridePendingTransition(2130968588, 2130968589);
                    break;
                case EEC.Down:
                    activity.OverridePendingTransition(2130968590, 2130968591);
                    break;
                case EEC.Side:
                    activity.OverridePendingTransition(2130968601, 2130968600);
                    break;
                case EEC.Forward:
                    activity.OverridePendingTransition(2130968593, 2130968598);
                    break;
                case EEC.Fade:
                    activity.OverridePendingTransition(2130968594, 2130968597);
                    break;
                case EEC.Backward:
                    activity.OverridePendingTransition(2130968592, 2130968600);
                    break;
            }
        }

		/// <summary>
		/// Apply the specified activity and account.
		/// </summary>
		/// <param name="activity">Activity.</param>
		/// <param name="account">Account.</param>
		public static void D(Activity activity, NID account=null)
        {
            switch (Resolve(activity, account))
            {
                case EEC.None:
                    activity.OverridePendingTransition(0, 0);
                    break;
                case EEC.Up:
                    activity.OverridePendingTransition(2130968586, 2130968587);
                    break;
                case EEC.Zoom:
                    activity.OverridePendingTransition(2130968588, 2130968589);
                    break;
                case EEC.Down:
                    activity.OverridePendingTransition(2130968590, 2130968591);
                    break;
                case EEC.Side:
                    // The incoming activity gets no animation here; only the outgoing one
                    // animates.
                    activity.OverridePendingTransition(0, 2130968602);
                    break;
                case EEC.Forward:
                    activity.OverridePendingTransition(2130968593, 2130968597);
                    break;
                case EEC.Fade:
                    activity.OverridePendingTransition(2130968593, 2130968598);
                    break;
                case EEC.Backward:
                    activity.OverridePendingTransition(0, 2130968596);
                    break;
            }
		}
	}
}

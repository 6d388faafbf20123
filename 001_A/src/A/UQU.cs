/*
 * A broadcast receiver that registers itself on its owner activity for the WEB.U(145157) action,
 * which R broadcasts. On receipt it dispatches event U when it has subscribers and otherwise
 * finishes the weakly referenced activity if it still exists.
 */
using System;
using Android.App;
using Android.Content;
using Pelvedor;
using Pelvedor.Controls;

namespace A
{
	internal sealed class UQU : BroadcastReceiver
	{
		internal const string N = "CLOSE";

		internal event EventHandler U;

		private GenericWeakReference<Activity> activity;

		public UQU(Activity owner) : base()
		{
			activity = new GenericWeakReference<Activity>(owner);
			
			if (owner != null)
			{
				var ifa = new IntentFilter();
				ifa.AddAction(WEB.U(145157));
				var noDisplay=owner.RegisterReceiver(this, ifa);
			}
		}

		public UQU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) 
		{
		}

		public override void OnReceive(Context context, Intent intent)
		{
			if (U != null)
			{
				SystemExtensions.Dispatch(U, this, null);
			}
			else if (activity != null)
			{
				if (activity.TypedTarget != null)
					activity.TypedTarget.Finish();
			}
		}

		internal static void R(Context context)
		{
			if (context != null)
				context.SendBroadcast(new Intent(WEB.U(145157)));
		}
	}
}

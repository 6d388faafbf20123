/*
 * Lets any code close an activity by broadcast. The constructor registers the receiver on the
 * given activity for the CLOSE action, and Send broadcasts that action from any context. On
 * receipt, OnClose subscribers are notified if there are any; otherwise the weakly held activity
 * is finished. Dispose unhooks the event, unregisters the receiver from the activity and drops the
 * reference.
 */
using System;

using Android.App;
using Android.Content;

using Pelvedor;

namespace Pelvedor
{
	class CloseBroadcastReceiver : BroadcastReceiver
	{
		internal const string CLOSE = "CLOSE";

		public CloseBroadcastReceiver(Activity activityToClose) : base()
		{
			this.activityRef = new GenericWeakReference<Activity>(activityToClose);
			// A null activity leaves the receiver unregistered, so OnReceive is never called for
			// it.
			if (activityToClose != null)
			{
				var filter = new IntentFilter();
				filter.AddAction(CLOSE);
				activityToClose.RegisterReceiver(this, filter);
			}
		}
		
		public CloseBroadcastReceiver(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner)
			: base(ptr, owner)
		{
		}

		internal event EventHandler OnClose;

		private GenericWeakReference<Activity> activityRef;

		public override void OnReceive(Context context, Intent intent)
		{
			// Subscribers replace the default action: when OnClose has handlers, the activity is
			// not finished here.
			if (this.OnClose != null)
			{
				this.OnClose.Dispatch<EventArgs>(this, null);
			}
			else if (this.activityRef != null && this.activityRef.TypedTarget != null)
			{
				this.activityRef.TypedTarget.Finish();
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.OnClose.Unwire();
					this.OnClose = null;
					
					var activity = activityRef.GetTarget();
					if (activity != null)
					{
						activity.UnregisterReceiver(this);
					}
					activityRef.Target = null;
					activityRef = null;
				}
				catch (Exception e)
				{
					Log.Trace("Error while removing broadcast receiver '{0}' from activity, {1}", GetType(), e);
				}
			}

			base.Dispose(disposing);
		}

		internal static void Send(Context sender)
		{
			if (sender != null)
			{
				sender.SendBroadcast(new Intent(CLOSE));
			}
		}
	}
}

/*
 * Broadcast receiver that, for intents whose action equals the string used to build IF, asks the
 * shared Synchronizer instance to fetch for synchronisation.
 */
using System;
using Android.Content;
using Android.Net;

using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Pelvedor.Static;
using A;

namespace Pelvedor.Receivers
{
	/// <summary>
	/// class pour écouter le changement de connexion
	/// </summary>
	internal sealed class NetworkConnectionUpListener : BroadcastReceiver
	{
		public NetworkConnectionUpListener(IntPtr r, JniHandleOwnership c) : base(r, c)
		{
		}

		public NetworkConnectionUpListener()
		{

		}

		/// <summary>
		/// Filter to register this receiver with; OnReceive compares against the same action
		/// string, so any other intent delivered here is ignored.
		/// </summary>
		internal static readonly IntentFilter IF = new IntentFilter(BWU.J(145447));

		public override void OnReceive(Context context, Intent intent)
		{
			if (BWU.J(145447).Equals(intent.Action))
			{
				var mSync = PelveDor.Instance.GetInstance<Synchronizer>();
				mSync.FetchForSicronising();
			}
		}
	}
}

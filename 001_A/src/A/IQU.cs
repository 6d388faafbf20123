/*
 * Receives broadcasts and, when the intent's action equals the WEB.U(145168) text that also builds
 * the static filter N, pauses the audio service resolved from the default service locator.
 */
using System;
using Android.Content;
using Pelvedor;

namespace A
{
	internal sealed class IQU : BroadcastReceiver
	{
		internal static readonly IntentFilter N = new IntentFilter(WEB.U(145168));

		public IQU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) 
		{
		}
		public IQU() 
		{
		}

		public override void OnReceive(Context context, Intent intent)
		{
			if (WEB.U(145168).Equals(intent.Action))
			{
				Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IAudioService>().Pause();
			}
		}
	}
}

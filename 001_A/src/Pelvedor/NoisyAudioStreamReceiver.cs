/*
 * Pauses playback through the IAudioService resolved from the default ServiceLocator when the
 * system reports that audio is becoming noisy. The static IntentFilter matches only that action
 * and is meant for registering this receiver.
 */
using Android.Content;
using Android.Media;

using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
	internal class NoisyAudioStreamReceiver : BroadcastReceiver
	{
		public NoisyAudioStreamReceiver (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
		
		public NoisyAudioStreamReceiver() : base()
		{
		}
		
		internal static readonly IntentFilter IntentFilter = new IntentFilter(AudioManager.ActionAudioBecomingNoisy);
		
		public override void OnReceive (Context context, Intent intent)
		{
			if (AudioManager.ActionAudioBecomingNoisy.Equals (intent.Action))
			{
				ServiceLocator.Default.Resolve<IAudioService> ().Pause ();
			}
		}
	}
}

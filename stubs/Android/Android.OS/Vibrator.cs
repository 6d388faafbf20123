// Stand-in for Mono.Android's Android.OS.Vibrator: this machine has no vibration motor.
namespace Android.OS
{
	public partial class Vibrator : Java.Lang.Object
	{
		internal Vibrator()
		{
		}

		public bool HasVibrator
		{
			get { return false; }
		}

		public void Vibrate(long milliseconds)
		{
		}
	}
}

// Stand-in for Mono.Android's Android.Telephony.TelephonyManager: this machine has no phone radio and no SIM.
namespace Android.Telephony
{
	public partial class TelephonyManager : Java.Lang.Object
	{
		internal TelephonyManager()
		{
		}

		public SimState SimState
		{
			get { return SimState.Absent; }
		}
	}
}

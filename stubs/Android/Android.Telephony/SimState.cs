// Stand-in for Mono.Android's Android.Telephony.SimState.
namespace Android.Telephony
{
	public enum SimState
	{
		Absent = 1,
		Ready = 5,
	}
}

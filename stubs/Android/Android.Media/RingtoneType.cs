// Stand-in for Mono.Android's Android.Media.RingtoneType: the kind of a default sound.
namespace Android.Media
{
	public enum RingtoneType
	{
		Ringtone = 1,
		Notification = 2,
		Alarm = 4,
	}
}

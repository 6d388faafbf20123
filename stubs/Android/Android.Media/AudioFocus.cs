// Stand-in for Mono.Android's Android.Media.AudioFocus: a gain or loss of audio focus.
namespace Android.Media
{
	public enum AudioFocus
	{
		None = 0,
		Gain = 1,
		Loss = -1,
		LossTransient = -2,
		LossTransientCanDuck = -3,
	}
}

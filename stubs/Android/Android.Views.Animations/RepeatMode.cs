// Stand-in for Mono.Android's Android.Views.Animations.RepeatMode: how an animation repeats.
namespace Android.Views.Animations
{
	public enum RepeatMode
	{
		Restart = 1,
		Reverse = 2,
	}
}

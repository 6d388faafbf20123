// Stand-in for Mono.Android's Android.Views.FeedbackConstants: the kinds of haptic feedback.
namespace Android.Views
{
	public enum FeedbackConstants
	{
		LongPress = 0,
		VirtualKey = 1,
		KeyboardTap = 3,
		ClockTick = 4,
		ContextClick = 6,
	}
}

// Stand-in for Mono.Android's Android.Content.DialogButtonType: the buttons of a dialog.
namespace Android.Content
{
	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3,
	}
}

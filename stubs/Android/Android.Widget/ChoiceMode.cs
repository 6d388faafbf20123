// Stand-in for Mono.Android's Android.Widget.ChoiceMode: how many items of a list can be checked.
namespace Android.Widget
{
	public enum ChoiceMode
	{
		None = 0,
		Single = 1,
		Multiple = 2,
	}
}

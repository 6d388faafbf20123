// Stand-in for Mono.Android's Android.Views.OverScrollMode: whether a view may scroll past its ends.
namespace Android.Views
{
	public enum OverScrollMode
	{
		Always = 0,
		Never = 2,
	}
}

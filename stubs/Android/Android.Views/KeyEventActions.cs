// Stand-in for Mono.Android's Android.Views.KeyEventActions: whether a key went down or up.
namespace Android.Views
{
	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
		Multiple = 2,
	}
}

// Stand-in for Mono.Android's Android.Views.FocusSearchDirection: the direction in which focus moves.
namespace Android.Views
{
	public enum FocusSearchDirection
	{
		Backward = 1,
		Forward = 2,
		Left = 17,
		Up = 33,
		Right = 66,
		Down = 130,
	}
}

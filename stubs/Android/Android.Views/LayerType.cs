// Stand-in for Mono.Android's Android.Views.LayerType: how a view is drawn off screen.
namespace Android.Views
{
	public enum LayerType
	{
		None = 0,
		Software = 1,
		Hardware = 2,
	}
}

// Stand-in for Mono.Android's Android.Graphics.Region: an area made of rectangles (a drawable's transparent region).
namespace Android.Graphics
{
	public partial class Region : Java.Lang.Object
	{
	}
}

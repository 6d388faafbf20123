// Stand-in for Mono.Android's Android.Widget.StretchMode: how a GridView fills its width.
namespace Android.Widget
{
	public enum StretchMode
	{
		StretchColumnWidth = 2,
	}
}

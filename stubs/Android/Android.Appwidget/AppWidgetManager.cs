// Stand-in for Mono.Android's Android.Appwidget.AppWidgetManager: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Appwidget
{
	internal static partial class AppWidgetManager
	{
	}
}

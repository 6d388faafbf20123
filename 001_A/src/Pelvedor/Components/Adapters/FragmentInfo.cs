/*
 * Describes one fragment to show: a cached instance, the type to create, its argument bundle and a
 * title.
 */
using Android.OS;
using Android.Support.V4.App;

namespace Pelvedor.Components.Adapters
{
	internal class FragmentInfo
	{
		internal global::Android.Support.V4.App.Fragment Instance { get; set; }
		internal System.Type                     Fragment { get; set; }
		internal Bundle                          Args { get; set; }
		internal string                          Title { get; set; }
	}
}

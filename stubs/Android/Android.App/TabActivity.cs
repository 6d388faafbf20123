// Stand-in for Mono.Android's Android.App.TabActivity: an activity whose content holds a tab host
// (android:id/tabhost).
using Android.Widget;

namespace Android.App
{
	public partial class TabActivity : ActivityGroup
	{
		public TabHost TabHost
		{
			get { return (TabHost)FindViewById(Android.Resource.Id.Tabhost); }
		}
	}
}

// Stand-in for Mono.Android's Android.Util.DisplayMetrics (minimal, for the app stand-in; the owner's file replaces it).
namespace Android.Util
{
	public partial class DisplayMetrics : Java.Lang.Object
	{
		public static readonly DisplayMetrics Device = new DisplayMetrics();
	}
}

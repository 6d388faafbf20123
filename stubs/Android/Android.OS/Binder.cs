// Stand-in for Mono.Android's Android.OS.Binder (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.OS
{
	public partial class Binder : Java.Lang.Object, IBinder
	{
		public Binder()
		{
		}
	}
}

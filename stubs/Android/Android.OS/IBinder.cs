// Stand-in for Mono.Android's Android.OS.IBinder (minimal, for the view stand-in; the owner's file replaces it).
using Android.Runtime;

namespace Android.OS
{
	public partial interface IBinder : IJavaObject
	{
	}
}

// Stand-in for Mono.Android's Android.OS.IBinder: a handle to an object in another process, here a token only.
using Android.Runtime;

namespace Android.OS
{
	public partial interface IBinder : IJavaObject
	{
	}
}

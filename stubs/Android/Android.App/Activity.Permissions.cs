// Stand-in for Mono.Android's Android.App.Activity, runtime permissions (API 23): the request goes to the
// ActivityThread stand-in, whose answer comes back through OnRequestPermissionsResult.
using Android.Content.PM;

namespace Android.App
{
	public partial class Activity
	{
		public void RequestPermissions(string[] permissions, int requestCode)
		{
			ActivityThread.RequestPermissions(this, permissions, requestCode);
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
		}
	}
}

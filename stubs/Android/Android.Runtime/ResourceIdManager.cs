// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager. On a device it copies the app's resource ids into
// each library's Resource class once, because aapt numbers them anew for the app. Here there is no aapt: the ids
// are the numbers written in the code, so there is nothing to copy and UpdateIdValues has no work to do.
namespace Android.Runtime
{
	public static partial class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}

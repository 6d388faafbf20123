// Stand-in for Mono.Android's Android.Content.Context, runtime permissions (API 23): whether the app holds a
// permission, read from the ActivityThread stand-in's table.
using Android.Content.PM;

namespace Android.Content
{
	public abstract partial class Context
	{
		public Permission CheckSelfPermission(string permission)
		{
			return Android.App.ActivityThread.CheckPermission(permission);
		}
	}
}

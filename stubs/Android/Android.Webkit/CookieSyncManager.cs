// Stand-in for Mono.Android's Android.Webkit.CookieSyncManager: syncs the cookies to storage on older devices; the
// stand-in's cookies live in memory, so there is nothing to sync.
using Android.Content;

namespace Android.Webkit
{
	public sealed partial class CookieSyncManager : Java.Lang.Object
	{
		static CookieSyncManager instance;

		CookieSyncManager()
		{
		}

		public static CookieSyncManager Instance
		{
			get
			{
				if (instance == null)
					throw new Java.Lang.IllegalStateException("CookieSyncManager::createInstance() needs to be called before CookieSyncManager::getInstance()");
				return instance;
			}
		}

		public static CookieSyncManager CreateInstance(Context context)
		{
			return instance ?? (instance = new CookieSyncManager());
		}

		public void Sync()
		{
		}
	}
}

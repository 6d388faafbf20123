/*
 * A callback pair, told when application info loads or fails to load.
 */
namespace A
{
	interface IApplicationInfoListener
	{
		void OnApplicationInfoLoaded(Pelvedor.ApplicationInfo applicationInfo);
		void OnApplicationInfoFailed();
	}
}

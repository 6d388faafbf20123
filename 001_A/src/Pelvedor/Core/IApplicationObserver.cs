/*
 * Callbacks for an application being loaded, given its info, and unloaded.
 */
namespace Pelvedor.Core
{
	internal interface IApplicationObserver
	{
		void OnApplicationLoaded(ApplicationInfo application);
		void OnApplicationUnloaded();
	}
}

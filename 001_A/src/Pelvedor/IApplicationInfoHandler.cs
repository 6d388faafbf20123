/*
 * Contract for objects that take an ApplicationInfo and can refresh themselves.
 */
namespace Pelvedor
{
	interface IApplicationInfoHandler
	{
		void ApplyApplicationInfo(ApplicationInfo applicationInfo);
		void Refresh();
	}
}

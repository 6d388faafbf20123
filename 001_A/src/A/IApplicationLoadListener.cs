/*
 * Receives the loaded application, or a failure signal that carries no details.
 */
using Pelvedor;

namespace A
{
	internal interface IApplicationLoadListener
	{
		void OnApplicationLoaded(ApplicationInfo application);

		void OnApplicationLoadFailed();
	}
}

/*
 * Exposes the application's name, active flag and version parts, plus custom settings looked up by
 * key as untyped objects.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Pelvedor;

namespace A
{
	internal interface IApplicationSettings
	{
		bool ApplicationActive { get; }
		string ApplicationName { get; }
		int ApplicationVersionBuild { get; }
		int ApplicationVersionRevision { get; }
		string ApplicationVersionString { get; }
		object GetCustomSettingValue(string key);
	}
}

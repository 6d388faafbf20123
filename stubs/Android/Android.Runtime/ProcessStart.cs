// Stand-in for what Mono.Android's runtime does when the app's process starts: the app's SpecialFolder.Personal is its
// private files folder (Context.FilesDir). On this machine .NET takes Personal from XDG_DOCUMENTS_DIR, so that is set
// to the files folder of the app's device storage before any of the app's code runs.
using System.Runtime.CompilerServices;

namespace Android.Runtime
{
	static class ProcessStart
	{
		[ModuleInitializer]
		internal static void Start()
		{
			System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Android.App.Application.Context.FilesDir.Path);
		}
	}
}

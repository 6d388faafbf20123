using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Tests
{
	// The device of the tests that run the app in this process: the Android stand-in keeps the device's storage in the
	// temp folder (android-device), so each test run takes a new temp folder, where no earlier run left an app.
	static class FreshDevice
	{
		[ModuleInitializer]
		internal static void Start()
		{
			Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateTempSubdirectory("tests-").FullName);
		}
	}
}

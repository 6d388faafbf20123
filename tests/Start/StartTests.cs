using System;
using Android.App;
using Android.Content;
using Pelvedor;
using Xunit;

namespace Tests.Start
{
	// The start as the host runs it: the launcher activity through the Android stand-in's lifecycle, with the
	// settings file shipped beside the app (001_A/Assets/InternalConfiguration).
	// One device: tests that launch activities share the stand-in's one activity stack, so they run one at a time.
	[Collection("Device")]
	public class StartTests
	{
		// Main makes the runtime once; its constructor runs the scans that fill the services and the widget and
		// data-connector tables. The settings shipped beside the app name one app, so Main stays on its splash
		// while the runtime starts that app (in this run no deployment is found: the server is this machine).
		[Fact]
		public void MainMakesTheRuntimeAndStaysOnItsSplash()
		{
			var main = ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));

			Assert.IsType<Runtime>(RuntimeBase.Base);
			Assert.Same(main, ActivityThread.Top);
			Assert.True(Runtime.Instance.SingleAppMode);
		}
	}
}

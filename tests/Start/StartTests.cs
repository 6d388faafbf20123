using System;
using System.Diagnostics;
using System.Threading;
using Android.App;
using Android.Content;
using Pelvedor;
using Xunit;

namespace Tests.Start
{
	// The start as the host runs it: the launcher activity through the Android stand-in's lifecycle, with the
	// settings file and the bundled app shipped beside the app (001_A/Assets/InternalConfiguration, and
	// Assets/resources.zip, which the build makes from 001_A/Assets/resources).
	// One device: tests that launch activities share the stand-in's one activity stack, so they run one at a time.
	[Collection("Device")]
	public class StartTests
	{
		// Main makes the runtime, which unpacks the bundled app 1234AB, loads it and, after the splash, opens the
		// screen of its first "Menu" item: the variant 2 list menu (TempMenu, a list view) in the screen that hosts fragments.
		[Fact]
		public void MainOpensTheBundledAppsMenu()
		{
			ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));
			Assert.True(Runtime.Instance.SingleAppMode);

			Android.Widget.ListView list = null;
			for (var clock = Stopwatch.StartNew(); list == null && clock.ElapsedMilliseconds < 10000; Thread.Sleep(50))
			{
				ActivityThread.RunOnMain(() => list = ActivityThread.Top.Window.DecorView.FindViewById<Android.Widget.ListView>(Resource.Id.listview));
			}

			Assert.True(Runtime.MainMenuLaunched);
			Assert.Equal("1234AB", AppData.MitaDex.DreamApp.DrawingNo);
			var menu = UIManager.FetchApplicationItem(ActivityThread.Top);
			Assert.Equal("Menu", menu.Widget);
			Assert.Equal(typeof(TempMenu), menu.ControllerType);
			Assert.IsType<WidgetFragmentActivity>(ActivityThread.Top);
			Assert.Equal(new[] { "News", "Contact" }, menu.Children.ConvertAll(child => child.Caption));
			Assert.NotNull(list);
		}
	}
}

using System;
using System.Collections.Generic;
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
		// screen of its first "Menu" item: the variant 2 list menu (TempMenu, a list view) in the screen that hosts
		// fragments, whose rows show the captions of the menu's children.
		[Fact]
		public void MainOpensTheBundledAppsMenu()
		{
			var list = LaunchMenu();

			Assert.True(Runtime.Instance.SingleAppMode);
			Assert.True(Runtime.MainMenuLaunched);
			Assert.Equal("1234AB", AppData.MitaDex.DreamApp.DrawingNo);
			var menu = UIManager.FetchApplicationItem(ActivityThread.Top);
			Assert.Equal("Menu", menu.Widget);
			Assert.Equal(typeof(TempMenu), menu.ControllerType);
			Assert.IsType<WidgetFragmentActivity>(ActivityThread.Top);
			Assert.Equal(new[] { "News", "Contact" }, Captions(list));
		}

		// A tap on a menu row is the list's item click: the menu starts the screen of the row's child item.
		[Fact]
		public void ClickingAMenuRowOpensTheChildsScreen()
		{
			var list = LaunchMenu();
			int before = ActivityThread.Started.Count;

			ActivityThread.RunOnMain(() =>
			{
				int position = list.GetPositionForView(Row(list, "News"));
				list.PerformItemClick(list.GetChildAt(position - list.FirstVisiblePosition), position, list.GetItemIdAtPosition(position));
			});
			for (var clock = Stopwatch.StartNew(); ActivityThread.Started.Count == before && clock.ElapsedMilliseconds < 5000; Thread.Sleep(50)) { }
			Thread.Sleep(500);

			Assert.Equal("News", UIManager.FetchApplicationItem(ActivityThread.Top).Caption);
			ActivityThread.Back();
		}

		// Starts Main (unless the menu is up already: the runtime, once made, keeps the app open) and waits for the menu's list, laid out at the display's size as the device's screen does
		// before it draws (the list makes its rows then).
		static Android.Widget.ListView LaunchMenu()
		{
			if (!(ActivityThread.Top is WidgetFragmentActivity))
				ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));
			Android.Widget.ListView list = null;
			for (var clock = Stopwatch.StartNew(); list == null && clock.ElapsedMilliseconds < 10000; Thread.Sleep(50))
			{
				ActivityThread.RunOnMain(() => list = ActivityThread.Top.Window.DecorView.FindViewById<Android.Widget.ListView>(Resource.Id.listview));
			}
			Assert.NotNull(list);
			ActivityThread.RunOnMain(() =>
			{
				var root = ActivityThread.Top.Window.DecorView;
				var display = Android.Util.DisplayMetrics.Device;
				root.Measure(Android.Views.View.MeasureSpec.MakeMeasureSpec(display.WidthPixels, Android.Views.MeasureSpecMode.Exactly), Android.Views.View.MeasureSpec.MakeMeasureSpec(display.HeightPixels, Android.Views.MeasureSpecMode.Exactly));
				root.Layout(0, 0, root.MeasuredWidth, root.MeasuredHeight);
			});
			return list;
		}

		static List<string> Captions(Android.Widget.ListView list)
		{
			var captions = new List<string>();
			ActivityThread.RunOnMain(() =>
			{
				for (int i = 0; i < list.ChildCount; i++)
				{
					var title = list.GetChildAt(i).FindViewById<Android.Widget.TextView>(Resource.Id.View_DWSingleImageTextCell_Title);
					if (title != null)
						captions.Add(title.Text);
				}
			});
			return captions;
		}

		static Android.Views.View Row(Android.Widget.ListView list, string caption)
		{
			for (int i = 0; i < list.ChildCount; i++)
			{
				var title = list.GetChildAt(i).FindViewById<Android.Widget.TextView>(Resource.Id.View_DWSingleImageTextCell_Title);
				if (title != null && title.Text == caption)
					return title;
			}
			throw new InvalidOperationException("no row " + caption);
		}
	}
}

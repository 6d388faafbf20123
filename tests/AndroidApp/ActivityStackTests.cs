using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Xunit;

namespace Tests.AndroidApp
{
	// One device: tests that launch activities share the stand-in's one activity stack, so they run one at a time.
	[Collection("Device")]
	public class ActivityStackTests
	{
		public class Picker : Activity
		{
			public readonly List<string> Calls = new List<string>();
			public (int, Result, string) Got;

			protected override void OnResume() { Calls.Add("resume"); }
			protected override void OnPause() { Calls.Add("pause"); }
			protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
			{
				Got = (requestCode, resultCode, data?.GetStringExtra("picked"));
			}
		}

		public class Choice : Activity
		{
			protected override void OnCreate(Bundle savedInstanceState)
			{
				SetResult(Result.Ok, new Intent().PutExtra("picked", Intent.GetStringExtra("offer")));
				Finish();
			}
		}

		static void Idle()
		{
			ActivityThread.RunOnMain(() => { });
			ActivityThread.RunOnMain(() => { });
		}

		[Fact]
		public void A_result_and_the_extras_come_back_to_the_activity_that_asked()
		{
			var picker = (Picker)ActivityThread.Launch(new Intent(Application.Context, typeof(Picker)));
			ActivityThread.RunOnMain(() => picker.StartActivityForResult(new Intent(picker, typeof(Choice)).PutExtra("offer", "blue"), 7));
			Idle();

			Assert.Equal((7, Result.Ok, "blue"), picker.Got);
			Assert.Same(picker, ActivityThread.Top);
			Assert.Equal(new[] { "resume", "pause", "resume" }, picker.Calls);
		}

		[Fact]
		public void Back_closes_a_showing_dialog_before_the_activity()
		{
			var picker = (Picker)ActivityThread.Launch(new Intent(Application.Context, typeof(Picker)));
			bool canceled = false;
			AlertDialog dialog = null;
			ActivityThread.RunOnMain(() => dialog = new AlertDialog.Builder(picker).SetTitle("Delete?").SetNegativeButton("No", (s, e) => canceled = true).Show());

			ActivityThread.Back();
			Idle();
			Assert.False(dialog.IsShowing);
			Assert.False(canceled);
			Assert.Same(picker, ActivityThread.Top);

			ActivityThread.Back();
			Idle();
			Assert.True(picker.IsDestroyed);
		}
	}
}

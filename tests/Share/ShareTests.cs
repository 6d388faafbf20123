using System.Linq;
using Android.App;
using Android.Content;
using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Xunit;

namespace Tests.Share
{
	// A script's app.FacebookShare goes through the registered share service to the send screen of Facebook's app,
	// started from the screen that is open.
	[Collection("Device")]
	public class ShareTests
	{
		public class Screen : Activity
		{
		}

		[Fact]
		public void FacebookShareSendsTheMessageImageAndLinkToFacebooksApp()
		{
			ServiceLocator.Default.RegisterType(typeof(IShareService), typeof(ShareService), null, RegistrationType.Singleton);
			Runtime.ApplicationInstance.CurrentActivity = ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Screen)));
			int before = ActivityThread.Started.Count;

			ActivityThread.RunOnMain(() => new AppCommands().FacebookShare("Concert tonight", "http://example.org/c", "http://example.org/c.png"));
			ActivityThread.RunOnMain(() => { });

			Intent send = ActivityThread.Started.Skip(before).Single();
			Assert.Equal(Intent.ActionSend, send.Action);
			Assert.Equal("com.facebook.katana", send.Package);
			Assert.Equal("Concert tonight\nhttp://example.org/c.png\nhttp://example.org/c", send.GetStringExtra(Intent.ExtraText));
		}
	}
}

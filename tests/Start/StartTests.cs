using Android.App;
using Android.Content;
using Pelvedor;
using Pelvedor.IoC;
using Xunit;

namespace Tests.Start
{
	// The start as the host runs it: the launcher activity through the Android stand-in's lifecycle, with the
	// settings file shipped beside the app (001_A/Assets/InternalConfiguration).
	public class StartTests
	{
		internal static Activity StartMain()
		{
			return ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));
		}

		[Fact]
		public void MainCreatesTheRuntimeWithTheShippedSettings()
		{
			Activity main = StartMain();

			Assert.IsType<Main>(main);
			Runtime runtime = Runtime.Instance;
			Assert.NotNull(runtime);
			Assert.Same(runtime, RuntimeBase.Base);
			Assert.True(runtime.SingleAppMode);
			Assert.False(AppData.IsPreviewer);
			Assert.Equal("1234AB", runtime.Configuration["drawing"]);
			Assert.Equal("en", runtime.Configuration["language"]);
			Assert.Equal("1234AB", runtime.DrawingNo);
			Assert.Equal("http://127.0.0.1:9/mobilewebservice.asmx", AppData.Url);
			Assert.NotNull(AppData.MitaDex);
			Assert.NotNull(Session.Current);
			Assert.IsType<PelvedorService>(ServiceLocator.Default.Resolve<IPelvedorService>());
			Assert.IsType<PelvedorUsageService>(ServiceLocator.Default.Resolve<IPelvedorUsageService>());
		}
	}
}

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
		// Main creates the runtime, whose constructor fills the services from [ServiceRegistration]. The first of
		// those attributes logs through a hidden-string look-up (QRM.X), and UXG.I, which reads the strings from a
		// resource that the first commit lacks, cannot start: the start stops there, after the runtime is made.
		[Fact]
		public void MainMakesTheRuntimeAndStopsAtTheFirstHiddenString()
		{
			var error = Assert.ThrowsAny<Exception>(() => ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main))));

			Exception inner = error;
			while (inner != null && !(inner is TypeInitializationException))
				inner = inner.InnerException;
			Assert.NotNull(inner);
			Assert.Equal("A.UXG", ((TypeInitializationException)inner).TypeName);
			Assert.Contains("ServiceRegistrationAttribute", inner.StackTrace);
			Assert.IsType<Runtime>(RuntimeBase.Base);
		}
	}
}

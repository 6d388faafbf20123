// Stand-in for Mono.Android's Android.Content.Res.Configuration: the device's configuration. The screen is the
// view side's 720x1280 pixels at 320 dpi, held upright; the locale is this machine's.
namespace Android.Content.Res
{
	public partial class Configuration : Java.Lang.Object
	{
		public Configuration()
		{
		}

		public Orientation Orientation { get; set; } = Orientation.Portrait;

		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;

		public int DensityDpi { get; set; } = 320;


	}
}

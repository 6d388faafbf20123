// Stand-in for Mono.Android's Android.Webkit.WebStorage: the web storage of the web views; with no browser engine
// there is none, so deleting it finds nothing.
namespace Android.Webkit
{
	public partial class WebStorage : Java.Lang.Object
	{
		static readonly WebStorage instance = new WebStorage();

		WebStorage()
		{
		}

		public static WebStorage Instance
		{
			get { return instance; }
		}
	}
}

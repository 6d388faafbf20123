// Stand-in for Mono.Android's Android.Webkit.WebChromeClient: told by a WebView of the progress of a page.
namespace Android.Webkit
{
	public partial class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnProgressChanged(WebView view, int newProgress)
		{
		}
	}
}

// Stand-in for Mono.Android's Android.Webkit.WebViewClient: told by a WebView when pages start and finish loading, asked
// whether it takes a redirect, and told of a page that cannot be fetched.
using Android.Graphics;

namespace Android.Webkit
{
	public partial class WebViewClient : Java.Lang.Object
	{
		public WebViewClient()
		{
		}

		protected WebViewClient(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return false;
		}

		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
		}

		public virtual void OnPageFinished(WebView view, string url)
		{
		}

		// Called when an http(s) address cannot be fetched (no connection, no answer in time).
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
		{
		}
	}
}

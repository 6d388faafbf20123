// Stand-in for Mono.Android's Android.Webkit.WebViewClient: told by a WebView when pages start and finish loading.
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

		// Loading never fails here (nothing is fetched), so the view never calls this.
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
		{
		}
	}
}

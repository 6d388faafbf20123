using System;
using Android.Webkit;

namespace Pelvedor
{
	/// <summary>
	/// Web view client of a custom JS screen: raises OnFinished when a page has loaded, after which
	/// the screen may run scripts in it.
	/// </summary>
	internal class CSJWebViewClient : WebViewClient
	{
		internal CustomJSHost host;
		internal WebView webview;

		internal event Action OnFinished;

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);
			this.OnFinished?.Invoke();
		}
	}
}

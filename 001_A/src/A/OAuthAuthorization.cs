/*
 * Watches WebView navigation for an OAuth redirect. Each page start parses the URL fragment and
 * reports a token or an error text through Done, and Start runs after each page finishes.
 */
namespace A
{
	using System;
	using System.Collections.Specialized;
	using System.Web;

	using Android.Webkit;
	using Android.Graphics;

	sealed class OAuthAuthorization : WebViewClient
	{
		Action<string> Done;
		Action Start;

		public OAuthAuthorization(Action<string> DoneAction, Action StartAction)
		{
			Done = DoneAction;
			Start = StartAction;
		}

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);
			if (Start != null)
				Start();
		}

		public override void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
			if (url != null)
			{
				var uri = new Uri(url);
				NameValueCollection parameters = HttpUtility.ParseQueryString(uri.Fragment.TrimStart('#'));
				if (parameters != null)
				{
					// Example: fragment "#access_token=abc&expires_in=3600" gives "abc";
					// error_description is used only when there is no token.
					var val = parameters["access_token"] ?? parameters["error_description"];
					if (!string.IsNullOrEmpty(val))
						Done(val);
				}
			}
			base.OnPageStarted(view, url, favicon);
		}
	}
}

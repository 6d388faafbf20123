/*
 * WebView client that checks each page load for an access token in the URL fragment and passes it
 * to gotToken. It calls loadedSomething when a page finishes.
 */
using System;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using System.Web;
using System.Collections.Specialized;

namespace Pelvedor.Widgets.Facebook {
    internal class FacebookLoginWebViewClient : WebViewClient
	{
        System.Action<string> gotToken;
        System.Action loadedSomething;
        public FacebookLoginWebViewClient(System.Action<string> gotToken, System.Action loadedSomething)
        {
            this.gotToken = gotToken;
            this.loadedSomething = loadedSomething;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            loadedSomething?.Invoke();
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            if (url != null)
            {
                Uri uri =  new Uri(url);
                // Uri.Fragment keeps its leading '#', so the first parsed key can be
                // "#access_token". Both spellings are therefore tried. A token is passed on every
                // page start whose URL carries one.
                NameValueCollection nvc = HttpUtility.ParseQueryString(uri.Fragment);
                if (nvc != null) {
                    string token = (nvc["access_token"] ?? nvc["#access_token"]);
                    if (!string.IsNullOrEmpty(token)) {
                        gotToken.Invoke(token);
                    }
                }
            }
            base.OnPageStarted(view, url, favicon);
        }
    }
}

/*
 * Runs an OAuth sign-in inside a WebView. FacebookLoginFragment builds the dialog URL from the
 * application item's key and redirect settings, attaches a FacebookLoginWebViewClient and loads
 * the page. The client checks each starting page's URL fragment for a token, reports it back, and
 * hides the progress bar whenever a page finishes. A found token is passed to PNL.RS.D with
 * OnUserLoaded as the callback, which closes the fragment with an Ok result through OE.C.
 */
namespace A {
    using System;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using Android.Graphics;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;
    using System.Web;

    sealed class FacebookLoginWebViewClient : WebViewClient {
        Action<string> _need_redirect;

        Action _on_receive;

        /// <summary>
        /// The first callback receives any token found in a URL; the second runs after every
        /// finished page.
        /// </summary>
        public FacebookLoginWebViewClient(Action<string> onToken, Action onPageFinished) {
	        _need_redirect = onToken;
	        _on_receive = onPageFinished;
        }

        public override void OnPageFinished(WebView view, string url) {
            base.OnPageFinished(view, url);

            _on_receive?.Invoke();
        }

        /// <summary>
        /// The token is read from the part of the URL after '#' as key=value pairs, preferring
        /// access_token and falling back to code. For example,
        /// "…#access_token=abc&amp;expires_in=60" gives "abc". The callback fires on each page
        /// start whose URL carries a token, and a URL with no fragment yields an empty collection
        /// and no callback.
        /// </summary>
        public override void OnPageStarted(WebView view, string url, Bitmap favicon) {
            if (url != null) {
                Uri x = new Uri(url);
                var queryList = HttpUtility.ParseQueryString(x.Fragment.TrimStart('#'));
                if (queryList != null) {
                    // For Token
                    string accessToken = queryList[@"access_token"] ?? queryList[@"code"];
                    if (String.IsNullOrEmpty(accessToken) == false) {
                        _need_redirect(accessToken);
                    }
                }
            }
            base.OnPageStarted(view, url, favicon);
        }
    }

    sealed class FacebookLoginFragment : SN<LinearLayout>
	{
        public FacebookLoginFragment() : base(2130903097, 2131427561) {
        }

		protected WebView _mainView;

        protected ProgressBar _ProgressBar;

	    /// <summary>
        /// Gets or sets the login permissions.
        /// </summary>
        /// <value>The login permissions.</value>
        string[] login_permissions = { @"email" };

		protected override void InitViews() {
			base.InitViews ();
			this._mainView = FindViewById<WebView> (2131427451);
            _mainView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
            bool focused = _mainView.RequestFocus (FocusSearchDirection.Down);
            _ProgressBar = FindViewById<ProgressBar>(2131427429); 
        }

		void gone_progress_bar() {
			// Any exception while hiding the bar is swallowed, so a page-finished callback never
			// throws from here.
			try {
				if (_ProgressBar != null) {
					_ProgressBar.Visibility = ViewStates.Gone;
				}
			} catch {
			}
		}

		protected override void UpdateViews() {
			base.UpdateViews ();
			// Builds "p1,p2," and then trims the trailing comma: {"email"} becomes "email," and
			// then "email"; a null or empty array gives an empty string.
			string permissions = string.Empty;
            if (login_permissions != null) {
                foreach (var p in login_permissions) {
                    permissions = permissions + p + @",";
                }
            }
            // The key, the redirect and the permissions are inserted without URL encoding, so they
            // must already be URL-safe.
            string url = string.Format(@"https://www.facebook.com/dialog/oauth?response_type=token&display=popup&client_id={0}&redirect_uri={1}&scopes={2}", ApplicationItem[@"FacebookKey"], ApplicationItem[@"FacebookRedirect"], permissions.TrimEnd(','));
            _mainView.SetWebViewClient(new FacebookLoginWebViewClient((accessToken) => {
                OnAuthenticated(accessToken);
			}, () => {
				gone_progress_bar ();
			}));
			_mainView.LoadUrl (url);
			_mainView.RefreshDrawableState ();
		}

        /// <summary>
        /// The token goes to PNL.RS.D, which is given OnUserLoaded as its callback.
        /// </summary>
        public void OnAuthenticated(string accessToken) {
            PNL.RS.D(accessToken, OnUserLoaded);
        }

		public override void ApplyTheme () {
			base.ApplyTheme ();
			this._mainView.SetBackgroundColor (Android.Graphics.Color.Transparent);
		}

		void OnUserLoaded() {
			OE.C (CloseWithResult);
		}

		void CloseWithResult() {
			// The Ok result is reported before the fragment closes.
			this.OnModalResult (Android.App.Result.Ok);
			CloseFragment ();
		}
	}
}

/*
 * Shows a URL taken from the application item, either inside an embedded web view or by handing it
 * to an external browser or app. ActivityDidWire picks the mode and, for in-app use, builds the
 * web view with an optional header and navigation bar. OnShow calls Display, which loads only once
 * and picks a path by the URL's extension: the PDF viewer, an app chooser for listed media types,
 * or a normal page load. While pages load, pdfCheck sends a HEAD request for each started page and
 * switches to the PDF viewer when the server reports a PDF. OnShow and OnHide act as a pair: they
 * resume and pause the web view, save and restore the rotation setting, and hook and unhook the
 * back handler and the action bar action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Com.NineOldAndroids.Animations;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Controls.Pdf;
using Pelvedor.Core;
using Pelvedor.Core.Base;
using Pelvedor.Helpers;

namespace Pelvedor
{
	[PelvedorID("D131487F-A7D0-4F9A-A5DE-9E1D030036C6"), PelvedorID("5A2A5090-3A6A-494E-B41E-BEC8EEE83D24")]
	[Widget("WebshopUrl"), Widget("StoreDesigner"), Widget("WebPage"), Widget("Reviews"), Widget("Reservation")]
	class WebViewActivity : DataWidgetBase<LinearLayout>, View.IOnTouchListener
	{
		/// <summary>
		/// Back, forward and refresh buttons below the web view; the bar listens to the web view's
		/// OnPageFinished to recompute which buttons are enabled.
		/// </summary>
		private class WebViewNavigationBar : LinearLayout
		{
			DWWebView _webView;
			bool _useBlackWhiteTheme;

			internal Style Style { get; private set; }
			/// <summary>
			/// The old web view's handler is removed before the swap and the new one is hooked
			/// after it, so a replaced or cleared web view no longer calls Update.
			/// </summary>
			internal DWWebView WebView { get { return _webView; } set { UnWireWebView(); _webView = value; WireWebView(); Update(); } }
			internal DWButton PreviousButton { get; private set; }
			internal DWButton NextButton { get; private set; }
			internal DWButton RefreshButton { get; private set; }

			internal bool PreviousEnabled { get { return WebView.NotDestroyed(w => w.CanGoBack()); } }
			internal bool NextEnabled { get { return WebView.NotDestroyed(w => w.CanGoForward()); } }
			internal bool RefreshEnabled { get { return true; } }

			public WebViewNavigationBar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

			public WebViewNavigationBar(Context context, DWWebView webview, Style style) : base(context)
			{
				Style = style;
				WebView = webview;
				// Color.A runs from 0 to 255, so an alpha of 10 or less means the configured bar
				// color is almost invisible, and a fixed light theme with dark icons is used
				// instead.
				_useBlackWhiteTheme = Style.Colors["NavigationBarColor"].A <= 10;

				ApplyTheme();
				Build();
				Update();
			}

			void Hide(bool animate = true)
			{
				Visibility = ViewStates.Gone;
			}

			void Show(bool animate = true)
			{
				Visibility = ViewStates.Visible;
			}

			void ApplyTheme()
			{
				// In the light theme the background is white at 90% alpha.
				SetBackgroundColor(_useBlackWhiteTheme ? Color.White.FromAlpha(0.9f) : Style.Colors["NavigationBarColor"]);
				this.SetPadding (10);
				this.SetSize (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			}

			void Build()
			{
				var backgroundColor = _useBlackWhiteTheme ? Color.Black : default(Color);
				// Light-theme icons are black at 45% alpha; otherwise default colors are passed to
				// SetIcon.
				var iconColor = _useBlackWhiteTheme ? Color.Black.FromAlpha(0.45f) : default(Color);

				PreviousButton = new DWButton(Context, Style);
				PreviousButton.SetSize(33.Ios(), 33.Ios());
				PreviousButton.SetIcon(Resource.Drawable.back_button_active, true, iconColor, backgroundColor);
				PreviousButton.OnClick += OnPrevious;
				AddView(PreviousButton);

				NextButton = new DWButton(Context, Style);
				NextButton.SetSize(33.Ios(), 33.Ios());
				NextButton.SetIcon(Resource.Drawable.forward_button_active, true, iconColor, backgroundColor);
				NextButton.OnClick += OnNext;
				AddView(NextButton);

				var spacer = new View(Context);
				// With weight 1 the spacer takes the remaining width, so back and forward stay on
				// the left and refresh sits at the right edge.
				spacer.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { Weight = 1 };
				AddView(spacer);

				RefreshButton = new DWButton(Context, Style);
				RefreshButton.SetSize(33.Ios(), 33.Ios());
				RefreshButton.SetIcon(Resource.Drawable.refresh_button, true, iconColor, backgroundColor);
				RefreshButton.OnClick += OnRefresh;
				AddView(RefreshButton);
			}

			/// <summary>
			/// The event-handler signature lets this be hooked directly to OnPageFinished as well
			/// as called with no arguments.
			/// </summary>
			internal void Update(object sender = null, EventArgs args = null)
			{
				PreviousButton.NotDestroyed(b =>
				{
					SetButtonEnabled(b, PreviousEnabled);
				});
				
				NextButton.NotDestroyed(b =>
				{
					SetButtonEnabled(b, NextEnabled);
				});
				
				RefreshButton.NotDestroyed(b =>
				{
					SetButtonEnabled(b, RefreshEnabled);
				});
				
				// RefreshEnabled is always true, so this condition holds and the bar is shown
				// whenever Update runs.
				if (PreviousEnabled || NextEnabled || RefreshEnabled)
					Show();
				else
					Hide();
			}

			void SetButtonEnabled(DWButton button, bool enabled)
			{
				// Returning when the state is unchanged means the fade runs only on a real change.
				if (button.IsDestroyed() || button.Enabled == enabled)
					return;

				button.Enabled = enabled;
				// Enabling fades alpha from 0.45 to 1 over 100 ms; disabling fades from 1 to 0.45.
				var fromAlpha = enabled ? 0.45f : 1f;
				var toAlpha = enabled ? 1f : 0.45f;
				var animator = ObjectAnimator.OfFloat(button, "alpha", fromAlpha, toAlpha).SetDuration(100);
				animator.Start();
			}

			void OnPrevious(object sender, EventArgs e)
			{
				if (PreviousEnabled)
				{
					// The button is disabled at once to block repeated taps; Update re-enables it
					// from CanGoBack after the next OnPageFinished.
					SetButtonEnabled(PreviousButton, false);
					WebView.NotDestroyed(w => w.GoBack());
				}
			}

			void OnNext(object sender, EventArgs e)
			{
				if (NextEnabled)
				{
					SetButtonEnabled(NextButton, false);
					WebView.NotDestroyed(w => w.GoForward());
				}
			}

			void OnRefresh(object sender, EventArgs e)
			{
				if (RefreshEnabled)
				{
					SetButtonEnabled(RefreshButton, false);
					WebView.NotDestroyed(w => w.ReloadCurrentPage());
				}
			}

			void WireWebView()
			{
				WebView.NotDestroyed(w =>
				{
					w.OnPageFinished += Update;
				});
			}

			void UnWireWebView()
			{
				WebView.NotDestroyed(w =>
				{
					w.OnPageFinished -= Update;
				});
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Going through the WebView setter removes the OnPageFinished handler before
					// the bar is destroyed.
					WebView = null;
					Style = null;
					this.Destroy();
				}

				base.Dispose(disposing);
			}
		}

		public WebViewActivity() : base(Resource.Layout.l_webview, Resource.Style.MainTheme_Root_Special) { }

		/// <summary>
		/// Used by the runtime when it wraps an existing Java object.
		/// </summary>
		public WebViewActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }
		
		DWWebView webview;
		DelegateAction _openExternalAction;

		/// <summary>
		/// Maps lowercase file extensions to the localized label shown on the open button; Display
		/// handles "pdf" before it looks in this table.
		/// </summary>
		static readonly Dictionary<string, string> EXTERNAL_TYPES = new Dictionary<string, string>{ { "pdf", L.S["document"] }, { "m3u8", L.S["video"] }, { "ts", L.S["video"] }, { "mp4", L.S["video"] }, { "mpeg", L.S["video"] }, { "avi", L.S["video"] }};

		bool _loaded;
		bool canOpenInExternalBrowser;
		bool didOpenExternalBrowser;
		bool _allowRotationBackup;

		public const string ShareKey = "Web.Share";
		internal override bool IsSharingEnabled
		{
			get
			{
				// A missing or empty "Web.Share" value means sharing is off.
				var share = ApplicationItem.NotNull(i => i[ShareKey]);
				return !share.IsNullOrEmpty() && MitaDex.Global.DBBool (share);
			}
		}

		internal bool IsPdf { get; private set; }
		internal bool HasNavigationBar { get; set; }
		/// <summary>
		/// True only when the CacheBehaviour setting reads as 1.
		/// </summary>
		internal bool CacheWebView { get { return 1 == MitaDex.Global.DBInt(this["CacheBehaviour"]); } }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			
			var appInfo = AppData.Services.IApplicationService.CurrentApplication;
			// When this is true no web view is built at all, and OnShow opens the URL externally
			// instead.
			this.canOpenInExternalBrowser = MitaDex.Global.DBBool(this["CanOpenExternal"]) || (appInfo != null && appInfo.OpenEverythingInExternalBrowser);
			HasNavigationBar = MitaDex.Global.DBBool(this["PrevNextButtons"]);
						bool hasTransparentOption = false;
			// Transparent defaults to true when the key is absent; only when the key is present is
			// its value parsed.
			foreach (var key in this.ApplicationItem.CustomProperties.AllKeys)
			{
				if(key == "Transparent"){
					hasTransparentOption = true;
					break;
				}
			}

			bool isTransparent = !hasTransparentOption || MitaDex.Global.DBBool(this["Transparent"]);

			// Wire Up View Attachments
			if (!canOpenInExternalBrowser)
			{
				bool hasWideViewPortOption = false;
				foreach (var key in this.ApplicationItem.CustomProperties.AllKeys)
				{
					if (key == "WideViewPort") {
						hasWideViewPortOption = true;
						break;
					}
				}

				// WideViewPort follows the same rule: on when the key is absent, otherwise the
				// parsed value.
				bool hasWideViewPortSetting = !hasWideViewPortOption || MitaDex.Global.DBBool (this ["WideViewPort"]);

				webview = new DWWebView (Context, this.ApplicationItem.Style) {
					LayoutParameters = new LinearLayout.LayoutParams(
						ViewGroup.LayoutParams.MatchParent,
						ViewGroup.LayoutParams.MatchParent){Weight = 1}
				};
				webview.Style = this.ApplicationItem.NotNull(a => a.Style);
				webview.Settings.LoadWithOverviewMode = true;
				webview.Settings.UseWideViewPort = hasWideViewPortSetting;
				webview.Transparent = isTransparent;
				webview.OnProgress += (s, a) => SetProgress(a.Percentage);
				var currentApp = appInfo ?? ApplicationInfo.Empty;
				// Without current application info the web view uses DesktopView URL handling,
				// otherwise View.
				if (currentApp == ApplicationInfo.Empty)
				{
					webview.UrlHandling = DWWebView.UrlScope.DesktopView;
				}
				else
				{
					webview.UrlHandling = DWWebView.UrlScope.View;
				}

				webview.SetOnTouchListener(this);

				// Views are stacked as header, web view, navigation bar; the web view's weight of
				// 1 fills the space between them. Without a LinearLayout root nothing is attached.
				var container = GetRootViewAs<LinearLayout>(false);
				if (container != null)
				{
					var headerView = CaptureHeaderView();
					if (headerView != null) {
						container.AddView (headerView);
					}

					container.AddView(webview);

					if (HasNavigationBar)
					{
						container.AddView(new WebViewNavigationBar(Context, webview, this.ApplicationItem.Style));
					}
				}

				if (IsSharingEnabled)
				{
					SetupShareButtonInternal();
				}
			}
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();

			// The open-in-browser action exists only in in-app mode and only when the item
			// argument allows it; OnShow adds it and OnHide removes it.
			if (!canOpenInExternalBrowser && ApplicationItem.GetArgument("pelvedor.browser.AllowOpenInBrowser", false))
			{
				_openExternalAction = new DelegateAction(() => 
					OpenInBrowser(), Resource.Drawable.ic_action_browser_dark);
			}
		}

		/// <summary>
		/// Returns true only when a non-blank URL produced an intent and StartActivity was called;
		/// OnShow stores the result in didOpenExternalBrowser.
		/// </summary>
		bool OpenInBrowser()
		{
			var url = LNKHelper.GetUrl(ApplicationItem);
			if (!string.IsNullOrWhiteSpace(url))
			{
				var intent = IntentHelper.CreateURLIntent(url);
				if (intent != null)
				{
					StartActivity(intent);
					return true;
				}
			}

			return false;
		}

		void Display()
		{
			// OnShow calls this every time the widget is shown, so _loaded limits loading to once
			// per instance, even after the empty-URL error below.
			if (_loaded)
				return;

			_loaded = true;

			var url = LNKHelper.GetUrl(ApplicationItem);
			Analytics.Mark(Analytics.ActionGroups.Widget, Analytics.Actions.VisitExternalServerBeginLoad, ApplicationItem?.ServerId, url);

            if (string.IsNullOrEmpty(url))
            {
				ShowErrorToast(url);
				webview.Visibility = ViewStates.Gone;
                return;
            }
			else
            {
				webview.Visibility = ViewStates.Visible;
			}

			string type = "";
			var urlParts = url.Split('.');
			if (urlParts.Length >= 1)
			{
				type = urlParts.Last().ToLower();
			}

			if (type == "pdf")
			{
				DisplayPdf (url);
			}
			else if (WebViewActivity.EXTERNAL_TYPES.ContainsKey(type))
			{
				OpenExternal (url, WebViewActivity.EXTERNAL_TYPES[type]);
			}
			else
			{
				ShowActivityIndicator();
                // OnContentAvailable unhooks itself on the first content event, so the activity
                // indicator is hidden once.
                webview.OnContent += OnContentAvailable;
                
                if(!url.IsNullOrEmpty())
                {
					// Runs on every page start, which catches links to PDFs whose URL has no .pdf
					// extension.
					webview.OnPageStarted += pdfCheck;
                }

				var additional = ApplicationItem.GetArgument<Dictionary<string, string>>("AdditionalHeaders", null);
				if (additional != null)
				{
					// The load is posted to the web view's queue with a 50 ms delay rather than
					// run inline; extra headers from the item go with the request when present.
					webview.PostDelayed(() => webview.LoadUrl(url, additional), 50);
				}
				else
				{
					webview.PostDelayed(() => webview.LoadUrl(url), 50);
				}
			}
		}

		/// <summary>
		/// As an async void handler it catches its own exceptions, because no caller can observe
		/// them.
		/// </summary>
		async void pdfCheck(object sender, DWWebView.BrowserEventArgs bea)
		{
			try
			{
				bool isPdf = webview != null && !webview.Url.IsNullOrEmpty();
				if (isPdf) {
					var content = await GetContentTypeAsync (webview.Url);
					// This is a case-insensitive substring match, so "application/pdf" counts as a
					// PDF.
					isPdf = content.ToLower().Contains("pdf");
				}
				if (isPdf)
				{
					DisplayPdf(webview.Url);
				}
			}
			catch (Exception e)
			{
				Log.Debug(e.ToString());
			}
		}

		void ShowErrorToast(string url)
		{
			string message = "";

			// The message depends on the widget name; any other widget gets the generic message.
			if(this.ApplicationItem.Widget == "FoodOrdering")
			{
				message = L.S["No delivery site available."];
			}
            else if(this.ApplicationItem.Widget == "Reservation")
            {
				message = L.S["No reservation site available."];
			}
            else if(this.ApplicationItem.Widget == "WebshopUrl")
            {
				message = L.S["No web shop site available."];
			}

			if(string.IsNullOrEmpty(message))
            {
				message = L.S["The requested page could not be opened."];
			}

			// Failures while showing the toast are logged and swallowed.
			try
			{
				Toast.MakeText(global::Android.App.Application.Context, message, ToastLength.Long).Show();
			}
			catch(Exception e)
			{
				e.Debug();
			}
		}

		void OnContentAvailable(object sender, EventArgs e)
		{
			if (webview == null)
			{
				return;
			}

			webview.NotDestroyed(w =>
			{
				w.OnContent -= OnContentAvailable;
			});

			HideActivityIndicator();
		}

	    /// <summary>
	    /// Builds a HEAD request that follows redirects, then sends it on the thread pool. The task
	    /// yields the Content-Type, or an empty string when the request fails; an empty URL returns
	    /// null instead of a task.
	    /// </summary>
	    private Task<string> GetContentTypeAsync(string url)
	    {
            if (url.IsNullOrEmpty())
                return null;

			var uri = new Uri(url);
            var request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "HEAD";
			request.AllowAutoRedirect = true;
            try
            {
                return Task.Run(() =>
                    {
                        try
                        {
                            if ((int)Build.VERSION.SdkInt < 21)
                            {
                                // Kept only for compatibility with very old devices that do not have the
                                // flush() method.
#pragma warning disable 0618
                                CookieSyncManager.CreateInstance(webview.Context).Sync();
#pragma warning restore 0618
                            }

                            // The web view's cookies for this URL are copied onto the HEAD
                            // request, so a page behind a login reports the same type it served
                            // the web view.
                            var cookieHeader = CookieManager.Instance.GetCookie(url);
                            if (!cookieHeader.IsNullOrEmpty())
                            {
                                request.Headers.Add("Cookie", cookieHeader);
                            }

                            using (var response = request.GetResponse())
                            {
                                return response.ContentType ?? string.Empty;
                            }
                        }
                        catch
                        {
                            return string.Empty;
                        }
                    });
            }
	        catch (Exception e)
	        {
                Log.Warning("Error fetching webrequest content type:\n{0}", e);
                return null;
	        }
	    }

		/// <summary>
		/// Synchronous HEAD lookup without cookies that returns an empty string on any failure.
		/// </summary>
		string GetContentType(string url)
		{
			try {
				var request = WebRequest.Create (new Uri (url));
				request.Method = "HEAD";

				using (var response = request.GetResponse ())
					return response.ContentType;
			} catch {
				return string.Empty;
			}
		}

		public override void OnShow()
		{
			base.OnShow();

			webview.NotDestroyed(v => v.Resume());

			// When offline, returning here skips the display and the rotation, back-handler and
			// action bar setup below.
			if (!NetworkManager.IsOnline)
			{
				DWAlertView.Show(AppData.MitaDex.DreamApp.Name, L.S["You are not online. You need to connect to Internet to access this page."]);
				return;
			}

			// In external mode the first show launches the browser; the next show, for example
			// after returning from it, resets the flag and pops this widget.
			if (!canOpenInExternalBrowser)
			{
				Display();
			}
			else if (!didOpenExternalBrowser)
			{
				didOpenExternalBrowser = OpenInBrowser();
			}
			else
			{
				didOpenExternalBrowser = false;
				UIManager.Pop(ApplicationItem);
			}

			// The previous rotation setting is saved here so OnHide can restore it.
			_allowRotationBackup = UIManager.AllowRotation;
			UIManager.AllowRotation = true;

			// Hooked in OnShow and unhooked in OnHide, so only the visible instance handles back.
			UIManager.OnBackPressedAction += OnBackPressed;

			var actionBar = AMActionBar;
			if (_openExternalAction != null && actionBar != null)
			{
				actionBar.AddAction(_openExternalAction);
			}
		}

		public override void OnHide()
		{
			base.OnHide();

			webview.NotDestroyed(v => v.Pause());

			UIManager.AllowRotation = _allowRotationBackup;
			UIManager.OnBackPressedAction -= OnBackPressed;

			var actionBar = AMActionBar;
			if (_openExternalAction != null && actionBar != null)
			{
				actionBar.RemoveAction(_openExternalAction);
			}
		}

		/// <summary>
		/// Returns true when the press was consumed by web history.
		/// </summary>
		bool OnBackPressed()
		{
			// when we're using a navigation bar we really want to not handle the back press
			// and let the activity poppers do it for us
			if (!HasNavigationBar && !webview.IsDestroyed() && webview.CanGoBack())
			{
				var list = webview.CopyBackForwardList();
				var index = list.CurrentIndex;
				// The index is pre-decremented and the loop reads the entry at index. For
				// example, with CurrentIndex 3 it checks entry 2 after the first GoBack.
				while ((--index) >= 0)
				{
					var url = list.GetItemAtIndex(index).Url;
					webview.GoBack();
					// Entries that are about:blank are stepped over; if only blank entries remain,
					// all of them are gone back through and false is returned.
					if (url != "about:blank")
					{
						return true;
					}
				}
			}

			return false;
		}

		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			// Landscape hides the action bar and clears the top margin so content gets the full
			// height; portrait restores both.
			if (newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
			{
				Activity.Is<BaseActionBarActivity>(a => a.HideActionBar());
				View.SetContentMargin(0);
			}
			else
			{
				Activity.Is<BaseActionBarActivity>(a => a.ShowActionBar());
				View.SetContentMargin(ApplicationItem.Style.ContentTopMargin);
			}
		}

		AMPdfView _pdfView;

		/// <summary>
		/// IsPdf is set first; if building or loading the viewer throws, the URL goes to the
		/// external chooser labelled "PDF".
		/// </summary>
		void DisplayPdf(string url)
		{
			IsPdf = true;

			try
			{
				_pdfView = new AMPdfView(Context, ApplicationItem.Style);
				_pdfView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
				// Null or empty event args are reported as "<unknown>"; HandleError hides the
				// indicator and logs the message.
				_pdfView.OnError += (s,a) => HandleError(a == null || a == EventArgs.Empty ? "<unknown>" : a.Data);
				_pdfView.OnStartLoading += (s, a) => ShowActivityIndicator();
				_pdfView.OnFinishedLoading += (s, a) => HideActivityIndicator();

				SetContent(_pdfView);
				_pdfView.LoadPdf(url);
			}
			catch (Exception e)
			{
				e.Debug();
				OpenExternal(url, "PDF");
			}
		}

		void HandleError(string msg = null, string title = null)
		{
			HideActivityIndicator();

			Log.Debug(msg ?? "Error loading pdf");
		}

		void OpenExternal(string url, string name, Intent intent = null)
		{
			// Replaces the root's contents with a centered "Open NAME" button and launches the
			// intent at once.
			var root = GetRootViewAs<LinearLayout>(false);
			root.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			root.SetGravity(GravityFlags.Center);
					
			var b = new DWButton(Context, ApplicationItem.Style);
			b.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			b.Text = L.S["Open"] + " " + name.ToUpper();
			root.RemoveAllViews();
			root.AddView(b);
			
			try 
			{
 				if (intent == null)
				{
					// Without a given intent, a chooser is built from the scheme-parsed URL with
					// SingleTop and titled with the button text.
					intent = Intent.CreateChooser(Intent.ParseUri(url, IntentUriType.Scheme).SetFlags(ActivityFlags.SingleTop), b.Text);
				}
				StartActivity(intent);

				// The click handler is attached only after StartActivity succeeds, so when launch
				// throws the button does nothing.
				b.OnClick += (sender, e) => StartActivity(intent);
			}
			catch(ActivityNotFoundException)
			{
				Toast.MakeText(Context, L.S["No application found to open"] + " " + name, ToastLength.Long).Show();
			}
			catch (global::Java.Net.URISyntaxException e)
			{
				Log.Debug("Cannot parse url [{0}]: {1}", url, e.Message);
			}
		}

		public override void OnDestroyView()
		{
			webview.NotDisposed(w =>
			{
				// pdfCheck is unhooked so page starts after the view is torn down do not trigger
				// it.
				w.OnPageStarted -= this.pdfCheck;
			});

			_pdfView.Destroy();
			base.OnDestroyView();
		}

		public bool OnTouch (View v, MotionEvent e)
		{
			switch(e.Action)
			{
				case MotionEventActions.Up:
				case MotionEventActions.Down:
				{
					// On touch down or up the touched view requests focus; returning false lets
					// the web view still handle the touch itself.
					if (!v.HasFocus)
						v.RequestFocus();
				}
				return false;
			}

			return false;
		}
		
		internal override void Share()
		{
			base.Share();

			var url =  LNKHelper.GetUrl(ApplicationItem);
			if (string.IsNullOrEmpty(url))
				return;
				
			// The shared text is fixed English wording followed by the URL, sent through a share
			// chooser.
			var body = new StringBuilder();
			body.AppendLine("Hey, check out this site!");
			body.AppendLine();
			body.AppendLine(url);

			StartActivity(IntentHelper.CreateShareIntent(body.ToString(), L.S["Share this site via..."]));
		}

		internal static void PreInitializeWidget(ApplicationItem item)
		{
			// Only the StoreDesigner widget gets this fixed embed URL; the brace placeholders are
			// left exactly as written here.
			if(MitaDex.Global.DBGuid(item.WidgetId) == Environment.Widgets.StoreDesigner)
			{
				item["url"] = "https://store-embed.dev.storebuilder.example/v1/store/embed/{app:id}?inDiv=true&template=cart&maxHeight=0&backgroundColor=rgba(0,0,0,0.0)&titleColor={css:HeaderTextColor}&buttonColor={css:ControlBackgroundColor}&textColor={css:TextColor}";
			}
		}
	}
}

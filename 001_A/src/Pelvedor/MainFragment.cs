/*
 * Hosts an Android WebView that shows HTML supplied by the app and passes calls between native
 * code and page script. OnCreate reuses or creates a WebViewHost, and OnAppLoading sets up the
 * WebView (possibly a preloaded one), wires the "AM" JavaScript interface and the chrome and web
 * clients, then loads the HTML. OnHidden and OnShown drive Pause and Resume, which use the
 * applicationPaused and resumeEventFired flags so each step runs once per transition.
 * CallJavaScriptFunction posts script to the main thread and can block on a shared static event
 * until JSCallback holds a reply. In native template mode, two FeatureManager flags are saved when
 * the view is created and restored when it is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor.Interfaces;
using Pelvedor.Models;
using Pelvedor.Widgets.DataList;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	[FragmentInfo ("286C0035-E6A2-4001-8E2E-A436C3307B25", "CustomJS")]
	[LayoutResource (2130903088)]
	[RootViewResource (2131427465)]
	[BindFL ("CustomJS", 0, "default")]
	[BindFL ("PhoneGap")]
	internal sealed class MainFragment : BaseFragment, IWebHost, ICustomWebViewHost, IItemSupportMultiSelection, ICanGoBack
	{
		/// <summary>
		/// Set to null at the end of teardown in OnDestroyView, after which LoadHtml returns
		/// without doing anything.
		/// </summary>
		private global::Android.Webkit.WebView webview_;
		private string localImagesPath = string.Empty;

		public MainFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public MainFragment ()
		{
		}

		#region Binding utilities

		[BindSR (2131427465)]
		protected global::Android.Webkit.WebView webview {
			get { return this.webview_; }
			set { this.webview_ = value; }
		}
		#endregion

		internal WebViewHost Host { get; set; }

		internal IWebHost Browser { get; set; }

		public override void OnCreate (global::Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// Takes the host of an earlier MainFragment found under the same "mtag" value, so the
			// WebView host outlives re-creation of the fragment; a new host is made only when none
			// was found and none was already assigned.
			var previous = FeatureManager.GetPreviousFragment <MainFragment> (this ["mtag"]);
			if (previous != null)
				this.Host = previous.Host;
			else if (this.Host == null)
				this.Host = new WebViewHost (this);
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			if (this.Host != null) {
				this.Host.Show ();
				this.NoHardwareAccelerationForWebView ();
			}

			if (this.IsNativeTemplate) {
				((WrapperActivity)this.Activity).OnMainFragmentCreated ();
				this.ActionBarSpinnerAdapter.SetSelectedPosition (0);
				// The saved values are written back in OnDestroyView, so this block and the one
				// there must run in pairs.
				this.savedKeepScreenOn = FeatureManager.KeepScreenOn;
				this.savedWebViewMode = FeatureManager.WebViewMode;
				FeatureManager.KeepScreenOn = true;
				FeatureManager.WebViewMode = true;
			}
		    this.webview.Focusable = true;
            this.webview.FocusableInTouchMode = true;
            // Attached here and detached in OnDestroyView before the view is released.
            this.webview.KeyPress += this.OnKeyPress;
		}


		public override void OnHidden ()
		{
			base.OnHidden ();
			FeatureManager.ApplicationResumed = true;
			this.Pause ();
		}
		public override void OnShown ()
		{
			base.OnShown ();
			this.Resume ();
		}
		private bool applicationPaused;
		private bool resumeEventFired;
		private bool isPageLoaded;
		private string lastHtml;

		internal void Pause ()
		{
			// Does nothing while the WebView is visible to the user; the flag makes repeated calls
			// no-ops until Resume clears it.
			if (this.webview.IsVisibleToUser () || this.applicationPaused)
				return;
			this.applicationPaused = true;
			this.webview.OnPause ();
			this.Host.Pause ();
		}

		internal void Resume ()
		{
			// Only the first call notifies the host and reloads; LoadHtml with a null html replays
			// lastHtml.
			if (!this.resumeEventFired) {
				this.resumeEventFired = true;
				this.Host.Resume ();
				this.LoadHtml (null, null);
			}
			if (this.applicationPaused) {
				this.applicationPaused = false;
				if (!this.webview.IsVisibleToUser ()) {
					this.Host.Restore ();
					this.webview.OnResume ();
				}
			}
		}

		public override void OnDestroyView ()
		{
			if (this.webview != null) {
				// Teardown runs only when the WebView is not visible to the user; any exception is
				// logged, and Host.Destroy below still runs.
				if (!this.webview.IsVisibleToUser ()) {
					try {
						this.webview.KeyPress -= this.OnKeyPress;
						var parent = this.webview.RemoveFromParent ();
						this.webview.StopLoading ();
						if ((int)Build.VERSION.SdkInt < 18) { // < android.os.Build.VERSION_CODES.JELLY_BEAN_MR2
							this.webview.ClearView ();
						}
						this.webview.SetWebChromeClient (null);
						this.webview.SetWebViewClient (null);
                        if ((int)Build.VERSION.SdkInt < 19) { // < android.os.Build.VERSION_CODES.KITKAT
                            this.webview.FreeMemory ();
						}
						this.webviewClient.Dispose ();
						this.webview.ReleaseView ();
						this.webview = null;
					} catch (Exception ex) {
						Trace.Error ("*** !!! exception when destroying webview: {0}", ex.ToString ());
					}
				}
			}

			this.Host.Destroy ();

			if (this.IsNativeTemplate) {
				((WrapperActivity)this.Activity).OnMainFragmentDestroyed ();
				if (this.ActionBarSpinnerAdapter != null) {
					this.ActionBarSpinnerAdapter.SetSelectedPosition (this.ApplicationItem.State.PositionY);
				}
				FeatureManager.KeepScreenOn = this.savedKeepScreenOn;
				FeatureManager.WebViewMode = this.savedWebViewMode;
			}

			base.OnDestroyView ();
		}

		private void OnKeyPress (object sender, View.KeyEventArgs e)
		{
			// Starts unhandled so other keys, and Back with no history, pass on to the app.
			e.Handled = false;
			if (e.KeyCode == Keycode.Back) {
			    if (e.Event.Action == KeyEventActions.Down) {
                    if (this.webview.CanGoBack ()) {
                        var history = this.webview.CopyBackForwardList ();
                        int i = history.CurrentIndex;
                        // Steps back one entry at a time, skipping entries that are about:blank,
                        // until a real page is reached or history runs out. The event
                        // is left unhandled when only blank pages remain, so the back key falls
                        // through to the app.
                        while (--i >= 0 && ! e.Handled) { // till has back history
                            // Example: current index 2, index 1 about:blank, index 0 a page: i=1
                            // calls GoBack and stays unhandled, then i=0 calls GoBack and marks it
                            // handled, so two GoBack calls are made.
                            var url = history.GetItemAtIndex (i).Url;
                            this.webview.GoBack ();
                            if (url != "about:blank") {
                                e.Handled = true;
                            }
                        }
                    }
                }
			}
		}

		private void SetupWebView (string html, object preloadedWebView)
		{
			// A preloaded WebView replaces the layout's view only when IsWebViewLoadData is set,
			// and the old view is detached first.
			if (this.IsWebViewLoadData) {
				if (preloadedWebView != null) {
					if (this.webview != null)
						this.webview.RemoveFromParent ();
					this.webview = (global::Android.Webkit.WebView)preloadedWebView;
					this.PrepareView (this.webview);
				}
			}
            // https://developer.android.com/guide/webapps/webview.html
            this.webview.Settings.SetSupportZoom (false); // no zoom
		    this.webview.Settings.JavaScriptEnabled = true;
		    this.webview.Settings.JavaScriptCanOpenWindowsAutomatically = false;
		    this.webview.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
            this.webview.Settings.MinimumFontSize = 10;
		    this.webview.Settings.DefaultFixedFontSize = 14;
		    this.webview.Settings.DefaultFontSize = 14;
		    // When the host scales the viewport, wide viewport and overview mode are both turned
		    // off.
		    this.webview.Settings.UseWideViewPort = !this.Host.ScaleViewport; // For setting viewport: width=device-width
		    this.webview.Settings.LoadWithOverviewMode = !this.Host.ScaleViewport;
		    this.webview.Settings.DomStorageEnabled = true;

			this.JSCallbackInstance = new JSCallback ();
			// The page reaches this object as "AM"; CallJavaScriptFunction reads its reply field
			// after the script runs.
			this.webview.AddJavascriptInterface (this.JSCallbackInstance, "AM");

			this.webviewChromeClient = new CSJChromeClient ();
			this.webviewChromeClient.webview = this.webview;
			this.webviewClient = new CSJWebViewClient ();
			this.webviewClient.host = this.Host;
			this.webviewClient.webview = this.webview;
            // The handler sets isPageLoaded, which CallJavaScriptFunction requires before it runs
            // any script.
            this.webviewClient.OnFinished += this.OnWebClientFinished;
            this.webview.SetWebChromeClient (this.webviewChromeClient);
			this.webview.SetWebViewClient (this.webviewClient);

			// ClearSelectedItems and SetApplicationItem send script through Browser, so they
			// depend on this assignment.
			this.Browser = this;

			this.LoadHtml (html, null);
		}
        private void OnWebClientFinished  ()
        {
            FeatureManager.ApplicationResumed = false;
            this.isPageLoaded = true;
        }

		private JSCallback JSCallbackInstance;
	    private CSJChromeClient webviewChromeClient;
		private CSJWebViewClient webviewClient;
		private bool savedKeepScreenOn;
		private bool savedWebViewMode;

		/// <summary>
		/// Created once and stored in a static field that every instance shares.
		/// </summary>
		private static Action refresh_delegate;
		private void Refresh ()
		{
			if (refresh_delegate == null)
				refresh_delegate = delegate {
					FeatureManager.ShowApplicationItem (null, null, false);
				};
			FeatureManager.RunOnMainThread (refresh_delegate);
		}

		/// <summary>
		/// Shared by all instances: CallJavaScriptFunction resets it and then waits until it is
		/// signaled or the timeout passes.
		/// </summary>
		internal static AutoResetEvent AsyncAutoResetEvent;

		public void LoadHtml (string html, string mimeType = null)
		{
			if (this.webview == null)
				return;
			// A null html means replay: the last stored HTML is loaded again, and if none was ever
			// stored the call logs and returns without loading.
			if (html == null) {
				this.PrepareDynamicUrls (this.Host.DynamicUrls);
				html = this.lastHtml;
				if (html == null) {
					Trace.Info (StringTable.Get (184470), StringTable.Get (184487));
					return;
				}
			} else {
				this.lastHtml = html;
			}
			// A null or empty type, or one equal to the default ignoring case, maps to the
			// default; any other type passes through unchanged.
			bool isDefaultMimeType = string.IsNullOrEmpty (mimeType) || mimeType.Equals (StringTable.Get (117779), StringComparison.OrdinalIgnoreCase);
			this.webview.LoadDataWithBaseURL (this.Host.BaseUrl, html, isDefaultMimeType ? StringTable.Get (117779) : mimeType, StringTable.Get (117847), null);
		}

		private void PrepareDynamicUrls (string[] urls)
		{
		}

		public string CallJavaScriptFunction (string jsFunction, bool waitForResult = false, int timeOutResponse = 1000)
		{
			// Before the page has finished loading, no script runs and an empty string is
			// returned.
			if (!this.isPageLoaded)
				return string.Empty;
			if (waitForResult) {
				if (AsyncAutoResetEvent == null)
					AsyncAutoResetEvent = new AutoResetEvent (false);
				AsyncAutoResetEvent.Reset ();
			}
			// Cleared so an earlier answer is not returned; if nothing arrives before the timeout,
			// the result is null, and without waiting it is whatever reply holds when the method
			// returns.
			this.JSCallbackInstance.reply = null;
			FeatureManager.RunOnMainThread (delegate {
				// If window.AM_CB exists the text is evaluated directly; otherwise it is wrapped
				// into a function stored as window.AM_CB and not run now. Example: "f()" becomes
				// "javascript:window.AM_CB ? f() : window.AM_CB = function(){ f() }", since
				// doubled braces escape the format.
				this.webview.LoadUrl (string.Format ("javascript:window.AM_CB ? {0} : window.AM_CB = function(){{ {0} }}", jsFunction));
			});
			if (waitForResult) {
				// The timeout is in milliseconds.
				AsyncAutoResetEvent.WaitOne (timeOutResponse);
			}
			return this.JSCallbackInstance.reply;
		}

		public Task<string> CallJavaScriptFunctionAsync (string jsFunction)
		{
			// Runs the blocking variant on a thread-pool thread with a 1000 ms wait, so the
			// caller's thread is not held.
			return Task.Run (() => this.CallJavaScriptFunction (jsFunction, true, 1000));
		}

		public void SendMessage (string body)
		{
			// Empty subject, with one recipient read from AppSettings.
			ShareManager.Current.Mail.Compose (string.Empty, body, new [] { AppSettings.Values [StringTable.Get (184556)] }, null, false);
		}

		private void NoHardwareAccelerationForWebView ()
		{
			try {
				// API 16 and up: black with alpha 1 of 255 and no layer; API 11 to 15: transparent
				// with a software layer; below 11: only a transparent background. Any exception is
				// ignored.
				if ((int)Build.VERSION.SdkInt >= 11) {
					if ((int)Build.VERSION.SdkInt >= 16) {
						this.webview.SetBackgroundColor (new Color (0, 0, 0, 1));
						if (this.webview.LayerType != LayerType.None)
							this.webview.SetLayerType (LayerType.None, null);
					} else {
						this.webview.SetBackgroundColor (Color.Transparent);
						if (this.webview.LayerType != LayerType.Software)
							this.webview.SetLayerType (LayerType.Software, null);
					}
				} else {
					this.webview.SetBackgroundColor (Color.Transparent);
				}
			} catch {
			}
		}

		internal bool IsNativeTemplate {
			// Kept as a string in the fragment's keyed values and parsed back on each read.
			get { return this ["HasNativeTemplate"].ParseBoolean (); }
			set { this ["HasNativeTemplate"] = value.ToString (); }
		}

		internal bool HasSelectedItems {
			get {
				return this.cachedSelectedItems != null && this.cachedSelectedItems.Count > 0;
			}
		}

		internal bool IsWebViewLoadData {
			// Only the value 1 enables it.
			get { return this ["IsWebViewLoadData"].ParseInt8 () == 1; }
		}

		internal void OnViewContentChanged (MainFragment page)
		{
		}

		internal void OnAppLoading (string html)
		{
			object preloadedWebView = this.IsWebViewLoadData ? FeatureManager.TakePreloadedWebView (this) : null;
			this.SetupWebView (html, preloadedWebView);
		}

		#region ItemSupportMultiSelection

		internal void FireSelectedItemChanged ()
		{
			FeatureManager.RunOnMainThread (FireSelectedItemChangedImpl);
		}
		private void FireSelectedItemChangedImpl ()
		{
			this.Refresh ();
		}

		internal void ClearSelectedItems ()
		{
			// Dropping the cache makes the next SelectedItems read rebuild it from the current
			// list data.
			this.cachedSelectedItems = null;

			// The page is told to clear its selection only when list data exists and Browser has
			// been set.
			IList items = this.SelectedItems;
			if (items != null)
				if (this.Browser != null)
					this.Browser.CallJavaScriptFunction (string.Format ("browser.clearSelection ();"), false, 1000);
		}

		public void BindData (ApplicationItem applicationItem, QueryParameters parameters)
		{
			// A null parameters argument is treated as empty.
			var par = parameters ?? QueryParameters.Empty;
			var hasError = par.Keys.Any (key => key.StartsWith ("error"));
			if (par.ContainsKey ("localImages")) {
				this.localImagesPath = this [""];
			}
			if (par.ContainsKey ("pullToRefresh")) {
				// Always passes true, since the key is known to be present.
				this.Host.ShowPullRefresh (par.ContainsKey ("pullToRefresh"));
			}
		}

		private ReadOnlyCollection<CMSListContent> cachedSelectedItems;
		public IList SelectedItems {
			get {
				var listdata = this.ApplicationItem.GetListData ();
				if (listdata != null) {
					// Built once from the ungrouped result, or as an empty collection when there
					// is none, and kept until ClearSelectedItems; null is returned when there is
					// no list data.
					if (this.cachedSelectedItems == null) {
						if (listdata.UnGroupedResult != null)
							this.cachedSelectedItems = new ReadOnlyCollection <CMSListContent> (listdata.UnGroupedResult);
						else
							this.cachedSelectedItems = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
					}
					var items = this.cachedSelectedItems;
					if (items != null)
						return items;
				}
				return null;
			}
		}
		public object SelectedItemContainer {
			get { return this.FragmentView; }
		}

		public ApplicationItem SelectedApplicationItem (object item)
		{
			// Items that are not CMSListContent log a warning and give null; a detail item is made
			// only when the application item declares a CSJViewFragment type.
			Guard.NotNull ("item", item);
			var content = item as CMSListContent;
			if (content == null) {
				Trace.Warning ("bad item: not a CMSListContent !!!");
				return null;
			}
			var detailFragmentType = this.ApplicationItem.GetFragmentType (typeof(CSJViewFragment), false);
			if (detailFragmentType != null)
				return detailFragmentType.Create (this.FragmentView, content, null);
			return null;
		}

		public void SetApplicationItem (ApplicationItem applicationItem)
		{
			this.ApplicationItem = applicationItem;

			var browser = this.Browser;
			var format = "AM.JSON.push({0});";
			// Serializes only the listed keys of the fragment view, which the page then receives
			// through AM.JSON.push.
			var json = JSONHelper.ParseJToken (this.FragmentView, new [] {
				"appId",
				"routeId",
				"fragmentId",
				"properties",
				"dates",
				"content",
				"avatarId"
			});

			// Sent without waiting; if the page has not loaded yet, the push is skipped.
			var result = browser.CallJavaScriptFunction (string.Format (format, json.ToString (Formatting.Indented)), false, 1000);
		}

		#endregion
	}
}

/*
 * Runs a widget that shows HTML content in an Android WebView and lets the page and native code
 * call each other. OnCreate takes the shared CustomJSHost from a referenced parent widget, or
 * creates one. InitializeBrowser configures the WebView, registers the `_AMCallback` bridge and
 * loads content. Scripts can run only after the page client reports a finished load. OnShow and
 * OnHide drive Resume and Pause. Next/previous navigation reads items from the parent data list
 * and pushes changes to the page as `App.trigger` events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor.UI;
using Pelvedor.Core;
using Pelvedor.Core.Base;
using Pelvedor.Widgets.DataList;
using MitaDex;
using Pelvedor.UI;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	[AMLayout(Resource.Layout.cjs_layout)]
	[AMRootID(Resource.Id.WebViewRoot)]
	[Widget("PhoneGap")]
	[Widget("CustomJS", SizeType.RatioBased, "default")]
	[PelvedorID("286C0035-E6A2-4001-8E2E-A436C3307B25", "CustomJS")]
	class CustomJSViewController : WidgetBase, ICustomJSBrowser, ISupportsLiveUpdate, IAMNextPrevious, IAMUpdateable
	{
		/// <summary>
		/// Bridge object registered as `_AMCallback`; ExecuteScript reads the value the page passes
		/// to its SetReply.
		/// </summary>
		private JSCallback js;
		/// <summary>
		/// Copied from the "publishedproperties" property when an update changes
		/// "a.PublishedProperties".
		/// </summary>
		private string lastProps = string.Empty;
		private CSJChromeClient chromeClient;
		private CSJWebViewClient webViewClient;
		private bool previousFullScreenState;
		private bool previousAllowRotationState;
		/// <summary>
		/// False until the first Resume, which starts the host and loads the page once.
		/// </summary>
		private bool isLoaded;
		private bool isPaused;
		/// <summary>
		/// Set only when the page client reports a finished load; until then ExecuteScript returns
		/// an empty string without running anything.
		/// </summary>
		private bool canExecute;
		/// <summary>
		/// Last non-null content given to LoadPage, reused when LoadPage is called with null to
		/// refresh.
		/// </summary>
		private string lastContent;
		/// <summary>
		/// Static, so every instance shares one reply signal; ExecuteScript resets it before each
		/// waiting call.
		/// </summary>
		internal static AutoResetEvent jsReplyEvent;
		/// <summary>
		/// Lazily built cache of the parent list's items, cleared by UpdateCurrentCollection.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> collection;
		private bool unparking;

		[AMLayoutID(Resource.Id.WebViewRoot)]
		protected global::Android.Webkit.WebView webview { get; set; }

		public CustomJSViewController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public CustomJSViewController()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The "customjs.host" property names another instance whose host is shared; otherwise
			// an existing host is kept or a new one is made.
			var parent = UIManager.GetReference<CustomJSViewController>(this["customjs.host"]);
			if (parent != null)
			{
				Host = parent.Host;
			}
			else
			{
				Host = Host ?? new CustomJSHost(this);
			}
		}

		public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			if (Host != null)
			{
				Host.StartApp();
				FixTransparancyBug();
			}

			if (HideNavigationBar)
			{
				(this.Activity as BaseActionBarActivity).HideActionBar();
				this.View.SetContentMargin(0);

				// Saves the full-screen and rotation flags so OnDestroyView can restore them after
				// forcing both on.
				this.previousFullScreenState = UIManager.FullScreen;
				this.previousAllowRotationState = UIManager.AllowRotation;
				UIManager.FullScreen = true;
				UIManager.AllowRotation = true;
			}

			this.webview.Focusable = true;
			this.webview.FocusableInTouchMode = true;
			this.webview.KeyPress += HandleKeyPress;
		}

		public override void OnHide()
		{
			base.OnHide();
			UIManager.NavigationGesturesEnabled = true;

			Pause();
		}

		public override void OnShow()
		{
			base.OnShow();
			Resume();
		}

		internal void Pause()
		{
			// Returns early if the view is destroyed or already paused, so repeated OnHide calls
			// pause the host only once.
			if (webview.IsDestroyed() || isPaused)
				return;

			isPaused = true;
			webview.OnPause();
			Host.Pause();
		}

		internal void Resume()
		{
			// The first Resume loads the page through LoadPage(null), which reuses lastContent and
			// aborts if none has been set.
			if (!isLoaded)
			{
				isLoaded = true;
				Host.Start();

				LoadPage(null);
			}

			// On the first show isPaused is still false, so only the load above runs and host and
			// WebView are not resumed.
			if (isPaused)
			{
				isPaused = false;
				if (!webview.IsDestroyed())
				{
					Host.Resume();
					webview.OnResume();
				}
			}
		}

		public override void OnDestroyView()
		{
			if (this.webview != null && !this.webview.IsDestroyed())
			{
				try
				{
					webview.KeyPress -= HandleKeyPress;
					this.webview.RemoveFromParent();
					this.webview.StopLoading();
					// ClearView runs only below API 18 and FreeMemory only below API 19.
					if ((int)Build.VERSION.SdkInt < 18)
						this.webview.ClearView();
					this.webview.SetWebChromeClient(null);
					this.webview.SetWebViewClient(null);
					if ((int)Build.VERSION.SdkInt < 19)
						this.webview.FreeMemory();
					this.webViewClient.Dispose();
					this.webview.Destroy();
					this.webview = null;
				}
				catch (Exception ex)
				{
					Log.Error("Error disposing JS webview: {0}", ex);
				}
			}

			// Runs even when tearing down the WebView threw, because the exception is only logged.
			Host.Shutdown();


			if (HideNavigationBar)
			{
				(this.Activity as BaseActionBarActivity).ShowActionBar();
				if (this.View != null)
				{
					this.View.SetContentMargin(this.ApplicationItem.Style.ContentTopMargin);
				}


				UIManager.FullScreen = this.previousFullScreenState;
				UIManager.AllowRotation = this.previousAllowRotationState;
			}

			base.OnDestroyView();
		}

		void HandleKeyPress(object sender, View.KeyEventArgs e)
		{
			e.Handled = false;
			// Walks back through WebView history one entry at a time until the page it lands on is
			// not about:blank. If every earlier entry is blank, all are passed and the event stays
			// unhandled, so the back press reaches the app.
			if (e.KeyCode == Keycode.Back && e.Event.Action == KeyEventActions.Down)
				if (this.webview.CanGoBack())
				{
					var pages = this.webview.CopyBackForwardList();
					int currentIndex = pages.CurrentIndex;
					while ((currentIndex -= 1) >= 0 && !e.Handled)
					{
						// The item checked is the decremented index, i.e. the page landed on
						// after this GoBack. With CurrentIndex 3, the first pass checks index 2.
						var item = pages.GetItemAtIndex(currentIndex);
						var url = item.Url;
						this.webview.GoBack();
						if (url != "about:blank")
							e.Handled = true;
					}
				}
		}

		void HandlePageLoaded()
		{
			// Subscribed to the page client's finished-load event; from here on scripts may be
			// executed.
			UIManager.NavigationGesturesEnabled = false;
			this.canExecute = true;
		}

		public void LoadPage(string content, string mimetype = null)
		{
			if (this.webview == null)
				return;

			// If refreshing there is no page content
			// re-use previous page content
			if (content == null)
			{
				this.ClearWebCache(this.Host.DynamicUrls);
				content = this.lastContent;
				if (content == null)
				{
					Log.InfoWithCategory("CustomJS", "Abort: No content to refresh with.");
					return;
				}
			}
			else
				this.lastContent = content;

			// A null or empty mime type, or any casing of "text/html", loads as "text/html"; any
			// other mime type is passed through. The host's base URL resolves relative links.
			var isHtml = string.IsNullOrEmpty(mimetype) || mimetype.Equals("text/html", StringComparison.OrdinalIgnoreCase);
			this.webview.LoadDataWithBaseURL(this.Host.BaseUrl, content, isHtml ? "text/html" : mimetype, "UTF-8", null);
		}

		void ClearWebCache(string[] urls)
		{
		}

		public string ExecuteScript(string script, bool waitForReply = false, int timeOut = 1000)
		{
			if (!canExecute)
				return string.Empty;

			if (waitForReply)
			{
				if (jsReplyEvent == null)
					jsReplyEvent = new AutoResetEvent(false);

				jsReplyEvent.Reset();
			}

			// The script is wrapped as the argument of `_AMCallback.SetReply`, so it must be a
			// JavaScript expression. Its value becomes the reply. The reply is cleared first so a
			// stale value is not returned.
			this.js.reply = null;
			UIManager.Execute(()=>{
				webview.LoadUrl(string.Format("javascript:window._AMCallback.SetReply({0})", script));
			});

			// Blocks the calling thread for up to timeOut milliseconds (default 1000). Without
			// waiting, the reply read next is whatever has been set since it was cleared.
			if (waitForReply)
				jsReplyEvent.WaitOne(timeOut);

			return this.js.reply;
		}

		public Task<string> ExecuteScriptAsync(string script)
		{
			// Runs the blocking wait on the thread pool so the caller is not held for the timeout.
			return Task.Run<string>(() =>
			{
				return this.ExecuteScript(script, waitForReply: true);
			});
		}

		public void ShowAlert(string message)
		{
			AppData.Services.IUIService.ShowAlertMessage(string.Empty, message, new string[] { L.S["OK"] }, null);
		}

		void FixTransparancyBug()
		{
			try
			{
				if ((int)Build.VERSION.SdkInt >= 11)
				{
					// Previously hardware acceleration was disabled for a number of apps
					// The reason for this might be a transparency bug in early versions of Android 
					// Now we try using a custom color with transparency to enable hardware acceleration

					// Set to native (no layer)
					if ((int)Build.VERSION.SdkInt >= ((int)BuildVersionCodes.JellyBean))
					{
						// Color takes red, green, blue and alpha here, giving black with alpha 1
						// out of 255; the layer is set to none.
						this.webview.SetBackgroundColor(new global::Android.Graphics.Color(0, 0, 0, 1));
						if (this.webview.LayerType != global::Android.Views.LayerType.None)
						{
							this.webview.SetLayerType(global::Android.Views.LayerType.None, null);
						}
					}
					// Set to software
					else
					{
						// API 11 up to but not including JellyBean uses a fully transparent
						// background with a software layer. Below 11 only the background is set.
						// Any exception is swallowed.
						this.webview.SetBackgroundColor(Color.Transparent);
						if (this.webview.LayerType != global::Android.Views.LayerType.Software)
						{
							this.webview.SetLayerType(global::Android.Views.LayerType.Software, null);
						}
					}
				}
				else
				{
					this.webview.SetBackgroundColor(Color.Transparent);
				}
			}
			catch
			{
			}
		}

		internal CustomJSHost Host { get; set; }

		internal ICustomJSBrowser Browser { get; set; }

		internal bool HideNavigationBar
		{
			// Stored as a string in the widget's property bag and parsed with Global.DBBool.
			get { return Global.DBBool(this["HideNavigationBar"]); }
			set { this["HideNavigationBar"] = value.ToString(); }
		}

		internal bool IsDataReady
		{
			// True only after CurrentCollection has cached a non-empty list.
			get { return this.collection != null && this.collection.Count > 0; }
		}

		internal bool CacheWebView
		{
			// When true, InitializeBrowser reuses a parked WebView from UIManager instead of the
			// layout's own.
			get { return Global.DBInt(this["CacheBehaviour"]) == (int)Pelvedor.Editor.CacheModes.Permanently; }
		}

		#region dynamic navigation

		public virtual IList CurrentCollection
		{
			get
			{
				var list = this.ApplicationItem.GetParentDataSource();

				if (list != null)
				{
					// Once cached, the list is reused until UpdateCurrentCollection clears it. A
					// parent data source with no UnGroupedResult gives an empty list, while no
					// data source gives null.
					if (this.collection == null)
					{
						if (list.UnGroupedResult != null)
						{
							this.collection = new ReadOnlyCollection<CMSListContent>(list.UnGroupedResult);
						}
						else
						{
							this.collection = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
						}
					}

					return this.collection;
				}
				else
				{
					return null;
				}
			}
		}

		public virtual object CurrentItem
		{
			get { return this.ActiveCMSListContentItem; }
		}

		public virtual ApplicationItem MakeSiblingApplicationItem(object newCurrentItem)
		{
			Arg.NotNull("newCurrentItem", newCurrentItem);

			// Returns null, not an exception, when the item is not a CMSListContent or no
			// DLController parent exists.
			var newCMSItem = newCurrentItem as CMSListContent;

			if (newCMSItem == null)
			{
				Log.Warning("Could not cast the new content item to type CMSListContent");
				return null;
			}

			var list = DataManager.FindParentOfControllerType(this.ApplicationItem, typeof(Pelvedor.Widgets.DLController));

			if (list != null)
			{
				return DataManager.CreateCmsSiblingView(list, this.ActiveCMSList, newCMSItem);
			}

			return null;
		}

		public virtual void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			this.ApplicationItem = newItem;
			// Sends the new active item as indented JSON, without the listed bookkeeping fields.
			// The call does not wait, so if the page has not finished loading the event is
			// dropped.
			this.Browser.ExecuteScript(string.Format("window.App.trigger('currentItemChanged', {0});", ActiveCMSListContentItem.ToJson(new string[] { "applicationid", "timestamp", "modifiedon", "modifiedby", "createdon", "createdby", "aminternalparentid" }).ToString(Newtonsoft.Json.Formatting.Indented)));
		}
		#endregion

		#region Update from backend

		void FireBackButtonClicked()
		{
			Host.CallClient("AM.trigger('back')");
		}

		internal void MoveBrowserTo(CustomJSViewController other)
		{
		}

		internal void InitializeBrowser(string loadpage)
		{
			// A null second argument makes InitializeBrowserInternal keep the WebView from the
			// layout.
			InitializeBrowserInternal(loadpage, CacheWebView ? UIManager.UnparkWebView(this) : null);
		}

		internal void GoBack()
		{
			// Navigates back in the app through UIManager.Back, not back in WebView history;
			// InternalGoBack dispatches through UIManager.Execute a second time.
			UIManager.Execute(() =>
			{
				InternalGoBack();
			});
		}

		internal void UpdateCurrentCollection()
		{
			// Clearing the cache first makes the CurrentCollection read below rebuild it from the
			// current data source before the page is told records changed.
			this.collection = null;

			if (this.CurrentCollection != null && this.Browser != null)
			{
				this.Browser.ExecuteScript(string.Format("window.App.trigger('recordsChanged');"));
			}
		}

		void InternalGoBack()
		{
			UIManager.Execute(() =>
			{
				UIManager.Back();
			});
		}

		object previous = null;

		void InitializeBrowserInternal(string loadpage, object previous)
		{
			// A parked WebView replaces the layout one and is added to this view; the settings
			// below are then reapplied to whichever view is in use.
			if (CacheWebView && previous != null)
			{
				if (this.webview != null)
				{
					this.webview.RemoveFromParent();
				}

				this.webview = (global::Android.Webkit.WebView)previous;

				this.AddView(this.webview);
			}

			this.webview.Settings.SetSupportZoom(false);
			this.webview.Settings.JavaScriptEnabled = true;
			this.webview.Settings.JavaScriptCanOpenWindowsAutomatically = false;
			this.webview.ScrollBarStyle = ScrollbarStyles.InsideOverlay;

			this.webview.Settings.MinimumFontSize = 10;
			this.webview.Settings.DefaultFixedFontSize = 14;
			this.webview.Settings.DefaultFontSize = 14;

			// Wide viewport and overview mode are off when the host asks for viewport scaling, and
			// on otherwise.
			this.webview.Settings.UseWideViewPort = !this.Host.ScaleViewport;
			this.webview.Settings.LoadWithOverviewMode = !this.Host.ScaleViewport;
			this.webview.Settings.DomStorageEnabled = true;

			this.js = new JSCallback();
			this.webview.AddJavascriptInterface(this.js, "_AMCallback");

			this.chromeClient = new CSJChromeClient { WebView = this.webview };
			this.webViewClient = new CSJWebViewClient { host = this.Host, webview = this.webview };
			// Without this handler canExecute stays false and every ExecuteScript returns empty.
			this.webViewClient.OnFinished += this.HandlePageLoaded;

			this.webview.SetWebChromeClient(this.chromeClient);
			this.webview.SetWebViewClient(this.webViewClient);

			this.Browser = this;

			// A null loadpage goes through the refresh path and loads lastContent if any.
			this.LoadPage(loadpage);
		}

		#endregion

		public void PerformUpdate(ApplicationItem target, PropertyBag changes)
		{
			bool styleChanged = (changes ?? PropertyBag.Empty).Keys.Any(key => key.StartsWith("a."));
			if (changes != null && changes.ContainsKey("a.PublishedProperties"))
			{
				lastProps = this["publishedproperties"];
			}
			// Host.Reload always receives true here, since it is reached only when "a.src" is
			// present.
			if (changes != null && changes.ContainsKey("a.src"))
			{
				Host.Reload(changes.ContainsKey("a.src"));
			}
		}
	}
}

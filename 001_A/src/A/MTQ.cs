/*
 * Hosts an Android WebView inside a fragment. It loads HTML strings through LoadDataWithBaseURL
 * and runs JavaScript by posting a URL to LoadUrl, then reads the answer from a JavaScript
 * interface object. OnCreate shares or creates the Host. OnViewCreated configures rendering and,
 * when bj_ is set, overrides two global OG flags that OnDestroyView restores. KCC and XCC pause
 * and resume through IIC and TIC, with the started and paused flags keeping each transition
 * one-shot. SetupWebView installs settings and clients before loading content, and PWC stays inert
 * until the page-finished callback has fired. APC lazily caches list items under the HM lock, and
 * RIC clears that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Pelvedor;
using Pelvedor.Widgets.DataList;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace A
{
	[AXQ("286C0035-E6A2-4001-8E2E-A436C3307B25", "CustomJS")]
	[UXQ("CustomJS", 0, "default")]
	[Pelvedor.UI.AMLayout(2130903088)]
	[Pelvedor.UI.AMRootID(Pelvedor.Resource.Id.webview)]
	[UXQ("PhoneGap")]
	internal sealed class MTQ : MV, ZTQ, QTQ, VQQ, DS
	{
		private JSCallback jsCallback;
		private CSJChromeClient chromeClient;
		private CSJWebViewClient webViewClient;
		/// <summary>
		/// Copies of OG.d_ and OG.e_ taken in OnViewCreated just before they are forced true,
		/// written back in OnDestroyView so the globals return to their prior values.
		/// </summary>
		private bool savedFlagD, savedFlagE;

		/// <summary>
		/// started makes the first TIC call run Host.CC and a reload exactly once; paused stops IIC
		/// and TIC from repeating OnPause or OnResume.
		/// </summary>
		private bool started, paused = false;

		/// <summary>
		/// Set only by OnPageFinished; until then PWC returns an empty string without running any
		/// script.
		/// </summary>
		private bool pageReady = false;

		private string customValue = string.Empty;

		/// <summary>
		/// Last non-null content given to LWC, replayed when LWC is called with null, as TIC does
		/// on first start.
		/// </summary>
		private string lastContent;
		/// <summary>
		/// Static, so every instance shares it; PWC resets it before queuing a script and then
		/// blocks on it for up to the timeout.
		/// </summary>
		internal static AutoResetEvent XNQ;
		/// <summary>
		/// Snapshot built lazily by APC and cleared by RIC, both while holding HM.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> items;
		private Android.Webkit.WebView webViewField;
		private VCB host;
		private ZTQ browser;
		/// <summary>
		/// Static delegate created on the first ScheduleReset and reused by every later call and
		/// instance.
		/// </summary>
		private static Action resetAction;

		public MTQ (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public MTQ ()
		{
		}

		[FGQ (Pelvedor.Resource.Id.webview)]
		protected Android.Webkit.WebView webview {
			get{ return webViewField; }
			set{ webViewField = value; }
		}

		internal VCB Host {
			get{ return host; }
			set{ host = value; }
		}

		internal ZTQ Browser {
			get{ return browser; }
			set{ browser = value; }
		}

		/// <summary>
		/// Stored as a string under a setting key; the getter converts it back with H.
		/// </summary>
		internal bool bj_ {
			get {
				return this [MGB.Q (184137)].H ();
			}
			set{ this [MGB.Q (184137)] = value.ToString (); }
		}

		/// <summary>
		/// False both when no snapshot exists yet and when the snapshot is empty.
		/// </summary>
		internal bool bk_ {
			get {
				if (this.items != null)
					return this.items.Count > 0;
				return false;
			}
		}

		/// <summary>
		/// True only when the setting converts to 1; it decides whether IIC fetches a cached view
		/// and SetupWebView adopts it.
		/// </summary>
		internal bool bl_ {
			get {
				return 1 == this [MGB.Q (184172)].amu ();
			}
		}

		public override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// An instance found through this lookup hands over its Host; otherwise a Host already
			// assigned is kept and a new one is created only if none exists.
			var existing = OG.AQ<MTQ> (this [MGB.Q (183933)]);
			if (existing != null) {
				Host = existing.Host;
			} else {
				Host = Host ?? new VCB (this);
			}
		}

		public override void OnViewCreated (View view, Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			if (Host != null) {
				Host.GC ();

				ConfigureRendering ();
			}

			if (bj_) {
				(Activity as PZQ).JIC ();

				((IY<DQQ>)this).IIC.I (0);

				// The values are saved before overriding so OnDestroyView can put them back.
				savedFlagD = OG.d_;
				savedFlagE = OG.e_;
				OG.d_ = true;
				OG.e_ = true;
			}

			// Focus is required so Back key events reach OnWebViewKeyPress.
			webview.Focusable = true;
			webview.FocusableInTouchMode = true;
			webview.KeyPress += OnWebViewKeyPress;
		}

		public override void KCC ()
		{
			base.KCC ();

			OG.f_ = true;
			IIC ();
		}

		public override void XCC ()
		{
			base.XCC ();

			TIC ();
		}

		internal void IIC ()
		{
			// Returns early when aay reports the view or when already paused, so repeated pauses
			// do nothing.
			if (Pelvedor.AndroidExtensions.aay (webview)
				|| paused
			)
				return;

			paused = true;

			webview.OnPause ();

			Host.MC ();
		}

		internal void TIC ()
		{
			if (!started) {
				started = true;

				Host.CC ();

				LWC (null);
			}

			// Resumes only after a pause; paused is cleared even when aay blocks Host.LC and
			// OnResume.
			if (paused) {
				paused = false;

				if (!Pelvedor.AndroidExtensions.aay (webview)) {
					Host.LC ();
					webview.OnResume ();
				}
			}
		}

		public override void OnDestroyView ()
		{
			if (webview != null) {
				if (
					!Pelvedor.AndroidExtensions.aay (webview)
				) {
					// Any exception during teardown is logged and swallowed, so Host.BC and the
					// flag restore below still run.
					try {
						webview.KeyPress -= OnWebViewKeyPress;

						var detached = webview.RemoveFromParent ();

						webview.StopLoading ();

						// ClearView runs only below API 18 and FreeMemory only below KitKat (API
						// 19).
						if ((int)Build.VERSION.SdkInt < 18)
							webview.ClearView ();
						
						webview.SetWebChromeClient (null);
						webview.SetWebViewClient (null);

						if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Kitkat)
							webview.FreeMemory ();

						webViewClient.Dispose ();

						Pelvedor.AndroidExtensions.R (webview);
						webview = null;
					} catch (System.Exception ex) {
						var entry = ERC.D (MGB.Q (183960), ex.ToString ());
					}
				}
			}

			Host.BC ();

			if (bj_) {
				(Activity as PZQ).FIC ();

				if (((IY<DQQ>)this).IIC != null)
					((IY<DQQ>)this).IIC.I (ApplicationItem.LN.I);

				OG.d_ = savedFlagD;
				OG.e_ = savedFlagE;
			}

			base.OnDestroyView ();
		}

		private void OnWebViewKeyPress (object sender, View.KeyEventArgs e)
		{
			// Every key starts unhandled, so only a Back press that actually navigates is
			// consumed.
			e.Handled = false;
			if (
				e.KeyCode == Keycode.Back
			) {
				if (e.Event.Action == KeyEventActions.Down) {
					if (webview.CanGoBack ()) {
						var history = webview.CopyBackForwardList ();
						int index = history.CurrentIndex;

						// Steps back one entry per loop and stops at the first URL that differs
						// from a fixed one; for example, with CurrentIndex 3 where entry 2 matches
						// and entry 1 does not, GoBack runs twice and the key is handled. Index 0
						// is never examined.
						while ((index -= 1) > 0 && !e.Handled) {
							var url = history.GetItemAtIndex (index).Url;
							webview.GoBack ();

							if (url != MGB.Q (117573)) {
								e.Handled = true;
							}
						}
					}
				}
			}
		}

		internal void IIC (MTQ other)
		{
		}

		internal void IIC (string html)
		{
			var content = html;
			object cachedView;
			if (bl_) {
				cachedView = OG.vy (this);
			}
			else {
				cachedView = null;
			}

			SetupWebView (content, cachedView);
		}

		private void SetupWebView (string content, object cachedView)
		{
			// The current view is detached and replaced by the cached one before any settings are
			// applied, so the configuration below targets the adopted view.
			if (bl_) {
				if (cachedView != null) {
					if (webview != null) {
						var detached = webview.RemoveFromParent ();
					}

					webview = (Android.Webkit.WebView)cachedView;

					HIC (webview);
				}
			}

			webview.Settings.SetSupportZoom (false);
			webview.Settings.JavaScriptEnabled = true;
			webview.Settings.JavaScriptCanOpenWindowsAutomatically = false;

			webview.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
			webview.Settings.MinimumFontSize = 10;
			webview.Settings.DefaultFixedFontSize = 14;
			webview.Settings.DefaultFontSize = 14;

			// Wide viewport and overview mode are enabled only when Host.ScaleViewport is false.
			webview.Settings.UseWideViewPort = !Host.ScaleViewport;
			webview.Settings.LoadWithOverviewMode = !Host.ScaleViewport;

			webview.Settings.DomStorageEnabled = true;

			// A fresh callback object is created on each setup; PWC reads its reply field.
			jsCallback = new JSCallback ();

			webview.AddJavascriptInterface (jsCallback, MGB.Q (184023));

			chromeClient = new CSJChromeClient { bm_ = webview };
			webViewClient = new CSJWebViewClient { host = Host, Q = webview };
			// OnFinished sets pageReady, which unlocks PWC.
			webViewClient.OnFinished += OnPageFinished;

			webview.SetWebChromeClient (chromeClient);
			webview.SetWebViewClient (webViewClient);

			// Browser points at this instance so RIC and JMC send their scripts through it.
			Browser = this;
			LWC (content);
		}

		private void OnPageFinished ()
		{
			OG.f_ = false;
			pageReady = true;
		}

		internal void OIC ()
		{
			OG.XQ (ResetOnUiThread);
		}

		private void ResetOnUiThread ()
		{
			ScheduleReset ();
		}

		private void ScheduleReset ()
		{
			if (resetAction == null)
				resetAction = ResetCurrentItem;
			OG.XQ (resetAction);
		}

		private static void ResetCurrentItem ()
		{
			OG.AQ (null, null, false);
		}

		/// <summary>
		/// A null Z replays lastContent and a non-null Z replaces it; when both are null, the call
		/// logs and loads nothing. The MIME type falls back to the default when Q is empty or
		/// matches it case-insensitively.
		/// </summary>
		public void LWC (string Z, string Q = null)
		{
			if (webview == null)
				return;
			
			if (Z == null) {
				PreloadUrls (Host.DynamicUrls);

				Z = lastContent;

				if (Z == null) {
					var entry = ERC.ZQ (MGB.Q (184046), MGB.Q (184063), new object[] { });
					return;
				}
			} else {
				lastContent = Z;
			}

			bool useDefaultMime = string.IsNullOrEmpty (Q) || Q.Equals (MGB.Q (117596), StringComparison.OrdinalIgnoreCase);

			webview.LoadDataWithBaseURL (Host.BaseUrl, Z, useDefaultMime ? MGB.Q (117596) : Q, MGB.Q (117664), null);
		}

		private void PreloadUrls (string[] urls)
		{
		}

		public string PWC (
			string script,
			bool waitForReply = false,
			int timeout = 1000
		)
		{
			// The reply is cleared before the script is posted; without waiting, the method
			// returns whatever reply holds immediately, which may be null.
			if (!pageReady)
				return string.Empty;

			if (waitForReply) {
				if (XNQ == null)
					XNQ = new AutoResetEvent (false);

				bool reset = XNQ.Reset ();
			}

			jsCallback.reply = null;

			OG.XQ (() => {
				webview.LoadUrl (string.Format (MGB.Q (588904), script));
			});

			if (waitForReply) {
				// The wait ends either when the event is signalled or after timeout milliseconds,
				// 1000 by default.
				bool signaled = XNQ.WaitOne (timeout);
			}

			return jsCallback.reply;
		}

		public Task<string> NWC (
			string script
		)
		{
			// Runs the blocking, waiting form of PWC on a thread-pool thread so the caller is not
			// held during the wait.
			return Task.Run (() => {
				return PWC (script, true);
			});
		}

		public void GWC (string text)
		{
			CJC.KFC.D.J (string.Empty, text, new string[] { L.S [MGB.Q (184132)] }, null, false);
		}

		private void ConfigureRendering ()
		{
			try {
				// API 16 and up gets a black colour with alpha 1 and no layer, API 11 to 15 gets
				// transparent with a software layer, and older versions get transparent only; any
				// exception is ignored.
				if ((int)Build.VERSION.SdkInt >= 11) {
					if ((int)Build.VERSION.SdkInt >= 16) {
						webview.SetBackgroundColor (new Android.Graphics.Color (0, 0, 0, 1));
						if (webview.LayerType != Android.Views.LayerType.None) {
							webview.SetLayerType (Android.Views.LayerType.None, null);
						}
					} else {
						webview.SetBackgroundColor (Android.Graphics.Color.Transparent);
						if (webview.LayerType != Android.Views.LayerType.Software) {
							webview.SetLayerType (Android.Views.LayerType.Software, null);
						}
					}
				} else {
					webview.SetBackgroundColor (Android.Graphics.Color.Transparent);
				}
			} catch (System.Exception) {
			}
		}

		internal void RIC ()
		{
			// The cache is cleared first so reading APC rebuilds it from current data; a script is
			// sent only when a list exists and Browser is set.
			lock (HM) {
				items = null;
				var list = APC;

				if (list != null) {
					if (Browser != null) {
						var reply = Browser.PWC (string.Format (MGB.Q (184238)));
					}
				}
			}
		}

		public void WWC (ApplicationItem item, MSC values)
		{
			// A null values map is treated as MSC.Z.
			var effectiveValues = values ?? MSC.Z;

			if (effectiveValues.ContainsKey (MGB.Q (184313))) {
				customValue = this [MGB.Q (184356)];
			}

			if (effectiveValues.ContainsKey (MGB.Q (184395))) {
				Host.CC (effectiveValues.ContainsKey (MGB.Q (184395)));
			}
		}

		public IList APC {
			get {
				lock (HM) {
					// When avn returns null, nothing is cached and null is returned; a null
					// UnGroupedResult caches an empty collection, which makes bk_ false.
					var result = DLExtensions.avn (ApplicationItem);
					if (result != null) {
						if (items == null) {
							if (result.UnGroupedResult != null)
								items = new ReadOnlyCollection<CMSListContent> (result.UnGroupedResult);
							else
								items = new ReadOnlyCollection<CMSListContent> (new List<CMSListContent> ());
						}

						var list = items;
						if (list != null) {
							return list;
						}
					}

					return null;
				}
			}
		}

		public object XPC {
			get {
				return base.IIC;
			}
		}

		/// <summary>
		/// Argument not a CMSListContent: logs and returns null. Otherwise the result is built from
		/// the TWQ detail item, or null when none is found.
		/// </summary>
		public ApplicationItem KPC (object Z)
		{
			IAC.Z (MGB.Q (184406), Z);
			var content = Z as CMSListContent;
			if (content == null) {
				var entry = ERC.X (MGB.Q (184435));
				return null;
			}

			var detailItem = WOC.H (ApplicationItem, typeof(TWQ), false);
			if (detailItem != null) {
				return WOC.J (detailItem, base.IIC, content, null);
			}

			return null;
		}

		public void JMC (ApplicationItem Z)
		{
			ApplicationItem = Z;

			var currentBrowser = Browser;
			var format = MGB.Q (184552);
			// Seven keys are read from base.IIC into a JObject, indented, and formatted into the
			// script template, which is run without waiting for a reply.
			JObject data = PYC.app (base.IIC, new string[] {
				MGB.Q (184645),
				MGB.Q (152538),
				MGB.Q (184672),
				MGB.Q (184693),
				MGB.Q (184714),
				MGB.Q (184733),
				MGB.Q (184752)
			});

			var reply = currentBrowser.PWC (string.Format (format, data.ToString (Formatting.Indented)));
		}
	}
}

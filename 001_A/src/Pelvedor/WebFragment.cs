/*
 * Android fragment that shows web content for several widget types and reacts to what the web view
 * does. It also shows a store zoom button, shares a store link and hides or shows ads when the
 * orientation changes. When a page finishes, its Content-Type is fetched on a worker task with the
 * web view's cookies attached, and a toast is shown if the type matches a table string. Back
 * presses walk the web history and pass over entries with one table URL. The nested NavigationView
 * is a bar of previous, next and refresh buttons. It follows its web view's NavigationChanged
 * event and fades each button when it is enabled or disabled.
 */
namespace Pelvedor
{
    using System;

    [WidgetType("Reservation")]
    [WidgetId("5A2A5090-3A6A-494E-B41E-BEC8EEE83D24")]
    [WidgetType("Reviews")]
    [WidgetType("WebPage")]
    [WidgetId("D131487F-A7D0-4F9A-A5DE-9E1D030036C6")]
    [WidgetType("WebshopUrl")]
    sealed partial class WebFragment: BaseFragment<global::Android.Widget.LinearLayout>, global::Android.Views.View.IOnTouchListener
    {
        public const string ShareKey = "Web.Share";

        private Pelvedor.DWWebView web_view;
        private Zoombutton zoombutton;
        private bool is_navigating;
        private bool is_loaded;
        private bool is_webview_ready;
        private bool is_ready;
        private WebToolbar toolbar;

        /// <summary>
        /// Static map from a resolved value to localized text. Its first key is the table string
        /// that OnWebViewPageFinished looks for in a content type, and its last five keys all map
        /// to one shared localized text.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, string> resolved_url_to_real_location =
            new System.Collections.Generic.Dictionary<string, string> {
                { StringTable.Get (211728), Localization.Texts[StringTable.Get (212501)] },
                { StringTable.Get (212518), Localization.Texts[StringTable.Get (87810)] },
                { StringTable.Get (212527), Localization.Texts[StringTable.Get (87810)] },
                { StringTable.Get (212532), Localization.Texts[StringTable.Get (87810)] },
                { StringTable.Get (212539), Localization.Texts[StringTable.Get (87810)] },
                { StringTable.Get (212548), Localization.Texts[StringTable.Get (87810)] }
            };

        public WebFragment()
            : base(2130903093, 2131427434)
        {
        }

        /// <summary>
        /// Runtime constructor that wraps an existing Java object by its handle; the parameterless
        /// one above is used when the fragment is created in code.
        /// </summary>
        public WebFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership trans)
            : base(handle, trans)
        {
        }

        internal bool IsPdf { get; private set; }
        internal bool HasNavigationBar { get; set; }

        internal bool UsesNavigationLook
        {
            get
            {
                // True only when the item's setting converts to exactly 1. Any other number gives
                // false.
                return 1 == ValueConverter.ToInt32 (this[StringTable.Get (179295)]);
            }
        }

        internal override bool ShowsToolbar
        {
            get
            {
                var widget = this.ApplicationItem;
                // The setting is read through Apply. If the result is null or empty, the property
                // returns false; otherwise the text is converted to a boolean.
                var value = widget.Apply (w => w[StringTable.Get (94918)]);
                if (!value.IsNullOrEmpty ())
                    return ValueConverter.ToBoolean (value);
                return false;
            }
        }

		protected override void OnLoad()
		{
			base.OnLoad();

			// The zoom button is created only while is_loaded is false and only when the item's
			// boolean setting, which defaults to false, is true. Tapping it calls TryOpenStore.
			if (!this.is_loaded)
			{
				if (this.ApplicationItem.GetValue<bool> (StringTable.Get (94795), false))
				    zoombutton = new Zoombutton(() => this.TryOpenStore (), 2130837651);
			}
		}

        /// <summary>
        /// Returns true only when the item has a non-blank store URI and IntentFactory turns it
        /// into an intent, which is then started. A blank URI or a null intent returns false and
        /// starts nothing.
        /// </summary>
        bool TryOpenStore()
        {
            string store_uri = Pelvedor.AndroidStore.GetStoreUri (this.ApplicationItem);
            if (!string.IsNullOrWhiteSpace (store_uri)) {
                var intent = IntentFactory.TryGetIntent (store_uri);
                if (intent != null) {
                    this.StartActivity(intent);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Declared async void so it can serve as a PageFinished handler. Any exception, including
        /// one from the await, is caught and logged here, because an async void method has no task
        /// to carry it to a caller.
        /// </summary>
        async void OnWebViewPageFinished (object s, Pelvedor.DWWebView.PageEventArgs e)
        {
            try {
                if (this.web_view == null || this.web_view.Url.IsNullOrEmpty())
                    return;

                // The content type is fetched off the UI thread. If its lower-cased form contains
                // the table string, the page is treated as one that does not load and a toast is
                // shown.
                var result = await this.TryGetContentTypeAsync(this.web_view.Url);
                if (result.ToLower ().Contains (StringTable.Get (211728)))
                    OnNavigateToUriThatDoesntLoad (this.web_view.Url);
            } catch (Exception e2) {
                Logger.Error (e2.ToString ());
            }
        }

        /// <summary>
        /// Picks a message by comparing the item's widget name with three table strings. Any other
        /// widget, or an empty localized text, falls back to a general message. The toast uses the
        /// application context, and any failure while showing it is only logged.
        /// </summary>
        void OnNavigateToUriThatDoesntLoad (string resolved_url)
        {
            var msg = "";
            if (ApplicationItem.Widget == StringTable.Get (211735)) {
                msg = Localization.Texts[StringTable.Get (211760)];
            } else if (ApplicationItem.Widget == StringTable.Get (211815)) {
                msg = Localization.Texts[StringTable.Get (211838)];
            } else if (ApplicationItem.Widget == StringTable.Get (211899)) {
                msg = Localization.Texts[StringTable.Get (211920)];
            }
            if (string.IsNullOrEmpty(msg)) {
                msg = Localization.Texts[StringTable.Get (211975)];
            }
            try {
                var ctx = global::Android.App.Application.Context;
                global::Android.Widget.Toast.MakeText (ctx, msg, global::Android.Widget.ToastLength.Long).Show ();
            } catch (Exception e) {
                e.Debug ();
            }
        }

        void OnWebViewResized (object s, EventArgs e)
        {
            if (web_view == null)
                return;

            // UpdateWebViewLayout runs only if the web view is not destroyed; the activity
            // indicator is hidden either way.
            web_view.NotDestroyed (this.UpdateWebViewLayout);

            HideActivityIndicator ();
        }

        /// <summary>
        /// Returns null instead of a task when the URL is empty or when Task.Run throws. Otherwise
        /// the task yields the response's Content-Type, or an empty string when the type is missing
        /// or the request fails.
        /// </summary>
        System.Threading.Tasks.Task<string> TryGetContentTypeAsync (string url)
        {
            if (url.IsNullOrEmpty ())
                return null;

            var uri = new System.Uri (url);
            var request = System.Net.WebRequest.Create (uri) as System.Net.HttpWebRequest;
            request.Method = StringTable.Get (110318);
            // Redirects are followed, so the type reported is that of the final location.
            request.AllowAutoRedirect = true;

            Func<string> try_get_html_content_type = () =>
            {
                try {
                    // Before Lollipop, cookies are synced through CookieSyncManager before
                    // CookieManager is read; from Lollipop on this step is skipped.
                    if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.Lollipop) {
                        var sync_manager = global::Android.Webkit.CookieSyncManager.CreateInstance (web_view.Context);
                        sync_manager.Sync ();
                    }

                    // The web view's cookies for this URL are copied onto the request under a
                    // header name from the table, so the probe carries the same cookies as the
                    // page.
                    var cookie = global::Android.Webkit.CookieManager.Instance.GetCookie (url);
                    if (!cookie.IsNullOrEmpty ())
                        request.Headers.Add (StringTable.Get (586770), cookie);

                    // Disposing the response releases it, and a missing Content-Type becomes an
                    // empty string. The whole lambda body is inside try, so any failure also
                    // yields an empty string instead of faulting the task.
                    using (var response = request.GetResponse()) {
                        return response.ContentType ?? string.Empty;
                    }
                } catch {
                    return string.Empty;
                }
            };

            try {
                return System.Threading.Tasks.Task.Run (try_get_html_content_type);
            } catch (Exception e) {
                Logger.Warning (StringTable.Get (212054), e);
                return null;
            }
        }

        /// <summary>
        /// Synchronous probe that sends no cookies. A missing Content-Type is returned as it is,
        /// and any exception, including one from a malformed URL, gives an empty string.
        /// </summary>
        string TryGetContentType (string url)
        {
            try {
                var request = System.Net.WebRequest.Create (new System.Uri (url));
                request.Method = StringTable.Get (110318);
                using (var response = request.GetResponse ()) {
                    return response.ContentType;
                }
            } catch {
                return string.Empty;
            }
        }

        /// <summary>
        /// True means the press was used to go back in web history. This happens only when there is
        /// no navigation bar and the web view is alive and can go back.
        /// </summary>
        bool OnBackPressed ()
        {
            if (!this.HasNavigationBar) {
                if (!this.web_view.IsDestroyed ()) {
                    if (this.web_view.CanGoBack()) {
                        var list = this.web_view.CopyBackForwardList ();
                        var num = list.CurrentIndex;
                        // The index drops by one before each test, so from index 3 the loop looks
                        // at items 2, 1 and then 0.
                        while ((num = num - 1) >= 0) {
                            // GoBack is called once per step, so entries whose URL equals the
                            // table string are passed over. From index 3: if item 2 has that URL,
                            // the loop goes back again and returns true at item 1 unless it
                            // matches too. If every earlier item matches, the loop ends and false
                            // is returned after going back anyway.
                            var url_to_return_to = list.GetItemAtIndex (num).Url;
                            this.web_view.GoBack ();
                            if (url_to_return_to != StringTable.Get (119806))
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        public override void OnConfigurationChanged (global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged (newConfig);

            var orientation = newConfig.Orientation;
            // Landscape hides the ads and updates the bar with 0. Any other orientation shows the
            // ads and updates the bar with the item's style colors.
            if (orientation == global::Android.Content.Res.Orientation.Landscape) {
                this.Activity.Apply<MainActivity> (act => act.HideAds ());
                ((IHasBar<IBarItem>)this).Bar.Update (0);
                return;
            }

            this.Activity.Apply<MainActivity> (act => act.ShowAds ());
            ((IHasBar<IBarItem>)this).Bar.Update (this.ApplicationItem.Style.Colors);
        }

        void ReportError (string message = null, string details = null)
        {
            // The indicator is hidden first. Then the message is logged, or a table default when
            // the message is null; an empty string is logged as it is.
            HideActivityIndicator ();
            var text = message;
            if (message == null)
                text = StringTable.Get (212294);
            Logger.Error (text);
        }

        public override void OnDestroyView ()
        {
            // The PageFinished handler is detached only if the web view is not disposed, so a
            // finished page no longer reaches this fragment. The toolbar is released before
            // base.OnDestroyView runs.
            this.web_view.NotDisposed (w => w.PageFinished -= this.OnWebViewPageFinished);
            this.toolbar.Release ();
            base.OnDestroyView ();
        }

        internal override void OnShare ()
        {
            base.OnShare ();
            // Shares only when the item has a store URI. The text is a table line, a blank line,
            // then the URI, sent through a share intent with a localized title.
            var store_uri = Pelvedor.AndroidStore.GetStoreUri (this.ApplicationItem);
            if (string.IsNullOrEmpty (store_uri))
                return;

            var builder = new System.Text.StringBuilder ();
            builder.AppendLine (StringTable.Get (212386));
            builder.AppendLine ();
            builder.AppendLine (store_uri);
            this.StartActivity (IntentFactory.CreateShareIntent (builder.ToString (), Localization.Texts[StringTable.Get (212437)]));
        }

        void OnProgressChanged (object s, ProgressEventArgs e)
        {
            ((IProgressView)this).ShowProgress (e.Percentage);
        }

        void webview_LoadFailed(object s, Pelvedor.DataEventArgs<string> args)
        {
            // A null args, or one that is the shared EventArgs.Empty instance, falls back to a
            // table message. The casts to object make this a reference comparison.
            ReportError(args == null || (object)args == (object)EventArgs.Empty ? StringTable.Get (212482) : args.Data);
        }

        void webview_NavigationStarted(object s, EventArgs e)
        {
            ShowActivityIndicator (null);
        }

        void webview_NavigationFinished(object s, EventArgs e)
        {
            HideActivityIndicator ();
        }

        private sealed partial class NavigationView : global::Android.Widget.LinearLayout
        {
            /// <summary>
            /// Web view whose back, forward and reload actions the bar's buttons drive. The style
            /// it was built with and whether the phone look applies are also kept here.
            /// </summary>
            private Pelvedor.DWWebView web_view;
            private bool is_phone;
            private Pelvedor.Style style;

            private Pelvedor.DWButton previous_action_button;
            private Pelvedor.DWButton next_action_button;
            private Pelvedor.DWButton refresh_action_button;

			public NavigationView(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership): base(handle, ownership)
			{
			}

			public NavigationView(global::Android.Content.Context context, Pelvedor.DWWebView web_view, Pelvedor.Style style): 
            base(context)
            {
                this.Style = style;
                this.WebView = web_view;
				// The phone look applies when the alpha of one style color is 10 or less: alpha 0
				// gives the phone look, while alpha 255 does not.
				is_phone = (Style.Colors[StringTable.Get (93725)].A <= 10);

				// Init and the readiness check run after Style and WebView are set, because Init
				// reads Style for the background and the check reads the web view.
				this.Init();
				this.Build();
                this.OnWebViewReady();
            }

            internal Pelvedor.Style Style
            {
                get { return this.style; }
                private set { this.style = value; }
            }

            internal Pelvedor.DWWebView WebView
            {
                get
                {
                    return this.web_view;
                }
                set
                {
                    // A new web view first has OnWebViewReady removed from the old view's
                    // NavigationChanged. It is then subscribed on the new view and the buttons are
                    // refreshed.
                    this.OnWebViewEvent();

                    this.web_view = value;

                    this.OnMyEvent();
                    this.OnWebViewReady();
                }
            }

            internal Pelvedor.DWButton PreviousButton
            {
                get { return this.previous_action_button; }
                private set { this.previous_action_button = value; }
            }

            internal Pelvedor.DWButton NextButton
            {
                get { return this.next_action_button; }
                private set { this.next_action_button = value; }
            }

            internal Pelvedor.DWButton RefreshButton
            {
                get { return this.refresh_action_button; }
                private set { this.refresh_action_button = value; }
            }

            internal bool CanGoBack { get { return this.WebView.NotDestroyed(destroyed => destroyed.CanGoBack()); } }

            internal bool CanGoForward { get { return this.WebView.NotDestroyed(destroyed => destroyed.CanGoForward()); } }

            /// <summary>
            /// Always true, so OnWebViewReady always shows the bar and the refresh check always
            /// passes.
            /// </summary>
            internal bool CanRefresh { get { return true; } }

            private void Hide(bool animate = true)
            {
                this.Visibility = global::Android.Views.ViewStates.Gone;
            }

            private void Show(bool animate = true)
            {
                this.Visibility = global::Android.Views.ViewStates.Visible;
            }

            private void Init()
            {
                // With the phone look, the background is white blended at 0.9; otherwise it is the
                // same style color used for is_phone.
                this.SetBackgroundColor (is_phone ? ColorHelper.Blend (global::Android.Graphics.Color.White, 0.9f) : Style.Colors[StringTable.Get (93725)]);
                this.SetBorderDimsEnabled (10);
                var params2 = this.WeightParams(-1, -2);
            }

            internal void OnWebViewReady(object s = null, System.EventArgs e = null)
            {
                // Each button is refreshed only if it still exists, then the bar's visibility
                // follows from the three Can flags.
                this.PreviousButton.NotDestroyed(this.OnPreviousButtonReady);
                this.NextButton.NotDestroyed(this.OnNextButtonReady);
                this.RefreshButton.NotDestroyed(this.OnRefreshButtonReady);

                if (this.CanGoBack || this.CanGoForward || this.CanRefresh)
                    this.Show ();
                else
                    this.Hide ();
            }

            void Update(Pelvedor.DWButton button, bool is_enabled)
            {
                // A destroyed button, or one already in the wanted state, is left alone. Otherwise
                // the property named by the table string animates over 100 ms: from 0.45 to 1 when
                // enabling and from 1 to 0.45 when disabling.
                if (button.IsDestroyed ())
                    return;

                if (button.Enabled != is_enabled) {
                    button.Enabled = is_enabled;
                    float amount = is_enabled ? 0.45f : 1;
                    float goal = is_enabled ? 1 : 0.45f;
                    var transparency = Com.NineOldAndroids.Animations.ObjectAnimator.OfFloat (button, StringTable.Get (109105), amount, goal);
                    transparency.SetDuration (100).Start ();
                }
            }
            void OnPreviousTriggered (object s, System.EventArgs e)
            {
                if (this.CanGoBack) {
                    // The button is disabled before going back. It stays disabled until
                    // OnWebViewReady runs again, for example from NavigationChanged, and
                    // recomputes it from CanGoBack.
                    this.Update(PreviousButton, false);

                    this.WebView.NotDestroyed(destroyed => destroyed.GoBack());
                }
            }

            void OnNextTriggered (object s, System.EventArgs e)
            {
                if (this.CanGoForward) {
                    // Same pattern as the previous button: disabled now, then re-enabled from
                    // CanGoForward when OnWebViewReady runs again.
                    this.Update (NextButton, false);

                    this.WebView.NotDestroyed(destroyed => destroyed.GoForward());
                }
            }

            void OnRefreshTriggered (object s, System.EventArgs e)
            {
                if (this.CanRefresh) {
                    // Disabled before reloading. Because CanRefresh is always true, the next
                    // OnWebViewReady enables it again.
                    this.Update (RefreshButton, false);

                    this.WebView.NotDestroyed(destroyed => destroyed.ReloadPage());
                }
            }

            void OnMyEvent()
            {
                this.WebView.NotDestroyed(destroyed => destroyed.NavigationChanged += this.OnWebViewReady);
            }

            void OnWebViewEvent()
            {
                this.WebView.NotDestroyed(destroyed => destroyed.NavigationChanged -= this.OnWebViewReady);
            }

            protected override void Dispose(bool disposing)
            {
                // Clearing WebView removes the NavigationChanged subscription before the style is
                // dropped and Release runs. base.Dispose runs whether or not disposing is true.
                if (disposing) {
                    this.WebView = null;
                    this.Style = null;
                    this.Release ();
                }

                base.Dispose(disposing);
            }

            void OnPreviousButtonReady(Pelvedor.DWButton button)
            {
                this.Update (button, this.CanGoBack);
            }

            void OnNextButtonReady(Pelvedor.DWButton button)
            {
                this.Update (button, this.CanGoForward);
            }

            void OnRefreshButtonReady(Pelvedor.DWButton button)
            {
                this.Update (button, this.CanRefresh);
            }
        }

        public bool OnTouch (global::Android.Views.View v, global::Android.Views.MotionEvent e)
        {
            // Both Up and Down ask the touched view for focus when it lacks it. Returning false
            // leaves the event unconsumed, so the view still handles the touch itself.
            switch (e.Action) {
            case global::Android.Views.MotionEventActions.Up: 
            case global::Android.Views.MotionEventActions.Down:
                if (!v.HasFocus) {
                    var result = v.RequestFocus();
                }
                break;
            }

            return false;
        }
    }
}

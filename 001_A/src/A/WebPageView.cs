/*
 * Runs an Android web page screen. When shown, it loads the page, starts an external activity for
 * the item's URL, or pops itself, and when a finished page's response has a matching content type
 * it moves to an embedded PDF viewer. OnShow and OnHide form a pair around shared global state:
 * OnShow saves BX.f_, forces it on, adds HandleBackPressed to BX.N and adds the share action, and
 * OnHide reverses each step. Two OnShow calls without an OnHide between them would add the handler
 * twice and overwrite the saved flag. A nested NavigationBar keeps back, forward and refresh
 * buttons in step with a DWWebView through its SIN event.
 */
namespace A
{
    using Android.App;
    using Android.Content;
    using Android.Net;
    using Android.OS;
    using Android.Provider;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Text;
    using Android.Util;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;
    using Pelvedor;
    using Pelvedor.Controls.ActionBar;
    using Com.NineOldAndroids.Animations;
    using Java.Net;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using Android.Content.PM;

    [CN("WebPage")]
    [CN("Reservation")]
    [CN("WebshopUrl")]
    [CN("StoreDesigner")]
    [EN("D131487F-A7D0-4F9A-A5DE-9E1D030036C6")]
    [CN("Reviews")]
    [EN("5A2A5090-3A6A-494E-B41E-BEC8EEE83D24")]
    internal sealed partial class WebPageView : XO<LinearLayout>, View.IOnTouchListener
    {
        public const string JNL = "Web.Share";
        
        /// <summary>
        /// Maps six keys to AK.J lookups. The first key is the same OJK.N(79021) text that
        /// OnPageFinished looks for in a response content type, and the other five keys all map to
        /// the same AK.J entry.
        /// </summary>
        private static readonly Dictionary<String, String> contentTypeNames = new Dictionary<string, string>()
        {
            { OJK.N(79021), AK.J[OJK.N(80303)] },
            { OJK.N(80320), AK.J[OJK.N(18701)] },
            { OJK.N(80329), AK.J[OJK.N(18701)] },
            { OJK.N(80334), AK.J[OJK.N(18701)] },
            { OJK.N(80341), AK.J[OJK.N(18701)] },
            { OJK.N(80350), AK.J[OJK.N(18701)] }
        };
        /// <summary>
        /// Set to true only by ShowPdf, and before its try block, so it stays true even when
        /// building the viewer fails.
        /// </summary>
        private bool isPdf;
        private bool hasNavigationBar;
        private DWWebView webView;
        private JTK shareButton;
        private bool isInitialized;
        /// <summary>
        /// Read by OnWidgetStart and OnShow. While it is false, OnShow runs DKN, and OnWidgetStart
        /// may create the share button.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Alternates across appearances once isLoaded is true. An appearance that starts an
        /// external activity sets it, and the next appearance clears it and pops this item from
        /// UIManager.
        /// </summary>
        private bool isExternalActivityStarted;
        /// <summary>
        /// Value of BX.f_ captured by OnShow before it forces the flag on, and written back by
        /// OnHide.
        /// </summary>
        private bool previousBackHandling;
        /// <summary>
        /// Created by ShowPdf and stays null until then; OnDestroyView passes it to
        /// AndroidExtensions.C.
        /// </summary>
        private MNK pdfView;

        public WebPageView()
            : base(2130903095, 2131493001)
        {
            // empty
        }

        /// <summary>
        /// JNI constructor that the Android runtime uses when it wraps an existing Java peer from a
        /// native handle.
        /// </summary>
        public WebPageView(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
            // empty
        }

        internal bool IsPdf
        {
            get
            {
                return this.isPdf;
            }

            private set
            {
                this.isPdf = value;
            }
        }

        internal bool HasNavigationBar
        {
            get
            {
                return this.hasNavigationBar;
            }

            set
            {
                this.hasNavigationBar = value;
            }
        }

        /// <summary>
        /// True only when BN.aen converts the item's OJK.N(63504) setting to exactly 1.
        /// </summary>
        internal bool UsePerSiteSetting
        {
            get
            {
                return 1 == BN.aen(this[OJK.N(63504)]);
            }
        }

        /// <summary>
        /// Reads one setting from ApplicationItem through WG.Q. The value must fail WG.T, the same
        /// test applied elsewhere to URLs and cookies, and must also pass BN.W.
        /// </summary>
        internal override bool IsSharingEnabled
        {
            get
            {
                var value = WG.Q(ApplicationItem, y => y[OJK.N(20589)]);
                return !WG.T(value) && BN.W(value);
            }
        }

        /// <summary>
        /// Creates the share action at most while the page is not yet loaded, and only when the
        /// item's boolean setting is on (default false). OnShow and OnHide later add and remove
        /// this same JTK instance on the action bar.
        /// </summary>
        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();
            if (!this.isLoaded)
            {
                if (CSL.Q<bool>(ApplicationItem, OJK.N(20466), false))
                {
                    this.shareButton = new JTK(this.OnShareClicked, 2130837677);
                }
            }
        }

        /// <summary>
        /// Asks FYN.Q for an intent built from the item's URL and starts it. Returns true only when
        /// the URL is non-blank and FYN.Q returned an intent. OnShow stores the result;
        /// OnShareClicked discards it.
        /// </summary>
        private bool StartExternalActivity()
        {
            var url = BUL.N(ApplicationItem);
            if (!string.IsNullOrWhiteSpace(url))
            {
                var share = FYN.Q(url);
                if (null != share)
                {
                    StartActivity(share);
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// An async void event handler, so exceptions cannot reach the caller; this catch logs
        /// every failure from the request or the check. ShowPdf runs when the lowercased content
        /// type contains the same key as the first contentTypeNames entry.
        /// </summary>
        private async void OnPageFinished(object sender, DWWebView.NC e)
        {
            try
            {
                if (null != webView && !WG.T(webView.Url))
                {
                    var contentType = await GetContentTypeAsync(webView.Url);
                    if (contentType.ToLower().Contains(OJK.N(79021)))
                    {
                        // webView.Url is read again after the await, so a navigation during the
                        // request passes the newer URL to ShowPdf.
                        ShowPdf(webView.Url);
                    }
                }
            }
            catch (Exception ex)
            {
                var log = YK.H(ex.ToString());
            }
        }

        /// <summary>
        /// Picks a localized message by comparing ApplicationItem.Widget with three fixed values.
        /// Any other widget, or a lookup that gives an empty string, falls back to a fourth AK.J
        /// entry.
        /// </summary>
        private void ShowWidgetMessage(String url)
        {
            string Resx = string.Empty;
            if (ApplicationItem.Widget == OJK.N(79028))
            {
                Resx = AK.J[OJK.N(79053)];
            }
            else if (ApplicationItem.Widget == OJK.N(79108))
            {
                Resx = AK.J[OJK.N(79131)];
            }
            else if (ApplicationItem.Widget == OJK.N(79192))
            {
                Resx = AK.J[OJK.N(79213)];
            }

            if (string.IsNullOrEmpty(Resx))
            {
                Resx = AK.J[OJK.N(79268)];
            }

            try
            {
                // A failure to show the toast is logged through Debug and otherwise ignored.
                Toast.MakeText(Android.App.Application.Context, Resx, ToastLength.Long).Show();
            }
            catch (Exception ex)
            {
                ex.Debug();
            }
        }

        /// <summary>
        /// Removes itself from the web view's JP event before hiding the activity indicator, so the
        /// indicator is hidden on the first load and later JP raises no longer reach this handler.
        /// </summary>
        private void OnWebViewLoaded(object sender, EventArgs e)
        {
            if (null == webView)
            {
                return;
            }
            
            webView.NotDestroyed(this.UnsubscribeLoaded);
            HideActivityIndicator();
        }

        /// <summary>
        /// Returns null without any request when WG.T rejects the URL. Otherwise it builds an
        /// HttpWebRequest that follows redirects and runs it on a thread-pool task. The task copies
        /// the WebView's cookie for that URL onto the request, so the server sees the page's
        /// session, and yields the response content type. It yields an empty string when that type
        /// is null or anything inside the task throws. The outer catch covers only scheduling the
        /// task.
        /// </summary>
        private Task<string> GetContentTypeAsync(string url)
        {
            if (WG.T(url))
            {
                return null;
            }

            var urlAddress = new System.Uri(url);
            var req = WebRequest.Create(urlAddress) as HttpWebRequest;

            req.Method = OJK.N(79347);
            req.AllowAutoRedirect = true;

            try
            {
                return Task.Run(() =>
                {
                    try
                    {
                        // Before Lollipop, CookieSyncManager has to be created and synced before
                        // CookieManager reflects the WebView's current cookies.
                        if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                        {
                            CookieSyncManager.CreateInstance(webView.Context).Sync();
                        }
                        var cookie = Android.Webkit.CookieManager.Instance.GetCookie(url);
                        if (!WG.T(cookie))
                        {
                            req.Headers.Add(OJK.N(562948), cookie);
                        }

                        // Only the ContentType header is read; disposing the response releases the
                        // connection.
                        using (var res = req.GetResponse())
                        {
                            return res.ContentType ?? string.Empty;
                        }
                    }
                    catch
                    {
                        return string.Empty;
                    }
                });
            }
            catch (Exception ex)
            {
                var log = YK.U(OJK.N(79356), ex);
                return null;
            }
        }

        /// <summary>
        /// Blocking variant of the same request, without cookies or the redirect setting. Returns
        /// an empty string on any exception.
        /// </summary>
        private string GetContentType(string url)
        {
            try
            {
                var req = WebRequest.Create(new System.Uri(url));

                req.Method = OJK.N(79347);
                using (var resp = req.GetResponse())
                {
                    return resp.ContentType;
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Resumes the web view first. When offline it shows a message and returns early, so
        /// neither the back handler nor the share action is set up on that appearance.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            webView.NotDestroyed(_ =>
            {
                _.Resume();
            });
            if (!MAL.IsOnline)
            {
                NS.Q(UBL.MitaDex.QN.Name, AK.J[OJK.N(79443)]);
                return;
            }

            // Not loaded runs DKN. Loaded with no external activity pending tries to start one.
            // Loaded with one pending clears the flag and pops this item, since this is the next
            // appearance after that activity was started.
            if (false == isLoaded)
            {
                DKN();
            }
            else if (!isExternalActivityStarted)
            {
                isExternalActivityStarted = StartExternalActivity();
            }
            else
            {
                isExternalActivityStarted = false;
                UIManager.Pop(ApplicationItem);
            }

            // The old value is saved before BX.f_ is forced on, so OnHide can put back whatever
            // was in effect before this screen.
            previousBackHandling = BX.f_;
            BX.f_ = true;
            BX.N += HandleBackPressed;
            var actionBar = AMActionBar;
            if ((null != shareButton) && (null != actionBar))
            {
                actionBar.AddAction(shareButton, true, GravityFlags.CenterVertical);
            }
        }

        /// <summary>
        /// Undoes OnShow: pauses the web view, restores BX.f_, detaches HandleBackPressed and
        /// removes the share action. Removing a delegate that was never added to a C# event has no
        /// effect.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            webView.NotDestroyed(_ =>
            {
                _.Pause();
            });
            BX.f_ = previousBackHandling;
            BX.N -= HandleBackPressed;
            if (null != shareButton)
            {
                var actionBar = AMActionBar;
                if (null != actionBar)
                {
                    actionBar.RemoveAction(shareButton);
                }
            }
        }

        /// <summary>
        /// Returns true when the back press was used to navigate the web view, and false to let BX
        /// handle it. It acts only without a navigation bar, when the web view passes the
        /// AndroidExtensions.aje check, and when the view can go back. History entries whose URL
        /// equals one fixed value are passed over with another GoBack. If every earlier entry
        /// matches, the view ends at index 0 and false is returned after those GoBack calls.
        /// </summary>
        private bool HandleBackPressed()
        {
            if (false == HasNavigationBar)
            {
                if (false == AndroidExtensions.aje(webView))
                {
                    if (webView.CanGoBack())
                    {
                        var history = webView.CopyBackForwardList();
                        var Count = history.CurrentIndex;
                        // The walk starts one entry before the current page and steps back until
                        // it reaches an entry whose URL differs from the value checked below. For
                        // example, with CurrentIndex 3 it inspects items 2, 1 and then 0, calling
                        // GoBack once per step. It never inspects past index 0.
                        while ((--Count) >= 0)
                        {
                            var Url = history.GetItemAtIndex(Count).Url;
                            webView.GoBack();
                            // C# string != compares by value, so the first entry with different
                            // URL text ends the walk.
                            if (OJK.N(26938) != Url)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        
        /// <summary>
        /// In landscape, CIN runs on the activity through WG.Q&lt;BCN&gt; and the YIN member
        /// declared by MAK&lt;WCN&gt; gets 0. In any other orientation, BIN runs and YIN gets
        /// ApplicationItem.OT.C.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            switch (newConfig.Orientation)
            {
                case Android.Content.Res.Orientation.Landscape:
                    WG.Q<BCN>(this.Activity, y => y.CIN());
                    ((MAK<WCN>)this).YIN.D(0);
                    break;
                default:
                    WG.Q<BCN>(this.Activity, y => y.BIN());
                    ((MAK<WCN>)this).YIN.D(this.ApplicationItem.OT.C);
                    break;
            }
        }

        
        /// <summary>
        /// Creates an MNK sized -1 by -1, which is MATCH_PARENT in both directions. It wires the
        /// MNK's error, start and finish events to ShowError and the activity indicator, adds it
        /// through YIN, then asks it to load the URL. Any exception falls back to OpenWithChooser
        /// with the same URL.
        /// </summary>
        private void ShowPdf(string url)
        {
            this.IsPdf = true;
            try
            {
                pdfView = new MNK(this.YIN, this.ApplicationItem.OT);
                pdfView.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);
                pdfView.T += this.OnPdfError;
                pdfView.Q += OnPdfLoadingStarted;
                pdfView.N += OnPdfLoadingFinished;

                var addded = this.YIN(pdfView);

                this.pdfView.R(url);

            }
            catch (Exception ex)
            {
                ex.Debug();
                this.OpenWithChooser(url, OJK.N(79589), null);
            }
        }
        

        /// <summary>
        /// Hides the indicator and logs the message, or a fixed default text when message is null.
        /// Nothing is shown on screen.
        /// </summary>
        private void ShowError(string message = null, string title = null)
        {
            HideActivityIndicator();
            var log = YK.H(message ?? OJK.N(79596));
        }

        /// <summary>
        /// Replaces the content of a LinearLayout from YIN with one centered button. Its text joins
        /// an AK.J label, a separator and the upper-cased title. The intent is started at once, and
        /// the button starts the same intent again on each click. A missing handler shows a toast,
        /// and a malformed URI is only logged.
        /// </summary>
        private void OpenWithChooser(string Uri, string Title, Intent NewIntent = null)
        {
            var Root = this.YIN<LinearLayout>(false);
            Root.LayoutParameters = new Android.Widget.RelativeLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.MatchParent, Android.Widget.RelativeLayout.LayoutParams.MatchParent);
            Root.SetGravity(GravityFlags.Center);
            var Link = new DWButton(this.YIN, ApplicationItem.OT)
            {
                LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.WrapContent, Android.Widget.RelativeLayout.LayoutParams.WrapContent),
                Text = AK.J[OJK.N(71002)] + OJK.N(3159) + Title.ToUpper()
            };
            Root.RemoveAllViews();
            Root.AddView(Link);

            try
            {
                if (null == NewIntent)
                {
                    // IntentUriType.Scheme lets ParseUri accept both plain URIs and intent: scheme
                    // strings. The chooser's title is the button text.
                    NewIntent = Intent.CreateChooser(Intent.ParseUri(Uri, IntentUriType.Scheme).SetFlags(ActivityFlags.SingleTop), Link.Text);
                }

                StartActivity(NewIntent);

                Link.KHL += (s, e) => 
                { 
                    StartActivity(NewIntent); 
                };
            }
            catch (ActivityNotFoundException)
            {
                var toast = Toast.MakeText(this.YIN, AK.J[OJK.N(79631)] + OJK.N(3159) + Title, ToastLength.Long);
                toast.Show();
            }
            catch (URISyntaxException Ex)
            {
                var log = YK.H(OJK.N(79688), Uri, Ex.Message);
            }
        }

        /// <summary>
        /// Runs SIN on the web view through NotDisposed and passes pdfView, still null unless
        /// ShowPdf ran, to AndroidExtensions.C, before base teardown.
        /// </summary>
        public override void OnDestroyView()
        {
            webView.NotDisposed(SIN);
            AndroidExtensions.C(pdfView);
            base.OnDestroyView();
        }

        /// <summary>
        /// Builds a share text of a fixed heading, a blank line and the item URL, then starts the
        /// intent FYN.N builds from it with an AK.J title. With no URL, only base.FKN runs.
        /// </summary>
        internal override void FKN()
        {
            base.FKN();
            var url = BUL.N(ApplicationItem);
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            var text = new StringBuilder();
            text.AppendLine(OJK.N(79743));
            text.AppendLine();
            text.AppendLine(url);
            StartActivity(FYN.N(text.ToString(), AK.J[OJK.N(79794)]));
        }
        
        /// <summary>
        /// Horizontal bar with back, forward and refresh buttons bound to one DWWebView. Every SIN
        /// raise from the bound view reruns UpdateButtons, which enables or disables each button
        /// from the view's history.
        /// </summary>
        private sealed class NavigationBar : LinearLayout
        {
            public NavigationBar(IntPtr handle, JniHandleOwnership transfer)
                : base(handle, transfer)
            {
                // empty
            }

            /// <summary>
            /// True when the style colour's alpha is 10 or less out of 255. The bar then uses
            /// translucent white and dark icons instead of the style colour.
            /// </summary>
            private bool isTransparent;
            private DWWebView webView;
            private DWButton previousButton;
            private DWButton nextButton;
            private DWButton refreshButton;
            private Style style;

            internal bool CanGoBack
            {
                get
                {
                    return WebView.NotDestroyed(_ => _.CanGoBack());
                }
            }

            internal bool CanGoForward
            {
                get
                {
                    return WebView.NotDestroyed(_ => _.CanGoForward());
                }
            }

            /// <summary>
            /// Always true, so UpdateButtons always takes the Show branch and always leaves the
            /// refresh button enabled.
            /// </summary>
            internal bool CanRefresh
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Order matters: Style must be set before isTransparent reads its colour, and
            /// ApplyStyle and CreateButtons both read isTransparent. The final UpdateButtons sets
            /// the starting state of the buttons.
            /// </summary>
            public NavigationBar(Context context, DWWebView view, Style barStyle)
                : base(context)
            {
                this.Style = barStyle;
                WebView = view;
                this.isTransparent = this.Style.C[OJK.N(19516)].A <= 10;
                this.ApplyStyle();
                this.CreateButtons();
                UpdateButtons();
            }

            internal Style Style
            {
                get
                {
                    return this.style;
                }

                private set
                {
                    this.style = value;
                }
            }

            internal DWWebView WebView
            {
                get
                {
                    return this.webView;
                }

                // Detaches from the old view before the field changes, so the old view's SIN stops
                // calling UpdateButtons. Assigning null, as Dispose does, only detaches.
                set
                {
                    this.DetachWebView();
                    this.webView = value;
                    this.AttachWebView();
                    UpdateButtons();
                }
            }

            internal DWButton PreviousButton
            {
                get
                {
                    return this.previousButton;
                }

                private set
                {
                    this.previousButton = value;
                }
            }

            internal DWButton NextButton
            {
                get
                {
                    return this.nextButton;
                }

                private set
                {
                    this.nextButton = value;
                }
            }

            internal DWButton RefreshButton
            {
                get
                {
                    return this.refreshButton;
                }

                private set
                {
                    this.refreshButton = value;
                }
            }

            /// <summary>
            /// Changes visibility immediately for either value of animated.
            /// </summary>
            void Hide(bool animated = true)
            {
                this.Visibility = ViewStates.Gone;
            }

            void Show(bool animated = true)
            {
                this.Visibility = ViewStates.Visible;
            }

            /// <summary>
            /// 90f / 100 gives 0.9, the value UG.Q applies to white for transparent styles. Other
            /// styles use the style colour directly.
            /// </summary>
            void ApplyStyle()
            {
                SetBackgroundColor(this.isTransparent ? UG.Q(Android.Graphics.Color.White, 90f / 100) : Style.C[OJK.N(19516)]);
                AndroidExtensions.T(this, 10);
                AndroidExtensions.J(this, -1, -2);
            }

            /// <summary>
            /// Adds, left to right: previous, next, a weight-1 spacer that pushes refresh to the
            /// far end, then refresh. Each button is AndroidExtensions.Ios(33) in both directions.
            /// Transparent bars pass black and UG.Q(black, 0.45f) as icon colours; otherwise
            /// default(Color) is passed for both.
            /// </summary>
            void CreateButtons()
            {
                var FColor = this.isTransparent ? Android.Graphics.Color.Black : default(Android.Graphics.Color);
                var NColor = this.isTransparent ? UG.Q(Android.Graphics.Color.Black, 0.45f) : default(Android.Graphics.Color);
                PreviousButton = new DWButton(Context, Style);
                AndroidExtensions.J(PreviousButton, AndroidExtensions.Ios(33), AndroidExtensions.Ios(33));
                this.PreviousButton.SetIcon(2130837596, true, NColor, FColor);
                this.PreviousButton.KHL += this.OnPreviousClick;
                this.AddView(this.PreviousButton);

                NextButton = new DWButton(Context, Style);
                AndroidExtensions.J(NextButton, AndroidExtensions.Ios(33), AndroidExtensions.Ios(33));
                this.NextButton.SetIcon(2130837595, true, NColor, FColor);
                this.NextButton.KHL += this.OnNextClick;
                this.AddView(this.NextButton);
                var Spacer = new View(Context) { LayoutParameters = new LayoutParams(-1, -1) { Weight = 1 } };
                this.AddView(Spacer);

                RefreshButton = new DWButton(Context, Style);
                AndroidExtensions.J(RefreshButton, AndroidExtensions.Ios(33), AndroidExtensions.Ios(33));
                this.RefreshButton.SetIcon(2130837597, true, NColor, FColor);
                this.RefreshButton.KHL += this.OnRefreshClick;
                this.AddView(this.RefreshButton);
            }

            /// <summary>
            /// Has optional sender and args so the same method can be added to SIN and also called
            /// directly.
            /// </summary>
            internal void UpdateButtons(Object sender = null, EventArgs e = null)
            {
                this.PreviousButton.NotDestroyed(this.UpdatePreviousButton);
                this.NextButton.NotDestroyed(this.UpdateNextButton);
                this.RefreshButton.NotDestroyed(this.UpdateRefreshButton);

                if (this.CanGoBack || this.CanGoForward || this.CanRefresh)
                {
                    this.Show(true);
                }
                else
                {
                    this.Hide(true);
                }
            }

            /// <summary>
            /// Skips buttons rejected by AndroidExtensions.aje and buttons already in the requested
            /// state, so repeated SIN raises do not restart the tween. Enabling animates the
            /// OJK.N(27762) property from 0.45 to 1 over 100 ms; disabling runs from 1 to 0.45.
            /// </summary>
            private void SetButtonEnabled(DWButton button, bool enabled)
            {
                if (false == AndroidExtensions.aje(button))
                {
                    if (button.Enabled != enabled)
                    {
                        button.Enabled = enabled;
                        var NS = enabled ? 0.45f : 1f;
                        var OS = enabled ? 1f : 0.45f;
                        ObjectAnimator.OfFloat(button, OJK.N(27762), NS, OS).SetDuration(100).Start();
                    }
                }
            }

            /// <summary>
            /// The button stays disabled until the next UpdateButtons recomputes it from CanGoBack.
            /// </summary>
            private void OnPreviousClick(object sender, EventArgs e)
            {
                if (this.CanGoBack)
                {
                    this.SetButtonEnabled(this.PreviousButton, false);
                    WebView.NotDestroyed(_ => _.GoBack());
                }
            }

            private void OnNextClick(object sender, EventArgs e)
            {
                if (this.CanGoForward)
                {
                    this.SetButtonEnabled(NextButton, false);
                    WebView.NotDestroyed(_ => _.GoForward());
                }
            }

            /// <summary>
            /// Refresh calls BIN on the web view. Because CanRefresh is always true, the next
            /// UpdateButtons always enables the button again.
            /// </summary>
            private void OnRefreshClick(object sender, EventArgs e)
            {
                if (this.CanRefresh)
                {
                    this.SetButtonEnabled(this.RefreshButton, false);
                    WebView.NotDestroyed(_ => _.BIN());
                }
            }

            private void AttachWebView()
            {
                WebView.NotDestroyed(this.Subscribe);
            }

            private void DetachWebView()
            {
                WebView.NotDestroyed(this.Unsubscribe);
            }

            /// <summary>
            /// Assigning null goes through the WebView setter, which removes the SIN subscription
            /// before the style is cleared and AndroidExtensions.C runs.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    this.WebView = null;
                    this.Style = null;
                    AndroidExtensions.C(this);
                }

                base.Dispose(disposing);
            }

            private void UpdatePreviousButton(DWButton button)
            {
                this.SetButtonEnabled(button, this.CanGoBack);
            }

            private void UpdateNextButton(DWButton button)
            {
                this.SetButtonEnabled(button, this.CanGoForward);
            }

            private void UpdateRefreshButton(DWButton button)
            {
                this.SetButtonEnabled(button, this.CanRefresh);
            }

            private void Subscribe(DWWebView view)
            {
                view.SIN += this.UpdateButtons;
            }

            private void Unsubscribe(DWWebView view)
            {
                view.SIN -= this.UpdateButtons;
            }
        }

        internal static void ApplyWidgetDefaults(GPL item)
        {
            // A default value is written only for items whose widget id converts to StoreDesigner.
            if (BN.ael(item.WidgetId) == Pelvedor.Environment.Widgets.StoreDesigner)
            {
                item[OJK.N(30010)] = OJK.N(79839);
            }
        }

        /// <summary>
        /// Requests focus for the touched view on down and up events when it does not have focus
        /// yet. Returning false leaves the touch unconsumed, so the view's normal handling still
        /// runs.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.Up:
                    if (!v.HasFocus)
                    {
                        var fg = v.RequestFocus();
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Passes the progress percentage from MPL to the YIN overload that takes it.
        /// </summary>
        private void OnProgressChanged(object sender, MPL e)
        {
            this.YIN(e.Percentage);
        }


        private void OnShareClicked()
        {
            StartExternalActivity();
        }

        private void UnsubscribeLoaded(DWWebView view)
        {
            view.JP -= this.OnWebViewLoaded;
        }

        /// <summary>
        /// Uses the event's Data unless the args are null or the shared EventArgs.Empty instance,
        /// in which case a fixed fallback text is used.
        /// </summary>
        private void OnPdfError(object sender, DataEventArgs<String> e)
        {
            var Data = (null != e && !ReferenceEquals(e, EventArgs.Empty)) ? e.Data : OJK.N(3253);
            this.ShowError(Data);
        }

        /// <summary>
        /// The start and finish events bracket the activity indicator; an error also hides it
        /// through ShowError.
        /// </summary>
        private void OnPdfLoadingStarted(object sender, EventArgs e)
        {
            ShowActivityIndicator(null);
        }

        private void OnPdfLoadingFinished(object sender, EventArgs e)
        {
            HideActivityIndicator();
        }
    }
}

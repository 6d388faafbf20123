/*
 * Hosts an Android WebView in a fragment, loads cached HTML into it, and lets other code run
 * scripts in the page and read the replies. SetupWebView configures the view and its clients, then
 * loads the first HTML through WB. Later, WB reloads the cached HTML whenever it is called with
 * null, which ResumeWebView does the first time it runs. AB runs scripts only after the view
 * client's finish callback has set PageFinished, and it can block on the static BlockRequest up to
 * a timeout before reading the reply from the registered JSCallback. OnViewCreated saves OE.b_ and
 * OE.c_ and OnDestroyView restores them, while a lazily cached read-only list of data-list rows
 * backs KG and HasDynamicData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Android.Webkit;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Runtime;

using Pelvedor;
using Pelvedor.Widgets.DataList;
using View = Android.Views.View;
using AndroidWebView = Android.Webkit.WebView;
using Newtonsoft.Json.Linq;

namespace A
{
    [DEF(2130903086)]
    [MQF("PhoneGap")]
    [TQF("286C0035-E6A2-4001-8E2E-A436C3307B25", "CustomJS")]
    [MQF("CustomJS", 0, "default")]
    [LEF(2131427451)]
internal sealed class CustomJS: PS, GJF, PJF, EFF, TY{
        /// <summary>
        /// Exposed to page scripts through AddJavascriptInterface in SetupWebView; AB clears its
        /// reply before each script and returns whatever it holds afterwards.
        /// </summary>
        private JSCallback jsCallback;
        /// <summary>
        /// Created in SetupWebView with the webview as bf_, and cleared from the view again in
        /// OnDestroyView.
        /// </summary>
        private CSJChromeClient WebChromeClientHandler;

        /// <summary>
        /// Created in SetupWebView; its OnFinished event sets PageFinished, and OnDestroyView
        /// disposes it.
        /// </summary>
        private CSJWebViewClient WebViewClientHandler;

        /// <summary>
        /// Values of OE.b_ and OE.c_ captured in OnViewCreated when IPhoneAccess is on, and written
        /// back in OnDestroyView.
        /// </summary>
        private bool previousFlagB = false, previousFlagC = false;

        /// <summary>
        /// ContentLoaded makes the reload in ResumeWebView happen once, IsPaused keeps pause and
        /// resume from running twice in a row, and PageFinished gates AB.
        /// </summary>
        private bool ContentLoaded = false, IsPaused = false, PageFinished = false;

        /// <summary>
        /// Last non-null HTML given to WB, reused when WB is called with null.
        /// </summary>
        private String loadedHtml;
        private String dynamicUrl = string.Empty;
        /// <summary>
        /// Shared by every instance and created on the first blocking AB call; AB resets it before
        /// queuing a script and waits on it afterwards.
        /// </summary>
        internal static AutoResetEvent BlockRequest;
        /// <summary>
        /// Cache built by KG and cleared by DisposeDataListProp; null means not built yet.
        /// </summary>
        private ReadOnlyCollection<CMSListContent> UnGroupedDataListContents;
        private FFC host;
        private GJF jsOwner;

        /// <summary>
        /// Constructor for wrapping an existing Java object; it sets no state of its own.
        /// </summary>
        public CustomJS(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {
        }

        public CustomJS() {
        }

        [FEF(2131427451)]
        protected AndroidWebView webview { get; set; }

        internal FFC Host { get { return host; } set { host = value; } }

        internal GJF Browser { get { return jsOwner; } set {jsOwner = value; } }

        /// <summary>
        /// Stored as a string setting: the setter writes value.ToString(), e.g. "True", and the
        /// getter reads it back through ALL.C.
        /// </summary>
        internal bool IPhoneAccess {
            get { return ALL.C(this[IPC.D(178749)]); }
            set { base[IPC.D(178749)] = value.ToString(); }
        }

        /// <summary>
        /// False both while KG has not built the cache yet and when the cached list is empty.
        /// </summary>
        internal bool HasDynamicData {
            get
            {
                if (UnGroupedDataListContents != null)
                {
                    return (UnGroupedDataListContents.Count > 0);
                }

                return false;
            }

        }

        /// <summary>
        /// True only when ALL.jvp yields exactly 1 for this setting; otherwise SetupWebView keeps
        /// the current webview.
        /// </summary>
        internal bool MultiWebViewMode
        {
            get { return 1 == ALL.jvp(this[IPC.D(178784)]); }
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // When another CustomJS is found through this setting its Host is shared instead of
            // creating one, and the method ends there.
            CustomJS owner = OE.D<CustomJS>(this[IPC.D(178545)]);
            if (owner != null) {
                Host = owner.Host;
                return;
            }
            // Keeps a Host already assigned through the property and only creates a new FFC when
            // none exists.
            Host = Host ?? new FFC(this);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            if (Host != null)
            {
                // Host.U runs before the background and layer setup, and both are skipped when
                // there is no Host.
                Host.U();
                this.EnforceHardWareButtonForCustomJS();
            }
            if (IPhoneAccess)
            {
                (Activity as CDF).VS();
                ((VR<OFF>)this).RS.D(0);
                // Save the global flags before forcing them on, so OnDestroyView can put the
                // earlier values back.
                previousFlagB = OE.b_;
                previousFlagC = OE.c_;
                OE.b_ = true;
                OE.c_ = true;
            }

            // Touch-mode focus lets the webview receive key events, which OnWebViewKeyPress needs
            // for the back key.
            webview.Focusable = true;
            webview.FocusableInTouchMode = true;

            webview.KeyPress += OnWebViewKeyPress;
        }

        public override void BF() {
            base.BF();
            // OE.d_ stays true until WebViewFinished clears it on the next page finish.
            OE.d_ = true;
            PauseWebView();
        }

        public override void PF() {
            base.PF();
            this.ResumeWebView();
        }

        internal void PauseWebView() {
            // Returns early when AndroidExtensions.jkm reports true for the webview or it is
            // already paused, so webview.OnPause and Host.Z run once per pause.
            if (AndroidExtensions.jkm(webview) || IsPaused)
            {
                return;
            }
            IsPaused = true;
            webview.OnPause();
            Host.Z();
        }

        internal void ResumeWebView() {
            // The first resume runs Host.D and then WB(null, null) to reload the cached HTML;
            // later resumes skip this.
            if (!ContentLoaded)
            {
                ContentLoaded = true;
                Host.D();
                WB(null, null);
            }
            if (IsPaused)
            {
                IsPaused = false;
                // The paused flag is cleared even when jkm reports true, in which case Host.G and
                // webview.OnResume are skipped.
                if (!AndroidExtensions.jkm(webview))
                {
                    Host.G();
                    webview.OnResume();
                }
            }
        }

        /// <summary>
        /// The key handler is detached and the view removed from its parent before loading stops
        /// and the clients are cleared; an exception is logged instead of escaping, so Host.C and
        /// flag restoring still run.
        /// </summary>
        public override void OnDestroyView() {
            if (webview != null)
            {
                if (!AndroidExtensions.jkm(webview))
                {
                    try
                    {
                        webview.KeyPress -= OnWebViewKeyPress;
                        AndroidExtensions.RemoveFromParent(webview);
                        webview.StopLoading();
                        // ClearView is only called below API 18, and FreeMemory only below API 19.
                        if ((int)Build.VERSION.SdkInt < 18)
                        {
                            webview.ClearView();
                        }
                        webview.SetWebChromeClient(null);
                        webview.SetWebViewClient(null);
                        if ((int)Build.VERSION.SdkInt < 19)
                        {
                            webview.FreeMemory();
                        }
                        WebViewClientHandler.Dispose();
                        AndroidExtensions.U(webview);
                        // Clearing the field makes later WB calls return at once, since WB checks
                        // for a null webview.
                        webview = null;
                    }
                    catch (Exception ex)
                    {
                        IIL.D(IPC.D(178572), ex.ToString());
                    }
                }
            }
            Host.C();
            if (IPhoneAccess)
            {
                (Activity as CDF).US();
                if (((VR<OFF>)this).RS != null)
                {
                    ((VR<OFF>)this).RS.D(ApplicationItem.Style.D);
                }
                // Restores the values saved in OnViewCreated; this balances only if IPhoneAccess
                // gives the same answer in both methods.
                OE.b_ = previousFlagB;
                OE.c_ = previousFlagC;
            }
            base.OnDestroyView();
        }

        private void OnWebViewKeyPress(Object sender, View.KeyEventArgs e)
        {
            // Unhandled by default, so any key other than a back-key press falls through to normal
            // handling.
            e.Handled = false; //default action
            if (e.KeyCode == Keycode.Back)
            {
                if (e.Event.Action == KeyEventActions.Down)
                {
                    if (webview.CanGoBack())
                    {
                        WebBackForwardList webList = webview.CopyBackForwardList();
                        Int32 currentPos = webList.CurrentIndex;
                        // Steps back one entry at a time, calling GoBack for each, and stops after
                        // the first earlier entry whose URL differs from IPC.D(119295). At index
                        // 3, with entry 2 matching and entry 1 not, GoBack runs twice and the
                        // press is handled; if every earlier entry matches, all are stepped back
                        // and the press stays unhandled.
                        while (--currentPos >= 0 && !e.Handled)
                        {
                            String urlInHistory = webList.GetItemAtIndex(currentPos).Url;
                            webview.GoBack();
                            if (urlInHistory != IPC.D(119295))
                            {
                                e.Handled = true;
                            }
                        }
                    }
                }

            }
        }

        private void SetupWebView(string html, object constructedWebview) 
        {
            // In multi-webview mode a supplied view replaces the current one: the old one is
            // detached from its parent and the new one is passed to JS. Without a supplied view
            // the existing webview is kept.
            if (MultiWebViewMode)
            {
                if (constructedWebview != null)
                {
                    if (this.webview != null)
                    {
                        AndroidExtensions.RemoveFromParent(this.webview);
                    }
                    this.webview = (AndroidWebView)constructedWebview;
                    this.JS((View)this.webview);
                }
            }
            
            this.webview.Settings.SetSupportZoom(false);
            this.webview.Settings.JavaScriptEnabled = true;
            this.webview.Settings.JavaScriptCanOpenWindowsAutomatically = false; //makes sure that javascript cannot open windows
            webview.ScrollBarStyle = ScrollbarStyles.InsideOverlay;

            this.webview.Settings.MinimumFontSize = 10;
            this.webview.Settings.DefaultFixedFontSize = 14;
            this.webview.Settings.DefaultFontSize = 14;

            // Wide viewport and overview mode are both off when Host.ScaleViewport is true, and
            // both on when it is false.
            this.webview.Settings.UseWideViewPort = !Host.ScaleViewport;
            this.webview.Settings.LoadWithOverviewMode = !Host.ScaleViewport;

            // Local WebStorage
            this.webview.Settings.DomStorageEnabled = true;

            this.jsCallback = new JSCallback();
            // Page scripts reach jsCallback under the name from IPC.D(178635); AB reads its reply
            // field.
            this.webview.AddJavascriptInterface(jsCallback, IPC.D(178635));
            this.WebChromeClientHandler = new CSJChromeClient {
                bf_ = webview
            };
            this.WebViewClientHandler = new CSJWebViewClient {
                host = Host,
                dti = webview
            };
            // The handler is attached before WB loads the page, so the first finish already sets
            // PageFinished and enables AB.
            this.WebViewClientHandler.OnFinished += WebViewFinished; //the view has been loaded
            this.webview.SetWebChromeClient(WebChromeClientHandler);
            this.webview.SetWebViewClient(WebViewClientHandler);

            // DC and DisposeDataListProp run their scripts through Browser, so they depend on this
            // assignment.
            Browser = this;
            WB(html, null);
        }

        /// <summary>
        /// Clears OE.d_ that BF set and unlocks AB for every later script.
        /// </summary>
        private void WebViewFinished()
        {
            OE.d_ = false;
            PageFinished = true;
        }

        private void ScheduleReset()
        {
            OE.C(ResetState);
        }

        public void WB(String html, String mimeType = null) {
            // Returns at once while webview is null, for example after OnDestroyView.
            if (this.webview == null) {
                return;
            }
            // A null html means reload the cached loadedHtml; with nothing cached, a message is
            // logged and nothing loads.
            if (html == null) {
                this.LoadDynamicUrls(Host.DynamicUrls);
                html = loadedHtml;
                if (html == null) {
                    IIL.Z(IPC.D(178658), IPC.D(178675));
                    return;
                }
            } else {
                loadedHtml = html;
            }
            // A null or empty mimeType, or one equal to IPC.D(119318) ignoring case, uses that
            // default type.
            bool useDefault = String.IsNullOrEmpty(mimeType) || mimeType.Equals(IPC.D(119318), StringComparison.OrdinalIgnoreCase);
            // Relative links resolve against Host.BaseUrl; IPC.D(119386) is passed as the encoding
            // and no history URL is given.
            webview.LoadDataWithBaseURL(Host.BaseUrl, html, useDefault ? IPC.D(119318) : mimeType, IPC.D(119386), null);
        }

        private void LoadDynamicUrls(string[] urls)
        {
        }

        /// <summary>
        /// Runs the given script in the webview. When blocking, waits at most maxamount milliseconds for the reply.
        /// </summary>
        public string AB(string script, bool blocking = false, int maxamount = 1000)
        {
            // Before the first page finish, returns an empty string without running anything.
            if (!this.PageFinished)
            {
                return string.Empty;
            }
            if (blocking)
            {
                if (BlockRequest == null)
                {
                    BlockRequest = new AutoResetEvent(false);
                }
                BlockRequest.Reset();
            }
            // Clearing first means a reply left over from an earlier script is never returned for
            // this one.
            this.jsCallback.reply = null;
            // The script is inserted into the IPC.D(583739) format and loaded as a URL inside the
            // delegate handed to OE.C.
            OE.C(() => {
                this.webview.LoadUrl(string.Format(IPC.D(583739), script));
            });
            if (blocking)
            {
                // Waits until BlockRequest is signalled or maxamount milliseconds pass, so on
                // timeout the reply may still be null; without blocking, the reply read next is
                // whatever jsCallback holds right after queuing.
                BlockRequest.WaitOne(maxamount);
            }
            return this.jsCallback.reply;
        }

        /// <summary>
        /// Runs the blocking AB inside Task.Run, so the caller is not held for the up to 1000 ms
        /// wait.
        /// </summary>
        public Task<string> DE(string script)
        {
            return Task.Run(() => {
                return this.AB(script, true, 1000);
            });
        }
        
        public void FE(string message)
        {
            // Passes the message as the second argument, with an empty first argument and a
            // one-element array looked up in BEL.D.
            AVL.TVL.D.G(string.Empty, message, new String[] { BEL.D[IPC.D(178744)] }, null, false);
        }

        private void EnforceHardWareButtonForCustomJS()
        {
            // From API 16 the background is black with alpha 1 and no layer; from 11 to 15 it is
            // transparent with a software layer; below 11 it is only made transparent. Any
            // exception is swallowed so view creation continues.
            try
            {
                if ((int)Build.VERSION.SdkInt >= 11)
                {
                    if ((int)Build.VERSION.SdkInt >= 16)
                    {
                        this.webview.SetBackgroundColor(new Color(0, 0, 0, 1));
                        if (this.webview.LayerType != Android.Views.LayerType.None)
                        {
                            this.webview.SetLayerType(LayerType.None, null);
                        }
                    }
                    else
                    {
                        this.webview.SetBackgroundColor(Color.Transparent);
                        if (this.webview.LayerType != Android.Views.LayerType.Software)
                        {
                            this.webview.SetLayerType(LayerType.Software, null);
                        }
                    }
                }
                else
                {
                    this.webview.SetBackgroundColor(Color.Transparent);
                }
            }
            catch { }
        }

        internal void DispatchFromEvent(CustomJS action) {
        }

        internal void DispatchFromEvent(String html) {
            // Only multi-webview mode asks OE.jfm for a view; otherwise SetupWebView keeps the
            // current webview.
            object constructedWebview = MultiWebViewMode ? OE.jfm(this) : null;
            SetupWebView(html, constructedWebview);
        }

        internal void DataListLoaded()
        {
            // OnDataListLoaded in turn hands ResetState to OE.C through ScheduleReset.
            OE.C(OnDataListLoaded);
        }

        internal void DisposeDataListProp() {
            // The lock on yv is reentrant, so reading KG below, which locks yv again on the same
            // thread, does not deadlock.
            lock (yv)
            {
                UnGroupedDataListContents = null;
                // Reading KG right after clearing rebuilds the cache from the current data list,
                // so the script runs only when a data list exists.
                var list = KG;
                if (list != null)
                {
                    if (Browser != null)
                    {
                        // Not blocking, so this returns without waiting, and it does nothing until
                        // the page has finished loading.
                        Browser.AB(String.Format(IPC.D(178850)), false, 1000);
                    }
                }
            }
        }

        public void LE(JAF item, FOL parameters) {
            // Null parameters fall back to FOL.hqi, so the key checks below always have a
            // collection.
            FOL source = parameters ?? FOL.hqi;
            if (source.ContainsKey(IPC.D(178925)))
            {
                // The key checked and the key read differ: the presence of the parameter copies
                // this separate setting into dynamicUrl.
                this.dynamicUrl = this[IPC.D(178968)];
            }
            if (source.ContainsKey(IPC.D(179007)))
            {
                Host.D(source.ContainsKey(IPC.D(179007)));
            }
        }

        public System.Collections.IList KG
        {
            get
            {
                // Builds the cache on first use from DLExtensions.kef(ApplicationItem); a data
                // list without UnGroupedResult yields an empty collection, and no data list yields
                // null with nothing cached.
                lock (yv)
                {
                    var dataList = DLExtensions.kef(ApplicationItem);
                    if (dataList != null)
                    {
                        if (UnGroupedDataListContents == null)
                        {
                            if (dataList.UnGroupedResult != null)
                            {
                                UnGroupedDataListContents = new ReadOnlyCollection<CMSListContent>(dataList.UnGroupedResult);
                            }
                            else
                            {
                                UnGroupedDataListContents = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
                            }
                        }
                        var dataListContent = UnGroupedDataListContents;
                        if (dataListContent != null)
                        {
                            return dataListContent;
                        }
                    }
                    return null;
                }
            }
        }

        public object RG
        {
            get { return base.RS; }
        }

        public JAF SG(object dynamicItem)
        {
            // Anything other than a CMSListContent is logged and yields null, as does an item with
            // no WEF-type parent; otherwise the parent, base.RS and the row go to
            // CreateCmsSiblingView.
            KTL.D(IPC.D(179018), dynamicItem);
            var content = dynamicItem as CMSListContent;
            if (content == null)
            {
                IIL.C(IPC.D(179047));
                return null;
            }

            JAF codeModule = Pelvedor.DataManager.FindParentOfControllerType(ApplicationItem, typeof(WEF), false);
            if (codeModule != null)
            {
                return Pelvedor.DataManager.CreateCmsSiblingView(codeModule, base.RS, content, null);
            }
            return null;
        }

        public void DC(JAF item)
        {
            // Browser is only set by SetupWebView, so that must have run first. The JObject from
            // CKL.jyi for base.RS and the seven keys is written as indented JSON into the
            // IPC.D(179164) format and sent without blocking.
            ApplicationItem = item;
            GJF browser = Browser;
            string script = IPC.D(179164);
            JObject details = CKL.jyi(base.RS, new string[] { IPC.D(179257), IPC.D(149896), IPC.D(179284), IPC.D(179305), IPC.D(179326), IPC.D(179345), IPC.D(179364) });
            browser.AB(string.Format(script, details.ToString(Newtonsoft.Json.Formatting.Indented)), false, 1000);
        }

        private static void ResetState()
        {
            // Calls OE.D with a null item, a null activity and false; it is reached only through
            // ScheduleReset.
            OE.D((JAF)null, (Android.App.Activity)null, false);
        }

        private void OnDataListLoaded()
        {
            this.ScheduleReset();
        }
}
}

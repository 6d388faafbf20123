/*
 * Shows an information screen as a scroll container that holds a vertical frame. An optional
 * header image sits in the frame above a web view. OnCreateView builds this layout and replaces
 * the base content view with it, while returning the base view. The screen's PF and BF calls are
 * forwarded to the web view through a NotDestroyed guard. RewriteMatches wraps regex matches in
 * one of two format strings chosen by markers in the matched text.
 */
namespace A {
    using System;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;
    
    [MQF("Informatie")]
    internal class KHF : PS, BS {
        /// <summary>
        /// The container, frame and web view are set only in OnCreateView, through private setters,
        /// and are null before it runs.
        /// </summary>
        private ViewGroup _container;
        private LinearLayout _frame;
        private DWWebView _webView;

        public KHF() {
        }

        public KHF(IntPtr D, Android.Runtime.JniHandleOwnership C) : 
                base(D, C) {
        }
        
        internal ViewGroup Container {
            get {
                return _container;
            }
            private set {
                _container = value;
            }
        }
        
        internal LinearLayout Frame {
            get {
                return _frame;
            }
            private set {
                _frame = value;
            }
        }

        internal DWWebView WebView {
            get {
                return _webView;
            }
            private set {
                _webView = value;
            }
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            // The view from the base class is returned, while ContentView is replaced by the
            // scroll container built below.
            View View = base.OnCreateView(inflater, container, savedInstanceState);
            this.Container = new DWScrollView(Activity);
            LinearLayout LinearLayout = new LinearLayout(Activity);
            LinearLayout.Orientation = Orientation.Vertical;
            this.Frame = LinearLayout;
            this.WebView = new DWWebView(Activity);
            this.Container.AddView(this.Frame);
            // The header image is added before the web view, so it sits above the page content in
            // the vertical frame.
            this.AddHeaderImage();
            this.Frame.AddView(this.WebView);
            base.ContentView = this.Container;
            return View;
        }
        
        private void AddHeaderImage() {
            DWImageView DWImageView = this.jga();
            if ((DWImageView != null)) {
                this.Frame.AddView(DWImageView);
                // Only when MB.R is true does the image's RS get pointed at the scroll container,
                // through AttachToContainer.
                if (MB.R) {
                    XQ scrollAware = DWImageView as XQ;
                    scrollAware.NotDestroyed<XQ, View>(this.AttachToContainer);
                }
            }
        }
        
        public override void PF() {
            base.PF();
            this.WebView.NotDestroyed(delegate(DWWebView WebView) {
                WebView.JS();
            });
        }
        
        public override void BF() {
            base.BF();
            this.WebView.NotDestroyed(delegate(DWWebView WebView) {
                WebView.SS();
            });
        }

        private void OnProgressChanged(object D, ZWF C) {
            base.SetProgress(C.Percentage);
        }
        
        private string RewriteMatches(string content) {
            content = Regex.Replace(content, IPC.D(188449), delegate (Match match) {
                string value = match.Groups[0].Value.ToString();
                // A match that contains the first marker in any letter case is returned unchanged.
                if (value.ToLowerInvariant().Contains(IPC.D(188506))) {
                    return value;
                }
                string marker = IPC.D(188533);
                int index = value.IndexOf(marker);
                if ((index >= 0)) {
                    // The id starts two characters after the marker ends. A four-character marker
                    // at index 10 gives a start of 16. It runs up to the first terminator string,
                    // which must be present after it.
                    string id = value.Substring(((index + marker.Length) + 2));
                    id = id.Substring(0, id.IndexOf(IPC.D(160337)));
                    return string.Format(IPC.D(188562), id, value);
                }
                // Otherwise the first capture group and the whole match fill the fallback format.
                return string.Format(IPC.D(188641), match.Groups[1].Value.ToString(), value);
            });
            return content;
        }
        
        private View AttachToContainer(XQ D) {
            // Assigns the container to RS and returns it, matching the View-returning signature
            // that NotDestroyed expects.
            return (D.RS = this.Container);
        }

        private void ApplyBackgroundColor(View D) {
            // The background color is looked up in the application style's color table by key.
            D.SetBackgroundColor(ApplicationItem.Style.D[IPC.D(124492)]);
        }
    }
}

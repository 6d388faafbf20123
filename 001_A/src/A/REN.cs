/*
 * Information screen that builds its layout in code: a scroll container holding a vertical frame,
 * with an optional title image above a web view. The web view is resumed when the screen is shown
 * and paused when it is hidden. Helpers rewrite HTML so that images scale to the full width,
 * optionally capped by a data-max-width value, and YouTube embeds get a fixed height.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Extensions.Business;
using Pelvedor.UserInterface;
using System;
using A;
using System.Text.RegularExpressions;

namespace A
{
    [CN("Informatie")]
    internal class REN : OO, ACN
    {
        private ViewGroup container;
        private LinearLayout frame;
        private DWWebView webView;

        internal ViewGroup Container
        {
            get
            {
                return this.container;
            }
            private set
            {
                this.container = value;
            }
        }

        internal LinearLayout Frame
        {
            get
            {
                return this.frame;
            }
            private set
            {
                this.frame = value;
            }
        }

        internal DWWebView WebView
        {
            get
            {
                return this.webView;
            }
            private set
            {
                this.webView = value;
            }
        }

        public REN(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public REN()
        {
        }

        /// <summary>
        /// The base view is returned unchanged, while the built scroll container is handed to SIN.
        /// The title image is added before the web view so that it sits above it in the vertical
        /// frame.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View onCreateView = base.OnCreateView(inflater, container, savedInstanceState);
            this.Container = new global::Pelvedor.DWScrollView(base.Activity);
            this.Frame = new LinearLayout(base.Activity)
            {
                Orientation = Orientation.Vertical
            };
            this.WebView = new global::Pelvedor.DWWebView(base.Activity);
            this.Container.AddView(this.Frame);
            this.AddTitleImage();
            this.Frame.AddView(this.WebView);
            base.SIN = this.Container;
            return onCreateView;
        }

        /// <summary>
        /// If air returns null, no image is added. When XM.V is set, the image is also passed
        /// through NotDestroyed to AttachScrollContainer.
        /// </summary>
        private void AddTitleImage()
        {
            DWImageView title = this.air();
            if (title != null)
            {
                this.Frame.AddView(title);
                if (XM.V)
                {
                    View view = (title as NNK).NotDestroyed(new Func<NNK, View>(this.AttachScrollContainer));
                }
            }
        }

        public override void OnShow()
        {
            base.OnShow();
            this.WebView.NotDestroyed(new Action<DWWebView>(p => p.Resume()));
        }

        public override void OnHide()
        {
            base.OnHide();
            this.WebView.NotDestroyed(new Action<DWWebView>(p => p.Pause()));
        }

        /// <summary>
        /// The percentage is passed to the base progress as it is, with no scaling.
        /// </summary>
        private void OnLoadProgress(object sender, MPL e)
        {
            base.YIN(e.Percentage);
        }

        /// <summary>
        /// The image rewrite runs before the embed rewrite. In each pattern, group 1 captures the
        /// src value.
        /// </summary>
        private string FormatHtml(string html)
        {
            html = Regex.Replace(html, "<img[^>]+src=\\\"([^\">]+)\\\"", FormatImageTag);
            html = Regex.Replace(html, "<embed[^>]+src=\"([^\">]+)\"", FormatEmbedTag);
            return html;
        }

        /// <summary>
        /// Tags that already set a width are returned unchanged. Otherwise width and height are
        /// inserted right after the opening tag name, which tag.Substring(4) skips. For example,
        /// data-max-width="300px" gives 300px, because reading starts two characters past the
        /// attribute name, after the equals sign and quote, and stops at the next quote.
        /// </summary>
        private static string FormatImageTag(Match match)
        {
            string tag = match.Groups[0].Value;
            if (tag.ToLowerInvariant().Contains("width=\""))
            {
                return tag;
            }
            string maxWidthAttribute = "data-max-width";
            int index = tag.IndexOf(maxWidthAttribute);
            if (index >= 0)
            {
                string maxWidth = tag.Substring(index + maxWidthAttribute.Length + 2);
                maxWidth = maxWidth.Substring(0, maxWidth.IndexOf("\""));
                return string.Format("<img width=\"100%\" height=\"auto\" style=\"max-width:{0}\"{1}", maxWidth, tag.Substring(4));
            }
            return string.Format("<img width=\"100%\" height=\"auto\"{0}", tag.Substring(4));
        }

        /// <summary>
        /// Only embeds whose src itself starts with the YouTube address are changed, by inserting
        /// height="400" before src. An embed that mentions the address elsewhere but has another
        /// src is returned untouched.
        /// </summary>
        private static string FormatEmbedTag(Match match)
        {
            string tag = match.Groups[0].Value;
            if (tag.IndexOf("https://www.youtube.com", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return tag;
            }
            string source = match.Groups[1].Value;
            if (!source.StartsWith("https://www.youtube.com", StringComparison.OrdinalIgnoreCase))
            {
                return tag;
            }
            return tag.Replace("src=\"" + source, "height=\"400\"  src=\"" + source);
        }

        /// <summary>
        /// Sets the target's YIN to this screen's container and returns that container as the
        /// result of the assignment.
        /// </summary>
        private View AttachScrollContainer(NNK target)
        {
            return target.YIN = this.Container;
        }

        private void ApplyBackgroundColor(View view)
        {
            view.SetBackgroundColor(this.ApplicationItem.OT.C["BackgroundColor"]);
        }
    }
}

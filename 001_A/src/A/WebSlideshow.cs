/*
 * Fragment that shows a scroll view holding a vertical stack: an optional header image followed by
 * a web view. The whole stack becomes the fragment's content through VKT. The fragment forwards
 * page-load progress to its base class. It also carries a YouTube link rewriter that makes two
 * regex passes, each with its own match handler.
 */
using System;
using System.Text.RegularExpressions;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    [FLJ("Informatie")]
	internal class WebSlideshow : PN, WN
	{
        internal ViewGroup Container { get; private set; }
        internal LinearLayout Frame { get; private set; }
        internal DWWebView WebView { get; private set; }

        public WebSlideshow()
        {
        }

        public WebSlideshow(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The view built here reaches the screen only through VKT; the value returned is the
            // base class's own view.
            View v = base.OnCreateView(inflater, container, savedInstanceState);	

			Container = new DWScrollView (Activity);
			Frame = new LinearLayout (Activity){Orientation = Android.Widget.Orientation.Vertical};
            WebView = new DWWebView (Activity);
			Container.AddView (Frame);

            // The header is added before the web view so it sits above it in the vertical Frame.
            AddHeaderImage();

            Frame.AddView (WebView);

            VKT = Container;

            return v;
        }

        private void AddHeaderImage()
        {
            DWImageView image = ws();
            if (image != null)
            {
                Frame.AddView(image);
                // Only when BP.TJ is set does the image, cast to FS, get the scroll container
                // attached through ScrollView.
                if (BP.TJ)
                {
                    FS imageContainer = (object)image as FS;
                    View attached = AndroidExtensions.NotDestroyed<FS, View>(imageContainer, AttachContainer);
                }
            }
        }


        public override void OnShow()
        {
            base.OnShow();
            AndroidExtensions.NotDestroyed<DWWebView>(WebView, PauseWebView);
        }

        public override void OnHide()
        {
            base.OnHide();
            AndroidExtensions.NotDestroyed<DWWebView>(WebView, ResumeWebView);
        }

        private void OnProgressChanged(object sender, POJ e)
        {
            // Passes the load percentage on to the base class.
            base.YKT(e.Percentage);
        }

        private string EmbedVideos(string input)
        {
            string output = input;

            output = System.Text.RegularExpressions.Regex.Replace(
                         output, @"(https?://)?(www\.)?(youtube.com/watch/)([a-z_A-Z0-9\-]+)((&|\?)[a-zA-Z0-9]+=[a-zA-Z_0-9]+)*",
                         new System.Text.RegularExpressions.MatchEvaluator(ReplaceWatchLink));
            output = System.Text.RegularExpressions.Regex.Replace(
                         output, @"(https?://)?(www\.)?(youtu.be/)([a-z_A-Z0-9\-]+)((&|\?)[a-zA-Z0-9]+=[a-zA-Z_0-9]+)*",
                         new System.Text.RegularExpressions.MatchEvaluator(ReplaceShortLink));
            return output;
        }


        private View AttachContainer(FS c)
        {
            // Assigns the fragment's scroll container to the image's ScrollView and returns it.
            return c.ScrollView = Container;
        }

        private static void PauseWebView(Pelvedor.DWWebView wv)
        {
            wv.SKT();
        }

        private static void ResumeWebView(Pelvedor.DWWebView wv)
        {
            wv.VKT();
        }

        void ApplyBackground(View o)
        {
            o.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123220)]);
        }

        private static string ReplaceWatchLink(System.Text.RegularExpressions.Match m)
        {
            string replacement = m.Groups[0].Value.ToString();

            // Matches that mention featured in any letter case come back unchanged.
            if (replacement.ToLowerInvariant().Contains("featured"))
            {
                return replacement;
            }

            string strToLookFor = "watch/";
            int idx = replacement.IndexOf(strToLookFor);
            if (idx >= 0)
            {
                // The id is taken from just past "watch/".
                string vId = replacement.Substring(idx + strToLookFor.Length);
                // IndexOf returns -1 when the match has no "?", and the id is then kept whole.
                vId = vId.IndexOf("?") >= 0 ? vId.Substring(0, vId.IndexOf("?")) : vId;
                string formatted = string.Format(BWU.J(194049), vId, replacement);
                return formatted;
            }

            string formattedOriginal = string.Format(BWU.J(194128), m.Groups[1].Value.ToString(), replacement);
            return formattedOriginal;
        }

        private static string ReplaceShortLink(System.Text.RegularExpressions.Match m)
        {
            string str = m.Groups[0].Value.ToString();

            if (str.IndexOf("featured", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return str;
            }

            string idpart = m.Groups[1].Value.ToString();

            if (!idpart.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return str;
            }

            return str.Replace(idpart, "https://");
        }
	}
}

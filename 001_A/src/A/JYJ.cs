/*
 * Displays one CMS content item: a title, an optional publish date, an HTML body in a web view,
 * and buttons to open or share the item's URL. Text sizes are rescaled once the views exist, and
 * ApplyTheme colours the views from the item's DP. SCT switches to another contextual item by
 * replacing ApplicationItem and the current content, then ShowContent refreshes each view.
 * RenderBody hands the content to UDU.G, with ProvideValue and ShowHtml as callbacks.
 */
namespace A
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Web;

    using Android;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Text.Util;
    using Android.Util;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Webkit;
    using Android.Widget;

    using Pelvedor;
    using Pelvedor.Widgets;

    using Button = Pelvedor.DWButton;
    using Fragment = Android.Support.V4.App.Fragment;
    using ImageView = Pelvedor.DWImageView;
    using ScrollView = Pelvedor.DWScrollView;
    using View = Android.Views.View;
    using WebView = Pelvedor.DWWebView;

    using Uri = Android.Net.Uri;

    internal sealed class JYJ : MY<LinearLayout>, MJJ, LE
    {
        private TextView titleText;
        private TextView dateText;

        private Button viewButton;
        private Button shareButton;
        private ScrollView scrollView;

        private bool renderFlag;
        private bool showDate;
        private bool contentFlag;
        private bool hideViewButton;
        private bool openExternally;
        private WebView webView;

        private List<CMSListContent> contents;
        private CMSListContent currentContent;

        /// <summary>
        /// Matches an img or image tag and captures its attribute text in the value group; the tag
        /// may be self-closing, end at a bare &gt;, or carry a matching end tag.
        /// </summary>
        private const string ImagePattern = "<(img|image)(?<value>([^<>]*))(/>|>(.*)</image>|>(.*)</img>|>)";

        public JYJ()
            : base(2130903148, 2131427447)
        {
        }

        public JYJ(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Each size is read, converted through BP.GJ, adjusted with BP.CJ and set back in dip
            // units; the date text and the web view font size get the same treatment.
            titleText = VKT<TextView>(2131427518);

            float size = BP.GJ(titleText.TextSize);
            titleText.SetTextSize(ComplexUnitType.Dip, BP.CJ(size, false));

            dateText = VKT<TextView>(2131427699);

            size = BP.GJ(dateText.TextSize);
            dateText.SetTextSize(ComplexUnitType.Dip, BP.CJ(size, false));

            viewButton = VKT<Button>(2131427704);
            // Unsubscribing first keeps exactly one handler attached if the view is created again
            // for the same instance.
            viewButton.QI -= OnViewClicked;
            viewButton.QI += OnViewClicked;

            shareButton = VKT<Button>(2131427705);
            shareButton.QI -= OnShareClicked;
            shareButton.QI += OnShareClicked;

            scrollView = VKT<ScrollView>(2131427449);

            webView = VKT<WebView>(2131427465);

            size = webView.Settings.DefaultFontSize;
            webView.Settings.SetTextSize(BP.vh(BP.CJ(size, false)));

            base.OnViewCreated(view, savedInstanceState);
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            RWT();
        }

        public override void OnHide()
        {
            base.OnHide();
            // Calls VKT on the web view through NotDestroyed; OnShow pairs it with SKT.
            webView.NotDestroyed(static view => view.VKT());
        }

        private void ShowContent()
        {
            // Nothing is shown until SCT has selected a content item.
            if (currentContent is null)
            {
                return;
            }
            bool focus = scrollView.FullScroll(FocusSearchDirection.Up);
            titleText.Text = QHT.H(QHT.N(currentContent.Name));
            if (showDate)
            {
                // A missing date and DateTime.MinValue both give an empty string, so no
                // placeholder year 1 date is displayed.
                dateText.Text = !currentContent.PublishDateTime.HasValue || currentContent.PublishDateTime.Value == DateTime.MinValue ? string.Empty : QHT.TJ(currentContent.PublishDateTime.Value);
                dateText.Visibility = ViewStates.Visible;
            }
            else
            {
                dateText.Visibility = ViewStates.Gone;
            }
            RenderBody();

            // The button shows only when it is not hidden by configuration, the item has a URL,
            // and AZT.D turns that URL into a non-empty string.
            if (hideViewButton || string.IsNullOrEmpty(currentContent.Url))
            {
                viewButton.Visibility = ViewStates.Gone;
            }
            else
            {
                string url = AZT.D(currentContent.Url);
                viewButton.Visibility = !string.IsNullOrEmpty(url) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void OnViewClicked(object sender, EventArgs e)
        {
            // Opens the item's raw URL, not the AZT.D result that decided the button's visibility.
            bool cancel = UIManager.OpenUrl(currentContent.Url, ((PN)this).Context, !openExternally, true, true, false, false, true, null, false);
        }

        private void OnShareClicked(object sender, EventArgs e)
        {
            // The format receives the name, the URL and a newline as arguments 0, 1 and 2.
            string message = string.Format(BWU.J(114739), currentContent.Name, currentContent.Url, System.Environment.NewLine);
            UIManager.StartActivity(CDJ.J(message, string.Concat(IZT.U[BWU.J(104693)], BWU.J(92154))), ((PN)this).Context);
        }

        private void ProvideValue(string name, Action<string, string> action)
        {
            // Resolves the requested name against this item's setting through UDU.J, then passes
            // the name and the value to the callback.
            action(name, UDU.J(this[BWU.J(102289)], name));
        }

        private void RenderBody()
        {
            // UDU.G gets the content, both flags, ProvideValue for named values, and ShowHtml to
            // render the resulting HTML string.
            UDU.G(currentContent, contentFlag, ProvideValue, ShowHtml, renderFlag);
        }

        public override void OnShow()
        {
            base.OnShow();

            webView.NotDestroyed(static view => view.SKT());

            // Playback starts only when the item has a non-empty string under this key; the media
            // entry passed to the OAJ service has liking and sharing turned off.
            if (currentContent?.GetValue(BWU.J(212091)) is string audioURL && !string.IsNullOrEmpty(audioURL))
            {
                var mediaInfos = new EST
                {
                    StreamUrl = audioURL,
                    Title = currentContent.Name,
                    IsLikable = false,
                    IsSharable = false,
                };
                Pelvedor.IoC.ServiceLocator.Default.Resolve<OAJ>().JU(mediaInfos, GGU.J);
            }
        }

        private void ShowHtml(string message)
        {
            var firstPattern = new Regex(BWU.J(212108));
            var secondPattern = new Regex(BWU.J(118390));

            // Each match of the outer pattern is replaced by its own text with all matches of both
            // inner patterns removed; text outside those matches is unchanged.
            message = Regex.Replace(message, BWU.J(118439), match =>
            {
                string value = firstPattern.Replace(match.Value, string.Empty);
                value = secondPattern.Replace(value, string.Empty);

                return value;
            });
            // The decoded HTML becomes argument 3 of the template, after three colours from DP
            // converted by DCJ.U.
            message = string.Format(BWU.J(212155), DCJ.U(ApplicationItem.DP.H[BWU.J(198972)], false, false),
                                                   DCJ.U(ApplicationItem.DP.BodyColor, false, false),
                                                   DCJ.U(ApplicationItem.DP.LinkColor, false, false),
                                                   HttpUtility.HtmlDecode(message));
            // With a null base URL and MIME type, WebView loads the string as text/html with an
            // about:blank base.
            webView.LoadDataWithBaseURL(null, message, null, BWU.J(117847), null);
            webView.RefreshDrawableState();
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // Theming waits for an ApplicationItem, since every colour comes from its DP.
            if (ApplicationItem is not null)
            {
                scrollView.NotDestroyed(G => G.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123220)]));
                titleText.NotDestroyed(G => G.SetTextColor(ApplicationItem.DP.TitleColor));
                dateText.NotDestroyed(G => G.SetTextColor(ApplicationItem.DP.BodyColor));

                viewButton.NotDestroyed(static G => G.abh(IZT.U[BWU.J(120854)], false));
                shareButton.NotDestroyed(static G => G.abh(IZT.U[BWU.J(104693)], false));
            }
        }

        public System.Collections.IList DPT => contents;
        public object APT => currentContent;

        public XGT PPT(object item)
        {
            // A sibling of the current item is created and passed with the selected object to
            // CUJ.G; the sibling is returned.
            XGT contextualItem = ApplicationItem.CreateSibling();

            XGT result = CUJ.G(contextualItem, item);

            return contextualItem;
        }

        public void SCT(XGT contextualMenu)
        {
            // Selecting the item already shown does nothing, which avoids a redundant refresh.
            if (!ReferenceEquals(ApplicationItem, contextualMenu))
            {
                ApplicationItem = contextualMenu;
                // A value that is not a CMSListContent leaves currentContent null, so ShowContent
                // returns without updating.
                currentContent = CUJ.abl(contextualMenu) as CMSListContent;
                ShowContent();
            }
        }

        /// <summary>
        /// Reports every URL load as handled, so the WebView never navigates away from its page.
        /// </summary>
        private sealed class NoNavigationWebViewClient : WebViewClient
        {
            public NoNavigationWebViewClient(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            public NoNavigationWebViewClient()
            {
            }

            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
            {
                return true;
            }
        }
    }
}

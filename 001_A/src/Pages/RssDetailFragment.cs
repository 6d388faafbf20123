/*
 * Shows one content item in detail: its title, an optional date line, an HTML body in a web view,
 * and buttons to open or share the item's link. ChangedWidgetData turns an incoming form into the
 * current item and calls DisplayContent, which fills the text views and calls LoadContent.
 * LoadContent hands the item to BasicFile.RenderContent with ResolveImageUrl and CreatingHtml as
 * callbacks. CreatingHtml cleans the markup, wraps it in a themed template and loads it into the
 * web view. OnAppearing and OnDisappearing resume and pause the web view, and OnAppearing also
 * starts a stream when the item carries one.
 */
using Android.OS;
using Environment = System.Environment;
using System;
using Pelvedor;
using SR = Android.Resource.String;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;

namespace Pages
{
	internal sealed partial class RssDetailFragment : PageFragment<Android.Widget.LinearLayout>, IPageDataReceiver, IItemListProvider
	{
	    /// <summary>
	    /// Backs Items, as curItem backs SelectedObject.
	    /// </summary>
	    private List<CMSListContent> _dataObjects = null;

	    private CMSListContent curItem = null;

	    #region Design
	    private Android.Widget.TextView _title;
	    private Android.Widget.TextView _subTitle;
        private DWButton _browseButton;
        private DWButton _shareButton;
        private DWScrollView _scroll;
        private bool _titleMustShow;
        private bool AllowUpDown;
	    private bool _hasThumb;
	    private bool _browser;
	    private bool _openInApp;
        private DWWebView _webView;
        /// <summary>
        /// Matches an img or image tag and captures the text after the tag name in the group named
        /// value; it accepts a self-closing tag, a tag with content and a matching end tag, or a
        /// bare opening tag.
        /// </summary>
        private const string ImgPatternReplace = "<(img|image)(?<value>([^<>]*))(/>|>(.*)</image>|>(.*)</img>|>)";

        #endregion
        public RssDetailFragment()
            : base(Resource.Layout.DetailScreen, Resource.Id.MainBackground)
		{
		}

        public RssDetailFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

	    public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
	    {
            _title = FindView<Android.Widget.TextView>(Resource.Id.ItemTitle);
	        // Each text size is read back, passed through DToScSize and ScSizeToD, and reapplied
	        // in dip units.
	        var size = _title.TextSize.DToScSize();
	        _title.SetTextSize(Android.Util.ComplexUnitType.Dip, size.ScSizeToD(false));
            _subTitle = FindView<Android.Widget.TextView>(Resource.Id.ItemSubTitle);
	        size = _subTitle.TextSize.DToScSize();
	        _subTitle.SetTextSize(Android.Util.ComplexUnitType.Dip, size.ScSizeToD(false));
	        _browseButton = FindView<DWButton>(Resource.Id.BrowserButton);
	        // Unsubscribing first keeps the handler from being attached twice if the view is
	        // created again.
	        _browseButton.Clicked -= ButtonClicked;
	        _browseButton.Clicked += ButtonClicked;
            _shareButton = FindView<DWButton>(Resource.Id.ShareButton);
	        _shareButton.Clicked -= ShareClicked;
	        _shareButton.Clicked += ShareClicked;
            _scroll = FindView<DWScrollView>(Resource.Id.ContentScroll);
            _webView = FindView<DWWebView>(Resource.Id.ItemContent);
	        size = _webView.Settings.DefaultFontSize;
            _webView.Settings.SetTextSize(size.ScSizeToD(false).DToWebTextSize());
            base.OnViewCreated(view, savedInstanceState);
        }

	    protected override void Initialize()
	    {
            base.Initialize();
	        LoadSettings();
        }

        public override void OnDisappearing()
		{
			base.OnDisappearing();
            _webView.NotDestroyed(d => d.PauseWebView());
		}

        void DisplayContent()
        {
            // Does nothing while no item is set, for example when the incoming form did not
            // convert to CMSListContent.
            if (this.curItem != null)
            {
                // Scrolls back to the top so a new item does not open at the previous item's
                // scroll position.
                this._scroll.FullScroll(Android.Views.FocusSearchDirection.Up);
                this._title.Text = Helpers.FormatItemTitle(Helpers.StripHtml(curItem.Name));
                if (AllowUpDown)
                {
                    // The date is left blank when it is missing or equals DateTime.MinValue.
                    this._subTitle.Text = curItem.PublishDateTime != null && curItem.PublishDateTime != DateTime.MinValue ? Helpers.FormatShortItemDate(curItem.PublishDateTime.Value) : string.Empty;
                    _subTitle.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    _subTitle.Visibility = Android.Views.ViewStates.Gone;
                }
                // Content loads before the browse button check, so the early return below does not
                // skip it.
                LoadContent();
                // The browse button is hidden when the _browser flag is set or the item has no
                // URL; otherwise it shows only when GetTrackId returns a non-empty string.
                if (_browser || string.IsNullOrEmpty(curItem.Url))
                {
                    _browseButton.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }

                var track = curItem.Url.GetTrackId();
                _browseButton.Visibility = !string.IsNullOrEmpty(track) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            }
        }

	    private void ButtonClicked(object sender, EventArgs e)
        {
            // The open-in-app flag is passed negated as the third argument.
            Utility.OpenUrl(this.curItem.Url, this.MainActivity, !_openInApp, true, true, false, false, true, null, false);
        }

        private void ShareClicked(object sender, EventArgs args)
        {
            // The template's placeholders receive the item name, its URL and a line break, in that
            // order.
            var text = string.Format(Strings.Get(28465), this.curItem.Name, this.curItem.Url, Environment.NewLine);
            Utility.Share(ShareData.Create(text, string.Concat(AppState.Texts[Strings.Get(25043)], Strings.Get(7625))), this.MainActivity);
        }

        private void ResolveImageUrl(string imageId, Action<string, string> callback)
        {
            // Calls back at once with the id and a URL built from a page setting and that id.
            callback(imageId, BasicFile.GetUrl(this[Strings.Get(29993)], imageId));
        }

        void LoadContent()
	    {
            BasicFile.RenderContent(curItem, _hasThumb, ResolveImageUrl, CreatingHtml, _titleMustShow);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            _webView.NotDestroyed(d => d.ResumeWebView());
            // A non-empty string under this key starts playback in stream mode, titled with the
            // item name and with liking and sharing off.
            var streamUrl = this.curItem.GetValue(Strings.Get(74300)) as string;
            if (!string.IsNullOrEmpty(streamUrl))
            {
                var streamItem = new StreamItem { StreamUrl = streamUrl, Title = this.curItem.Name, IsLikable = false, IsSharable = false };
                ServiceLocator.Instance.Get<IMediaPlayer>().Play(streamItem, PlaybackMode.Stream);
            }
        }

	    void CreatingHtml(string body)
        {
            var imageRegex = new Regex(Strings.Get(74317));
            var tagRegex = new Regex(Strings.Get(31333));

            // Within each match of the outer pattern, text matching the image pattern is removed
            // first, then text matching the tag pattern.
            body = Regex.Replace(body, Strings.Get(31382), (m) =>
			{
				var s = imageRegex.Replace(m.Value, string.Empty);
				s = tagRegex.Replace(s, string.Empty);
				return s;
			});

            var theme = ApplicationItem.Theme;
            // The template gets three theme colours as hex strings and then the body; HTML
            // decoding happens after the regex cleanup, so the patterns run on the still-encoded
            // text.
            body = string.Format(Strings.Get(74364), theme.Colors[Strings.Get(66111)].ToHex(false, false), theme.BodyColor.ToHex(false, false), theme.LinkColor.ToHex(false, false), HttpUtility.HtmlDecode(body));

            _webView.LoadDataWithBaseURL(null, body, null, "text/html", null);
            _webView.RefreshDrawableState();
		}

		private sealed class MyWebViewClient : Android.Webkit.WebViewClient
		{
		    public MyWebViewClient(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		    {
		    }

		    public MyWebViewClient() : base()
		    {
		    }

		    /// <summary>
		    /// Returning true tells the WebView not to load the URL itself, so tapped links do not
		    /// navigate inside it.
		    /// </summary>
		    public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
		    {
		        return true;
		    }
		}

        public override void ApplyTheme()
		{
			base.ApplyTheme();
			// Theme colours and button texts are applied only once an ApplicationItem is present.
			if (ApplicationItem != null)
			{
                _scroll.NotDestroyed((s) => s.SetBackgroundColor(ApplicationItem.Theme.Colors[Strings.Get(33928)]));
                _title.NotDestroyed((t) => t.SetTextColor(ApplicationItem.Theme.TitleColor));
                _subTitle.NotDestroyed((t) => t.SetTextColor(ApplicationItem.Theme.BodyColor));
                _browseButton.NotDestroyed((b) => b.ApplyText(AppState.Texts[Strings.Get(66446)], false));
                _shareButton.NotDestroyed((b) => b.ApplyText(AppState.Texts[Strings.Get(25043)], false));
            }
		}

        #region Page data
        public IList Items => _dataObjects;

        public object SelectedObject => curItem;

        /// <summary>
        /// Fills the object returned by ApplicationItem.ShallowCopy with the values taken from obj.
        /// </summary>
        public CMSBizForm CreatePageParameter(object obj)
        {
            var paras = ApplicationItem.ShallowCopy();
            PageParameters.Fill(paras, obj);
            return paras;
        }

        public void ChangedWidgetData(CMSBizForm paraDic)
		{
			// Passing the same form instance again changes nothing, while a different instance
			// always redisplays, even with equal contents.
			if (!ReferenceEquals(ApplicationItem, paraDic))
			{
				ApplicationItem = paraDic;
                // The as cast leaves curItem null when the form does not describe a
                // CMSListContent, and DisplayContent then does nothing.
                this.curItem = PageParameters.ToDataObject(paraDic) as CMSListContent;
                DisplayContent();
			}
		}
		#endregion
	}
}

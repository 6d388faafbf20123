using System;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Web view for the app's HTML texts and pages. LoadHtml puts a text into HtmlTemplate, with the
	/// style's text colour, link colour and font size as CSS when theming is asked for; UrlHandling
	/// decides where a followed link opens. Page start, finish, progress and errors are raised as
	/// events.
	/// </summary>
	internal class DWWebView : WebView, ILayoutTemplateControl
	{
		/// <summary>
		/// Where a followed link opens: App in the app's own browser screen, OS in the device's
		/// browser, View in this view, DesktopView in this view as a desktop browser.
		/// </summary>
		internal enum UrlScope
		{
			View,
			App,
			OS,
			DesktopView
		}

		internal class PageEventArgs : EventArgs
		{
			public string Url { get; private set; }
			public WebView View { get; private set; }

			public PageEventArgs(WebView view, string url)
			{
				View = view;
				Url = url;
			}
		}

		internal class BrowserEventArgs : PageEventArgs
		{
			public BrowserEventArgs(WebView view, string url) : base(view, url)
			{
			}
		}

		internal class BrowserErrorEventArgs : BrowserEventArgs
		{
			public ClientError ErrorCode { get; private set; }
			public string Description { get; private set; }

			public BrowserErrorEventArgs(WebView view, string url, ClientError errorCode, string description) : base(view, url)
			{
				ErrorCode = errorCode;
				Description = description;
			}
		}

		/// <summary>
		/// The user agent of a desktop browser, for pages that must be shown as on a computer.
		/// </summary>
		internal const string DESKTOP_USERAGENT = "Mozilla/5.0 (Windows NT 10.0; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0.0.0 Safari/537.36";

		const string DefaultTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}</head><body>{1}</body></html>";

		UrlScope urlHandling = UrlScope.View;
		string defaultUserAgent;
		bool transparent = true;
		bool contentRaised;
		string html;

		public DWWebView(Context context) : this(context, (Style)null)
		{
		}

		public DWWebView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(null);
		}

		public DWWebView(Context context, Style style) : base(context)
		{
			Initialize(style);
		}

		public DWWebView(Context context, IControlDataBinding binding, Style style) : base(context)
		{
			Binding = binding;
			Initialize(style);
		}

		void Initialize(Style style)
		{
			Style = style;
			Settings.JavaScriptEnabled = true;
			defaultUserAgent = Settings.UserAgentString;
			SetWebViewClient(new Client(this));
			SetWebChromeClient(new ChromeClient(this));
			SetBackgroundColor(Color.Transparent);
		}

		internal Style Style { get; set; }

		#region Events

		public event EventHandler<BrowserEventArgs> OnPageStarted;
		public event EventHandler<BrowserEventArgs> OnPageFinished;
		public event EventHandler<BrowserErrorEventArgs> OnError;
		public event EventHandler<ProgressEventArgs> OnProgress;

		/// <summary>
		/// Raised once the first page since the last load has finished, i.e. there is something to see.
		/// </summary>
		public event EventHandler OnContent;

		#endregion

		#region Content

		/// <summary>
		/// A format string: {0} takes the CSS of the theme, {1} the text.
		/// </summary>
		public string HtmlTemplate { get; set; }

		/// <summary>
		/// Extra CSS rules, added after the theme's.
		/// </summary>
		public string ContentStyle { get; set; }

		/// <summary>
		/// Base of the relative addresses in a text.
		/// </summary>
		public string BaseUrl { get; set; }

		/// <summary>
		/// The type LoadHtml gives its page; "text/html" when not set.
		/// </summary>
		public string MimeType { get; set; }

		/// <summary>
		/// In pixels; 0 leaves the page's own size.
		/// </summary>
		public int FontSize { get; set; }

		public Color TextColor { get; set; }

		public Color LinkColor { get; set; }

		/// <summary>
		/// A transparent view and page show what lies behind them.
		/// </summary>
		public bool Transparent
		{
			get { return transparent; }
			set
			{
				transparent = value;
				if (value)
					SetBackgroundColor(Color.Transparent);
				else
					SetBackgroundColor((Style ?? Style.FetchByContext(Context)).Colors["BackgroundColor"]);
			}
		}

		public UrlScope UrlHandling
		{
			get { return urlHandling; }
			set
			{
				urlHandling = value;
				Settings.UserAgentString = value == UrlScope.DesktopView ? DESKTOP_USERAGENT : defaultUserAgent;
			}
		}

		/// <summary>
		/// The text last given to LoadHtml; setting it loads it, themed.
		/// </summary>
		public string Text
		{
			get { return html; }
			set { LoadHtml(value, true); }
		}

		/// <summary>
		/// Setting it loads the page.
		/// </summary>
		public string ContentUrl
		{
			get { return Url; }
			set
			{
				contentRaised = false;
				if (!string.IsNullOrEmpty(value))
					LoadUrl(value);
			}
		}

		/// <summary>
		/// Shows the text in HtmlTemplate; with applyTheme the template's {0} gets the CSS of the
		/// style (text colour, link colour, font size, transparency), else only ContentStyle.
		/// </summary>
		public void LoadHtml(string text, bool applyTheme = true)
		{
			html = text ?? string.Empty;
			contentRaised = false;
			var template = string.IsNullOrEmpty(HtmlTemplate) ? DefaultTemplate : HtmlTemplate;
			var page = string.Format(template, Css(applyTheme), html);
			LoadDataWithBaseURL(BaseUrl, page, MimeType ?? "text/html", "utf-8", null);
		}

		/// <summary>
		/// An address (http, https, file or about) is loaded as a page, anything else as a text.
		/// </summary>
		public void LoadContent(string content, bool applyTheme = true)
		{
			if (IsAddress(content))
				ContentUrl = content.Trim();
			else
				LoadHtml(content, applyTheme);
		}

		/// <summary>
		/// Loads the page shown again (the refresh button); OnContent is raised again once it is in.
		/// </summary>
		internal void ReloadCurrentPage()
		{
			contentRaised = false;
			Reload();
		}

		public void SetValue(string content, bool applyTheme)
		{
			LoadContent(content, applyTheme);
		}

		static bool IsAddress(string content)
		{
			if (string.IsNullOrWhiteSpace(content))
				return false;
			var value = content.Trim();
			if (value.IndexOfAny(new[] { ' ', '\n', '<' }) >= 0)
				return false;
			return value.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
				|| value.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
				|| value.StartsWith("file://", StringComparison.OrdinalIgnoreCase)
				|| value.StartsWith("about:", StringComparison.OrdinalIgnoreCase);
		}

		string Css(bool applyTheme)
		{
			var rules = string.Empty;
			if (applyTheme)
			{
				var style = Style ?? Style.FetchByContext(Context);
				var text = TextColor == default(Color) ? style.BodyColor : TextColor;
				var link = LinkColor == default(Color) ? style.LinkColor : LinkColor;
				rules = "body{color:" + text.ToHtmlString();
				if (FontSize > 0)
					rules += ";font-size:" + FontSize.ToString(CultureInfo.InvariantCulture) + "px";
				if (transparent)
					rules += ";background-color:transparent";
				rules += ";} a{color:" + link.ToHtmlString() + ";}";
			}
			if (!string.IsNullOrEmpty(ContentStyle))
				rules += ContentStyle;
			return string.IsNullOrEmpty(rules) ? string.Empty : "<style type='text/css'>" + rules + "</style>";
		}

		/// <summary>
		/// Pauses the page (scripts, timers, media), e.g. while its screen is hidden.
		/// </summary>
		public void Pause()
		{
			if (!MemoryUtils.IsDestroyed(this))
				OnPause();
		}

		public void Resume()
		{
			if (!MemoryUtils.IsDestroyed(this))
				OnResume();
		}

		#endregion

		#region Following links

		/// <summary>
		/// True when the link was handed to the app's browser or the device's, false when this view
		/// follows it.
		/// </summary>
		bool OpenElsewhere(string url)
		{
			switch (urlHandling)
			{
				case UrlScope.App:
					return UIManager.OpenUrl(url, Context, internalBrowser: true);
				case UrlScope.OS:
					return UIManager.OpenUrl(url, Context);
				default:
					return false;
			}
		}

		sealed class Client : WebViewClient
		{
			readonly WeakReference<DWWebView> owner;

			public Client(DWWebView owner)
			{
				this.owner = new WeakReference<DWWebView>(owner);
			}

			DWWebView Owner
			{
				get
				{
					DWWebView view;
					return owner.TryGetTarget(out view) && !MemoryUtils.IsDestroyed(view) ? view : null;
				}
			}

			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				var web = Owner;
				return web != null && web.OpenElsewhere(url);
			}

			public override void OnPageStarted(WebView view, string url, Bitmap favicon)
			{
				var web = Owner;
				if (web != null)
					web.OnPageStarted?.Invoke(web, new BrowserEventArgs(view, url));
			}

			public override void OnPageFinished(WebView view, string url)
			{
				var web = Owner;
				if (web == null)
					return;
				web.OnPageFinished?.Invoke(web, new BrowserEventArgs(view, url));
				if (!web.contentRaised)
				{
					web.contentRaised = true;
					web.OnContent?.Invoke(web, EventArgs.Empty);
				}
			}

			public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
			{
				var web = Owner;
				if (web != null)
					web.OnError?.Invoke(web, new BrowserErrorEventArgs(view, failingUrl, errorCode, description));
			}
		}

		sealed class ChromeClient : WebChromeClient
		{
			readonly WeakReference<DWWebView> owner;

			public ChromeClient(DWWebView owner)
			{
				this.owner = new WeakReference<DWWebView>(owner);
			}

			public override void OnProgressChanged(WebView view, int newProgress)
			{
				DWWebView web;
				if (owner.TryGetTarget(out web) && !MemoryUtils.IsDestroyed(web))
					web.OnProgress?.Invoke(web, new ProgressEventArgs { Percentage = newProgress });
			}
		}

		#endregion

		#region ILayoutTemplateControl

		public IControlDataBinding Binding { get; set; }

		/// <summary>
		/// The bound value is the text (or address) to show.
		/// </summary>
		public object Value
		{
			get { return html; }
			set { LoadContent(Global.DBString(value), true); }
		}

		public event Action OnDispose;

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				OnPageStarted = null;
				OnPageFinished = null;
				OnError = null;
				OnProgress = null;
				OnContent = null;
				var dispose = OnDispose;
				OnDispose = null;
				dispose?.Invoke();
			}
			base.Dispose(disposing);
		}
	}
}

// Stand-in for Mono.Android's Android.Webkit.WebView: a view that shows web pages. The stand-in device has no browser
// engine: a page that is loaded becomes the current entry of the history (its address, or the data and its base
// address) and its client hears it start and finish loading on the main looper. An http(s) address is fetched from its
// server, off the main looper: each redirect passes through the client (ShouldOverrideUrlLoading, which may take it,
// then OnPageStarted) and becomes the entry's address; the page's text is the entry's data; a page that cannot be
// fetched is an error (OnReceivedError), then finished. A file:///android_asset/ address is the app's asset of that
// path (read through the context's AssetManager), a missing one an error. No script runs, but for a javascript:
// address that calls a method of an object given to AddJavascriptInterface with the loaded page (string literals and
// the page's HTML joined by +): the method gets that text on a thread of its own, as from the page's script; the page
// stays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Webkit
{
	public partial class WebView : AbsoluteLayout
	{
		// Redirects are the view's to follow, one by one through its client.
		static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

		readonly WebBackForwardList history = new WebBackForwardList();
		readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
		WebViewClient client;
		WebChromeClient chromeClient;
		int loading;

		public WebView(Context context) : this(context, null)
		{
		}

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Settings = new WebSettings();
			Focusable = true;
			FocusableInTouchMode = true;
		}

		public WebView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public WebSettings Settings { get; private set; }

		public virtual string Url
		{
			get { return history.CurrentItem != null ? history.CurrentItem.Url : null; }
		}

		public virtual string OriginalUrl
		{
			get { return history.CurrentItem != null ? history.CurrentItem.OriginalUrl : null; }
		}

		public virtual string Title
		{
			get { return history.CurrentItem != null ? history.CurrentItem.Title : null; }
		}

		// The HTML loaded with LoadData or LoadDataWithBaseURL for the current page, for the host.
		internal string Data
		{
			get { return history.CurrentItem != null ? history.CurrentItem.Data : null; }
		}

		// 100 once the current page has finished loading.
		public int Progress { get; private set; }

		public float Scale
		{
			get { return Resources != null && Resources.DisplayMetrics != null ? Resources.DisplayMetrics.Density : DisplayMetrics.Device.Density; }
		}

		public void SetWebViewClient(WebViewClient client)
		{
			this.client = client;
		}

		public void SetWebChromeClient(WebChromeClient client)
		{
			chromeClient = client;
		}

		public void AddJavascriptInterface(Java.Lang.Object @object, string name)
		{
			javascriptInterfaces[name] = @object;
		}

		public virtual void LoadUrl(string url)
		{
			LoadUrl(url, null);
		}

		public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
		{
			if (CallInterface(url))
				return;
			Load(new WebHistoryItem(url, url, null), additionalHttpHeaders);
		}

		public void LoadData(string data, string mimeType, string encoding)
		{
			string url = "data:" + (mimeType ?? "text/html") + "," + data;
			Load(new WebHistoryItem(url, url, data));
		}

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			string url = string.IsNullOrEmpty(baseUrl) ? "about:blank" : baseUrl;
			Load(new WebHistoryItem(string.IsNullOrEmpty(historyUrl) ? url : historyUrl, url, data));
		}

		void Load(WebHistoryItem item, IDictionary<string, string> headers = null)
		{
			history.Push(item);
			Start(item, headers);
		}

		void Start(WebHistoryItem item, IDictionary<string, string> headers = null)
		{
			int current = ++loading;
			Progress = 0;
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (current != loading)
					return;
				if (client != null)
					client.OnPageStarted(this, item.Url, null);
				if (item.ByAddress && IsHttp(item.Url))
				{
					string agent = Settings.UserAgentString;
					Task.Run(() => Fetch(item, item.Url, headers, agent, current));
					return;
				}
				if (item.ByAddress && item.Url != null && item.Url.StartsWith(AssetAddress, StringComparison.OrdinalIgnoreCase))
					item.Data = ReadAsset(item.Url);
				Finish(item);
			});
		}

		void Finish(WebHistoryItem item)
		{
			Progress = 100;
			if (chromeClient != null)
				chromeClient.OnProgressChanged(this, 100);
			if (client != null)
				client.OnPageFinished(this, item.Url);
		}

		static bool IsHttp(string url)
		{
			return url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
		}

		const string AssetAddress = "file:///android_asset/";

		// The text of the app's asset at the address, else null and the error told to the client.
		string ReadAsset(string url)
		{
			try
			{
				using (var reader = new System.IO.StreamReader(Context.Assets.Open(Uri.UnescapeDataString(url.Substring(AssetAddress.Length)))))
					return reader.ReadToEnd();
			}
			catch (Java.IO.FileNotFoundException e)
			{
				if (client != null)
					client.OnReceivedError(this, ClientError.FileNotFound, e.Message, url);
				return null;
			}
		}

		// Gets the address from its server and hands the answer to the main looper: a redirect, the page, or the error.
		void Fetch(WebHistoryItem item, string url, IDictionary<string, string> headers, string agent, int current)
		{
			string location = null, page = null, error = null;
			var errorCode = ClientError.Connect;
			try
			{
				using (var request = new HttpRequestMessage(HttpMethod.Get, url))
				{
					if (!string.IsNullOrEmpty(agent))
						request.Headers.TryAddWithoutValidation("User-Agent", agent);
					if (headers != null)
						foreach (var header in headers)
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					using (var response = Http.Send(request))
					{
						if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null)
							location = new Uri(new Uri(url), response.Headers.Location).AbsoluteUri;
						else
						{
							var type = response.Content.Headers.ContentType?.MediaType;
							var body = response.Content.ReadAsByteArrayAsync().Result;
							if (type == null || type.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
								page = Encoding.UTF8.GetString(body);
						}
					}
				}
			}
			catch (Exception e)
			{
				if (e is TaskCanceledException)
					errorCode = ClientError.Timeout;
				error = e.Message;
			}
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (current != loading)
					return;
				if (location != null)
				{
					if (client != null && client.ShouldOverrideUrlLoading(this, location))
						return;
					item.Url = location;
					if (client != null)
						client.OnPageStarted(this, location, null);
					Task.Run(() => Fetch(item, location, null, agent, current));
					return;
				}
				if (error != null && client != null)
					client.OnReceivedError(this, errorCode, error, url);
				item.Data = page;
				Finish(item);
			});
		}

		// A javascript: address that calls an interface's method with the loaded page: the method gets it, on a thread of
		// its own. False for any other address or script.
		bool CallInterface(string url)
		{
			var call = Regex.Match(url ?? string.Empty, @"^javascript:\s*(?:window\.)?(\w+)\.(\w+)\((.*)\)\s*;?\s*$", RegexOptions.Singleline);
			Java.Lang.Object target;
			if (!call.Success || !javascriptInterfaces.TryGetValue(call.Groups[1].Value, out target))
				return false;
			var method = target.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
				&& (m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? m.Name) == call.Groups[2].Value
				&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string));
			string argument = PageArgument(call.Groups[3].Value);
			if (method == null || argument == null)
				return false;
			Task.Run(() => method.Invoke(target, new object[] { argument }));
			return true;
		}

		// The value of string literals and the page's HTML (the html element's inner HTML) joined by +, else null.
		string PageArgument(string script)
		{
			var value = new StringBuilder();
			int next = 0;
			foreach (Match term in Regex.Matches(script, @"\s*(?:'((?:[^'\\]|\\.)*)'|""((?:[^""\\]|\\.)*)""|((?:[^+'""]|'[^']*'|""[^""]*"")+))\s*(\+|$)"))
			{
				if (term.Index != next)
					return null;
				next = term.Index + term.Length;
				if (term.Groups[3].Success)
				{
					var name = Regex.Replace(term.Groups[3].Value, @"\s+", string.Empty).Replace('"', '\'');
					if (name != "document.getElementsByTagName('html')[0].innerHTML" && name != "document.documentElement.innerHTML")
						return null;
					value.Append(InnerHtml(Data));
				}
				else
					value.Append(Regex.Unescape(term.Groups[1].Success ? term.Groups[1].Value : term.Groups[2].Value));
				if (term.Groups[4].Value.Length == 0)
					return value.ToString();
			}
			return null;
		}

		// What a browser gives for the html element's inner HTML: the page between its html tags, or the page in a body.
		static string InnerHtml(string page)
		{
			var html = Regex.Match(page ?? string.Empty, @"<html[^>]*>(.*)</html\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			return html.Success ? html.Groups[1].Value : "<head></head><body>" + page + "</body>";
		}

		public void StopLoading()
		{
			loading++;
		}

		public void Reload()
		{
			if (history.CurrentItem != null)
				Start(history.CurrentItem);
		}

		public bool CanGoBack()
		{
			return history.CurrentIndex > 0;
		}

		public bool CanGoForward()
		{
			return history.CurrentIndex < history.Size - 1;
		}

		public void GoBack()
		{
			GoBackOrForward(-1);
		}

		public void GoForward()
		{
			GoBackOrForward(1);
		}

		public void GoBackOrForward(int steps)
		{
			int index = history.CurrentIndex + steps;
			if (index < 0 || index >= history.Size)
				return;
			history.CurrentIndex = index;
			Start(history.CurrentItem);
		}

		public WebBackForwardList CopyBackForwardList()
		{
			return history.Copy();
		}

		public void ClearCache(bool includeDiskFiles)
		{
		}

		// Shows a blank page in place of the current one, as the device did for clearView.
		public void ClearView()
		{
			LoadUrl("about:blank");
		}

		public void FreeMemory()
		{
		}

		// Scripts: there is no engine, so a script's value is null, as the device gives for no value.
		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			if (resultCallback != null)
				new Handler(Looper.MainLooper).Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
		}

		public virtual void OnPause()
		{
			Paused = true;
		}

		public virtual void OnResume()
		{
			Paused = false;
		}

		internal bool Paused { get; private set; }

		public virtual void Destroy()
		{
			loading++;
			client = null;
			chromeClient = null;
			javascriptInterfaces.Clear();
			if (Parent is ViewGroup)
				((ViewGroup)Parent).RemoveView(this);
		}
	}
}

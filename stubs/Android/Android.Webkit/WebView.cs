// Stand-in for Mono.Android's Android.Webkit.WebView: a view that shows web pages. The stand-in device has no browser
// engine: a page that is loaded becomes the current entry of the history (its address, or the data and its base
// address) and its client hears it start and finish loading on the main looper; no script runs.
using System;
using System.Collections.Generic;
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
			Load(new WebHistoryItem(url, url, null));
		}

		public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
		{
			LoadUrl(url);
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

		void Load(WebHistoryItem item)
		{
			history.Push(item);
			Start(item);
		}

		void Start(WebHistoryItem item)
		{
			int current = ++loading;
			Progress = 0;
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (current != loading)
					return;
				if (client != null)
					client.OnPageStarted(this, item.Url, null);
				Progress = 100;
				if (chromeClient != null)
					chromeClient.OnProgressChanged(this, 100);
				if (client != null)
					client.OnPageFinished(this, item.Url);
			});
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

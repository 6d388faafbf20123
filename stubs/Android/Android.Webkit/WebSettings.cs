// Stand-in for Mono.Android's Android.Webkit.WebSettings: the settings of a WebView, kept as set.
namespace Android.Webkit
{
	public partial class WebSettings : Java.Lang.Object
	{
		internal WebSettings()
		{
		}

		public bool JavaScriptEnabled { get; set; }

		public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 10) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Mobile Safari/537.36";

		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }

		public bool DomStorageEnabled { get; set; }

		public bool UseWideViewPort { get; set; }

		public bool LoadWithOverviewMode { get; set; }

		public int MinimumFontSize { get; set; } = 8;

		public int DefaultFontSize { get; set; } = 16;

		public int DefaultFixedFontSize { get; set; } = 13;

		public CacheModes CacheMode { get; set; } = CacheModes.LoadDefault;

		public bool SupportZoom { get; private set; } = true;

		public void SetSupportZoom(bool support)
		{
			SupportZoom = support;
		}

		/// <summary>The text zoom of the page in percent, as the size steps give it.</summary>
		int textZoom = (int)TextSize.Normal;

		public void SetTextSize(TextSize size)
		{
			textZoom = (int)size;
		}

		public enum TextSize
		{
			Smallest = 50,
			Smaller = 75,
			Normal = 100,
			Larger = 150,
			Largest = 200,
		}
	}
}

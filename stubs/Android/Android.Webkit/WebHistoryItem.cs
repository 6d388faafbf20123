// Stand-in for Mono.Android's Android.Webkit.WebHistoryItem: one page of a WebView's history.
namespace Android.Webkit
{
	public partial class WebHistoryItem : Java.Lang.Object
	{
		internal WebHistoryItem(string url, string originalUrl, string data)
		{
			Url = url;
			OriginalUrl = originalUrl;
			Data = data;
			ByAddress = data == null;
		}

		// Loaded by its address (not as data given to the view): an http(s) page is fetched from its server.
		internal bool ByAddress { get; }

		// A redirect's address, once the view follows it.
		public string Url { get; internal set; }

		public string OriginalUrl { get; private set; }

		public string Title
		{
			get { return Url; }
		}

		// The page: the data loaded, or the text that the server gave.
		internal string Data { get; set; }
	}
}

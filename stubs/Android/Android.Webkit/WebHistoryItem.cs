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
		}

		public string Url { get; private set; }

		public string OriginalUrl { get; private set; }

		public string Title
		{
			get { return Url; }
		}

		internal string Data { get; private set; }
	}
}

using Android.Webkit;

namespace Pelvedor
{
	/// <summary>
	/// Chrome client of a custom JS screen, for the web view it is set on.
	/// </summary>
	internal class CSJChromeClient : WebChromeClient
	{
		internal WebView WebView { get; set; }
	}
}

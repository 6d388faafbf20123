namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a web view: its value is the content it shows.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class WebViewProxy : ControlProxy
	{
		public WebViewProxy(DWWebView control)
			: base(control)
		{
		}

		public DWWebView WebView
		{
			get { return view as DWWebView; }
		}
	}
}

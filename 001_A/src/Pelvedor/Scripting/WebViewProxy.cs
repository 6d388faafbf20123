namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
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

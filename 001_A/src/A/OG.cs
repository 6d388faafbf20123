using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that other copies (FYQ, XIQ, DeviceService, the framework's ContentActivity
	/// and Scripting/DWScriptModule, the contact scan of 5a5a976b-...-fixed) call it by, as <see cref="BX"/>, <see cref="HM"/>
	/// and <see cref="SF"/> do for theirs. The twins say which: DWScriptModule's open (AQ with a url is OpenUrl, its flags
	/// in order).
	/// </summary>
	internal static class OG
	{
		internal static bool AQ(string url, global::Android.Content.Context context, bool internalBrowser, bool prevNextButtons, bool allowOpenExternal, bool transparent, bool wideViewPort, bool enableSharing, string title)
		{
			return UIManager.OpenUrl(url, context, internalBrowser, prevNextButtons, allowOpenExternal, transparent, wideViewPort, enableSharing, title);
		}
	}
}

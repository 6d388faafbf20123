/*
 * Object a WebView page can call through JavaScript: NotifyVideoEnd is exported under that name
 * and runs HideFullscreen through UI.Run. The chrome client is stored through Helpers.SetTarget
 * into a WeakReference field, so this bridge does not keep it alive.
 */
using Android.Webkit;
using Android.Views;
using Pelvedor.Controls;
using System;
using Pelvedor.Core;
using Java.Interop;

namespace Pelvedor
{
	public sealed partial class FullScreenVideoJavascriptInterface : Java.Lang.Object
	{
		private WeakReference<CSJChromeClient> chromeClient;

		private static Action<CSJChromeClient> killFullscreen ;

		public FullScreenVideoJavascriptInterface(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer) { }

		internal FullScreenVideoJavascriptInterface(CSJChromeClient chromeClient)
		{
			this.ChromeClient = chromeClient;
		}

		private CSJChromeClient ChromeClient
		{
			set { this.chromeClient = Helpers.SetTarget(this.chromeClient, value); }
		}

		[Export("NotifyVideoEnd")]
		[JavascriptInterface]
		public void NotifyVideoEnd()
		{
			UI.Run(new Action(this.HideFullscreen));
		}

		private static void HideCustomView(CSJChromeClient client)
		{
			// Leaves the custom view mode of the given client.
			client.OnHideCustomView();
		}
	}
}

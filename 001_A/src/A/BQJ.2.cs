using Android.Views;
using Android.Webkit;
using Pelvedor;

namespace A
{
	internal partial class BQJ
	{
		public const string FKJ = "Web.Share";

		private DWWebView m_webview = null;

		private OF m_shareButton = null;

		private bool m_bWebViewVisibled = false;

		/// <summary>
		/// This is for share buttton.
		/// </summary>
		private bool m_shareLinks = false;

		/// <summary>
		/// open native app
		/// </summary>
		private bool m_bOpenNativeAppAction = false;

		private bool m_bPreviousHD = false;

		/// <summary>
		/// PDF Adapter
		/// </summary>
		private KQ m_pdfview;

		public override void SII()
		{
			base.SII();

			m_webview.NotDestroyed(n => n.UNI());

			/// Internet is not available.
			if (!KQJ.IsOnline)
			{
				A.GE.I(CEI.MitaDex.GI.Name, EZI.V[UXG.I(217451)]);
				return;
			}	

			if (!m_shareLinks)
			{
				ZWI();
			}
			else if (!m_bOpenNativeAppAction)
			{
				// In share-link mode, the first resume launches the item's intent. The next resume
				// clears the flag and hands the item back to HX, so returning from the external
				// app does not relaunch it.
				m_bOpenNativeAppAction = TryStartNativeApp();
			}
			else
			{
				m_bOpenNativeAppAction = false;
				HX.SJ(ApplicationItem);
			}

			// The previous HX.e_ value is saved so that PII can restore it when the page is
			// paused.
			m_bPreviousHD = HX.e_;
			HX.e_ = true;

			// This handler is added on every resume and removed in PII. The two calls must stay
			// paired, or the handler fires more than once.
			HX.I += HandleBackPressed;

			var actionBar = AMActionBar;
			if (m_shareButton != null && actionBar != null)
			{
				actionBar.AddAction(m_shareButton, true, GravityFlags.CenterVertical);
			}
		}

		public override void PII()
		{
			base.PII();

			m_webview.NotDestroyed(n => n.FNI());

			HX.e_ = m_bPreviousHD;
			HX.I -= HandleBackPressed;

			var actionBar = AMActionBar;
			if (m_shareButton != null && actionBar != null)
			{
				actionBar.RemoveAction(m_shareButton);
			}
		}

		private bool HandleBackPressed()
		{
			if (!HasNavigationBar && !AndroidExtensions.aax(m_webview) && m_webview.CanGoBack())
			{
				WebBackForwardList w = m_webview.CopyBackForwardList();

				// The pre-decrement skips the current entry, and the loop runs down to index 0.
				// Each pass goes back one step. History entries equal to that fixed URL are
				// stepped over, and the next one back is examined.
				for (int i = w.CurrentIndex; --i >= 0;)
				{
					var historyItem = w.GetItemAtIndex(i);
					var url = historyItem.Url;

					m_webview.GoBack();

					if (url != UXG.I(117477))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}

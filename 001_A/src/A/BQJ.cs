/*
 * A web page fragment bound to several widget kinds through its attributes. RGI creates a share
 * button when the item enables it, and tapping it tries to start the item's native-app intent.
 * After a page finishes, the current URL is queried on a background thread, with the web view's
 * cookies attached; when the content type matches, the page is shown again through the PDF view.
 * It also chooses a load-failure message by widget, adjusts the bar and activity for orientation,
 * and tears down the web and PDF views.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;

namespace A
{
	[PSJ("5A2A5090-3A6A-494E-B41E-BEC8EEE83D24")]
	[HSJ("WebshopUrl")]
	[HSJ("WebPage")]
	[HSJ("Reservation")]
	[PSJ("D131487F-A7D0-4F9A-A5DE-9E1D030036C6")]
	[HSJ("Reviews")]
	internal sealed partial class BQJ : NO<LinearLayout>, View.IOnTouchListener
	{
		public BQJ() : base(2130903095, 2131427447)
		{
		}

		public BQJ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		internal bool IsPdf { get; private set; }

		/// <summary>
		/// True only when VVI.amt returns exactly 1 for this setting.
		/// </summary>
		internal bool bx_ => 1 == VVI.amt(this[UXG.I(184317)]);

		protected override void RGI()
		{
			base.RGI();

			// In share-links mode no separate share button is made.
			if (!m_shareLinks)
			{
				var showShare = BCI.J<bool>(ApplicationItem, UXG.I(93001), false);
				if (showShare)
				{
					m_shareButton = new OF(() =>
					{
						// The launch result is ignored here; SII uses it to alternate its
						// behaviour.
						TryStartNativeApp();
					}, 2130837668);
				}
			}
		}

		/// <summary>
		/// The first key is the same UXG.I(217038) string that OnPageFinished searches content
		/// types for.
		/// </summary>
		private static readonly Dictionary<string, string> WidgetPages = 
			new Dictionary<string, string>
			{
			{ UXG.I(217038), EZI.V[UXG.I(217811)] }, 
			{ UXG.I(217828), EZI.V[UXG.I(86366)] },
			{ UXG.I(217837), EZI.V[UXG.I(86366)] },
			{ UXG.I(217842), EZI.V[UXG.I(86366)] },
			{ UXG.I(217849), EZI.V[UXG.I(86366)] },
			{ UXG.I(217858), EZI.V[UXG.I(86366)] }};

		/// <summary>
		/// Starts the intent described by the assigned Application Item, if any.
		/// </summary>
		private bool TryStartNativeApp()
		{
			var data = DJG.I(ApplicationItem); 
			if (!string.IsNullOrWhiteSpace(data))
			{
				var intent = VRJ.J(data);
				if (intent != null)
				{
					StartActivity(intent);
					// True only when the data is not blank and VRJ.J built an intent, which is
					// then started.
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Being async void, any exception must be caught here, because no caller can observe it.
		/// </summary>
		private async void OnPageFinished(object sender, DWWebView.LM e)
		{
			try
			{
				if (m_webview != null && !QGJ.G(m_webview.Url))
				{
					var contentType = await GetContentType(m_webview.Url);

					// The content type is lowercased before the substring test, so a match doesn't
					// depend on the case of the server's response.
					if (contentType.ToLower().Contains(UXG.I(217038)))
					{
						LoadPdf(m_webview.Url);					
					}
				}
			}
			catch (Exception ex)
			{
				GMI.BJ(ex.ToString());
			}
		}

		/// <summary>
		/// Requests the content type of the given address.
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		private Task<string> GetContentType(string url)
		{
			if (QGJ.G(url))
			{
				return null;
			}

			var uri = new Uri(url);
			// The request is set up on the calling thread; only the cookie lookup and the response
			// run on a pool thread.
			HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
			request.Method = UXG.I(108432);
			request.AllowAutoRedirect = true;
			try
			{
				return Task.Run(() =>
				{
					try
					{
						// Before Lollipop the cookie store is synced first, so the lookup sees the
						// web view's latest cookies.
						if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
						{
							CookieSyncManager.CreateInstance(m_webview.Context).Sync();
						}

						var cookie = CookieManager.Instance.GetCookie(url);
						if (!QGJ.G(cookie))
						{
							request.Headers.Add(UXG.I(591588), cookie);
						}

						using (var response = request.GetResponse())
						{
							// A null content type becomes an empty string, so the caller's ToLower
							// call works.
							return response.ContentType ?? string.Empty;
						}
					}
					catch
					{
						return string.Empty;
					}
				});
			}
			catch (Exception ex)
			{
				GMI.Q(UXG.I(217364), new object[] { ex });
				return null;
			}
		}

		/// <summary>
		/// Requests the content type of the given address synchronously.
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		private string GetContentTypeDirect(string url)
		{
			try
			{
				// Unlike GetContentType, this sends no cookies and blocks the caller.
				var request = WebRequest.Create(new Uri(url));
				request.Method = UXG.I(108432);

				using (var response = request.GetResponse())
				{
					return response.ContentType;
				}
			}
			catch
			{
				return string.Empty;
			}
		}

		private void ShowLoadFailedMessage(string url)
		{
			string message = "";
			if (ApplicationItem.Widget == UXG.I(217045))
			{
				message = EZI.V[UXG.I(217070)];
			}
			else if (ApplicationItem.Widget == UXG.I(217125))
			{
				message = EZI.V[UXG.I(217148)];
			}
			else if (ApplicationItem.Widget == UXG.I(217209))
			{
				message = EZI.V[UXG.I(217230)];
			}

			// Widgets that match none of the three cases get the general message.
			if (string.IsNullOrEmpty(message))
			{
				message = EZI.V[UXG.I(217285)];
			}

			try
			{
				Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
			}
			catch (Exception ex)
			{
				AndroidExtensions.Debug(ex, null, true, false);
			}
		}

		private void OnPageLoaded(object sender, EventArgs e)
		{
			if (m_webview == null)
			{
				return;
			}

			// The handler removes itself, so it hides the indicator only once for each
			// subscription.
			m_webview.NotDestroyed(w => w.WU -= OnPageLoaded);
			HideActivityIndicator();
		}

		private void OnProgressChanged(object sender, WPJ e)
		{
			((RA)this).SetProgress(e.Percentage);
		}

		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			// Landscape calls ENI and passes 0 to NNI.C; any other orientation calls YNI and
			// passes the style's colour.
			if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
			{
				QGJ.J<XBJ>(Activity, x => x.ENI());
				((FC<SJJ>)this).NNI.C(0);
				return;
			}

			QGJ.J<XBJ>(Activity, x => x.YNI());
			((FC<SJJ>)this).NNI.C(ApplicationItem.Style.C);
		}

		public override void OnDestroyView()
		{
			// The web view is released and the PDF view destroyed before the base tears down the
			// view.
			m_webview.NotDisposed(YNI);
			AndroidExtensions.Destroy(m_pdfview);
			base.OnDestroyView();
		}
	}
}

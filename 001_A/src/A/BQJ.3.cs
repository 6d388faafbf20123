/*
 * Swaps the page's content for a KQ PDF view whose loading, loaded and error events drive the
 * activity indicator and error reporting. If building or starting that view throws, it falls back
 * to a centred button that hands the address to another app through a chooser intent. The app is
 * launched once right away, and the button launches it again on tap.
 */
using System;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Net = Java.Net;

namespace A
{
	partial class BQJ
	{
		/// <summary>
		/// Shows the PDF at the given address.
		/// </summary>
		/// <param name="url"></param>
		private void LoadPdf(string url)
		{
			// Colocamos la pdf en el lienzo
			IsPdf = true;

			// Any exception while creating, attaching or starting the PDF view sends the user to
			// the external-app fallback.
			try
			{
				m_pdfview = new KQ(((RA)this).Context, ApplicationItem.Style);
				// -1 is MATCH_PARENT, so the PDF view fills the content area.
				m_pdfview.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);
				// Handlers are attached before U(url) starts the load, so no early event is
				// missed.
				m_pdfview.G += OnPdfError;
				m_pdfview.J += OnPdfLoading;
				m_pdfview.I += OnPdfLoaded;

				((RA)this).SetContent(m_pdfview);
				m_pdfview.U(url);
			}
			catch(Exception ex)
			{
				AndroidExtensions.Debug(ex, null, true, false);
				ShowOpenExternal(url, UXG.I(217597), null);
			}

		}

		private void OnPdfError(object sender, DataEventArgs<string> e)
		{
			// A null argument or EventArgs.Empty gets a default message.
			string message = e != null && e != EventArgs.Empty ? e.Data : UXG.I(217792);
			ShowPdfError(message, null);
		}

		private void OnPdfLoading(object sender, EventArgs e)
		{
			ShowActivityIndicator(null);
		}

		private void OnPdfLoaded(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		/// <summary>
		/// Hides the activity indicator and reports the message.
		/// </summary>
		/// <param name="message"></param>
		private void ShowPdfError(string message = null, string detail = null)
		{
			HideActivityIndicator();
			GMI.BJ(message ?? UXG.I(217604));
		}

		/// <summary>
		/// Pdf content could not be loaded
		/// </summary>
		private void ShowOpenExternal(string url, string name, Android.Content.Intent intent = null)
		{
			var layout = ((RA)this).GetRootViewAs<LinearLayout>(false);
			layout.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
			layout.SetGravity(GravityFlags.Center);
			var button = new DWButton(((RA)this).Context, ApplicationItem.Style);
			// -2 is WRAP_CONTENT, so the button keeps its natural size inside the centred layout.
			button.LayoutParameters = new LinearLayout.LayoutParams(-2, -2);
			button.Text = EZI.V[UXG.I(126424)] + UXG.I(140559) + name.ToUpper();
			// Existing children are removed, so the button becomes the only child.
			layout.RemoveAllViews();
			layout.AddView(button);

			/*
			 Fire-off!
			 */
			try
			{
				if (intent == null)
				{
					// The chooser's title is the button's own text.
					intent = Android.Content.Intent.CreateChooser(Android.Content.Intent.ParseUri(url, Android.Content.IntentUriType.Scheme).SetFlags(Android.Content.ActivityFlags.SingleTop), button.Text);
				}

				StartActivity(intent);

				// The click handler is attached only after the first launch succeeds; if that
				// throws, the button gets no action.
				button.ND += (sender, e) =>
				{
					StartActivity(intent);
				};
			}
			catch(Android.Content.ActivityNotFoundException)
			{
				Toast.MakeText(((RA)this).Context, EZI.V[UXG.I(217639)] + UXG.I(140559) + name, ToastLength.Long).Show();
			}
			catch(Net.URISyntaxException ex)
			{
				GMI.BJ(UXG.I(126580), url, ex.Message);
			}
		}
	}
}

/*
 * Shows a card screen. On create, it parses the card template, binds it into this fragment's views
 * with the item's data, and loads the isolated portlet address into the bound web view. It also
 * draws a QR code for the isolated content address into the bound image view. That address is
 * built from the card id and the application id stored on ApplicationItem, so the QR step is
 * skipped when either id is missing.
 */
namespace Pelvedor
{
	using System;

	using global::Android.Graphics;
	using global::Android.OS;
	using global::Android.Views;
	using global::Android.Widget;

	using ZXing;
	using ZXing.Common;
	using ZXing.Rendering;
	using Fragment = global::Android.Support.V4.App.Fragment;

	using Pelvedor.Configuration.Templating;

	using Pelvedor.StaticResources;

	internal sealed class CardFragment : ApplicationBaseFragment
	{
		public CardFragment() : base(Resource.Layout.Fragment_Card, Resource.Xml.pref_card)
		{
		}

		public CardFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		[Injection(Resource.Id.ScrollView)]
		protected DWScrollView ScrollView { get; set; }

		protected override void OnCreate()
		{
			Initialize();

			base.OnCreate();
		}

		private void Initialize()
		{
			var templateContent = TemplateResource.Card;

			var json = BindingTemplate.Parse(templateContent);
			// The returned binder is what the later Find calls use to locate the bound web view
			// and image view by resource id.
			var binder = Databinding.TryBind(json, this.ViewGroup, this.ScrollView, this.ApplicationItem.Data, this);

			var webView = binder.Find<DWWebView>(Resource.Id.webView);
			webView.LoadPortletURL(ServiceUrlIsolated, false);

			var qrCodeImageView = binder.Find<DWImageView>(Resource.Id.imageView);
			InitializeQRCode(qrCodeImageView);
		}

		private void InitializeQRCode(DWImageView imageView)
		{
			// When either id is Guid.Empty the property yields an empty string, so the image view
			// keeps whatever it already shows.
			if (string.IsNullOrEmpty(IsolatedContentUri))
			{
				return;
			}

			var writer = new ZXing.BarcodeWriter { };
			writer.Format = BarcodeFormat.QR_CODE;
			// The QR bitmap is rendered at 200 by 200 pixels.
			writer.Options = new EncodingOptions { Width = 200, Height = 200 };
			writer.Renderer = new BitmapRenderer();

			imageView.SetImageBitmap(writer.Write(IsolatedContentUri));
		}


		protected Guid InstanceId
		{
			get
			{
				// Guid.Empty is the value that IsolatedContentUri treats as "no card".
				return ApplicationItem.AsValue<Guid>(ApplicationItemKey.CardId, Guid.Empty);
			}
		}

		protected Guid ApplicationId
		{
			get
			{
				return ApplicationItem.AsValue<Guid>(ApplicationItemKey.ApplicationId, Guid.Empty);
			}
		}

		protected string IsolatedContentUri
		{
			get
			{
				if (InstanceId == Guid.Empty || ApplicationId == Guid.Empty)
				{
					return string.Empty;
				}

				// The Guids format in their default hyphenated form, giving "{profile
				// url}/WS/Isolated/Content/GetByApplicationInstanceId/?applicationInstanceId={card
				// id}&sourceApplicationId={application id}".
				return string.Format(@"{0}/WS/Isolated/Content/GetByApplicationInstanceId/?applicationInstanceId={1}&sourceApplicationId={2}", ApplicationContext.Profile[ProfileKey.Url], InstanceId, ApplicationId);
			}
		}



		protected string ServiceUrlIsolated
		{
			get
			{
				// The Service entry's AsValue receives the profile URL joined with the isolated
				// portlet path.
				return this[UIBasic.Service].AsValue(string.Format("{0}/user/portlets/isolated/content/get/", ApplicationContext.Profile[ProfileKey.Url]));
			}
		}
	}
}

namespace Pelvedor
{
	using global::Android.Graphics;
	using global::Android.OS;
	using global::Android.Runtime;
	using global::Android.Support.V4.App;
	using global::Android.Views;
	using global::Android.Widget;

	using Pelvedor.Resources;

	using System;

	using global::A;
	using ZXing;
	using ZXing.Common;
	using ZXing.Rendering;

	internal sealed class RedemptionFragment : TemplateFragment
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RedemptionFragment"/> class.
		/// </summary>
		public RedemptionFragment() : base(2130903169, 2131493001)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RedemptionFragment"/> class.
		/// </summary>
		/// <param name="javaReference">
		/// The java Reference.
		/// </param>
		/// <param name="transfer">
		/// The transfer.
		/// </param>
		public RedemptionFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Gets or sets the scroll view.
		/// </summary>
		[ZSW(2131493030)]
		protected DWScrollView ScrollView { get; set; }
		#endregion

		#region Methods

		protected override void SetupView()
		{
			// The template must be loaded before base setup runs, because it is placed into the
			// bound ScrollView.
			this.LoadTemplate();
			base.SetupView();
		}

		private void LoadTemplate()
		{
			UiTemplate newTemplate = TemplateManager.FindTemplate(UiTemplate.Parse(TemplateResources.TemplateLoyaltyCardPage), this.InvokeTag, ScrollView, this.ApplicationItem.ApplicationValue, this);
			newTemplate.FindElement<DWWebView>(Nouns.Help).SetValue(HtmlQuery, false);
			DWImageView barCodeImageView = newTemplate.FindElement<DWImageView>("barCodeImageView");
			TryToSetBarCode(barCodeImageView);
		}

		/// <summary>
		/// The try to set bar code.
		/// </summary>
		/// <param name="imageView">
		/// The image view.
		/// </param>
		private void TryToSetBarCode(DWImageView imageView)
		{
			// Without both ids the QR image is left unset.
			if (string.IsNullOrEmpty(this.Value))
			{
				return;
			}

			var writer = new ZXing.BarcodeWriter();
			writer.Format = BarcodeFormat.QR_CODE;
			// The code is rendered as a 200 by 200 pixel bitmap.
			writer.Options = new EncodingOptions
			{
				Width = 200,
				Height = 200
			};
			writer.Renderer = new ZXing.Rendering.BitmapRenderer();

			imageView.SetImageBitmap(writer.Write(this.Value));
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the user id.
		/// </summary>
		protected Guid ApplicationUserId
		{
			get
			{
				return this.ApplicationItem.ExtraValue<Guid>("ApplicationUserId", Guid.Empty);
			}
		}

		/// <summary>
		/// Gets the cms list id.
		/// </summary>
		protected Guid CMSListId
		{
			get
			{
				return this.ApplicationItem.ExtraValue<Guid>("ListContent", Guid.Empty);
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		protected string Value
		{
			get
			{
				if (this.ApplicationUserId == Guid.Empty || this.CMSListId == Guid.Empty)
				{
					return string.Empty;
				}

				// Must match the payload built in RewardFragment.Content: "1" plus user Guid plus
				// campaign Guid.
				return string.Format("1{0}{1}", this.ApplicationUserId, this.CMSListId);
			}
		}
    
		protected string HtmlQuery
		{
			get
			{
				// Falls back to the hint text wrapped in a minimal HTML page when no help HTML is
				// configured.
				return TextFormatter.Fallback(this[HTMLResources.HTMLText.HTMLKEY_HELP], string.Format("<html><body>{0}</body></html>", GlobalCaches.Nouns[Nouns.HintText]));
			}
		}

		#endregion
	}
}

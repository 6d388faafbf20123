/*
 * Shows the shopping cart kept in session storage as a list widget, with a header row, a totals
 * footer and an action-bar button that starts checkout. The cart is a flat session list of
 * entries, possibly repeated; SavedItems groups it by Id into cached rows that carry a count and a
 * subtotal, and both the list and the footer read those rows. FillObject and RefreshData rebuild
 * the footer and repopulate the list from the rows, and the button is added only while the widget
 * is shown and the cart has entries. Checkout either launches a payment-provider app with the
 * totals and copied settings, or shows a built request in a web clip. Static helpers add items to
 * the session cart, find the configured payment provider and clear the cart.
 */
using Android.Graphics;
using Pelvedor.Controls.ActionBar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Pelvedor.StaticResources;
using Pelvedor.Widgets.Forms;
using Newtonsoft.Json;
using Object = Java.Lang.Object;

namespace Checkout
{
	/// <summary>
	/// Cart
	/// A list which shows the different objects that have been
	/// stored in a cart, as well as a summary and a checkout
	/// option.
	/// </summary>
	[RegisteredWidget("Checkout", 0)]
	internal sealed partial class CheckOut : CMSObjectList<CMSListContent>
	{
		#region Constants

		internal const string PaymentProvider = "PaymentProvider";

		#endregion

		#region Constants

		/// <summary>
		/// Default row markup, used when no item template is configured: image, name, description
		/// cut to 90 characters, then "Amount x Price" on the left and SubTotal on the right.
		/// </summary>
		internal const string ItemTemplate = @"<container direction=""vertical"">" +
				@"<container direction=""horizontal"" padding=""0"" height=""content_wrap"">" +
					@"<image field=""ImageId"" width=""80"" height=""80"" gravity=""Top"" scaletype=""ScaleAspectFit"" padding=""13,0,13,13""></image>" +
					@"<container direction=""vertical"" padding=""11"" gravity=""top"">" +
						@"<label field=""name"" fontSize=""17"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""left"" maxlines=""2"" padding=""0,0,5,0""/>" +
						@"<label value=""AM:TruncateWithDots([{data:Description}],[90])"" fontSize=""14"" TextColor=""BodyColor"" maxLines=""3"" ContentAlignment=""left"" padding=""0""/>" +
				@"</container>" +
				@"</container>" +
				@"<image value="""" backgroundColor=""SupportColor"" height=""1"" width=""fill_parent"" gravity=""bottom"" padding=""0""></image>" +
				@"<container direction=""horizontal"" padding=""5,11,5,105"" height=""content_wrap"">" +
				@"<container direction=""horizontal"" padding=""0"">" +
					@"<label data-field=""Amount"" fontSize=""15"" width=""wrap_content"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""left"" maxlines=""1""/>" +
					@"<label value=""x"" fontSize=""15"" width=""wrap_content"" padding=""0,5,0,5"" TextColor=""TitleColor"" ContentAlignment=""left"" />" +
					@"<label value=""AM:FormatCurrency([{data:Price}])"" fontSize=""15"" width=""wrap_content"" TextColor=""SupportColor"" contentAlignment=""left"" maxlines=""1""/>" +
				@"</container>" +
					@"<container direction=""vertical"" padding=""0"">" +
						@"<label value=""AM:FormatCurrency([{data:SubTotal}])"" fontSize=""16"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""right"" maxlines=""1""/>" +
					@"</container>" +
				@"</container>" +
				@"<image value="""" backgroundColor=""SupportColor"" height=""1"" width=""fill_parent"" gravity=""bottom"" padding=""0""></image>" +
			@"</container>";

		internal const string FooterTemplate = @"<container direction=""vertical"" version=""3"" margin=""3"">" +
				@"<webview value=""{appitem:headertext}"" margin=""5"" fontsize=""14"" textcolor=""Body"" />" +
			@"</container>";
		#endregion

		#region Members

		private ObjectDataWidget m_headerWidget;
		private ObjectDataWidget m_footerWidget;
		/// <summary>
		/// Header and footer containers are looked up on first use and then reused.
		/// </summary>
		private LinearLayout m_header;
		private LinearLayout m_footer;
		/// <summary>
		/// Cached grouped cart rows; null forces SavedItems to regroup the session list on the next
		/// read.
		/// </summary>
		private List<CMSListContent> m_totalItems;
		private ApplicationItem m_paymentApp;
		private ApplicationItem m_continueApp;
		/// <summary>
		/// Composite format string filled by UpdateFooter with placeholders {0} to {6}.
		/// </summary>
		private string m_footerTemplate = FooterFormat;

		#endregion

		#region Constructor

		public CheckOut()
			: base(Resource.Layout.AMWidget_ObjectList_Table)
		{
		}

		public CheckOut(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		#endregion

		#region CMSItem

		/// <summary>
		/// Base data is filled first so the item template setting and the header title can be read,
		/// and the footer is built before the rows are populated.
		/// </summary>
		protected override void FillObject()
		{
			base.FillObject();
			Format = CMSDataFormatProvider.Instance[ListFormatKey];
            ObjectTemplate = this[ItemTemplateKey].IfEmpty(ItemTemplate);
			UpdateHeader();
			UpdateFooter();
			PopulateList(SavedItems);
		}

		#endregion

		#region States

		public override void OnShown()
		{
			base.OnShown();
			RefreshData();
			CheckIfButtonShouldBeShown();
		}

		public override void OnHidden()
		{
			RemoveButtons();
			base.OnHidden();
		}

		#endregion

		#region CMSObjectList

		/// <summary>
		/// After the base populates, the header area is rebuilt from the message's data object.
		/// </summary>
		protected override void DoPopulateData(PopulateMessage<CMSListContent> message)
		{
			base.DoPopulateData(message);
			UpdateTable(message.DataObject);
		}

		#endregion

		#region Content

		/// <summary>
		/// The existing button with the same title is removed before adding, so the repeated calls
		/// from OnShown, RefreshData and RefreshFromLoader leave a single button.
		/// </summary>
		private void CheckIfButtonShouldBeShown()
		{
			if (!IsShown || SavedItems.Count <= 0)
			{
				return;
			}

			// The configured title wins; when it is empty, the default continue-shopping text is
			// used.
			var activateButtonTitle = this[ActivateButtonTitle].IfEmpty(CMSDataFormatProvider.Instance[AM_Button_CONTINU_SHOPPING]);
			var removed = AMActionBar.RemoveButton(activateButtonTitle);
			var continueView = AMActionBar.AddButton(activateButtonTitle, ContinueShoppingClicked);
		}

		/// <summary>
		/// Updates the header with the header item
		/// </summary>
		private void UpdateTable(CMSDataObject dataObject)
		{
			// A null widget leaves the current header contents untouched.
			m_headerWidget = Create(dataObject);

			if (m_headerWidget == null)
			{
				// Item could not be created
				return;
			}

			if (m_header == null)
			{
				m_header = FindViewById<LinearLayout>(Resource.Id.amwobt_header);
			}

			m_header.RemoveAllViews();
			m_header.AddView(m_headerWidget.VisualRoot, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent));
		}

		private void UpdateFooter(CMSDataObject dataObject)
		{
			m_footerWidget = Create(dataObject);

			if (m_footerWidget == null)
			{
				// Item could not be created
				return;
			}

			if (m_footer == null)
			{
				m_footer = FindViewById<LinearLayout>(Resource.Id.amwobt_footer);
			}

			m_footer.RemoveAllViews();

			m_footer.AddView(m_footerWidget.VisualRoot, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent));
		}

		/// <summary>
		/// Returns null for a null data object or when no widget can be built for it; otherwise the
		/// widget is filled before it is returned.
		/// </summary>
		private ObjectDataWidget Create(CMSDataObject dataObject)
		{
			if (dataObject == null)
			{
				return null;
			}

			// Create visual
			var widget = BaseListWidget.CreateObjectWidget(dataObject, null, Style, null);
			if (widget == null)
			{
				return null;
			}

			// Fill in the data
			widget.UpdateData(null, false);
			return widget;
		}

        /// <summary>
        /// Uses the same title rule as CheckIfButtonShouldBeShown so that it targets the button
        /// that method added.
        /// </summary>
        private void RemoveButtons()
        {
            if (SavedItems.Count <= 0)
            {
                return;
            }

            var activateButtonTitle = this[ActivateButtonTitle].IfEmpty(CMSDataFormatProvider.Instance[AM_Button_CONTINU_SHOPPING]);

            var removed = AMActionBar.RemoveButton(activateButtonTitle);
        }

		#endregion

		#region Properties
		protected PaymentSettings.Mode Checkout
		{
			// The stored setting is converted to an integer and cast to the mode enum.
			get { return (PaymentSettings.Mode) ValueConverter.ToInt32(this[Checkout_]); }
		}

		/// <summary>
		/// Gets the items that are currently in the cart
		/// </summary>
		protected List<CMSListContent> SavedItems
		{
			get
			{
				// ClearCart sets this flag; reading it here resets it and makes the cached rows be
				// rebuilt from the session list.
				var clear = SessionStorage.Current.Get<Boolean>(Clear, false);

				if (clear || m_totalItems == null)
				{
					SessionStorage.Current[Clear] = false;

					m_totalItems = new List<CMSListContent>();

					var items = SessionStorage.Current.Get(SavedItemsKey, new List<CMSListContent>());

					// Entries sharing an Id become one row: the first entry of the group receives
					// Amount and SubTotal. For example, three entries with Id 7 and price 2.5 give
					// Amount 3 and SubTotal 7.5.
					var grouped = items.GroupBy(content => content.Id);
					foreach (var item in grouped)
					{
						var orderItem = item.First();
						orderItem[Amount] = item.Count();
						orderItem[SubTotal] = item.Sum(content => ValueConverter.ToDouble(content.GetValue(Price)));
						m_totalItems.Add(orderItem);
					}
				}
				return m_totalItems;
			}
		}

		internal PaymentSettings.Currency Currency
		{
			get
			{
				// An empty setting falls back to the CHF value. Enum.ToObject does not check that
				// the number names a defined member.
				return (PaymentSettings.Currency) System.Enum.ToObject(typeof (PaymentSettings.Currency),
					ValueConverter.ToInt32(this[PaymentCurrency].IfEmpty(Currency_CHF)));
			}
		}

		/// <summary>
		/// Gets the total price for the cart
		/// </summary>
		protected decimal TotalPrice()
		{
			// Sums the row subtotals as doubles and converts the result to decimal; an empty cart
			// gives 0.
			return Convert.ToDecimal(SavedItems.Sum(content => ValueConverter.ToDouble(content.GetValue(SubTotal))));
		}

		/// <summary>
		/// Get Embedded Total Price
		/// </summary>
		protected bool EmbeddedTotalPrice(out decimal totalPrice)
		{
			// Only a positive OrderTotal setting counts. Otherwise the output is 0 and the method
			// returns false, so callers can add totalPrice without checking.
			totalPrice = 0;
			var orderTotal = ValueConverter.ToNullableDouble(this[OrderTotal]);
			if (orderTotal.HasValue && orderTotal > 0)
			{
				totalPrice = Convert.ToDecimal((double) orderTotal);
				return true;
			}
			return false;
		}

		protected string GetPaymentJsonRequest()
		{
			var paymentRequest = new PaymentRequest(PaymentRequestName)
				.AddProperty(Action_, PayAction)
				.AddProperty(Platform, PlatformName)
				.AddProperty(Language, this[Language_])
				.AddProperty(OrderId, OrderIdValue);

			// Item properties are numbered from 1 in cart-row order.
			var itemCount = 1;
			foreach (var item in SavedItems)
			{
				// The name is URL-encoded, and ItemKey is used when the name is empty. A comma
				// decimal separator is turned into a point, so 12,5 is sent as 12.5.
				paymentRequest.AddProperty(string.Format(ItemName, itemCount), HttpUtility.UrlEncode(item.Name.IfEmpty(ItemKey)))
					.AddProperty(string.Format(ItemPrice, itemCount), ValueConverter.ToDouble(item[Price]).ToString().Replace(',', '.'))
					.AddProperty(string.Format(ItemQuantity, itemCount), ValueConverter.ToText(item[Amount]));
				itemCount++;
			}

			paymentRequest.AddProperty(Currency_, Currency.ToString());

			// The order total is included only when it is positive, the same rule used by
			// EmbeddedTotalPrice.
			var orderTotal = ValueConverter.ToNullableDouble(this[OrderTotal]);
			if (orderTotal.HasValue && orderTotal > 0)
			{
				paymentRequest.AddProperty(TotalOrderValue,
					orderTotal.ToString().Replace(',', '.'));
			}
			return paymentRequest.ToString();
		}

		protected void ContinueShoppingClicked()
		{
			// In payment-provider mode the checkout app is created once and reused, and its
			// arguments and copied settings are refreshed on each click.
			if (Checkout == PaymentSettings.Mode.PaymentProvider)
			{
				if (m_continueApp == null)
				{
					m_continueApp = ApplicationItem.Create(
						CMSDataFormatProvider.Instance[AM_Payments_PPAI_Checkout], typeof (WPPaymentProvider));
				}

				var applicationIdParameter = ApplicationArguments.Set(m_continueApp, AppId_, ApplicationItem.Id.ToString());

				var savedItemsParameter = ApplicationArguments.Set(m_continueApp, PPAI_SavedItems_, SavedItems);

				m_continueApp[SalesOrganisationMerchantId] = this[SalesOrganisationMerchantId];
				m_continueApp[DistributionChannel] = this[DistributionChannel];
				m_continueApp[Division] = this[Division];
				m_continueApp[Plant] = this[Plant];
				m_continueApp[CheckoutTrustyUrl] = this[CheckoutTrustyUrl];
				m_continueApp[MerchantResponseNotification] = this[MerchantResponseNotification];
				m_continueApp[PaymentProcessedNotification] = this[PaymentProcessedNotification];
				m_continueApp[GoBackUrl] = this[GoBackUrl];
				m_continueApp[Theme] = this[Theme];

				// The amount argument is the embedded order total alone, or 0 when none is set,
				// and the total argument also includes the cart. With a cart of 20 and an order
				// total of 5, the amount is 5 and the total is 25.
				var totalPrice = TotalPrice();
				decimal embeddedTotalPrice;
				var embeddedPriceValid = EmbeddedTotalPrice(out embeddedTotalPrice);
				if (embeddedPriceValid)
				{
					totalPrice += embeddedTotalPrice;
				}

				var paymentAmountParameter = ApplicationArguments.Set(m_continueApp, PPAI_Amount_, embeddedTotalPrice);
				var totalAmountParameter = ApplicationArguments.Set(m_continueApp, PPAI_TotalAmount_, totalPrice);

				RaiseLoadApp(m_continueApp, true);
				return;
			}

			// Any other mode shows the built payment request in a web clip instead.
			ShowInWebclip(GetPaymentJsonRequest());
		}

		private void AddItemAction(CMSListContent item)
		{
			// The app is created on first use; each call replaces the item argument and loads the
			// app again.
			if (m_paymentApp == null)
			{
				m_paymentApp = ApplicationItem.Create(CMSDataFormatProvider.Instance[AM_Payments_PPAI_Checkout], typeof (AddApp),
					true, null)
					;
			}
			m_paymentApp.Arguments[ItemKey] = item;

			RaiseLoadApp(m_paymentApp, true);
		}

		public override void RefreshFromLoader()
		{
			base.RefreshFromLoader();
			CheckIfButtonShouldBeShown();
		}

		public override void RefreshData()
		{
			// Dropping the cache makes the footer and list below read the session cart afresh.
			m_totalItems = null;
			UpdateFooter();
			PopulateList(SavedItems);
			CheckIfButtonShouldBeShown();
		}

		/// <summary>
		/// Updates the header
		/// </summary>
		protected void UpdateHeader()
		{
			// No header is built when the header title setting is empty.
			if (string.IsNullOrEmpty(this[HeaderTitle]))
			{
				return;
			}

			var headerObject = ObjectDataWidget.CreateData(HeaderWidget);
			UpdateTable(headerObject);
		}

		protected void UpdateFooter()
		{
			// For example, with a cart of 20 and an order total of 5, {0} is 25, {3} is 20 and {4}
			// is 5.
			var totalPrice = TotalPrice();
			decimal embeddedTotalPrice;
			var embeddedPriceValid = EmbeddedTotalPrice(out embeddedTotalPrice);
			if (embeddedPriceValid)
			{
				totalPrice += embeddedTotalPrice;
			}

			// Slots {1} and {2} receive "True" or "False", which say whether the cart has rows and
			// whether an order total applies. Slots {5} and {6} receive colors at 20 % and 40 %
			// opacity.
			var footerFormat = string.Format(m_footerTemplate, totalPrice.ToString(CurrencyFormat).InClientFormat(),
	(SavedItems.Count >= 1).ToString(), embeddedPriceValid.ToString(),
	(totalPrice - embeddedTotalPrice).ToString(CurrencyFormat).InClientFormat(),
	embeddedTotalPrice.ToString(CurrencyFormat).InClientFormat(),
	Style.Colors[Padding].WithAlpha(0.2f).ToARGB(true, false),
	Style.SubscriptColor.WithAlpha(0.4f).ToARGB(true, false));

			var footerObject = ObjectDataWidget.CreateData(footerFormat);

			UpdateFooter(footerObject);
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Returns null without storing the item when no payment provider is configured; otherwise
		/// it returns the provider item.
		/// </summary>
		internal static ApplicationItem AddCmsDataObject(CMSListContent item)
		{
			ApplicationItem paymentViaApp;

			if (!IsPaymentItem(out paymentViaApp))
			{
				// No payment provider hooked up
				return null;
			}
			Analytics.Track("Items", item);
			// When the session has no cart list yet, a new one is stored before the item is
			// appended.
			var savedItems = SessionStorage.Current.Get<List<CMSListContent>>(SavedItemsKey, null);
			if (savedItems == null)
			{
				savedItems = new List<CMSListContent>();
				SessionStorage.Current[SavedItemsKey] = savedItems;
			}

			savedItems.Add(item);
			return paymentViaApp;
		}

		internal static bool IsPaymentApp()
		{
			// True if PaymentProvider
			ApplicationItem paymentProvider;
			return (IsPaymentItem(out paymentProvider));
		}

		/// <summary>
		/// A missing or empty application info gives false with a null item.
		/// </summary>
		internal static bool IsPaymentItem(out ApplicationItem paymentItem)
		{
			paymentItem = null;

			var configuration = AM.AppsCalculationProvider.GetObject<AppConfiguration>();

			var app = configuration.ApplicationInfo;
			if (app == null || app == ApplicationInfo.Empty)
			{
				return false;
			}

			// The first configured item whose widget id matches, ignoring case, is the payment
			// provider.
			paymentItem =
				configuration.ApplicationInfo.Items.FirstOrDefault(
					item =>
						string.Equals(item.WidgetId, PaymentProvider_WidgetId, StringComparison.OrdinalIgnoreCase));
			return (paymentItem != null);
		}

		/// <summary>
		/// Clears the apps savedItems array
		/// </summary>
		internal static void ClearCart()
		{
			// The flag makes the next SavedItems read discard its cached rows instead of showing
			// the old cart.
			SessionStorage.Current[SavedItemsKey] = new List<CMSListContent>();

			SessionStorage.Current[Clear] = true;
		}
		#endregion
	}
}

/*
 * Builds a checkout confirmation screen from an order stored as JSON text in this["Order"]. The
 * setup override fills labels from order fields and hides sections whose fields are empty. It also
 * adds ApplicationItem.Arguments["Rest"] to the rounded contact payment total. VZB fills a
 * placeholder in a template string with one entry per order line, then hands the string to the
 * base class. One button calls NZB directly; the other posts the order on a background task and,
 * on success, opens a child view and creates a watcher whose Z event also calls NZB.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Scripting;
using Newtonsoft.Json;
using A;
using System.Threading.Tasks;
using System.Text;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Pelvedor.Services;

namespace A
{
	[IWC("Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
	sealed class CHOManualConfirmationTemplate : ME
	{
		
		DWButton withContactlessPaymentButton;
		
		DWButton cancelButton;
		
		ControlProxy loadingLayout;
		
		/// <summary>
		/// Parsed copy of this["Order"], filled on first read of Order.
		/// </summary>
		Newtonsoft.Json.Linq.JObject order;
		
		/// <summary>
		/// Created in OpenSearchView and disposed and cleared in OnDestroy.
		/// </summary>
		FYC paymentWatcher;
		
		public CHOManualConfirmationTemplate()
		{
		}
		
		public CHOManualConfirmationTemplate(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : 
				base(handle, transfer)
		{
		}
		
		/// <summary>
		/// Parses only on first access and then returns the cached object, so later changes to
		/// this["Order"] are not seen here.
		/// </summary>
		public Newtonsoft.Json.Linq.JObject Order
		{
			get
			{
				if(order is null) order = JObject.Parse(this["Order"]);
				
				return order;
			}
		}
		
		/// <summary>
		/// Looks up the controls, wires both button handlers and fills every label, then calls
		/// BaseLayoutTemplate.DC once after all text and visibility changes.
		/// </summary>
		protected override void XZB()
		{
			base.XZB();
			
			loadingLayout = BaseLayoutTemplate.OC<ControlProxy>("loadingLayout");
			
			withContactlessPaymentButton = QNB<DWButton>("withContactlessPaymentButton");
			
			withContactlessPaymentButton.TX += new EventHandler(OnWithContactlessPaymentClick);
			
			cancelButton = QNB<DWButton>("cancelButton");
			
			cancelButton.TX += new EventHandler(OnCancelClick);
			
			// Only a Type of exactly "X" picks the alternative caption; any other value, including
			// a missing field (empty string), picks the default.
			var transactionType = GetOrderValue("Type") == "X"
				? UGB.Y["Checkout_TransactionTypeX"]
				: UGB.Y["Checkout_TransactionTypeDefault"];
			
			BaseLayoutTemplate.OC<LabelProxy>("transactionNumberLabel").Text = string.Format("{0}: {1}", UGB.Y["Checkout_Transaction"], transactionType);
			
			var isoCreationDate = GetOrderValue("CreationDate");
			
			var creationDate = PHB.ane(isoCreationDate);
			
			// The date line shows only when PHB.ane gives a value other than DateTime.MinValue;
			// otherwise the label is hidden.
			if(creationDate.HasValue && creationDate.Value != DateTime.MinValue)
			{
				BaseLayoutTemplate.OC<LabelProxy>("transactionDateLabel").Text = string.Format("{0}: {1}", UGB.Y["Checkout_TransactionDate"], QDB.BC(creationDate.Value));
			}
			else
			{
				BaseLayoutTemplate.OC<LabelProxy>("transactionDateLabel").Visible = false;
			}
			
			var promotionalCode = GetOrderValue("CouponCode");
			
			if(!string.IsNullOrEmpty(promotionalCode))
			{
				BaseLayoutTemplate.OC<LabelProxy>("promocodeLabel").Text = promotionalCode;
			}
			else
			{
				BaseLayoutTemplate.OC<ControlProxy>("promocodeLayout").Visible = false;
			}
			
			BaseLayoutTemplate.OC<LabelProxy>("localizationLabel").Text = GetOrderValue("Localization");
			
			BaseLayoutTemplate.OC<LabelProxy>("clientLabel").Text = string.Format("{0} ({1})", GetOrderValue("Client"), GetOrderValue("Salesman"));
			
			BaseLayoutTemplate.OC<LabelProxy>("withdrawalPointLabel").Text = GetOrderValue("WithdrawalPoint");
			
			BaseLayoutTemplate.OC<LabelProxy>("modeOfShippingLabel").Text = GetOrderValue("Shipping");
			
			BaseLayoutTemplate.OC<LabelProxy>("deliveryAdressLabel").Text = string.Format("{0} ({1})", GetOrderValue("ShippingAddress"), GetOrderValue("ShippingCity"));
			
			BaseLayoutTemplate.OC<LabelProxy>("paymentMethodLabel").Text = GetOrderValue("Payment");
			
			BaseLayoutTemplate.OC<LabelProxy>("paymentTotalLabel").Text = GetOrderValue("SalesPriceWithTax");
			
			BaseLayoutTemplate.OC<LabelProxy>("paymentCurrencyLabel").Text = GetOrderValue("CurrencyIso");
			
			var contactPayment = GetOrderValue("ContactPayment");
			
			// The contactless section is filled only when ContactPayment is non-empty; its
			// sub-labels repeat the main payment method and total.
			if(!string.IsNullOrEmpty(contactPayment))
			{
				BaseLayoutTemplate.OC<LabelProxy>("paymentMethodWithContactlessSubLabel").Text = GetOrderValue("Payment");
				
				BaseLayoutTemplate.OC<LabelProxy>("paymentTotalWithContactlessSubLabel").Text = GetOrderValue("SalesPriceWithTax");
				
				BaseLayoutTemplate.OC<LabelProxy>("paymentMethodWithContactlessLabel").Text = contactPayment;
				
				BaseLayoutTemplate.OC<LabelProxy>("paymentTotalWithContactlessLabel").Text = GetOrderValue("WithContactPaymentTotal");
				
				BaseLayoutTemplate.OC<LabelProxy>("paymentCurrencyWithContactlessLabel").Text = string.Format("{0} ({1})", GetOrderValue("WithContactPaymentCaption"), GetOrderValue("WithContactPaymentCurrencyIso"));
				
				BaseLayoutTemplate.OC<LabelProxy>("paymentDetailWithContactlessLabel").Text = GetOrderValue("WithContactPaymentDetail");
			}
			else
			{
				BaseLayoutTemplate.OC<ControlProxy>("withContactlessLayout").Visible = false;
			}
			
			var contactPaymentRounding = PHB.ana(GetOrderValue("WithContactPaymentTotalRounding"));
			// A null result from PHB.ana counts as 0, which hides the two amount titles below.
			var contactPaymentTotal = System.Convert.ToDecimal(contactPaymentRounding ?? 0d);
			
			var mainPayment = System.Convert.ToDecimal(ApplicationItem.Arguments["Rest"]);
			
			if(contactPaymentTotal > 0)
			{
				BaseLayoutTemplate.OC<LabelProxy>("globalPaymentAmountLabel").Text = mainPayment.ToString("F2");
				
				BaseLayoutTemplate.OC<LabelProxy>("globalPaymentContactlessAmountLabel").Text = contactPaymentTotal.ToString("F2");
			}
			else
			{
				BaseLayoutTemplate.OC<LabelProxy>("globalPaymentAmountTitleLabel").Visible = false;
				
				BaseLayoutTemplate.OC<LabelProxy>("globalPaymentContactlessAmountTitleLabel").Visible = false;
			}
			
			// For example, a main payment of 12.5 plus a contact total of 3.25 gives "15.75",
			// which is passed through WGB.G.
			BaseLayoutTemplate.OC<LabelProxy>("totalLabel").Text = WGB.G((mainPayment + contactPaymentTotal).ToString("F2"));
			
			BaseLayoutTemplate.DC();
		}

		/// <summary>
		/// Order must contain an OrderLines array. Each line's price is Quantity times GrossPrice,
		/// so 2 × 4.5 gives 9.00. The entries replace the "&lt;| OrdersItemsList |&gt;" marker
		/// before the base call.
		/// </summary>
		internal override string VZB(string C) {
			var orderLines = Order["OrderLines"] as Newtonsoft.Json.Linq.JArray;

			var ordersItems = new StringBuilder();

			foreach(JToken jToken in orderLines)
			{
				var orderLine = jToken as JObject;
				var quantity = PHB.amt(GetValue(orderLine, "Quantity"));
				var price = quantity * PHB.anb(GetValue(orderLine, "GrossPrice"));
				
				var quantityLabel = string.Format("{0} {1}", quantity, GetValue(orderLine, "Caption"));
				
				ordersItems.AppendFormat("<Execution Data>", QDB.U(quantityLabel), price.ToString("F2"));
			}
			
			C = C.Replace("<| OrdersItemsList |>", ordersItems.ToString());
			
			return base.VZB(C);
		}
		
		string GetOrderValue(string key)
		{
			return GetValue(Order, key);
		}
		
		/// <summary>
		/// A missing key yields an empty string rather than null, so callers can test with
		/// IsNullOrEmpty; a present token is converted with Value&lt;string&gt;.
		/// </summary>
		string GetValue(JObject source, string key) {
			JToken token;
			
			if(source.TryGetValue(key, out token)) {
				return Newtonsoft.Json.Linq.Extensions.Value<string>(token);
			} else {
				return string.Empty;
			}
		}
		
		void OnWithContactlessPaymentClick(object sender, EventArgs e) {
			NZB();
		}
		
		/// <summary>
		/// Hides loadingLayout and shows the indicator while the payment runs. On success it calls
		/// VDC.VNB, hides the indicator and opens the search view; on failure it restores
		/// loadingLayout and refreshes the layout.
		/// </summary>
		async void OnCancelClick(object sender, EventArgs e) {
			loadingLayout.Visible = false;
			
			ShowActivityIndicator(null);
			
			BaseLayoutTemplate.DC();
			if(await RunContactPaymentAsync())
			{
				VDC.VNB();
				
				HideActivityIndicator();
				
				OpenSearchView();
			}
			else
			{
				HideActivityIndicator();
				
				loadingLayout.Visible = true;
				
				BaseLayoutTemplate.DC();
			}
		}
		
		protected System.Threading.Tasks.Task<bool> RunContactPaymentAsync()
		{
			// Task.Run unwraps the async lambda into a Task<bool>, so the request starts off the
			// calling thread.
			return System.Threading.Tasks.Task.Run(() => SendContactPaymentAsync());
		}
		
		void OpenSearchView() {
			// The child item is captioned through YDB.C from the barcode parameter and the current
			// caption, and typed IDC with no extra arguments.
			ApplicationItem controllerData = ApplicationItem.CreateChild(YDB.C(this["Param_MitaDexSearchBarcode"], ApplicationItem.Caption), typeof(IDC), new KeyValuePair<string, string>[0]);
			
			controllerData["Param_MitaDexSearchBarcode"] = this["Param_MitaDexSearchBarcode"];
			
			controllerData["Param_MitaDexMainView"] = this["Param_MitaDexMainView"];
			
			// The watcher and its Z subscription are set up before BHB so the completion event is
			// not missed.
			paymentWatcher = new FYC(Activity);
			
			paymentWatcher.Z += OnPaymentWatcherCompleted;
			
			BHB(controllerData, true);
		}
		
		public override void OnDestroy() {
			// Dispose only a watcher that was created, then null it so a repeat call does nothing.
			if(paymentWatcher != null)
			{
				paymentWatcher.Dispose();
				paymentWatcher = null;
			}
			base.OnDestroy();
		}
		
		/// <summary>
		/// Returns true only when a result comes back neither cancelled nor in error. A null result
		/// or a thrown exception falls through to the shared error message at the end.
		/// </summary>
		async Task<bool> SendContactPaymentAsync() {
			try
			{
				var apiUrl = ESB.MitaDex.ApiUrl;

				// The path is apiUrl/trading/apis/contactpayments/, then LC.Id, then the Order
				// argument of ApplicationItem, which is empty when absent.
				var url = string.Format("{0}/trading/apis/contactpayments/{1}/{2}", apiUrl, ESB.OSB.W.LC.Id, CDB.C<string>(ApplicationItem, "Order", string.Empty));
				
				// Token and Login come from the application widget's communication settings, and
				// the raw order text is passed to U.
				var data = new TVB(url, CP.DataProviderMethod.POST).V("Token", ESB.OSB.W.LC.ApplicationWidget["CommunicationToken"]).V("Login", ESB.OSB.W.LC.ApplicationWidget["CommunicationLogin"]).U(this["Order"]);

				var result = await ESB.OSB.W.Z(data);
				
				if(result != null)
				{
					if(result.Cancelled)
					{
						HHB(string.Empty, UGB.Y["Checkout_ContactPaymentError"], null, null);
						return false;
					}
					
					if(result.Error != null)
					{
						// A 409 status, read from a WebException response or through NLC.ajl for
						// an HttpRequestException, suppresses the message but still returns false.
						var isConflict = false;
						
						var webException = result.Error as WebException;
						if(webException != null)
						{
							var response = webException.Response as HttpWebResponse;
							isConflict = response != null && (int)response.StatusCode == 409;
						}
						
						var httpException = result.Error as HttpRequestException;
						isConflict |= httpException != null && 409 == NLC.ajl(httpException);
						
						if(!isConflict)
						{
							HHB(string.Empty, UGB.Y["Checkout_ContactPaymentError"], null, null);
						}
						return false;
					}
					
					return true;
				}
			}
			catch(Exception ex)
			{
				// The exception is passed to PJB.FC and control continues to the shared error path
				// below.
				PJB.FC(ex);
			}
			
			HHB(string.Empty, UGB.Y["Checkout_ContactPaymentError"], null, null);
			return false;
		}
		
		void OnPaymentWatcherCompleted(object sender, EventArgs e) {
			NZB();
		}
	}
}

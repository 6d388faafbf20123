/*
 * Shows an order confirmation screen built from a JSON payload stored under the "::data" key, and
 * lets the user confirm or back out. The records property parses that payload once and caches it,
 * and the two GetValue overloads read string fields from it. PrepareTemplate expands the line
 * items into the layout markup before the base class processes it. OnFullyInitialized then fills
 * labels and hides rows whose data is missing. The cancel handler posts the payload to a
 * manual-order endpoint on a background task and, on success, resets order state and opens an
 * order summary sheet.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading.Tasks;
    using Pelvedor;
    using Pelvedor.Scripting;
    using Pelvedor.Services;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Widget;
    using Newtonsoft.Json.Linq;
    using System.Net;
    using System.Net.Http;
    

    [Xml(@"Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
    sealed class CHOManualConfirmationTemplate : BaseLayoutTemplate {
        private DWButton payBtn;
		private DWButton cancelBtn;

        private ControlProxy confirmationOverlay;
        /// <summary>
        /// Parsed payload cache; it stays null until records is first read.
        /// </summary>
        private JObject _records;
        /// <summary>
        /// Created in OpenOrderSummarySheet and disposed in OnDestroy.
        /// </summary>
        private ActionSheetDialogFragment actionSheetFragment;
        
        public CHOManualConfirmationTemplate() : base() {
        }

        public CHOManualConfirmationTemplate(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {
        }
        /// <summary>
        /// Both PrepareTemplate and OnFullyInitialized go through this property, so parsing happens
        /// on whichever access comes first. A malformed payload makes JObject.Parse throw at that
        /// point.
        /// </summary>
        public JObject records {
            get {
                if (this._records == null) {
                    this._records = Newtonsoft.Json.Linq.JObject.Parse(this[@"::data"]);
                }
                return this._records;
            }
        }

        protected override void OnFullyInitialized() {
            base.OnFullyInitialized();

            // The overlay is kept in a field because the cancel handler hides it while the request
            // runs and shows it again on failure.
            confirmationOverlay = BaseLayoutTemplate.FindControl<ControlProxy>("ConfirmationOverlay");

            payBtn = this.GetView<DWButton>("PayBtn");
            this.payBtn.Click += payBtn_Click;

            cancelBtn = this.GetView<DWButton>("CancelBtn");
            this.cancelBtn.Click += cancelBtn_Click;

            // Any payment type other than "cod" selects string 260384. That includes an empty
            // value when the key is absent, since GetValue then returns an empty string.
            BaseLayoutTemplate.FindControl<LabelProxy>("DescriptionLabel").Text = string.Format("{0} {1}", Localization.Strings[260354], (this.GetValue("_payment_method_type") != "cod")
                                                        ? Localization.Strings[260384] : Localization.Strings[260401]);

            DateTime? orderDate = ValueConverter.ToNullableDateTime(this.GetValue("order_date"));
            // The label is hidden both when no date converts and when the converted date equals
            // DateTime.MinValue.
            if (orderDate == null || orderDate == DateTime.MinValue)
                BaseLayoutTemplate.FindControl<LabelProxy>("OrderDateLabel").Visible = false;
            else
                BaseLayoutTemplate.FindControl<LabelProxy>("OrderDateLabel").Text = String.Format("{0} {1}", Localization.Strings[260462], FormatHelper.FormatDate(orderDate.Value));
                        
            string notes = this.GetValue("_notes");
            if (!String.IsNullOrEmpty(notes))
                BaseLayoutTemplate.FindControl<LabelProxy>("NotesLabel").Text = notes;
            else
                BaseLayoutTemplate.FindControl<ControlProxy>("NotesHeader").Visible = false;

			BaseLayoutTemplate.FindControl<LabelProxy>("UserNameLabel").Text = this.GetValue("_billing_fname");
            
			// Both address parts are joined with no separator. A missing second line adds nothing,
			// because GetValue returns an empty string for absent keys.
			BaseLayoutTemplate.FindControl<LabelProxy>("ShippingAddressLines").Text = string.Format("{0}{1}", GetValue("_shipping_address"), this.GetValue("_shipping_address_2"));

			BaseLayoutTemplate.FindControl<LabelProxy>("ShippingPhoneLabel").Text = GetValue("_shipping_phone");
			BaseLayoutTemplate.FindControl<LabelProxy>("BillingPhoneLabel").Text = GetValue("_billing_phone");

			BaseLayoutTemplate.FindControl<LabelProxy>("BillingAddressLines").Text = String.Format("{0}{1}", this.GetValue("_billing_address"), this.GetValue("_billing_address_2"));

			BaseLayoutTemplate.FindControl<LabelProxy>("CityLabel").Text = GetValue("_billing_city");
            BaseLayoutTemplate.FindControl<LabelProxy>("PostcodeLabel").Text = GetValue("_billing_postcode");
			BaseLayoutTemplate.FindControl<LabelProxy>("StateLabel").Text = GetValue("_billing_state");

            string emailAddress = this.GetValue("_billing_email");
            // The footer labels are filled only when an email is present; otherwise the whole
            // footer is hidden.
            if (!string.IsNullOrEmpty(emailAddress)) {
                BaseLayoutTemplate.FindControl<LabelProxy>("UserEmailAddressLabel").Text = GetValue("_billing_fname");
				BaseLayoutTemplate.FindControl<LabelProxy>("UserEmailLabel").Text = String.Format("{0}{1}", GetValue("_shipping_address"), this.GetValue("_shipping_address_2"));
				BaseLayoutTemplate.FindControl<LabelProxy>("UserEmailLabel2").Text = emailAddress;

                BaseLayoutTemplate.FindControl<LabelProxy>("PhoneAddressLabel").Text = GetValue("_billing_fname");
				BaseLayoutTemplate.FindControl<LabelProxy>("PhoneLabel").Text = String.Format("{0}{1}", GetValue("_billing_address"), this.GetValue("_billing_address_2"));

                BaseLayoutTemplate.FindControl<LabelProxy>("PhoneAddressLabel").Text = GetValue("_billing_country");
			} else {
                BaseLayoutTemplate.FindControl<ControlProxy>("FriendFooter").Visible = false;
            }

            // Shipping cost
            decimal shippingCost = Convert.ToDecimal(ValueConverter.ToNullableDouble(this.GetValue("_shipping_cost")) ?? 0.0);
            // If the argument value is null, Convert.ToDecimal(object) yields 0.
            decimal subtotal = Convert.ToDecimal(ApplicationItem.Arguments["subtotal"]);

            // Only a strictly positive shipping cost shows the two shipping cells. A missing or
            // unparsable cost becomes 0 through the ?? above, so it hides them.
            if (shippingCost > 0)
            {
                BaseLayoutTemplate.FindControl<LabelProxy>("ShippingLabel").Text = subtotal.ToString("0.00");
                BaseLayoutTemplate.FindControl<LabelProxy>("ShippingLabel2").Text = shippingCost.ToString("0.00");
            }
            else
            {
                BaseLayoutTemplate.FindControl<LabelProxy>("ShippingRowCell").Visible = false;
                BaseLayoutTemplate.FindControl<LabelProxy>("ShippingRowCell2").Visible = false;
            }
			// The total is subtotal plus shipping, formatted to two decimals before PriceFormatter
			// sees it. For example, 20 + 4.5 gives "24.50".
			BaseLayoutTemplate.FindControl<LabelProxy>("OrderTotalLabel").Text = PriceFormatter.Format((subtotal + shippingCost).ToString("0.00"));
            // Called after every text and visibility change so the layout reflects the hidden
            // rows.
            BaseLayoutTemplate.UpdateLayout();
        }

        /// <summary>
        /// Builds one formatted row per line item and substitutes the rows for the
        /// "&lt;col_replaceme/&gt;" placeholder before the base class handles the template. The row
        /// amount is quantity times unit price, so 3 × 2.5 gives "7.50". The item text is escaped
        /// because it is inserted into markup. With an empty array the placeholder becomes an empty
        /// string. A missing or non-array "line_items" leaves items null and the foreach throws.
        /// </summary>
        internal override string PrepareTemplate(string template) {
            JArray items = this.records["line_items"] as JArray;
            StringBuilder stringBuilder = new StringBuilder();

            // Each element is cast to JObject, so a non-object element throws
            // InvalidCastException.
            foreach (JObject jObject in items) {
                int quantity = ValueConverter.ToInt32(this.GetValue(jObject, "quantity"));
                double price = quantity * ValueConverter.ToDouble(this.GetValue(jObject, "price"));
                string orderLine = String.Format(Localization.Strings[261560], quantity, this.GetValue(jObject, "name"));
                stringBuilder.AppendFormat(Localization.Strings[261577], FormatHelper.Escape(orderLine), price.ToString("0.00"));
            }

            template = template.Replace("<col_replaceme/>", stringBuilder.ToString());

            return base.PrepareTemplate(template);
        }
        private string GetValue(string key) {
            return GetValue(this.records, key);
        }

        /// <summary>
        /// Absent keys give String.Empty. A present key holding JSON null gives null from
        /// Value&lt;string&gt;().
        /// </summary>
        private string GetValue(JObject records, string key) {
            JToken jtoken;

            if (records.TryGetValue(key, out jtoken)) {
                return jtoken.Value<string>();
            }

            return String.Empty;
        }
        
        private void payBtn_Click(object sender, EventArgs e) {  
			pay ();
        }
        /// <summary>
        /// The handler is async void, so its order matters: hide the overlay, show the indicator,
        /// refresh the layout, then await. ConfigureAwait(true) resumes on the captured context,
        /// which the continuation needs because it touches views.
        /// </summary>
        private async void cancelBtn_Click(object sender, EventArgs e) {
            confirmationOverlay.Visible = false;
            ShowActivityIndicator(null);

            BaseLayoutTemplate.UpdateLayout();

            if (await this.completeManualOrder().ConfigureAwait(true))
            {
                OrderManager.Reset();
                this.HideActivityIndicator();
                this.OpenOrderSummarySheet();
            }
            else
            {
                HideActivityIndicator();
                confirmationOverlay.Visible = true;
                BaseLayoutTemplate.UpdateLayout();
            }
        }

        private void HideActivityIndicatorThenOpenOrderSummarySheet() {
            OrderManager.Reset();
            HideActivityIndicator();
            OpenOrderSummarySheet();
        }


        /// <summary>
        /// Runs on the thread pool via Task.Run. It builds the URL from the API base, the page id
        /// and the "orderNumber" argument (empty if absent). It then POSTs the raw payload with two
        /// widget parameters. The result is true only when the call returns a non-null result that
        /// is neither cancelled nor errored. A 409 conflict returns false with no message shown.
        /// Other errors, cancellation, a null result or a thrown exception set the generic error on
        /// the control and return false.
        /// </summary>
        protected Task<bool> completeManualOrder() {
            return Task.Run<bool>(async () => {
                try {
                    string URLPath = AppModule.MitaDex.ApiUrl;
                    
                    var customDataModel = new CustomDataModel(String.Format("{0}/orders/{1}/manual/{2}",
                                                                            URLPath, AppModule.Current.Controller.Page.Id,
                                                                            ItemArguments.Get<string>(ApplicationItem, "orderNumber", string.Empty)),
                                                              DataProviderSettings.DataProviderMethod.POST)
                                                .AddParameter("widgetId", AppModule.Current.Controller.Page.ApplicationWidget[ResourceStrings.Get(287668)])
                                                .AddParameter("widgetInstId", AppModule.Current.Controller.Page.ApplicationWidget[ResourceStrings.Get(287712)])
                                                .WithBody(this[@"::data"]);
                    ExternalWebCallResult result = await AppModule.Current.Controller.CallExternalWebServiceAsync(customDataModel);

                    // A null result skips this block and falls through to the generic error and
                    // false after the try.
                    if (result != null)
                    {
                        if (result.Cancelled) {
                            SetErrorOnControl(String.Empty, Localization.Strings[580243], null, null);
                            return false;
                        }

                        if (result.Error != null)
                        {
                            bool conflictError = false;

                            var webException = result.Error as WebException;
                            if (webException != null)
                            {
                                var response = webException.Response as HttpWebResponse;
                                conflictError = response != null && response.StatusCode == HttpStatusCode.Conflict;
                            }

                            var httpException = result.Error as HttpRequestException;
                            // The |= keeps a conflict already detected from a WebException, so a
                            // 409 from either exception type counts.
                            conflictError |= httpException != null && 409 == HttpErrors.GetStatusCode(httpException);

                            if (!conflictError)
                            {
                                SetErrorOnControl(String.Empty, Localization.Strings[580243], null, null);
                            }

                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception exception)
                {
                    // The exception is only logged here; the generic error and false result follow
                    // below the catch.
                    LogFile.Write(exception);
                }

                SetErrorOnControl(String.Empty, Localization.Strings[580243], null, null);
                return false;
            });
        }

        private void OpenOrderSummarySheet() {
            // The new item's caption combines the widget index with the current caption, and it
            // targets OrderSummaryBaseLayout. The two copied keys pass the widget context on to
            // the summary.
            NativeApplicationItem fragmentItem = ApplicationItem.CreateItem(CaptionHelper.Combine(this[@"ApplicationWidgetIndex"], ApplicationItem.Caption), typeof(OrderSummaryBaseLayout), Array.Empty<KeyValuePair<string, string>>());
            fragmentItem[@"ApplicationWidgetIndex"] = this[@"ApplicationWidgetIndex"];
            fragmentItem[@"TargetAuthProductId"] = this[@"TargetAuthProductId"];

            this.actionSheetFragment = new ActionSheetDialogFragment(Activity);
            // When the popup is dismissed, fragment_Dismissed calls pay.
            this.actionSheetFragment.PopupDismissed += fragment_Dismissed;
            base.ShowNative(fragmentItem, true);
        }

        /// <summary>
        /// The fragment is disposed before base teardown. Nulling the field makes any later call
        /// skip the dispose.
        /// </summary>
        public override void OnDestroy() {
            if (this.actionSheetFragment != null) {
                this.actionSheetFragment.Dispose();
                this.actionSheetFragment = null;
            }

            base.OnDestroy();
        }

        void fragment_Dismissed(object sender, EventArgs e) {
            this.pay();
        }
    }
}

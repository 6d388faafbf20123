/*
 * Shows a checkout confirmation screen built from a JSON form string stored under the widget's
 * "CheckoutFormJSON" setting. That string is parsed once into BodyJson and used to fill labels for
 * the service, pickup time, notes, invoice and shipping addresses, and the totals.
 * PrepareWidgetLayout rewrites the layout text, putting one generated row per product in place of
 * an empty products container. Confirming hides the order panel and posts the unparsed JSON string
 * to a manual checkout endpoint on a background task. On success the cart is cleared and a
 * thank-you child screen opens, and its close event finishes this screen; on failure the panel
 * comes back.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Widgets
{
    [WidgetLayout("Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
    internal class CHOManualConfirmationController : WidgetBase
    {
        private DWButton goBackButton;
        private DWButton confirmButton;
        private Scripting.ControlProxy pnlOrder;

        /// <summary>
        /// Cache for BodyJson; stays null until the property is first read.
        /// </summary>
        private JObject parsedJson;

        public JObject BodyJson
        {
            get
            {
                // The JSON is parsed only on first access, so later changes to "CheckoutFormJSON"
                // are not seen here, and malformed JSON makes JObject.Parse throw on that first
                // read.
                if (parsedJson == null)
                {
                    parsedJson = JObject.Parse(this["CheckoutFormJSON"]);
                }

                return parsedJson;
            }
        }

        public CHOManualConfirmationController()
        {
        }

        /// <summary>
        /// This is the handle constructor that Xamarin.Android uses to wrap an existing Java
        /// object; it only forwards to the base class.
        /// </summary>
        public CHOManualConfirmationController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void AMSetupControls()
        {
            base.AMSetupControls();

            // Kept in a field because the confirm handler hides this panel while sending and shows
            // it again if sending fails.
            pnlOrder = BaseLayoutTemplate.FindProxy<Scripting.ControlProxy>("pnlOrder");

            goBackButton = FindControl<DWButton>("goback");
            goBackButton.OnClick += HandleGoBackButtonClicked;

            confirmButton = FindControl<DWButton>("confirm");
            confirmButton.OnClick += HandleConfirmButtonClicked;

            //Product details
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblTypeService").Text = $"{L.S["Service"]}: {(GetValue("service") == "0" ? L.S["Pickup"] : L.S["Shipping"])}";

            // The service label shows Pickup only when the value is exactly "0"; a missing key
            // gives an empty string and so shows Shipping.
            DateTime? pickup_time = MitaDex.Global.DBDateTimeNull(GetValue("pickuptime"));

            // A null result and DateTime.MinValue both count as no pickup time, and in either case
            // the label is hidden.
            if (pickup_time.HasValue && pickup_time.Value != DateTime.MinValue)
            {
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblPickupTime").Text = $"{L.S["Pickup time"]}: {pickup_time.Value.FormatDatumTijd()}";
            }
            else
            {
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblPickupTime").Visible = false;
            }

            string notes = GetValue("notes");


            // An empty or missing note hides the whole notes panel, not only the label.
            if (!string.IsNullOrEmpty(notes))
            {
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblNotes").Text = notes;
            }
            else
            {
                BaseLayoutTemplate.FindProxy<Scripting.ControlProxy>("pnlNotes").Visible = false;
            }

            //Company (if possible) and delivery details
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblInvoiceCompanyName").Text = GetValue("company");
            // The two parts are joined with one space, so a missing first name leaves a leading
            // space before the last name.
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblInvoiceName").Text = string.Format("{0} {1}", GetValue("firstName"), GetValue("lastName"));
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblInvoiceAddressLine1").Text = GetValue("address1");
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblInvoiceAddressLine2").Text = GetValue("address2");
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblInvoicePostalCodeCity").Text = string.Format("{0} {1}", GetValue("postal"), GetValue("city"));
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblInvoiceCountry").Text = GetValue("country");
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblPhone").Text = GetValue("phone");
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblEmail").Text = GetValue("email");

            //Shipping details
            var shippingaddress1 = GetValue("shippingAddress1");

            // The shipping panel appears only when shippingAddress1 is non-empty; it reuses the
            // invoice company and name because the form carries no separate shipping name.
            if (!string.IsNullOrEmpty(shippingaddress1))
            {
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblShippingCompanyName").Text = GetValue("company");
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblShippingName").Text = string.Format("{0} {1}", GetValue("firstName"), GetValue("lastName"));
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblShippingAddressLine1").Text = shippingaddress1;
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblShippingAddressLine2").Text = GetValue("shippingAddress2");
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblShippingPostalCodeCity").Text = string.Format("{0} {1}", GetValue("shippingPostal"), GetValue("shippingCity"));
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblShippingCountry").Text = GetValue("shippingCountry");
            }
            else
            {
                BaseLayoutTemplate.FindProxy<Scripting.ControlProxy>("pnlShipping").Visible = false;
            }

            // When DBDoubleNull yields null, the shipping cost counts as 0.
            var shippingcosts = MitaDex.Global.DBDoubleNull(GetValue("shippingcosts"));

            decimal shippingcostsDec = Convert.ToDecimal(shippingcosts.HasValue ? shippingcosts.Value : 0d);
            // The product total comes from the application item's arguments, not from the JSON
            // form.
            decimal priceProductsDec = Convert.ToDecimal(ApplicationItem.Arguments["__priceproducts"]);

            // For example, products 12.50 and shipping 3.95 show a subtotal of 12.50, shipping of
            // 3.95 and a total of 16.45 passed through FormatCurrency; with shipping of 0 the two
            // caption labels are hidden and the total equals the product price.
            if (shippingcostsDec > 0)
            {
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblSubtotal").Text = priceProductsDec.ToString("0.00");
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblShippingCosts").Text = shippingcostsDec.ToString("0.00");
            }
            else
            {
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblLabelSubtotal").Visible = false;
                BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblLabelShippingCosts").Visible = false;
            }

            //Total
            BaseLayoutTemplate.FindProxy<Scripting.LabelProxy>("lblTotal").Text = (priceProductsDec + shippingcostsDec).ToString("0.00").FormatCurrency();

            // Requests a new layout pass, since several labels and panels above changed text or
            // visibility.
            BaseLayoutTemplate.SetNeedsLayout();
        }

        internal override string PrepareWidgetLayout(string layout)
        {
            // Reading BodyJson here parses the form if it hasn't been parsed yet; the form must
            // hold a "products" array for the loop to run.
            var productArray = BodyJson["products"] as JArray;
            StringBuilder buffer = new StringBuilder();

            foreach (var productToken in productArray)
            {
                var product = productToken as JObject;

                // Each row price is amount times unit price: an amount of 3 at 2.50 gives "7.50"
                // next to "3x" and the product name.
                var amount = MitaDex.Global.DBInt(GetValue(product, "amount"));
                var price = amount * MitaDex.Global.DBDouble(GetValue(product, "price"));
                var name = string.Format("{0}x {1}", amount, GetValue(product, "name"));

                // The name is HTML-encoded because it goes into an XML attribute value of the
                // layout; the price, formatted with "0.00", needs no encoding.
                buffer.AppendFormat(@"<container direction=""horizontal"" margin=""0"">
                    <container direction=""vertical"" margin=""0"" width=""fill_parent"">
                        <label value=""{0}"" margin=""0,15,0,0"" />
                    </container>
                    <container direction=""vertical"" margin=""0"" width=""80px"" >
                        <label value=""{1}"" width=""fill_parent"" halign=""right""  />
                    </container>
                </container>", name.HtmlEncode(), price.ToString("0.00"));
            }

            // The replacement matches this exact empty container markup; if the template writes it
            // differently, no product rows are inserted.
            layout = layout.Replace(@"<container name=""products""></container>", buffer.ToString());

            return base.PrepareWidgetLayout(layout);
        }

        private string GetValue(string path)
        {
            return GetValue(BodyJson, path);
        }

        /// <summary>
        /// Returns an empty string when the key is absent; a present key is converted with
        /// Value&lt;string&gt;.
        /// </summary>
        private string GetValue(JObject obj, string path)
        {
            JToken result;

            if (obj.TryGetValue(path, out result))
            {
                return result.Value<string>();
            }

            return string.Empty;
        }

        /// <summary>
        /// Closes the screen without sending anything.
        /// </summary>
        private void HandleGoBackButtonClicked(object sender, EventArgs e)
        {
            Finish();
        }

        private async void HandleConfirmButtonClicked(object sender, EventArgs e)
        {
            // Hiding the panel removes both buttons while the request runs, and the activity
            // indicator takes their place.
            this.pnlOrder.Visible = false;

            ShowActivityIndicator(null);
            BaseLayoutTemplate.SetNeedsLayout();

            // On success the cart is cleared before the thank-you screen is shown; on failure
            // SendOrder has already handled any message, so only the panel is restored here.
            if (await SendOrder())
            {
                CHOController.ClearCurrentCart();
                HideActivityIndicator();
                ShowThankYouScreen();
            }
            else
            {
                HideActivityIndicator();
                this.pnlOrder.Visible = true;
                BaseLayoutTemplate.SetNeedsLayout();
            }
        }

        private void HandleOrderSuccess()
        {
            CHOController.ClearCurrentCart();
            HideActivityIndicator();
            ShowThankYouScreen();
        }

        /// <summary>
        /// The request runs through Task.Run, and the method returns true only when the web worker
        /// gives a result with no cancellation and no error. Every other path, including
        /// exceptions, returns false. It is virtual, so a subclass can replace the sending.
        /// </summary>
        protected virtual Task<bool> SendOrder()
        {
            return Task.Run(async () =>
            {
                try
                {
                    var url = AppData.MitaDex.ApiUrl;

                    // The URL combines the API base, the current application id and the
                    // CheckoutApplicationId argument (empty when missing); the body is the raw
                    // "CheckoutFormJSON" string, not the parsed BodyJson.
                    var call = new ExternalWebCall($"{url}/checkout/manual/{AppData.Services.IApplicationService.CurrentApplication.Id}/{ApplicationItem.GetArgument("CheckoutApplicationId", string.Empty)}", Environment.DataProviderMethod.POST)
                                                .AddWebHeader("AM-AppKey", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["ApiAppKey"])
                                                .AddWebHeader("AM-ClientKey", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["ApiClientKey"])
                                                .SetBody(this["CheckoutFormJSON"]);

                    var result = await AppData.Services.IWebWorkerService.ExecuteAsync(call);

                    // A null result skips this block and falls through to the generic failure
                    // message at the end.
                    if (result != null)
                    {
                        if (result.Cancelled)
                        {
                            this.ShowMessage(string.Empty, L.S["We couldn't send your order"]);
                            return false;
                        }

                        if (result.Error != null)
                        {
                            // A 409 Conflict is detected from either a WebException response or an
                            // HttpRequestException status code. When found, no message is shown
                            // here, but the method still reports failure.
                            bool conflictingData = false;

                            if (result.Error is WebException webExc)
                            {
                                var webResponse = webExc.Response as HttpWebResponse;

                                conflictingData = webResponse != null && webResponse.StatusCode == HttpStatusCode.Conflict;
                            }

                            if (result.Error is HttpRequestException httpExc)
                            {
                                conflictingData |= 409 == httpExc.GetStatusCode();
                            }

                            if (!conflictingData)
                            {
                                this.ShowMessage(string.Empty, L.S["We couldn't send your order"]);
                            }

                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception exc)
                {
                    // After logging, control falls through to the generic failure message.
                    Log.Debug(exc);
                }

                this.ShowMessage(string.Empty, L.S["We couldn't send your order"]);
                return false;
            });
        }

        private void ShowThankYouScreen()
        {
            // The child's title falls back to this item's caption when ThankYouTitle is null or
            // empty.
            var item = ApplicationItem.CreateChild(this["ThankYouTitle"].OrWhenNullOrEmpty(ApplicationItem.Caption), typeof(CHOManualFinishController));
            item["ThankYouTitle"] = this["ThankYouTitle"];
            item["ThankYouMessage"] = this["ThankYouMessage"];

            // When the receiver raises OnClose, this confirmation screen finishes as well.
            closeReceiver = new CloseBroadcastReceiver(Activity);
            closeReceiver.OnClose += (s, a) => Finish();

            ShowChild(item, true);
        }

        private CloseBroadcastReceiver closeReceiver;

        /// <summary>
        /// Disposes the close receiver created when the thank-you screen opened, and clears the
        /// field, before base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            if (closeReceiver != null)
            {
                closeReceiver.Dispose();
                closeReceiver = null;
            }

            base.OnDestroy();
        }
    }
}

/*
 * Shows an order confirmation screen built from the JSON order stored under the "DataObj" key. It
 * fills labels for delivery, payment, address, company and totals, and writes the order lines as
 * HTML rows into a template. The place button goes home. The error button retries completion by
 * POSTing the order JSON to a shops API on a background task: on success it opens a success widget
 * carrying the same shop name and order JSON, and on failure it shows the error view again. A
 * JSONWD created on success sends the user home when its activity is cancelled, and it is disposed
 * in OnDestroy.
 */
using A;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.Services;
using MJ = Pelvedor.Services.Interfaces;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System;
using System.Text;
using System.Net;

namespace MitaDex_Android
{
    [Widget("Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
    sealed class CHOManualConfirmationTemplate : BaseLayoutTemplate
    {
        private DWButton vBtnPlace;
        private ControlProxy mErrorView;
        private DWButton btnError;
        private JObject mDataObj;
        /// <summary>
        /// Parses this["DataObj"] once on first access and caches the result, so later changes to
        /// that value are not seen.
        /// </summary>
        public JObject DataObj
        {
            get
            {
                if (mDataObj == null)
                {
                    mDataObj = JObject.Parse(this["DataObj"]);
                }
                return mDataObj;
            }
        }

      

        public CHOManualConfirmationTemplate() : base()
        {
        }


        public CHOManualConfirmationTemplate(IntPtr reference, JniHandleOwnership transfer) : base(reference, transfer)
        {

        }
        /// <summary>
        /// The heading uses one of two strings, picked by whether DeliveryMethod is exactly
        /// "Pickup". The date label is hidden unless the parsed value is a DateTime other than
        /// MinValue. Without a Company, ControlPickupWearhouse is hidden. Missing fees count as
        /// zero. For example, with totalPayment 20 and Fees 2.5, LblPrice shows 20, LblFee shows
        /// 2.5 and LblPriceValue is built from 22.5. With zero fees, both fee labels are hidden and
        /// LblPrice is not set here.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            mErrorView = FindControl<ControlProxy>("ErrorView");
            vBtnPlace = FindControl<DWButton>("BtnPlace");
            vBtnPlace.Click += BtnPlace_OnClick;

            this.btnError = FindControl<DWButton>("BtnError");
            btnError.Click += BtnError_Click;
            FindControl<LabelProxy>("LblHeading").Text = string.Format("{0} {1}", AK.J[425], GetString("DeliveryMethod") == "Pickup" ? AK.J[263] : AK.J[262]);

            if (BN.aex(GetString("DeliveryDate")) is DateTime dT && dT != DateTime.MinValue)
            {
                FindControl<LabelProxy>("LblReqDate").Text = string.Format("{0} {1}", AK.J[286], NDL.U(dT));
            }
            else
            {
                FindControl<LabelProxy>("LblReqDate").Visible = false;
            }
            var paymentMethod = GetString("PaymentMethod");


            if (!string.IsNullOrEmpty(paymentMethod))
            {
                FindControl<LabelProxy>("LblPayment").Text = paymentMethod;
            }
            else
            {
                FindControl<ControlProxy>("HBoxPayment").Visible = false;
            }
            FindControl<LabelProxy>("Label1").Text = GetString("Name");
            FindControl<LabelProxy>("Label2").Text = string.Format("{0} {1}", GetString("City"), GetString("Zipcode"));
            FindControl<LabelProxy>("Label9").Text = GetString("Address");
            FindControl<LabelProxy>("Label10").Text = GetString("Country");
            FindControl<LabelProxy>("LblOrderID").Text = string.Format("{0} {1}", GetString("OrderPrefix"), GetString("OrderID"));
            FindControl<LabelProxy>("Label4").Text = GetString("Phone");
            FindControl<LabelProxy>("Label3").Text = GetString("Email");
            FindControl<LabelProxy>("LblNotes").Text = GetString("Notes");
            var company = GetString("Company");
            if (!string.IsNullOrEmpty(company))
            {
                FindControl<LabelProxy>("Label8").Text = GetString("Name");
                FindControl<LabelProxy>("Label2_1").Text = string.Format("{0} {1}", GetString("City"), GetString("Zipcode"));
                FindControl<LabelProxy>("Label9_1").Text = company;
                FindControl<LabelProxy>("Label10_1").Text = GetString("VATNumber");
                FindControl<LabelProxy>("Label4_1").Text = string.Format("{0} {1}", GetString("CompanyPhone"), GetString("CompanyContact"));
                FindControl<LabelProxy>("_label3").Text = GetString("CompanyEmail");
            }
            else
            {
                FindControl<ControlProxy>("ControlPickupWearhouse").Visible = false;
            }


            var feesAmount = BN.aeu(GetString("Fees"));
            var FeesDecimal = Convert.ToDecimal(feesAmount.HasValue ? feesAmount.Value : 0d);
            var orderPrice = Convert.ToDecimal(ApplicationItem.Arguments["totalPayment"]);

            if (FeesDecimal > 0)
            {
                FindControl<LabelProxy>("LblPrice").Text = orderPrice.ToString(SSL.c);
                FindControl<LabelProxy>("LblFee").Text = FeesDecimal.ToString(SSL.c);

            }
            else
            {
                FindControl<LabelProxy>("LblFeeTitle").Visible = false;
                FindControl<LabelProxy>("LblFee").Visible = false;
            }
            var numFees = (orderPrice + FeesDecimal);
            FindControl<LabelProxy>("LblPriceValue").Text = SSL.N(numFees.ToString(SSL.c));

            BaseLayoutTemplate.LL();

        }

       

        /// <summary>
        /// Builds one table row per entry in "Lines" and puts all the rows in place of
        /// #ORDER_ITEMS_FLAT_HTML# before the base class processes the expression.
        /// </summary>
        internal override string HNN(string strExpression)
        {
            JArray jArray = DataObj["Lines"] as JArray;

            StringBuilder product_lines = new StringBuilder();
            foreach (JToken token in jArray)
            {
                JObject jObject = token as JObject;
                var amount = BN.aen(GetString(jObject, "Amount"));
                // The line total is amount times unit price, so Amount 3 at Price 2.5 shows 7.5.
                double AmountPrice = amount * BN.aev(GetString(jObject, "Price"));
                // The first cell reads, for example, "3 x Widget".
                var strStr = string.Format("{0} x {1}", amount, GetString(jObject, "Name"));
                product_lines = product_lines.AppendFormat("<tr><td style=\"padding: 10px 5px 5px 5px; border-bottom: 1px solid #DDD; font-family: Helvetica,\"Helvetica Neue\",Arial,sans-serif;font-size: 13px;\">{0}</td>" + "<td style=\"text-align: right; padding: 10px; border-bottom: 1px solid #DDD; font-family: Helvetica,\"Helvetica Neue\",Arial,sans-serif;font-size: 13px;\">{1}</td></tr>" + "<tr>", NDL.X(strStr), AmountPrice.ToString(SSL.c));
            }
            strExpression = strExpression.Replace("#ORDER_ITEMS_FLAT_HTML#", product_lines.ToString());
            return base.HNN(strExpression);
        }

        private string GetString(string key)
        {
            return GetString(DataObj, key);
        }



        /// <summary>
        /// A missing key yields an empty string, so lookups of absent fields never return null.
        /// </summary>
        private string GetString(JObject JsonObj, string key)
        {
            if (JsonObj.TryGetValue(key, out var t))
            {
                return t.Value<string>();
            }

            return string.Empty;
        }

        private void BtnPlace_OnClick(object sender, EventArgs e)
        {
            BackToHomeActivity();
        }
        /// <summary>
        /// Hides the error view and shows the indicator before awaiting. On failure the error view
        /// is shown again so the user can retry.
        /// </summary>
        async void BtnError_Click(object sender, System.EventArgs e)
        {
            mErrorView.Visible = false;



            ShowActivityIndicator();
            BaseLayoutTemplate.LL();

            if (await CompleteOrderAsync())
            {
                AWN.WIN();
                HideActivityIndicator();
                BackToHomeAfterSaveData();
            }
            else
            {
                HideActivityIndicator();

                this.mErrorView.Visible = true;


                BaseLayoutTemplate.LL();
            }
        }

     

        /// <summary>
        ///     A look up to the back-end services.
        /// </summary>
        /// <returns></returns>
        protected Task<bool> CompleteOrderAsync()
        {
            // Runs on the thread pool. It returns true only for a non-null result that is neither
            // cancelled nor errored. A null result or a thrown exception falls through to the
            // toast and returns false.
            return Task.Run(async () =>
            {
                try
                {
                    var orderUrl = UBL.MitaDex.ApiUrl;

                    // The URL has the form {ApiUrl}/v3/Shops/{application
                    // Id}/Orders/{OrderID}/Complete. OrderID comes from ApplicationItem, not from
                    // DataObj.
                    var request = new DWL(string.Format("{0}/v3/Shops/{1}/Orders/{2}/Complete", orderUrl, AppData.Services.IApplicationService.CurrentApplication.Id, CSL.Q<string>(ApplicationItem, "OrderID", string.Empty)), Pelvedor.Environment.DataProviderMethod.POST)
                        .Z("shopdomain", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["shopdomain"])
                        .Z("shopapikey", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["shopapikey"])
                        .W(this["DataObj"]);

                    var result = await AppData.Services.IWebWorkerService.ExecuteAsync(request);

                    // Did we fail?
                    if (result != null)
                    {
                        if (result.Cancelled)
                        {
                            Toast(string.Empty, AK.J[5], null, null);

                            return false;
                        }
                        else if (result.Error != null)
                        {
                            // An HTTP 409 Conflict, whether from a WebException response or an
                            // HttpRequestException, suppresses the toast but still counts as
                            // failure.
                            bool bFail = false;
                            var webEx = result.Error as WebException;
                            if (webEx != null)
                            {
                                var response = webEx.Response as HttpWebResponse;
                                bFail = response?.StatusCode == HttpStatusCode.Conflict;
                            }

                            var httpRequestEx = result.Error as HttpRequestException;
                            bFail = bFail || (httpRequestEx != null && VTL.amj(httpRequestEx) == (int)HttpStatusCode.Conflict);
                            if (bFail == false)
                            {
                                Toast(string.Empty, AK.J[5], null, null);
                            }

                            return false;

                        }
                        else
                        {

                            return true;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    YK.H(ex);
                }

                Toast(string.Empty, AK.J[5], null, null);

                return false;
            });
        }

        JSONWD jSONWD;
        private void BackToHomeAfterSaveData()
        {

            // The success widget receives the same shop name and order JSON so it can show the
            // completed order.
            var transactionSuccessWD = ApplicationItem.BT(GSL.Q(this["shopname"], ApplicationItem.Caption), typeof(CHOSuccessTemplate));
            transactionSuccessWD["shopname"] = this["shopname"];
            transactionSuccessWD["DataObj"] = this["DataObj"];
            // The cancel handler sends the user home. The field is kept so OnDestroy can dispose
            // it.
            jSONWD = new JSONWD(Activity);
            jSONWD.ActivityCancelled += JSONWD_ActivityCancelled;

            SendToWidget(transactionSuccessWD, true);
        }

        private void JSONWD_ActivityCancelled(object sender, EventArgs e)
        {
            BackToHomeActivity();
        }
        public override void OnDestroy()
        {
            // Disposes jSONWD before the base teardown and clears the field so it is not disposed
            // twice.
            if (jSONWD != null)
            {
                jSONWD.Dispose();
                jSONWD = null;
            }
            base.OnDestroy();
        }
    }
}

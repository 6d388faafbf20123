/*
 * Shows a checkout confirmation page built from an order JSON string stored on the item. When the
 * page's controls are set up, `QOL` fills labels from that JSON, hides sections whose data is
 * absent, and shows the amount plus any fee as a total. `YOL` renders one line per order item into
 * the template. Confirming posts the same JSON string from a background task. Success opens a
 * child page whose result closes this one; failure shows a message and puts the buttons back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;

namespace A
{
    [QGE("Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
    internal sealed class JHO : PW
    {
        /// <summary>
        /// Closes the page without submitting.
        /// </summary>
        private DWButton cancelButton;

        /// <summary>
        /// Starts the submission through `OnConfirmClicked`.
        /// </summary>
        private DWButton confirmButton;

        /// <summary>
        /// Holds both buttons; hidden while a submission is running.
        /// </summary>
        private ControlProxy buttonsContainer;

        /// <summary>
        /// Cache for `WSL`, parsed on first read.
        /// </summary>
        private JObject orderJson;

        /// <summary>
        /// Created in `ShowNextPage` and disposed in `OnDestroy`.
        /// </summary>
        private GME resultListener;


        public JHO()
        {
        }

        /// <summary>
        /// Binding constructor that Xamarin.Android uses when wrapping an existing Java object.
        /// </summary>
        public JHO(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public JObject WSL
        {
            get
            {
                // The JSON is parsed only once; later edits to the underlying stored string are
                // not seen by this property.
                if (this.orderJson == null)
                {
                    this.orderJson = JObject.Parse(base[GPO.O(518683)]);
                }
                return this.orderJson;
            }
        }

        protected override void QOL()
        {
            // The base setup runs first, so the controls looked up below already exist.
            base.QOL();
            this.buttonsContainer = BaseLayoutTemplate.VE<ControlProxy>(GPO.O(518716));
            this.cancelButton = base.WSL<DWButton>(GPO.O(518733));
            this.cancelButton.SU += this.OnCancelClicked;
            this.confirmButton = base.WSL<DWButton>(GPO.O(518746));
            this.confirmButton.SU += this.OnConfirmClicked;
            // The second value is one of two localized strings, picked by whether a JSON field
            // equals a fixed constant.
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(518761)).Text = string.Format(GPO.O(155252), DCL.D[GPO.O(518790)], ((GetValue(GPO.O(518805)) == GPO.O(331)) ? DCL.D[GPO.O(323177)] : DCL.D[GPO.O(518820)]));
            DateTime? dateTime = GOL.anf(GetValue(GPO.O(518837)));
            // A date that fails to parse and `DateTime.MinValue` are treated the same, so the date
            // label is hidden in both cases.
            if (dateTime != null && dateTime.Value != DateTime.MinValue)
            {
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(518858)).Text = string.Format(GPO.O(155252), DCL.D[GPO.O(518885)], LBL.LE(dateTime.Value));
            }
            else
            {
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(518858)).Visible = false;
            }
            string optionalText = GetValue(GPO.O(149637));
            if (!string.IsNullOrEmpty(optionalText))
            {
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(518908)).Text = optionalText;
            }
            else
            {
                // With no optional text, the whole containing control is hidden, not just the
                // label.
                BaseLayoutTemplate.VE<ControlProxy>(GPO.O(518925)).Visible = false;
            }
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(518942)).Text = GetValue(GPO.O(149535));
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(518985)).Text = string.Format(GPO.O(100902), GetValue(GPO.O(519014)), GetValue(GPO.O(519033)));
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519050)).Text = GetValue(GPO.O(519095));
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519112)).Text = GetValue(GPO.O(519157));
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519174)).Text = string.Format(GPO.O(100902), GetValue(GPO.O(519223)), GetValue(GPO.O(519236)));
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519245)).Text = GetValue(GPO.O(244391));
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519280)).Text = GetValue(GPO.O(83763));
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(197386)).Text = GetValue(GPO.O(83655));
            // The second block repeats two of the fields shown above next to the alternate values,
            // and it is shown only when the alternate value is non-empty.
            string alternateValue = GetValue(GPO.O(519297));
            if (!string.IsNullOrEmpty(alternateValue))
            {
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519330)).Text = GetValue(GPO.O(149535));
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519375)).Text = string.Format(GPO.O(100902), GetValue(GPO.O(519014)), GetValue(GPO.O(519033)));
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519406)).Text = alternateValue;
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519453)).Text = GetValue(GPO.O(519500));
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519533)).Text = string.Format(GPO.O(100902), GetValue(GPO.O(519584)), GetValue(GPO.O(519613)));
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519638)).Text = GetValue(GPO.O(519675));
            }
            else
            {
                BaseLayoutTemplate.VE<ControlProxy>(GPO.O(519706)).Visible = false;
            }
            double? feeValue = GOL.anb(GetValue(GPO.O(519729)));
            // A missing or unparsable fee counts as zero, which also hides the breakdown below.
            decimal fee = Convert.ToDecimal(feeValue == null ? 0.0 : feeValue.Value);
            decimal amount = Convert.ToDecimal(base.ApplicationItem.Arguments[GPO.O(519756)]);
            // The amount and fee lines appear only for a positive fee. The total is set either
            // way; for example, an amount of 100 and a fee of 2.5 give 102.5 before formatting.
            if (fee > 0m)
            {
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519787)).Text = amount.ToString(GPO.O(167356));
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519810)).Text = fee.ToString(GPO.O(167356));
            }
            else
            {
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519843)).Visible = false;
                BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519876)).Visible = false;
            }
            BaseLayoutTemplate.VE<LabelProxy>(GPO.O(519919)).Text = NCL.C((amount + fee).ToString(GPO.O(167356)));
            // Called once, after every label and visibility change above.
            BaseLayoutTemplate.BE();
        }

        internal override string YOL(string template)
        {
            // Reads the item array from the cached order JSON on each render.
            JArray items = this.WSL[GPO.O(519936)] as JArray;
            StringBuilder lines = new StringBuilder();
            foreach (JToken token in items)
            {
                JObject item = token as JObject;
                int quantity = GOL.amu(this.GetValue(item, GPO.O(519953)));
                // Quantity times unit value; for example, 3 at 4.5 gives 13.5, formatted with the
                // same format string as the totals.
                double lineTotal = (double)quantity * GOL.anc(this.GetValue(item, GPO.O(124380)));
                string description = string.Format(GPO.O(519966), quantity, this.GetValue(item, GPO.O(85855)));
                lines.AppendFormat(GPO.O(519983), LBL.U(description), lineTotal.ToString(GPO.O(167356)));
            }
            // Only the item-list placeholder is filled here; the base implementation handles the
            // rest of the template.
            template = template.Replace(GPO.O(520895), lines.ToString());
            return base.YOL(template);
        }

        private string GetValue(string key)
        {
            return this.GetValue(this.WSL, key);
        }

        /// <summary>
        /// A missing key yields an empty string, so callers test with `string.IsNullOrEmpty`.
        /// </summary>
        private string GetValue(JObject source, string key)
        {
            JToken jToken;
            if (source.TryGetValue(key, out jToken))
            {
                return jToken.Value<string>();
            }
            return string.Empty;
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            this.BOL();
        }

        private async void OnConfirmClicked(object sender, EventArgs e)
        {
            // Hiding the buttons first stops a second tap from starting another submission while
            // this one runs.
            this.buttonsContainer.Visible = false;
            this.ShowActivityIndicator(null);
            BaseLayoutTemplate.BE();
            // The `await` resumes here after the background request finishes.
            bool succeeded = await this.SubmitConfirmation();
            if (succeeded)
            {
                // On success, `QBE.YSL` is called before the indicator is hidden and the next page
                // opens.
                QBE.YSL();
                this.HideActivityIndicator();
                this.ShowNextPage();
            }
            else
            {
                // On failure, any message was already shown by `SubmitAsync`; only the buttons are
                // restored here.
                this.HideActivityIndicator();
                this.buttonsContainer.Visible = true;
                BaseLayoutTemplate.BE();
            }
        }

        protected Task<bool> SubmitConfirmation()
        {
            // `Task.Run` with an async delegate runs `SubmitAsync` on the thread pool and unwraps
            // its result into this task.
            return Task.Run<bool>(new Func<Task<bool>>(this.SubmitAsync));
        }

        private void ShowNextPage()
        {
            // The child page takes a caption built from a stored value and the current caption. It
            // gets two stored values copied from this page.
            BHL item = ApplicationItem.CreateChild(RCL.H(this[GPO.O(166777)], ApplicationItem.Caption), typeof(XBE), new KeyValuePair<string, string>[0]);
            item[GPO.O(166777)] = this[GPO.O(166777)];
            item[GPO.O(166804)] = this[GPO.O(166804)];
            // The listener's event closes this page in `OnResultReceived`, the same way cancel
            // does.
            this.resultListener = new GME(base.Activity);
            this.resultListener.O += new EventHandler(this.OnResultReceived);
            this.HIL(item, true);
        }

        public override void OnDestroy()
        {
            // Disposes the listener created by `ShowNextPage`, if the page got that far.
            if (this.resultListener != null)
            {
                this.resultListener.Dispose();
                this.resultListener = null;
            }
            base.OnDestroy();
        }

        private async Task<bool> SubmitAsync()
        {
            try
            {
                string apiUrl = TFL.MitaDex.ApiUrl;
                // The URL combines the API base URL, an id and an item setting that defaults to an
                // empty string.
                string url = string.Format(GPO.O(599935), apiUrl, TFL.XFL.G.JE.Id, QCL.H<string>(this.ApplicationItem, GPO.O(166667), string.Empty));
                // Two headers come from the application widget, and the body is the raw order JSON
                // string.
                HXL request = new HXL(url, OM.DataProviderMethod.POST)
                    .R(GPO.O(160055), TFL.XFL.G.JE.ApplicationWidget[GPO.O(160074)])
                    .R(GPO.O(160093), TFL.XFL.G.JE.ApplicationWidget[GPO.O(160118)])
                    .U(this[GPO.O(518683)]);
                ExternalWebCallResult result = await TFL.XFL.G.O(request);
                if (result != null)
                {
                    if (result.Cancelled)
                    {
                        this.LIL(string.Empty, DCL.D[GPO.O(599990)], null, null);
                        return false;
                    }
                    if (result.Error != null)
                    {
                        WebException webException = result.Error as WebException;
                        if (webException != null)
                        {
                            HttpWebResponse response = webException.Response as HttpWebResponse;
                            // An HTTP 409 Conflict fails without a message, unlike every other
                            // error.
                            if (response != null && response.StatusCode == HttpStatusCode.Conflict)
                            {
                                return false;
                            }
                        }
                        this.LIL(string.Empty, DCL.D[GPO.O(599990)], null, null);
                        return false;
                    }
                    // Only a non-null result that was neither cancelled nor errored counts as
                    // success.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are passed to `QXL.HE` and then fall through to the generic failure
                // message.
                QXL.HE(ex);
            }
            // A null result also reaches this point and gets the same message.
            this.LIL(string.Empty, DCL.D[GPO.O(599990)], null, null);
            return false;
        }

        private void OnResultReceived(object sender, EventArgs e)
        {
            // Called when the child page reports back; it closes this page just like cancel.
            this.BOL();
        }
    }
}

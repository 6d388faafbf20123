/*
 * Order form screen that mirrors an order model in its progress display and pay button. EVL
 * subscribes handlers to six model events and UVL removes them. Processing start disables the pay
 * button, and progress events update the displayed progress. Cancel and failure show a message,
 * clear progress and re-enable the button. Completion moves to an overview item and then resets
 * the form.
 */
using System;
using System.Threading.Tasks;
using Android.Widget;
using Pelvedor;
using Pelvedor.Extensions.Business;
using Pelvedor.UserInterface;
using Android.Views;
using Pelvedor.DataModel;

namespace A
{
    [CN("Form", 0, "form")]
    [Pelvedor.UI.AMLayout(2130903169)]
    [Pelvedor.UI.AMRootID(2131493001)]
    internal sealed class OEN : TVN
    {
        private NTN orderModel;

        protected OEN(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public OEN()
        {
        }

        public override void EVL()
        {
            SubscribeToModel();
            base.EVL();
        }

        public override void UVL()
        {
            UnsubscribeFromModel();
            base.UVL();
        }

        public override void OnPause()
        {
            base.OnPause();

            UIManager.HideKeyboard();
        }

        /// <summary>
        /// Resolved on first access from the ModelID value and cached. If that value gives no Guid,
        /// the result stays null and resolution is tried again on the next access. Subscribe and
        /// unsubscribe both skip a null model.
        /// </summary>
        internal NTN OrderModel
        {
            get
            {
                if (orderModel == null)
                {
                    Guid? guiID = BN.aem(this["ModelID"]);
                    if (guiID.HasValue)
                    {
                        orderModel = QN.amp(guiID.Value);
                    }
                }
                return orderModel;
            }
        }

        internal string ItemCaption
        {
            get
            {
                return GSL.Q(this["ItemIds"], AK.J["Product"]);
            }
        }

        internal string StoreId
        {
            get
            {
                return this["StoreId"];
            }
        }

        protected override Task WPN()
        {
            return base.WPN();
        }

        /// <summary>
        /// Detaching first stops repeated EVL calls from attaching each handler twice; with
        /// ordinary events, removing a handler that is not attached does nothing.
        /// </summary>
        private void SubscribeToModel()
        {
            UnsubscribeFromModel();
            NTN model = OrderModel;
            if (model != null)
            {
                model.VF += OnProcessingStarted;
                model.FT += OnProgressChanged;
                model.GF += OnOrderCompleted;
                model.UF += OnOrderCanceled;
                model.NT += OnProcessingFinished;
                model.KT += OnOrderFailed;
            }
        }

        /// <summary>
        /// Reads the same cached model that SubscribeToModel used, so the handlers come off the
        /// instance they were attached to.
        /// </summary>
        private void UnsubscribeFromModel()
        {
            NTN model = OrderModel;
            if (model != null)
            {
                model.VF -= OnProcessingStarted;
                model.FT -= OnProgressChanged;
                model.GF -= OnOrderCompleted;
                model.UF -= OnOrderCanceled;
                model.NT -= OnProcessingFinished;
                model.KT -= OnOrderFailed;
            }
        }

        private void OnOrderCanceled(object sender, WFN e)
        {
            global::Pelvedor.IoC.ServiceLocator.Default.Resolve<EMN>().Q(AK.J["Atenção"], AK.J["Order canceled by the user"]);
            SetProgress(0f);
            SetPayButtonEnabled(true);
        }

        private void OnOrderCompleted(object sender, CFN e)
        {
            BX.IL(new System.Action(CompleteOrder));
        }

        private void OnProcessingFinished(object sender, System.EventArgs e)
        {
            SetPayButtonEnabled(true);
        }

        private void ResetForm()
        {
            base.YIN.Reset();
            SetProgress(0f);
            SetPayButtonEnabled(true);
        }

        private void OnProcessingStarted(object sender, System.EventArgs e)
        {
            DisablePayButton();
        }

        /// <summary>
        /// Percentage is treated as 0 to 100. For example, 45 becomes 0.45 here, and SetProgress
        /// scales it back to 45 for the base call.
        /// </summary>
        private void OnProgressChanged(object sender, OFN e)
        {
            SetProgress(((float)e.Percentage) / 100f);
        }

        private void OnOrderFailed(object sender, System.EventArgs e)
        {
            global::Pelvedor.IoC.ServiceLocator.Default.Resolve<EMN>().Q(QN.Name, AK.J["An error has occurred. Please try again"]);
            SetProgress(0f);
            SetPayButtonEnabled(true);
        }

        /// <summary>
        /// When ItemIds is missing, the caption falls back to the current application item's
        /// caption. The new item is created under that same application item.
        /// </summary>
        private GPL CreateOverviewItem()
        {
            GPL parent = ApplicationItem;
            string caption = this["ItemIds"];
            if (caption == null)
            {
                caption = ApplicationItem.Caption;
            }
            GPL item = parent.BT(caption, typeof(KV));
            item.CopyProperties(null);
            return item;
        }

        private void DisablePayButton()
        {
            SetPayButtonEnabled(false);
        }

        /// <summary>
        /// Converts the 0 to 1 fraction back to a whole percentage. The cast truncates, so 0.999
        /// becomes 99.
        /// </summary>
        private void SetProgress(float progress)
        {
            base.YIN((int)(progress * 100f));
        }

        /// <summary>
        /// Both enabling and disabling also hide the keyboard. If no view named ns__PayButton is
        /// found, nothing happens.
        /// </summary>
        private void SetPayButtonEnabled(bool enabled)
        {
            BX.IL(new Action(delegate
            {
                Button button = this.BI.QL<Button>("ns__PayButton");
                if (button != null)
                {
                    UIManager.HideKeyboard();
                    button.Enabled = enabled;
                }
            }));
        }

        /// <summary>
        /// The current application item is popped before the new overview item is passed to TKN.
        /// </summary>
        private void ShowOverview()
        {
            UIManager.Pop(ApplicationItem);
            TKN(CreateOverviewItem(), true);
        }

        /// <summary>
        /// Reached through BX.IL from the completion handler. The form is reset after the overview
        /// is shown, so its fields, progress and pay button start clear if the form is used again.
        /// </summary>
        private void CompleteOrder()
        {
            ShowOverview();
            ResetForm();
        }
    }
}

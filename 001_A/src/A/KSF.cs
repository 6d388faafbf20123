/*
 * Runs a screen where the user enters a confirmation code, submits it asynchronously and then
 * closes. Creation resolves a details model and a navigation object keyed by that model's C.Id.
 * The Next button hides the soft keyboard and passes the typed text to HandleNext. HandleNext
 * rejects blank input, shows a busy indicator and awaits AVL.TVL.D.DF. On success it refreshes the
 * user and closes with a broadcast; on failure it shows an error. Back calls _navigation.V() and
 * closes without the broadcast.
 */
using System;
using System.Text.RegularExpressions;

using Android.Content;
using Android.Widget;
using Android.Runtime;
using Android.Views.InputMethods;

using Pelvedor;
using Pelvedor.DataModel;


namespace A
{
    [LEF(2131427436)]
    [DEF(2130903073)]
    sealed class KSF : PS
    {
        private MZL _detailsModel;
        private WTL _navigation;

        #region [ constructors ]

        public KSF() : base()
        {
            this.Initialize();
        }

        /// <summary>
        /// Android uses this constructor to wrap an existing Java object; it skips Initialize, so
        /// neither field is assigned here.
        /// </summary>
        protected KSF(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Requires _detailsModel.C to be set before the screen is built; otherwise construction
        /// throws, and the navigation lookup depends on C.Id.
        /// </summary>
        private void Initialize()
        {
            _detailsModel = Pelvedor.IoC.ServiceLocator.Default.Resolve<MZL>();
            if (_detailsModel.C == null)
            {
                throw new InvalidOperationException("InitializeUIWithViewModel() has to be invoked");
            }
            _navigation = Pelvedor.IoC.ServiceLocator.Default.Resolve<WTL>(_detailsModel.C.Id);
        }

        #endregion

        #region [ layout ]

        [FEF(2131427451)]
        protected DWWebView wvContent { get; set; }

        [FEF(2131427461)]
        protected EditText editConfirmationCode { get; set; }

        [FEF(2131427460)]
        protected DWButton btnNext { get; set; }

        #endregion
        #region [ service properties ]

        protected string ContentText
        {
            get
            {
                // Fills the looked-up template with ContentArgument, then applies a regex
                // replacement to the result; both patterns come from IPC.D lookups.
                string text = TEL.D(this[IPC.D(174618)], ContentArgument);
                text = Regex.Replace(text, IPC.D(174687), IPC.D(141900));
                return text;
            }
        }

        protected string ContentArgument
        {
            get
            {
                return BEL.D[IPC.D(174700)];
            }
        }

        protected string SecondaryText
        {
            get
            {
                return BEL.D[IPC.D(174506)];
            }
        }

        internal System.Action VK
        {
            get
            {
                // Reads the value stored in ApplicationItem.Arguments under the same key the
                // setter uses; it yields null when the entry is missing or is not an Action.
                return XEL.D<object>(ApplicationItem, IPC.D(174960), null) as System.Action;
            }
            set
            {
                ApplicationItem.Arguments[IPC.D(174960)] = value;
            }
        }

        #endregion
        #region [ handlers ]

        private bool HandleBackPressed()
        {
            // Back press takes the same non-success close path as the back button.
            this.btnBack_OnClick();
            return false;
        }

        private void btnBack_OnClick()
        {
            _navigation.V();
            this.btnBack_OnClick(false);
        }

        /// <summary>
        /// CloseBroadcastReceiver.Send(Context) runs only on success, and always before OF() closes the screen.
        /// </summary>
        private void btnBack_OnClick(bool success)
        {
            if (success)
            {
                CloseBroadcastReceiver.Send(Context);
            }
            OF();
        }

        #endregion
        #region [ ui event handlers ]

        private void btnNext_OnClick(object sender, EventArgs e)
        {
            InputMethodManager imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            bool hiddebKeyboard = imm.HideSoftInputFromWindow(editConfirmationCode.WindowToken, 0);

            this.HandleNext(editConfirmationCode.Text);
        }

        #endregion

        #region [ operations ]

        private async void HandleNext(string code)
        {
            // Null, empty or whitespace codes are rejected before the indicator appears, so no
            // request is sent.
            if (string.IsNullOrWhiteSpace(code))
            {
                ShowMessage(BEL.D["Error!"], BEL.D[IPC.D(583324)], null, null);
                return;
            }

            this.ShowActivityIndicator(null);
            // The code is submitted with OnComplianceResult as the callback; the awaited bool
            // chooses the branch below.
            bool success = await AVL.TVL.D.DF(code, new Action<int, string, string>(this.OnComplianceResult));

            if (success)
            {
                // The user instance's R() is awaited before the indicator is hidden, so closing
                // waits until it finishes.
                var user = await this._detailsModel.C.ApplicationUserInstance.R();
                this.HideActivityIndicator();
                this.btnBack_OnClick(true);
            }
            else
            {
                this.HideActivityIndicator();
                this.ShowMessage(BEL.D[IPC.D(158390)], BEL.D[IPC.D(583397)], null, null);
            }
        }
        private void OnComplianceResult(int compliance, string hash, string details)
        {
           // Formats the three callback values into one string through IIL.Z.
           var result = IIL.Z("compliance_{0}_{1}_{2}", compliance, hash, details);
        }

        #endregion
    }
}

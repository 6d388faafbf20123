/*
 * Drives a customer registration form. CreateContent fetches each widget from the template and
 * pre-fills it from stored location values or ApplicationItem arguments. OnInitialized uses those
 * widget fields to set hints, underline the terms label and hand BindDataItem to CHT.G. Submitting
 * validates the page and checks the terms switch if its row is shown. It then sends the field
 * values through MRT.HRT.V.UJ and, on success, pushes the verification page. Several settings come
 * from a requirement item, which is cached on first use: the first application item with a
 * matching widget id, or this page's own item if there is none.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.Services;
using MitaDex;

namespace Pelvedor
{
    [WidgetTemplatePath("Widgets/CustomerCard/CCRegistrationControllerTemplate.xml")]
    internal sealed class CCRegistrationController : PageController
    {
        /// <summary>
        /// Resolved by InitApp from the public constructor, keyed by the current application's Id.
        /// It supplies the stored values used to pre-fill the form.
        /// </summary>
        MLT _location;
        /// <summary>
        /// Label texts are looked up once, when the controller is constructed.
        /// </summary>
        protected string FirstNameLabel = IZT.U[""];
        protected string LastNameLabel = IZT.U[""];
        protected string EmailLabel = IZT.U[""];
        protected string MobileNumberLabel = IZT.U[""];
        protected string StateNameLabel = IZT.U[""];
        protected string CountryNameLabel = IZT.U[""];
        protected string TeCOnditionsLabel = IZT.U[""];
        /// <summary>
        /// Created in OnInitialized and disposed and cleared in OnDestroy.
        /// </summary>
        ODJ fileHelper;

        private DWTextField mobileNumberField;
        private DWTextField firstNameField;
        private DWTextField lastNameField;
        private DWTextField emailField;
        private NF stateDropDown;
        private NF countryDropdown;
        private Pelvedor.DWWebView wvContent;
        private DWButton btnSubmit;
        Pelvedor.Controls.DWSwitch switchTermsAccept;
        SB tcLink;
        /// <summary>
        /// _requirementItem is filled lazily by GetRequirementItem and
        /// _PenndingRegistrationDisplayItem by GetOtherInputs. _currentApplicationXGTItem is set on
        /// each successful submit.
        /// </summary>
        private XGT _requirementItem;
        private XGT _PenndingRegistrationDisplayItem;
        private XGT _currentApplicationXGTItem;

        public CCRegistrationController ()
        {
            this.InitApp ();
        }

        private CCRegistrationController (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        
            fileHelper = new ODJ((Activity)this.Activity);
            // Raising OnMediaFileAvailable calls btnCancel_OnClick, so it goes through IUIService.DismissModalView
            // with this page.
            fileHelper.OnMediaFileAvailable += btnCancel_OnClick;
           
            wvContent.LoadDataWithBaseURL(BlankPageText, false);
            lastNameField.Hint = LastNameLabel;
            emailField.Hint = EmailLabel;
            this.firstNameField.Hint = FirstNameLabel;
            this.countryDropdown.Placeholder = this.CountryNameLabel;
            this.stateDropDown.Placeholder = this.StateNameLabel;
            mobileNumberField.Hint = MobileNumberLabel;

            // The span runs from 0 to the full label length, so the whole text is underlined; for
            // a 20-character label that is 0 to 20. Both the string and the span are disposed when
            // the using blocks end, after TextFormatted has been assigned.
            using (var underlineText = new SpannableString(this.TeCOnditionsLabel))
            {
                using (var underlineSpan = new UnderlineSpan())
                {
                    underlineText.SetSpan(underlineSpan, 0, underlineText.Length(), default(SpanTypes));

                    tcLink.TextFormatted = underlineText;
                }
            }

            // BindDataItem attaches HandleClickEvent to tcLink. OnDestroyView removes it through
            // UnbindTextLink.
            CHT.G(PostSessionSingleValue, BindDataItem);
        }


        private async void btnSubscribe_Click(object sender, EventArgs e)
        {
            // Page validation runs first; if it fails, an alert is shown and the terms check is
            // never reached.
            if (!PageActivity.Validate ()) {
                ShowAlert(string.Empty, IZT.U[""]);
                return;
            }
            // The terms switch is only checked when the row with this key is visible.
            // CreateContent sets that visibility from QHT.H(PostSessionSingleValue) being
            // non-blank.
            if (BaseLayoutTemplate.WidgetToViewDictionary [""].Visible) {
                if (!(bool)switchTermsAccept.Value) {
                    ShowAlert(string.Empty, IZT.U[""]);
                    return;
                }
            }

            ShowActivityIndicator ();
            // Every field value goes through Global.DBString before it is sent. A hidden country or state
            // dropdown is still sent with whatever value it holds.
            var result = await MRT.HRT.V.UJ(Global.DBString(emailField.GetValue()),Global.DBString(firstNameField.GetValue()),Global.DBString(lastNameField.GetValue()),Global.DBString(countryDropdown.GetValue()),Global.DBString(stateDropDown.GetValue()),Global.DBString(mobileNumberField.GetValue()),OnRegistrationResult);

            // On success, a child item is created for AccountVerificationCodePageController. It
            // goes to THT.G with this page's "XGTItem" argument, or null if there is none, and the
            // result is pushed. Failure only hides the indicator; alerts for failure codes come
            // from OnRegistrationResult.
            if (result) {
                HideActivityIndicator();
                this._currentApplicationXGTItem = THT.G(ApplicationItem.CP(IZT.U[""], typeof(AccountVerificationCodePageController), new KeyValuePair<string, string>[0]), "XGTItem", THT.G<object>(ApplicationItem, "XGTItem", null));
                this.PushFragment(this._currentApplicationXGTItem, true);
            } else {
                HideActivityIndicator ();
            }
        }

        public override void OnDestroyView()
        {
            // Removes the tcLink click handler before the base view teardown.
            tcLink.NotDisposed(UnbindTextLink);
            base.OnDestroyView();
        }

        public override void OnDestroy ()
        {
            // The null check and the reset make a second OnDestroy skip disposal.
            if (fileHelper != null) {
                fileHelper.Dispose ();
                fileHelper = null;
            }
            base.OnDestroy ();
        }

        /// <summary>
        /// Reads the FirstName value of the requirement item through PHT.G with a looked-up
        /// fallback text. OnInitialized loads the result into wvContent.
        /// </summary>
        protected string BlankPageText
        {
            get {
                return PHT.G(GetRequirementItem()["_WS#ClientService#New_CustomerInfo#FirstName"], IZT.U[""]);
            }
        }

        protected string PostLastName {
            get {
                return PHT.G(GetRequirementItem()["_WS#ClientService#New_CustomerInfo#LastName"], IZT.U[""]);
            }
        }

        /// <summary>
        /// Converted with Global.DBBool. In CreateContent, this flag and isSupplyCountry each set
        /// both IsRequired and visibility of their dropdown, so a hidden dropdown is not required.
        /// </summary>
        protected bool isSupplyState {
            get {
                return Global.DBBool(GetRequirementItem()["_WS#ClientService#New_CustomerInfo#isSupplyState"]);
            }
        }

        protected bool isSupplyCountry {
            get {
                return Global.DBBool(GetRequirementItem()["_WS#ClientService#New_CustomerInfo#isSupplyCountry"]);
            }
        }

        /// <summary>
        /// The raw value is read with no conversion. It controls the terms row's visibility, the
        /// switch's IsRequired and the value stored into the detail page item.
        /// </summary>
        protected string PostSessionSingleValue
        {
            get {
                return GetRequirementItem()["SessionSingleValue"];
            }
        }

        protected override void CreateContent()
        {
            base.CreateContent();
            wvContent = BaseLayoutTemplate.GetWidget<Pelvedor.DWWebView>("wvContent");
            lastNameField = BaseLayoutTemplate.GetWidget<DWTextField>("lastNameField");
            // Pre-filled from the stored location value, with an empty default, through
            // Global.DBString.
            lastNameField.SetValue(Global.DBString(_location.R("_WS#ClientService#New_CustomerInfo#LastName", string.Empty)));
            lastNameField.ParameterBinding = new WSInputParameter {Name = "",IsRequired = true};
            lastNameField.Bind();
            firstNameField = BaseLayoutTemplate.GetWidget<DWTextField>("firstNameField");
            // First name is pre-filled from an ApplicationItem argument rather than from
            // _location.
            firstNameField.SetValue(THT.G<string>(ApplicationItem, "FirstName_WS#ClientService#New_CustomerInfo#FirstName", string.Empty));
            firstNameField.ParameterBinding = new WSInputParameter {Name = "FirstName_WS#ClientService#New_CustomerInfo#FirstName",IsRequired = true};
            emailField = BaseLayoutTemplate.GetWidget<DWTextField>("emailField");
            // The ApplicationItem argument is passed as the second argument to _location.R; the
            // result goes through Global.DBString.
            emailField.SetValue(Global.DBString(_location.R("_WS#ClientService#New_CustomerInfo#EmailAddress", THT.G<string>(ApplicationItem, "", string.Empty))));
            emailField.ParameterBinding = new WSInputParameter {Name = "",IsRequired = true,DataTypeId = JD.TT.Q};
            emailField.Bind();
            mobileNumberField = BaseLayoutTemplate.GetWidget<DWTextField>("mobileNumberField");
            mobileNumberField.SetValue(Global.DBString(_location.R("", string.Empty)));
            mobileNumberField.ParameterBinding = new WSInputParameter {Name = "",IsRequired = false,DataTypeId = JD.TT.X};
            mobileNumberField.Bind();
            countryDropdown = BaseLayoutTemplate.GetWidget<NF>("countryDropdown");
            // Dropdown values are compared case-insensitively after Global.DBString, so stored selections
            // still match when only the letter case differs.
            countryDropdown.CompareExpression = (lhs, rhs) => string.Equals(Global.DBString(lhs), Global.DBString(rhs), StringComparison.OrdinalIgnoreCase);
            // The country dropdown is filled with these two looked-up entries before the stored
            // selection is applied.
            var collection = new List<string>() {
                IZT.U[""],
                IZT.U[""]
            };
            countryDropdown.DataSource(collection);
            countryDropdown.SelectedValue = Global.DBString (_location.R("_WS#ClientService#New_CustomerInfo#CountryId", string.Empty));
            countryDropdown.ParameterBinding = new WSInputParameter {Name = "",IsRequired = isSupplyCountry};
            // Visibility follows isSupplyCountry as well as IsRequired.
            BaseLayoutTemplate.WidgetToViewDictionary["countryDropdown"].Visible = isSupplyCountry;
            stateDropDown = BaseLayoutTemplate.GetWidget<NF>("stateDropDown");
            stateDropDown.CompareExpression = (lhs, rhs) => string.Equals(Global.DBString(lhs), Global.DBString(rhs), StringComparison.OrdinalIgnoreCase);
			stateDropDown.SelectedValue = Global.DBString (_location.R("_WS#ClientService#New_CustomerInfo#StateId", string.Empty));
			stateDropDown.ParameterBinding = new WSInputParameter { Name = "", IsRequired = isSupplyState };
            BaseLayoutTemplate.WidgetToViewDictionary["stateDropDown"].Visible = isSupplyState;
            // The terms row is shown only when QHT.H of the session value is non-blank. The switch
            // becomes required whenever the raw value is non-empty.
            BaseLayoutTemplate.WidgetToViewDictionary[""].Visible = !string.IsNullOrWhiteSpace(QHT.H(PostSessionSingleValue));
            switchTermsAccept = BaseLayoutTemplate.GetWidget<Pelvedor.Controls.DWSwitch>("switchTermsAccept");
            switchTermsAccept.ParameterBinding = new WSInputParameter {
                Name = "SessionSingleValue",
                IsRequired = !string.IsNullOrEmpty(PostSessionSingleValue)
            };
            tcLink = BaseLayoutTemplate.GetWidget<SB>("tcLink");
            btnSubmit = BaseLayoutTemplate.GetWidget<Pelvedor.DWButton>("btnSubmit");
            // Submit is wired here, so the click handler only exists once CreateContent has run.
            btnSubmit.Click += btnSubscribe_Click;

        }

        private void OnRegistrationResult(int returnCode, string title, string message)
        {
            // Code 2 shows a two-button alert whose chosen index goes to GetRegistrationStatus.
            // Code -100 shows a plain alert, and other codes show nothing.
            if (returnCode == 2) {
                ShowAlert(title, message, new string[] { IZT.U[""], IZT.U[""] }, GetRegistrationStatus);
                return;
            }
            if (returnCode == -100) {
                ShowAlert(title, message, null, null);
            }
        }

        private void InitApp()
        {
            // Checked first because the MLT resolve is keyed by this application's Id.
            if (AppData.Services.IApplicationService.CurrentApplication == null) {
                throw new System.InvalidOperationException("An instance of App is required for WebService client instantiation.");
            }
            _location = Pelvedor.IoC.ServiceLocator.Default.Resolve<MLT>(AppData.Services.IApplicationService.CurrentApplication.Id);
        }

        XGT GetOtherInputs()
        {
            // Built once. The child item targets CCCustomerAddDetailUpdatePageController with the
            // photo view widget and gets the session value through THT.G. Later calls reuse it
            // even if the session value has changed.
            if (_PenndingRegistrationDisplayItem == null) {
                _PenndingRegistrationDisplayItem = ApplicationItem.CP(string.Empty, typeof(CCCustomerAddDetailUpdatePageController), new KeyValuePair<string, string>[0]);
                _PenndingRegistrationDisplayItem.Widget = "Pelvedor_Android_Controls_PhotoView";
                var widgetBinding = THT.G (_PenndingRegistrationDisplayItem, "SessionSingleValue", PostSessionSingleValue, true);
            }
            return _PenndingRegistrationDisplayItem;
        }

        private void GoToCustomerPendingRegistrationDetails ()
        {
            // Opened as a vertical-cover modal; the fileHelper event closes it again through
            // btnCancel_OnClick.
            AppData.Services.IUIService.ShowModalView (GetOtherInputs(), new ModalViewOptions { ModalViewStyle = ModalViewStyle.CoverVertical });
        }

        private XGT GetRequirementItem()
        {
            if (_requirementItem == null) {
                // Matches on Global.DBGuid of each item's WidgetId against JD.IT.AC. The result is
                // cached, so items added to the application later are not seen.
                var customerApplicationXGTItem = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(x => Global.DBGuid(x.WidgetId) == JD.IT.AC);
                if (customerApplicationXGTItem != null) {
                    _requirementItem = customerApplicationXGTItem;
                } else {
                    _requirementItem = ApplicationItem;
                }
            }
            return _requirementItem;
        }

        private void TextLinkListener()
        {
            UIManager.NavigateTo (ApplicationItem.Parent.Id, true, false);
        }

        private void btnCancel_OnClick(object sender, EventArgs e)
        {
            AppData.Services.IUIService.DismissModalView(this);
        }

        private void BindDataItem(string obj)
        {
                tcLink.Click += HandleClickEvent;  
        }

        private void UnbindTextLink(SB link)
        {
            link.Click -= HandleClickEvent;
        }

        void HandleClickEvent(object sender, EventArgs e)
        {
            GoToCustomerPendingRegistrationDetails();
        }

        private async void GetRegistrationStatus (int buttonIndex)
        {
            // Only button index 1 sends the reset; any other index returns with no request.
            if (buttonIndex != 1)
                return;

            ShowActivityIndicator ();
            // The reset uses the email field's current value, which may differ from what was
            // submitted.
            var result = await AppData.Services.IApplicationUserAccountService.ResetPasswordAsync (Global.DBString(emailField.GetValue()));
            if (result) {
                HideActivityIndicator ();
                ShowAlert (IZT.U[""], IZT.U[""]);
            } else {
                HideActivityIndicator ();
                ShowAlert (IZT.U[""], IZT.U[""]);
            }
        }
    }
}

/*
 * Runs a customer registration form. The public constructor reads localized labels and loads the
 * login request that is used to prefill fields. OnCreateControls finds each input in the template,
 * prefills it and binds it as a required or optional web-service parameter. OnAfterLoadTemplate
 * then sets hints, underlines the conditions link and creates the CRM object, and it uses controls
 * found in OnCreateControls, so that step must run first. On submit the input is validated, the
 * conditions switch is checked, the customer is registered, and on success the customer card
 * widget is opened. The login-status callback can also offer an account recovery.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.DataModel.StandardModel;
using Pelvedor.Helpers;
using Pelvedor.Widgets.AndroidImplementation;
using Mobile;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Services;
using Android.Text;
using Android.Text.Style;
using Pelvedor.AndroidImplementation;

namespace Pelvedor.WidgetTemplateImplementation
{
    [Instantiable("Widgets/CustomerCard/CCRegistrationControllerTemplate.xml")]
    sealed class CCRegistrationControllerTemplate : WidgetControllerBase
    {
        protected string NAME_PARAM_NAME;
        protected string PHONE_PARAM_NAME;
        protected string LASTNAME_PARAM_NAME;
        protected string COUNTRY_PARAM_NAME;
        protected string CITY_PARAM_NAME;
        protected string EMAIL_PARAM_NAME;
        protected string TEXT_REGISTRATION_PARAM_NAME;
        private DWSwitch sConds;
        private DWTextBox tbName;
        private DWTextBox tbPhone;
        private DWTextBox tbEmail;
        private DWTextBox tbLastname;
        private DWAdrField pCity;
        private DWAdrField pCountry;
        private DWWebView wvHtml;
        private DWButton bSubmit;
        private DWLabel llLink;
        private CRM Crm;
        private ApplicationItem _conditionsCustomerItem;
        private ApplicationItem _accountItem;
        private ApplicationItem _policyItem;
        private LoginRequest loginRequest;
        #region [-------  LifeCycle  -------]



        /// <summary>
        /// The login request is loaded here, outside the label setup, because OnCreateControls
        /// reads it to prefill the name, phone, email, country and city fields.
        /// </summary>
        public CCRegistrationControllerTemplate() : base()
        {
            this.NAME_PARAM_NAME = Localization.Texts[StringTable.Get(180861)];
            this.PHONE_PARAM_NAME = Localization.Texts[StringTable.Get(180906)];
            this.EMAIL_PARAM_NAME = Localization.Texts[StringTable.Get(180969)];
            this.COUNTRY_PARAM_NAME = Localization.Texts[StringTable.Get(181030)];
            this.CITY_PARAM_NAME = Localization.Texts[StringTable.Get(181081)];
            this.LASTNAME_PARAM_NAME = Localization.Texts[StringTable.Get(181126)];
            this.TEXT_REGISTRATION_PARAM_NAME = Localization.Texts[StringTable.Get(181177)];
            // Throws InvalidOperationException when ApplicationMain.RootItem is null, so the
            // controller cannot be created without a root item.
            this._loadLoginRequest();
        }
        /// <summary>
        /// Used when the runtime wraps an existing Java object. It sets the same localized labels
        /// but does not call _loadLoginRequest.
        /// </summary>
        protected CCRegistrationControllerTemplate(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            NAME_PARAM_NAME = Localization.Texts[StringTable.Get(180861)];
            this.PHONE_PARAM_NAME = Localization.Texts[StringTable.Get(180906)];
            this.EMAIL_PARAM_NAME = Localization.Texts[StringTable.Get(180969)];
            this.COUNTRY_PARAM_NAME = Localization.Texts[StringTable.Get(181030)];
            this.CITY_PARAM_NAME = Localization.Texts[StringTable.Get(181081)];
            this.LASTNAME_PARAM_NAME = Localization.Texts[StringTable.Get(181126)];
            this.TEXT_REGISTRATION_PARAM_NAME = Localization.Texts[StringTable.Get(181177)];
        }

        protected override void OnAfterLoadTemplate()
        {
            base.OnAfterLoadTemplate();
            // The CRM object is created here and disposed in OnDestroy. Its OnNewSignature event
            // sends the user back to the previous widget.
            Crm = new CRM((global::Android.App.Activity)Activity);
            Crm.OnNewSignature += this._handleRegistrationSucessClick;
            wvHtml.LoadHtml(TEXT_REGISTRATION_DEFAULT, false);
            tbName.Hint = this.NAME_PARAM_NAME;
            tbPhone.Hint = this.PHONE_PARAM_NAME;
            tbLastname.Hint = this.LASTNAME_PARAM_NAME;
            this.pCountry.Placeholder = this.COUNTRY_PARAM_NAME;
            this.pCity.Placeholder = this.CITY_PARAM_NAME;
            tbEmail.Hint = this.EMAIL_PARAM_NAME;

            // Underlines the whole link label, with the span running from 0 to the string's
            // length. The using blocks dispose the managed wrappers once the label has been given
            // the formatted text.
            using (var s = new SpannableString(TEXT_REGISTRATION_PARAM_NAME))
            {
                using (var underlineSpan = new UnderlineSpan())
                {
                    s.SetSpan(underlineSpan, 0, s.Length(), default(SpanTypes));
                    llLink.TextFormatted = s;
                }
            }

            // The link click handler is attached through TextActions.IfNotEmpty with the
            // conditions text. OnDestroyView detaches it again, and only if the label has not been
            // disposed.
            TextActions.IfNotEmpty(CONDITIONS_TEXT, this._attachConditionLinkClick);
        }

        private void _handleConditionLinkClicked(object sender, EventArgs e)
        {
            this._showConditions();
        }
        public override void OnDestroyView()
        {
            AndroidExtensions.NotDisposed<DWLabel>(this.llLink, this._detachConditionLinkClick);
            base.OnDestroyView();
        }
        /// <summary>
        /// Crm is set to null after it is disposed, so a repeated OnDestroy skips the Dispose call.
        /// </summary>
        public override void OnDestroy()
        {
            if (Crm != null)
            {
                Crm.Dispose();
                Crm = null;
            }
            base.OnDestroy();
        }
        /// <summary>
        /// These properties are evaluated again on each access. The account item is fetched once
        /// and then cached by _getAccountItem, and TextFallback.Get receives the account item's
        /// value together with a localized default.
        /// </summary>
        protected string TEXT_REGISTRATION_DEFAULT { get { return TextFallback.Get(this._getAccountItem()[StringTable.Get(179976)], Localization.Texts[StringTable.Get(180021)]); } }
        protected string SIGNATURE_HEADER { get { return TextFallback.Get(this._getAccountItem()[StringTable.Get(180144)], Localization.Texts[StringTable.Get(180181)]); } }
        /// <summary>
        /// Each flag controls both the field's visibility and its IsRequired, so a hidden city or
        /// country field is not marked as required.
        /// </summary>
        protected bool ShowCityParameter { get { return ValueConverter.ToBoolean(this[StringTable.Get(180198)]); } }
        protected bool ShowCountryParameter { get { return ValueConverter.ToBoolean(this[StringTable.Get(180223)]); } }
        protected string CONDITIONS_TEXT { get { return this._getAccountItem()[StringTable.Get(180244)]; } }
        protected override void OnCreateControls()
        {
            base.OnCreateControls();

            this.wvHtml = this.BaseLayoutTemplate.FindElement<DWWebView>(StringTable.Get(180281));

            tbName = this.BaseLayoutTemplate.FindElement<DWTextBox>(StringTable.Get(180300));
            // The name is prefilled from the login request and defaults to an empty string when no
            // value is stored.
            tbName.SetText(ValueConverter.ToText(loginRequest.ReadValue(StringTable.Get(180323), string.Empty)));
            tbName.ParameterBinding = new WSInputParameter() { Name = StringTable.Get(162517), IsRequired = true };
            tbName.Bind();

            this.tbLastname = this.BaseLayoutTemplate.FindElement<DWTextBox>(StringTable.Get(180348));
            this.tbLastname.SetText(ApplicationItem.GetParameterValue<string>(StringTable.Get(180371), string.Empty));
            this.tbLastname.ParameterBinding = new WSInputParameter() { Name = StringTable.Get(180371), IsRequired = true };

            this.tbPhone = this.BaseLayoutTemplate.FindElement<DWTextBox>(StringTable.Get(180388));
            // The phone number is taken from the login request first. If that is missing it falls
            // back to the application item's parameter, and then to an empty string.
            this.tbPhone.SetText(ValueConverter.ToText(loginRequest.ReadValue(StringTable.Get(180405), ApplicationItem.GetParameterValue<string>(StringTable.Get(180438), string.Empty))));
            this.tbPhone.ParameterBinding = new WSInputParameter() { Name = StringTable.Get(124369), IsRequired = true, DataTypeId = DataTypeIds.PhoneNumber };
            this.tbPhone.Bind();

            this.tbEmail = this.BaseLayoutTemplate.FindElement<DWTextBox>(StringTable.Get(180463));
            this.tbEmail.SetText(ValueConverter.ToText(loginRequest.ReadValue(StringTable.Get(180480), string.Empty)));
            this.tbEmail.ParameterBinding = new WSInputParameter() { Name = StringTable.Get(124358), IsRequired = false, DataTypeId = DataTypeIds.Email };
            this.tbEmail.Bind();
            this.pCountry = this.BaseLayoutTemplate.FindElement<DWAdrField>(StringTable.Get(180511));
            // Compares as text and ignores case, so "abc" and "ABC" count as the same entry. The
            // city field uses the same rule.
            this.pCountry.CompareExpression = (s, i) => string.Equals(ValueConverter.ToText(s), ValueConverter.ToText(i), StringComparison.OrdinalIgnoreCase);
            // The country picker offers exactly two localized entries.
            this.pCountry.SetSource(new List<string>() { Localization.Texts[StringTable.Get(180530)], Localization.Texts[StringTable.Get(180539)] });

            this.pCountry.DefaultValue = ValueConverter.ToText(loginRequest.ReadValue(StringTable.Get(180552), string.Empty));
            this.pCountry.ParameterBinding = new WSInputParameter() { Name = StringTable.Get(180573), IsRequired = ShowCountryParameter };
            // The view item is looked up with the same element-name key as the FindElement call
            // above.
            this.BaseLayoutTemplate.ViewItems[StringTable.Get(180511)].Visible = ShowCountryParameter;

            this.pCity = this.BaseLayoutTemplate.FindElement<DWAdrField>(StringTable.Get(180586));
            this.pCity.CompareExpression = (s, i) => string.Equals(ValueConverter.ToText(s), ValueConverter.ToText(i), StringComparison.OrdinalIgnoreCase);
            this.pCity.DefaultValue = ValueConverter.ToText(loginRequest.ReadValue(StringTable.Get(180609), string.Empty));
            this.pCity.ParameterBinding = new WSInputParameter() { Name = StringTable.Get(180634), IsRequired = ShowCityParameter };
            this.BaseLayoutTemplate.ViewItems[StringTable.Get(180586)].Visible = ShowCityParameter;

            // The conditions row is visible only when the conditions text still has non-whitespace
            // content after HtmlText.Strip. Null, empty and whitespace-only results hide the row.
            this.BaseLayoutTemplate.ViewItems[StringTable.Get(180641)].Visible = !string.IsNullOrWhiteSpace(HtmlText.Strip(CONDITIONS_TEXT));
            this.sConds = this.BaseLayoutTemplate.FindElement<DWSwitch>(StringTable.Get(180658));
            // The switch is required whenever the raw conditions text is non-empty, while the
            // row's visibility above depends on the stripped text.
            this.sConds.ParameterBinding = new WSInputParameter() { Name = StringTable.Get(180244), IsRequired = !string.IsNullOrEmpty(CONDITIONS_TEXT) };

            this.llLink = this.BaseLayoutTemplate.FindElement<DWLabel>(StringTable.Get(180701));

            this.bSubmit = this.BaseLayoutTemplate.FindElement<DWButton>(StringTable.Get(180744));
            this.bSubmit.Tapped += this._handleSubmitClicked;
        }
        /// <summary>
        /// Handles a submit in order: validate the bound inputs, check the conditions switch,
        /// register, then navigate. Each early return shows an alert without showing the activity
        /// indicator.
        /// </summary>
        private async void _handleSubmitClicked(object sender, EventArgs e)
        {
            // validate user input
            if (!this.WSController.Validate())
            {
                this.ShowAlert(string.Empty, Localization.Texts[StringTable.Get(193376)], null, null);
                return;

            }
            else if (this.BaseLayoutTemplate.ViewItems[StringTable.Get(180641)].Visible)
            {
                // The switch value is checked only while the conditions row is visible, and it is
                // cast straight to bool.
                if (!((bool)this.sConds.Value))
                {
                    this.ShowAlert(string.Empty, Localization.Texts[StringTable.Get(305033)], null, null);
                    return;
                }
            }
            this.ShowActivityIndicator(null);

            // Passes the phone, last name, name, country, city and email as text, in that order.
            // _handleLoginComplete receives the status reports during registration.
            bool addsuccess = await ApplicationMain.RegisterCustomer(ValueConverter.ToText(tbPhone.GetValue()), ValueConverter.ToText(tbLastname.GetValue()),
                ValueConverter.ToText(tbName.GetValue()), ValueConverter.ToText(pCountry.GetValue()), ValueConverter.ToText(pCity.GetValue()),
                ValueConverter.ToText(tbEmail.GetValue()), this._handleLoginComplete);
            // The activity indicator is hidden in both branches, and on failure nothing else
            // happens here.
            if (addsuccess)
            {
                this.HideActivityIndicator();
                // A child item for the customer card controller is built under a localized path. A
                // parameter from the current item is copied onto it, defaulting to null when it is
                // missing, and the widget is then shown.
                this._policyItem = this.ApplicationItem.ChildItemPath(Localization.Texts[StringTable.Get(179410)], typeof(CCCustomerCardController), new KeyValuePair<string, string>[0])
                    .SetParameterValue(StringTable.Get(179795), this.ApplicationItem.GetParameterValue<object>(StringTable.Get(179795), null));
                this.ShowWidget(this._policyItem, true);
            }
            else
            {
                this.HideActivityIndicator();
            }
        }

        /// <summary>
        /// Status 2 shows a two-button alert whose button choice goes to _setupLoginButtonHandlers.
        /// Status -100 shows a plain alert, and any other status shows nothing.
        /// </summary>
        private void _handleLoginComplete(int status, string title, string message)
        {
            if(status == 2)
            {
                this.ShowAlert(title, message, new string[] { Localization.Texts[StringTable.Get(105456)], Localization.Texts[StringTable.Get(180767)] }, this._setupLoginButtonHandlers);
            }
            else if (status == -100)
            {
                this.ShowAlert(title, message, null, null);
            }
        }
        /// <summary>
        /// Only button index 1, the second label in the alert, starts the recovery. Any other index
        /// does nothing.
        /// </summary>
        private async void _setupLoginButtonHandlers(int buttonIndex)
        {
            if (buttonIndex == 1)
            {
                this.ShowActivityIndicator(null);
                // Recovery uses whatever is currently in the phone field, without validating it
                // again.
                bool lostSuccess = await ApplicationMain.RecoverAccount(ValueConverter.ToText(tbPhone.GetValue()));

                // The indicator is hidden before the result alert in both outcomes.
                if (lostSuccess)
                {
                    this.HideActivityIndicator();
                    this.ShowAlert(Localization.Texts[StringTable.Get(320052)], Localization.Texts[StringTable.Get(320178)], null, null);
                }
                else
                {
                    this.HideActivityIndicator();
                    this.ShowAlert(Localization.Texts[StringTable.Get(160526)], Localization.Texts[StringTable.Get(320410)], null, null);
                }
            }
        }
        private void _loadLoginRequest()
        {
            if (ApplicationMain.RootItem == null)
                throw new InvalidOperationException(StringTable.Get(176103));
            // The login request is looked up by the root item's Id.
            this.loginRequest = GetWSD.Instance.GetWidgetItem<LoginRequest>(ApplicationMain.RootItem.Id);
        }
        /// <summary>
        /// Built lazily and then cached. The conditions text is copied into the item at creation
        /// time, so later changes to CONDITIONS_TEXT do not reach the cached item.
        /// </summary>
        private ApplicationItem _getProtocolItem()
        {
            if (this._conditionsCustomerItem == null)
            {
                this._conditionsCustomerItem = this.ApplicationItem.ChildItemPath(string.Empty, typeof(CCPublicationController), new KeyValuePair<string, string>[0]);
                this._conditionsCustomerItem.Widget = StringTable.Get(180804);
                // The text is stored under the same string-table key that CCPublicationController
                // reads as its HTML content.
                this._conditionsCustomerItem.SetParameterValue(StringTable.Get(180244), (object)CONDITIONS_TEXT, true);
            }
            return this._conditionsCustomerItem;
        }
        private void _showConditions()
        {
            // Opens the conditions item as a modal that covers the screen vertically.
            ApplicationMain.GoToWidgetAsModal(this._getProtocolItem(), new ModalViewOptions() { ModalViewStyle = ModalViewStyle.CoverVertical });
        }
        /// <summary>
        /// Picks the first child of the root item whose WidgetId converts to the TranscriptWCSId
        /// Guid. If there is none, it falls back to this controller's own item. The result is
        /// cached after the first call, and RootItem is dereferenced without a null check.
        /// </summary>
        private ApplicationItem _getAccountItem()
        {
            if (this._accountItem == null)
            {
                IEnumerable<ApplicationItem> enumerable = ApplicationMain.RootItem.Items;

                ApplicationItem applicationItem = enumerable.FirstOrDefault(w => ValueConverter.ToGuid(w.WidgetId) == CommonServicesIds.TranscriptWCSId);
                if (applicationItem != null)
                    this._accountItem = applicationItem;

                else
                    this._accountItem = this.ApplicationItem;
               
            }
            return this._accountItem;
        }
       
        private void _handleRegistrationSucessClick(object sender, EventArgs e)
        {
            ApplicationMain.BackToLastWidget(this);
        }
        /// <summary>
        /// The conditions argument is ignored; only the click handler is attached.
        /// </summary>
        private void _attachConditionLinkClick(string conditions)
        {
            this.llLink.Click += this._handleConditionLinkClicked;
        }
        private void _detachConditionLinkClick(DWLabel link)
        {
            link.Click -= this._handleConditionLinkClicked;
        }
        #endregion
    }
}

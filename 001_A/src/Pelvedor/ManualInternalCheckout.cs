/*
 * Runs a manual checkout screen. InitializeControl binds the template's text boxes and drop-down
 * lists and prefills them from values the user manager saved on an earlier order, or from the
 * signed-in account. It then shows or requires the address, billing and delivery-time sections
 * according to configuration values read through the indexer. The two switchers route through
 * SetDeliveryType and the Set...VisibilityValue helpers, which keep each section's visibility and
 * its fields' IsRequired flags in step, so validation only demands what is relevant.
 * PlaceOrderClick validates the form, saves the contact fields back to the user manager, builds
 * the order JSON in CreateAnonymousOrder and passes any non-empty result to SubmitOrder, which
 * starts navigation.
 */
using A;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Registered as a script under the attribute's name and bound to the checkout XML template.
    /// Every control name looked up in InitializeControl is used directly after the lookup, so each
    /// one has to exist in that template.
    /// </summary>
    [Script("InternalCheckoutManual")]
    [Widget("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
    internal sealed class ManualInternalCheckout: BaseLayoutTemplate
    {
        /// <summary>
        /// The integer values match what GetSelectedShippingTypeSelectedValue parses from the
        /// shipping drop-down, and the same integer is written to the "ShippingType" field of the
        /// order JSON. Unknown (-1) is what a missing drop-down value turns into.
        /// </summary>
        internal enum ShippingType
        {
            Unknown = -1,
            Delivery = 0,
            Pickup = 1
        }

        /// <summary>
        /// These values are the same strings InitializeControl passes as literals to FindControl.
        /// The CHECKOUT_INVOICE_* names belong to the text boxes held in the _shipping* fields, not
        /// the _billing* ones.
        /// </summary>
        internal const string CHECKOUT_FIRST_NAME = "Checkout_FirstName";
        internal const string CHECKOUT_LASE_NAME = "Checkout_LastName";
        internal const string CHECKOUT_PHONE_PROP = "Checkout_Phone";
        internal const string CHECKOUT_EMAIL_PROP = "Checkout_Email";
        internal const string CHECKOUT_INVOICE_ADDRESS_LINE_1 = "Checkout_InvoiceAddressLine1";
        internal const string CHECKOUT_INVOICE_ADDRESS_LINE_2 = "Checkout_InvoiceAddressLine2";
        internal const string CHECKOUT_INVOICE_POSTAL_CODE = "Checkout_InvoicePostal";
        internal const string CHECKOUT_INVOICE_CITY = "Checkout_InvoiceCity";
        internal const string CHECKOUT_INVOICE_COUNTRY = "Checkout_InvoiceCountry";

        /// <summary>
        /// Layout sections whose Visible flag the visibility helpers switch on and off. They are
        /// fetched once, in InitializeControl.
        /// </summary>
        private ControlProxy _loginControlProxy = null;
        private ControlProxy _updateAnonymousDetailsControlProxy = null;
        private ControlProxy _shippingAddressControlProxy = null;
        private ControlProxy _billingControlProxy = null;
        private ControlProxy _customerDetailsControlProxy = null;
        private ControlProxy _shippingTypeControlProxy = null;
        private ControlProxy _pickupLocationControlProxy = null;
        private ControlProxy _deliveryTimeControlProxy = null;

        /// <summary>
        /// The _shipping* boxes are bound to the unprefixed Street/CO/PostalCode/City/Country
        /// parameters, and the _billing* boxes to the Billing* ones. The billing boxes only become
        /// required through SetBillingDetailsVisibilityValue.
        /// </summary>
        LabelledTextBox _firstNameControl = null;
        LabelledTextBox _lastNameControl = null;
        LabelledTextBox _phoneNumberControl = null;
        LabelledTextBox _emailAddressControl = null;
        LabelledTextBox _orderCommentControl = null;
        LabelledTextBox _shippingAddressLine1Control = null;
        LabelledTextBox _shippingAddressLine2Control = null;
        LabelledTextBox _shippingPostalCodeControl = null;
        LabelledTextBox _shippingCityControl = null;
        LabelledTextBox _shippingCountryControl = null;
        LabelledTextBox _billingAddressLine1Control = null;
        LabelledTextBox _billingAddressLine2Control = null;
        LabelledTextBox _billingPostalCodeControl = null;
        LabelledTextBox _billingCityControl = null;
        LabelledTextBox _billingCountryControl = null;

        DWWebView _googleMap;
        CheckoutAcceptTermsOfPurchaseControl _acceptTermsOfPurchase;

        DWButton _placeOrderButton = null;
        DWButton _updateInformationButton = null;

        /// <summary>
        /// The shipping-type and billing switchers report their choices through OnSelect callbacks.
        /// The delivery-time list holds DateTime values built in InitializeControl.
        /// </summary>
        WrappedDropDownList _shippingTypeDropDownList = null;
        WrappedDropDownList _billingSameAsShippingDropDownList = null;
        WrappedDropDownList _deliveryTimeDropDownList = null;
        /// <summary>
        /// Created in SubmitOrder so that closing it triggers ExecuteNavigation, and released in
        /// OnDestroy.
        /// </summary>
        ModalDialog _loginDialog;

        public ManualInternalCheckout()
        {
        }

        /// <summary>
        /// Constructor used when the Android runtime wraps an existing Java object. It only hands
        /// the handle and ownership mode to the base class.
        /// </summary>
        public ManualInternalCheckout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Wires up every control, prefills saved customer data, builds the delivery-time slots,
        /// then applies the configured shipping mode and login state. Values set here are the
        /// starting point that the switcher callbacks later change.
        /// </summary>
        protected override void InitializeControl()
        {
            base.InitializeControl();
            // The proxies are looked up by layout name so the visibility helpers can show or hide
            // whole sections later.
            _customerDetailsControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("CustomerDetailsLayout");
            _loginControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("LoginLayout");
            _shippingAddressControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("ShippingAddressLayout");
            _pickupLocationControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("PickupLocationLayout");
            _deliveryTimeControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("DeliveryTimeLayout");
            _updateAnonymousDetailsControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("UpdateAnonymousDetails");
            _shippingTypeControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("ShippingOptionsLayout");
            _billingControlProxy = BaseLayoutTemplate.GetControlProxy<ControlProxy>("BillingAddressLayout");
            _googleMap = FindControl<DWWebView>("Layout3");
            // The web view is given the "PickupLocationData" configuration value as its content
            // source.
            _googleMap.Initialize(this["PickupLocationData"], false);
            _updateInformationButton = FindControl<DWButton>("Button0");
            // Two buttons are wired here: "Button0" signs the user in and fills the contact
            // fields, and "Button" places the order.
            _updateInformationButton.Click += UpdateInformationClick;
            _placeOrderButton = FindControl<DWButton>("Button");
            _placeOrderButton.Click += PlaceOrderClick;

            // Each contact field follows the same pattern. It is prefilled from the value
            // PlaceOrderClick stored under the same user-manager key, gets a parameter binding
            // that validation uses, then has its asterisk state refreshed against the prefilled
            // text.
            _firstNameControl = this.FindControl<LabelledTextBox>("Checkout_FirstName");
            _firstNameControl.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_FNAME, null);
            _firstNameControl.ParameterBinding = new WSInputParameter { Name = "First_Name", IsRequired = true };
            _firstNameControl.RefreshAsteriskStatus(_firstNameControl.Value.AsString());
            
            _lastNameControl = this.FindControl<LabelledTextBox>("Checkout_LastName");
            _lastNameControl.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_LAST_NAME, null);
            _lastNameControl.ParameterBinding = new WSInputParameter { Name = "Last_Name", IsRequired = true };
            _lastNameControl.RefreshAsteriskStatus(_lastNameControl.Value.AsString());

            _phoneNumberControl = this.FindControl<LabelledTextBox>("Checkout_Phone");
            _phoneNumberControl.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_PHONE, null);
            // Whether the phone is required comes from configuration, and the flag is set on both
            // the binding and the control so they agree.
            _phoneNumberControl.ParameterBinding = new WSInputParameter { Name = "Phone", IsRequired = GetDeliveryPhoneNumberAsRequiredValue(), DataTypeId = DataType.PhoneNumber };
            _phoneNumberControl.IsRequired = GetDeliveryPhoneNumberAsRequiredValue();
            // When the phone is optional, its description is replaced with the localized
            // "additional details" text; otherwise the existing description is kept.
            _phoneNumberControl.SetDescription(_phoneNumberControl.IsRequired ? _phoneNumberControl.Description : LanguageProvider.Texts["Checkout_AdditionalDetails"]);
            _phoneNumberControl.RefreshAsteriskStatus(_phoneNumberControl.Value.AsString());

            _emailAddressControl = this.FindControl<LabelledTextBox>("Checkout_Email");
            _emailAddressControl.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_EMAILADDRESS, null);
            _emailAddressControl.ParameterBinding = new WSInputParameter { Name = "Email", IsRequired = true, DataTypeId = DataType.EmailAddress };
            _emailAddressControl.RefreshAsteriskStatus(_emailAddressControl.Value.AsString());

            _orderCommentControl = this.FindControl<LabelledTextBox>("Checkout_OrderComment");
            // The order comment is required exactly when the order-comment configuration flag is
            // true, and that flag defaults to true. When it is optional, the comment gets the
            // "additional details" description.
            _orderCommentControl.ParameterBinding = new WSInputParameter { Name = "OrderComment", IsRequired = GetOrderCommentFormVisibilityValue() };
            _orderCommentControl.IsRequired = GetOrderCommentFormVisibilityValue();
            _orderCommentControl.SetDescription(_orderCommentControl.IsRequired ? "" : LanguageProvider.Texts["Checkout_AdditionalDetails"]);

            _shippingAddressLine1Control = this.FindControl<LabelledTextBox>("Checkout_InvoiceAddressLine1");
            _shippingAddressLine1Control.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_INVOICEADDRESS, null);
            _shippingAddressLine1Control.ParameterBinding = new WSInputParameter { Name = "Street", IsRequired = true };
            _shippingAddressLine1Control.RefreshAsteriskStatus(_shippingAddressLine1Control.Value.AsString());

            _shippingAddressLine2Control = this.FindControl<LabelledTextBox>("Checkout_InvoiceAddressLine2");
            _shippingAddressLine2Control.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_CO, null);
            _shippingAddressLine2Control.ParameterBinding = new WSInputParameter { Name = "CO", IsRequired = false };
            _shippingAddressLine2Control.RefreshAsteriskStatus(_shippingAddressLine2Control.Value.AsString());

            _shippingPostalCodeControl = this.FindControl<LabelledTextBox>("Checkout_InvoicePostal");
            _shippingPostalCodeControl.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_POSTALCODE, null);
            // Postal code and country are required only when their configuration flags say so, and
            // both flags default to false.
            _shippingPostalCodeControl.ParameterBinding = new WSInputParameter { Name = "PostalCode", IsRequired = GetPostalCodeAsRequiredValue() };
            _shippingPostalCodeControl.IsRequired = GetPostalCodeAsRequiredValue();
            _shippingPostalCodeControl.SetDescription(_shippingPostalCodeControl.IsRequired ? "" : LanguageProvider.Texts["Checkout_AdditionalDetails"]);
            _shippingPostalCodeControl.RefreshAsteriskStatus(_shippingPostalCodeControl.Value.AsString());

            _shippingCityControl = this.FindControl<LabelledTextBox>("Checkout_InvoiceCity");
            _shippingCityControl.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_CITY, null);
            _shippingCityControl.ParameterBinding = new WSInputParameter { Name = "City", IsRequired = true };
            _shippingCityControl.RefreshAsteriskStatus(_shippingCityControl.Value.AsString());

            _shippingCountryControl = this.FindControl<LabelledTextBox>("Checkout_InvoiceCountry");
            _shippingCountryControl.Value = UIEngine.Instance.UserManager.GetStringValue(WSInputParameter.CHECKOUT_COUNTRY, null);
            _shippingCountryControl.ParameterBinding = new WSInputParameter { Name = "Country", IsRequired = GetCountryAsRequiredValue() };
            _shippingCountryControl.IsRequired = GetCountryAsRequiredValue();
            _shippingCountryControl.SetDescription(_shippingCountryControl.IsRequired ? "" : LanguageProvider.Texts["Checkout_AdditionalDetails"]);
            _shippingCountryControl.RefreshAsteriskStatus(_shippingCountryControl.Value.AsString());

            // The billing fields start optional and are not prefilled.
            // SetBillingDetailsVisibilityValue makes them required once the user opts into a
            // separate billing address.
            _billingAddressLine1Control = this.FindControl<LabelledTextBox>("Checkout_BillingAddress");
            _billingAddressLine1Control.ParameterBinding = new WSInputParameter { Name = "BillingStreet", IsRequired = false };

            _billingAddressLine2Control = this.FindControl<LabelledTextBox>("Checkout_BillingAddressLine2");
            _billingAddressLine2Control.ParameterBinding = new WSInputParameter { Name = "BillingCO", IsRequired = false };

            _billingPostalCodeControl = this.FindControl<LabelledTextBox>("Checkout_BillingPostal");
            // The description follows the configuration flag now, even though IsRequired stays
            // false until the billing section is shown.
            _billingPostalCodeControl.SetDescription(GetPostalCodeAsRequiredValue() ? "" : LanguageProvider.Texts["Checkout_AdditionalDetails"]);
            _billingPostalCodeControl.ParameterBinding = new WSInputParameter { Name = "BillingPostalCode", IsRequired = false };

            _billingCityControl = this.FindControl<LabelledTextBox>("Checkout_BillingCity");
            _billingCityControl.ParameterBinding = new WSInputParameter { Name = "BillingCity", IsRequired = false };

            _billingCountryControl = this.FindControl<LabelledTextBox>("Checkout_BillingCountry");
            _billingCountryControl.SetDescription(GetCountryAsRequiredValue() ? "" : LanguageProvider.Texts["Checkout_AdditionalDetails"]);
            _billingCountryControl.ParameterBinding = new WSInputParameter { Name = "BillingCountry", IsRequired = false };

            _acceptTermsOfPurchase = this.FindControl<CheckoutAcceptTermsOfPurchaseControl>("TermsOfPurchase");
            _acceptTermsOfPurchase.ParameterBinding = new WSInputParameter { Name = "AcceptTermsOfPurchase", IsRequired = false };
            _shippingTypeDropDownList = this.FindControl<WrappedDropDownList>("ShippingOptionsLayout_Switcher");
            // Selecting a shipping type calls ShippingTypeOnSelect, which switches between the
            // pickup and delivery layouts.
            _shippingTypeDropDownList.OnSelect = ShippingTypeOnSelect;
            _shippingTypeDropDownList.ParameterBinding = new WSInputParameter { Name = "ShippingType", IsRequired = true };
            _billingSameAsShippingDropDownList = this.FindControl<WrappedDropDownList>("BilligAsShippingSwitcher");
            // Selecting a value in the billing switcher calls BilligAsShippingSwitcherOnSelect to
            // show or hide the billing address section.
            _billingSameAsShippingDropDownList.OnSelect = BilligAsShippingSwitcherOnSelect;
            _billingSameAsShippingDropDownList.ParameterBinding = new WSInputParameter { Name = "BilligAsShippingSwitcher", IsRequired = true };
            
            _deliveryTimeDropDownList = this.FindControl<WrappedDropDownList>("Checkout_SelectDeliveryTime");
            _deliveryTimeDropDownList.ParameterBinding = new WSInputParameter { Name = "Checkout_SelectDeliveryTime", IsRequired = true };
            // Builds delivery slots every 15 minutes, starting from now rounded up to the next
            // quarter hour. The loop adds the value after each step, so the last slot is the first
            // one at or past now plus six hours. Example: at 10:07 the list runs 10:15, 10:30, …,
            // 16:00, 16:15, which is 25 entries.
            var list = new List<object>();
            var minTime = RoundUp(DateTime.Now, TimeSpan.FromMinutes(15));
            var maxTime = DateTime.Now.AddHours(6);
            list.Add(minTime);
            while (minTime< maxTime)
            {
                minTime = minTime.AddMinutes(15);
                list.Add(minTime);
            }
            _deliveryTimeDropDownList.Initialize(list);

            // A configured shipping type of 2 or 3 fixes the mode to Delivery or Pickup and hides
            // the shipping-type switcher. Any other value leaves the choice to the user and
            // requires the shipping-type drop-down. CreateAnonymousOrder applies the same 2/3
            // mapping when it builds the request.
            switch (GetSelectedShippingTypeValue())
            {
                    case 2:
                        _shippingTypeControlProxy.Visible = false;
                        SetDeliveryType(ShippingType.Delivery);
                        break;
                    case 3:
                        _shippingTypeControlProxy.Visible = false;
                        SetDeliveryType(ShippingType.Pickup);
                        break;
                    default:
                        this._shippingAddressControlProxy.Visible = true;
                        this._shippingTypeDropDownList.IsRequired = true;
                        break;
            }
			
            // A user who is already authorized gets the account's name, email and phone copied in,
            // and the method returns early, so the login-enabled check below only runs for
            // anonymous users.
            if (UIEngine.Instance.UserManager.IsAuthorized(AuthorizationLevel.Authorized))
            {
                this._loginControlProxy.Visible = false;
                SetAccountInformation();
                return;
            }
            // Anonymous users also lose the login section when user login is disabled in
            // configuration.
            if (!UIEngine.Instance.UserManager.Configuration.IsUserLoginEnabled)
            {
                this._loginControlProxy.Visible = false;
            }
        }
        

        /// <summary>
        /// Rounds up to the next multiple of d by adding d minus one tick before integer division.
        /// Example: 10:07 with 15 minutes becomes 10:15, while exactly 10:15 stays 10:15. The
        /// result is built from raw ticks, so its Kind is Unspecified.
        /// </summary>
        private DateTime RoundUp(DateTime dt, TimeSpan d)
        {
            return new DateTime((dt.Ticks + d.Ticks - 1) / d.Ticks * d.Ticks);
        }
        /// <summary>
        /// Only a tuple whose second item is "Pickup" selects Pickup. A null result, a value of
        /// another type, or any other text falls through to Delivery.
        /// </summary>
        private void ShippingTypeOnSelect(object result)
        {
            if ((result is Tuple<string, string> Value) && (Value.Item2.AsString() == "Pickup"))
            {
                SetDeliveryType(ShippingType.Pickup);
            }
            else
            {
                SetDeliveryType(ShippingType.Delivery);
            }
        }

        /// <summary>
        /// Switches the form between the two modes and keeps the IsRequired flags matched to what
        /// is visible. Both branches hide the keyboard after switching.
        /// </summary>
        private void SetDeliveryType(ShippingType type)
        {
            if (type == ShippingType.Pickup)
            {
                // The Pickup branch hides the delivery-time section, shows and requires the
                // address fields, and shows the billing switcher. Showing the switcher also
                // collapses the billing details.
                SetPickupDetailVisibilityValvue(false);
                SetDeliveryDetailsVisibilityValue(true);
                SetBillingSwitcherVisibilityValue(true);
            }
            else if (type == ShippingType.Delivery)
            {
                // The Delivery branch shows delivery time and the address fields only when their
                // configuration flags allow it. It also hides the billing switcher and clears its
                // selection, so a stale "yes" does not carry over.
                SetPickupDetailVisibilityValvue(GetDeliveryTimeFormVisibilityValue());
                SetDeliveryDetailsVisibilityValue(GetShippingAddressFormVisibilityValue());
                SetBillingSwitcherVisibilityValue(false);
                _billingSameAsShippingDropDownList.SelectedItem = null;
            }
            BaseLayoutTemplate.HideKeyboard();
        }

        /// <summary>
        /// Only the exact text "yes" shows the billing section. CreateAnonymousOrder compares the
        /// switcher's value case-insensitively.
        /// </summary>
        private void BilligAsShippingSwitcherOnSelect(object result)
        {
            if ((result is Tuple<string, string> Value) && (Value.Item2.AsString() == "yes"))
            {
                SetBillingDetailsVisibilityValue(true);
            }
            else
            {
                SetBillingDetailsVisibilityValue(false);
            }
            BaseLayoutTemplate.HideKeyboard();
        }
        /// <summary>
        /// Sets the Visible flag of the layout held in _shippingTypeControlProxy together with the
        /// switcher's IsRequired flag. It always collapses the billing details, so after a mode
        /// change the user must pick "yes" again to enter a billing address.
        /// </summary>
        private void SetBillingSwitcherVisibilityValue(bool value)
        {
            this._shippingTypeControlProxy.Visible = value;
            this._billingSameAsShippingDropDownList.IsRequired = value;
            SetBillingDetailsVisibilityValue(false);
        }
        /// <summary>
        /// Street and city follow value directly. Postal code and country are required only when
        /// value is true and their configuration flags are also true, e.g. value true with the
        /// postal flag false leaves the postal code optional.
        /// </summary>
        private void SetBillingDetailsVisibilityValue(bool value)
        {
            this._billingAddressLine1Control.IsRequired = value;
            this._billingPostalCodeControl.IsRequired = value ? GetPostalCodeAsRequiredValue() : false;
            this._billingCityControl.IsRequired = value;
            this._billingCountryControl.IsRequired = value ? GetCountryAsRequiredValue() : false;
            this._billingControlProxy.Visible = value;
        }
        /// <summary>
        /// Uses the same required-flag rule as the billing helper, applied to the shipping address
        /// fields and the "UpdateAnonymousDetails" section.
        /// </summary>
        private void SetDeliveryDetailsVisibilityValue(bool value)
        {
            this._shippingAddressLine1Control.IsRequired = value;
            this._shippingPostalCodeControl.IsRequired = value ? GetPostalCodeAsRequiredValue() : false;
            this._shippingCityControl.IsRequired = value;
            this._shippingCountryControl.IsRequired = value ? GetCountryAsRequiredValue() : false;
            this._updateAnonymousDetailsControlProxy.Visible = value;
        }
        /// <summary>
        /// The delivery-time drop-down is required only while its section is visible, so a hidden
        /// list does not block validation.
        /// </summary>
        private void SetPickupDetailVisibilityValvue(bool value)
        {
            this._deliveryTimeDropDownList.IsRequired = value;
            this._deliveryTimeControlProxy.Visible = value;
        }
        /// <summary>
        /// Reads the configured shipping type that InitializeControl and CreateAnonymousOrder
        /// compare against 2 and 3.
        /// </summary>
        private int GetSelectedShippingTypeValue()
        {
            return this[WSInputParameter.SHIPPING_TYPE].OrDefault("Pickup").AsInt();
        }
        /// <summary>
        /// The configuration readers below each fall back to a fixed default when the value is
        /// missing: address form false, phone required false, order comment true, postal and
        /// country required false, delivery time true.
        /// </summary>
        private bool GetShippingAddressFormVisibilityValue()
        {
            return this[WSInputParameter.CHECKOUT_SADDRESS_VIS].OrDefault("false").AsBool();
        }
        private bool GetDeliveryPhoneNumberAsRequiredValue()
        {
            return this[WSInputParameter.CHECKOUT_PHONE_AR].OrDefault("false").AsBool();
        }
        private bool GetOrderCommentFormVisibilityValue()
        {
            return this[WSInputParameter.CHECKOUT_ORDER_COMMENT_VIS].OrDefault("true").AsBool();
        }

        private bool GetPostalCodeAsRequiredValue()
        {
            return this["Checkout_PostalCodeRequired"].OrDefault("false").AsBool();
        }

        private bool GetCountryAsRequiredValue()
        {
            return this["Checkout_CountryRequired"].OrDefault("false").AsBool();
        }

        private bool GetDeliveryTimeFormVisibilityValue()
        {
            return this[WSInputParameter.CHECKOUT_DELIVERY_TIME_VIS].OrDefault("true").AsBool();
        }

        /// <summary>
        /// Parses the drop-down's current value as an integer and casts it to ShippingType. With no
        /// value, the "-1" default gives Unknown.
        /// </summary>
        private ShippingType GetSelectedShippingTypeSelectedValue()
        {
            return (ShippingType)_shippingTypeDropDownList.GetValue().AsString().OrDefault("-1").AsInt();
        }

        /// <summary>
        /// Stops with a message when validation fails. This relies on the IsRequired flags the
        /// visibility helpers keep in step.
        /// </summary>
        private void PlaceOrderClick(object sender, EventArgs e)
        {
            if (!this.FormValidationGroup1.Validate())
            {
                ShowMessageCenter(string.Empty, LanguageProvider.Texts["Checkout_FillRequiredFields"], null, null);
				return;
            }

            // Stores the entered contact and shipping values under the same keys InitializeControl
            // reads, so the next checkout starts prefilled.
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_FNAME, this._firstNameControl.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_LAST_NAME, this._lastNameControl.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_PHONE, this._phoneNumberControl.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_EMAILADDRESS, this._emailAddressControl.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_INVOICEADDRESS, this._shippingAddressLine1Control.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_CO, this._shippingAddressLine2Control.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_POSTALCODE, this._shippingPostalCodeControl.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_CITY, this._shippingCityControl.GetValue());
            UIEngine.Instance.UserManager.SetStringValue(WSInputParameter.CHECKOUT_COUNTRY, this._shippingCountryControl.GetValue());

            ShowActivityIndicator(null);
            BaseLayoutTemplate.HideKeyboard();

            // CreateAnonymousOrder returns an empty string after logging any exception, so an
            // empty result means nothing is submitted. The activity indicator is hidden on both
            // paths.
            string orderData = CreateAnonymousOrder();

            if (!string.IsNullOrEmpty(orderData))
            {
                HideActivityIndicator();
                SubmitOrder(orderData);
                return;
            }
            HideActivityIndicator();
        }

        /// <summary>
        /// Builds the order request as a compact JSON string and logs an indented copy. Any
        /// exception is logged and turns into an empty string, which PlaceOrderClick treats as
        /// failure.
        /// </summary>
        protected string CreateAnonymousOrder()
        {
            JValue jdeliveryAddressLine1 = null;
            JValue jdeliveryAddressLine2 = null;
            JValue jdeliveryCity = null;
            JValue jdeliveryPostalCode = null;
            JValue jdeliveryCountry = null;

            JValue jbillingAddressLine1 = null;
            JValue jbillingAddressLine2 = null;
            JValue jbillingCity = null;
            JValue jbillingPostalCode = null;
            JValue jbillingCountry = null;

            try
            {
                // The mode starts from the user's drop-down choice. A configured type of 2 or 3
                // then overrides it, the same way InitializeControl fixed the layout.
                var t = GetSelectedShippingTypeSelectedValue();

                int shippingTypeValue = GetSelectedShippingTypeValue();
                if (shippingTypeValue == 2) t = ShippingType.Delivery;
                if (shippingTypeValue == 3) t = ShippingType.Pickup;

                JObject jRequest = new JObject(
                      new JProperty("First_Name", new JValue(this._firstNameControl.GetValue().AsString())),
                      new JProperty("Last_Name", new JValue(this._lastNameControl.GetValue().AsString())),
                      new JProperty("Phone", new JValue(this._phoneNumberControl.GetValue().AsString())),
                      new JProperty("Email", new JValue(this._emailAddressControl.GetValue().AsString())),
                      new JProperty("OrderComment", new JValue(this._orderCommentControl.GetValue().AsString())),
                      new JProperty("AcceptTermsOfPurchase", new JValue(this._acceptTermsOfPurchase.GetValue().AsString())),
                      new JProperty("ShippingType", new JValue((int)t))
                    , new JProperty("CompanyOrCompanyAccountId", new JValue(UIEngine.Instance.UserManager.Configuration.ApplicationUserInstance.AccountId))
                    , new JProperty("PaymentMethodId", new JValue(LanguageProvider.SelectedPaymentMethodId))
                    , new JProperty("Now", new JValue(DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc)))
                    );

                // The PickupDate field carries the chosen slot only in delivery mode, with the
                // delivery-time form enabled and a slot selected. Every other case sends an empty
                // string.
                var deliveryTime = _deliveryTimeDropDownList.SelectedItem.AsDateTime();

                if (GetDeliveryTimeFormVisibilityValue() && t == ShippingType.Delivery && deliveryTime != null)
                {
                    jRequest.Add(new JProperty("PickupDate", new JValue(DateTime.SpecifyKind(deliveryTime.Value, DateTimeKind.Utc))));
                }
                else
                {
                    jRequest.Add(new JProperty("PickupDate", ""));
                }


                // The shipping address is sent in pickup mode or when the address form is enabled
                // in configuration. Otherwise all five address fields are sent as empty strings.
                if (t == ShippingType.Pickup || GetShippingAddressFormVisibilityValue())
                {
                    jdeliveryAddressLine1 = new JValue(this._shippingAddressLine1Control.GetValue().AsString());
                    jdeliveryAddressLine2 = new JValue(this._shippingAddressLine2Control.GetValue().AsString());
                    jdeliveryPostalCode = new JValue(this._shippingPostalCodeControl.GetValue().AsString());
                    jdeliveryCity = new JValue(this._shippingCityControl.GetValue().AsString());
                    jdeliveryCountry = new JValue(this._shippingCountryControl.GetValue().AsString());
                }
                else
                {
                    jdeliveryAddressLine1 = new JValue("");
                    jdeliveryAddressLine2 = new JValue("");
                    jdeliveryPostalCode = new JValue("");
                    jdeliveryCity = new JValue("");
                    jdeliveryCountry = new JValue("");
                }
                jRequest.Add(new JProperty("Street", jdeliveryAddressLine1));
                jRequest.Add(new JProperty("CO", jdeliveryAddressLine2));
                jRequest.Add(new JProperty("PostalCode", jdeliveryPostalCode));
                jRequest.Add(new JProperty("City", jdeliveryCity));
                jRequest.Add(new JProperty("Country", jdeliveryCountry));

                // Delivery sends empty billing fields. Pickup sends the separate billing address
                // when the switcher reads "yes" and otherwise repeats the shipping address. For
                // Unknown, neither branch runs, and the billing locals are still null references
                // when they are added.
                if (t == ShippingType.Delivery)
                {
                    jbillingAddressLine1 = new JValue("");
                    jbillingAddressLine2 = new JValue("");
                    jbillingPostalCode = new JValue("");
                    jbillingCity = new JValue("");
                    jbillingCountry = new JValue("");
                }
                else if (t == ShippingType.Pickup)
                {
                    if (this._billingSameAsShippingDropDownList.GetValue().AsString().ToLowerInvariant()== "yes")
                    {
                        jbillingAddressLine1 = new JValue(this._billingAddressLine1Control.GetValue().AsString());
                        jbillingAddressLine2 = new JValue(this._billingAddressLine2Control.GetValue().AsString());
                        jbillingPostalCode = new JValue(this._billingPostalCodeControl.GetValue().AsString());
                        jbillingCity = new JValue(this._billingCityControl.GetValue().AsString());
                        jbillingCountry = new JValue(this._billingCountryControl.GetValue().AsString());
                    }
                    else
                    {
                        jbillingAddressLine1 = new JValue(this._shippingAddressLine1Control.GetValue().AsString());
                        jbillingAddressLine2 = new JValue(this._shippingAddressLine2Control.GetValue().AsString());
                        jbillingPostalCode = new JValue(this._shippingPostalCodeControl.GetValue().AsString());
                        jbillingCity = new JValue(this._shippingCityControl.GetValue().AsString());
                        jbillingCountry = new JValue(this._shippingCountryControl.GetValue().AsString());
                    }
                }
                jRequest.Add(new JProperty("BillingStreet", jbillingAddressLine1));
                jRequest.Add(new JProperty("BillingCO", jbillingAddressLine2));
                jRequest.Add(new JProperty("BillingPostalCode", jbillingPostalCode));
                jRequest.Add(new JProperty("BillingCity", jbillingCity));
                jRequest.Add(new JProperty("BillingCountry", jbillingCountry));
              
                JArray jOrderRows = new JArray();

                // One row per item in the "list_items" application value, or none if that value is
                // absent. ProductId falls back to "0" when the item has no name.
                foreach (CMSListContent product in ApplicationItem.GetValue<List<CMSListContent>>("list_items", new List<CMSListContent>()))
                {
                    // The quantity is formatted with the current culture and any comma is then
                    // replaced with a dot, so 1,5 in a comma-decimal culture is sent as "1.5".
                    jOrderRows.Add(new JObject(new JProperty("ProductId", product.Name.OrDefault("0")), new JProperty("Quantity", product["Checkout_Quantity"].AsDouble().ToString().Replace(',', '.')), new JProperty("Comment", product["Checkout_ItemComment"].AsString())));
                }
                jRequest.Add(new JProperty("order", jOrderRows));
                // The pickup location id is read from the "Checkout_PickupId" argument and sent
                // only in pickup mode.
                if (t == ShippingType.Pickup)
                {
                    jRequest.Add(new JProperty("Pickup_Location_Id", ApplicationItem.Arguments["Checkout_PickupId"]));
                }

                LogHandler.Log(jRequest.ToString(Formatting.Indented));
                return jRequest.ToString(Formatting.None);
            }
            catch (Exception ex)
            {
                LogHandler.Log(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Prepares navigation to CHOManual under the localized "Orders/AnonymousOrder" title. The
        /// order JSON goes under "n", the "state" argument is passed through, and the cart total is
        /// computed from the same "list_items" list used for the order rows.
        /// </summary>
        private void SubmitOrder(string data)
        {
            GlobalParameterDictionary parameters = ApplicationItem.CreateNavigationParameters(LanguageProvider.Texts["Orders/AnonymousOrder"], typeof(CHOManual));
            parameters.Merge(null);

            parameters["n"] = data;
            parameters.SetValue("state", ApplicationItem.Arguments["state"]);
            decimal total = RCManual.GetTotal(ApplicationItem.GetValue<List<CMSListContent>>("list_items", new List<CMSListContent>()));
            parameters.SetValue("Checkout_Total", total);

            // The dialog's ModalClosed event runs ExecuteNavigation, so navigation continues once
            // it is closed. OnDestroy disposes it.
            _loginDialog = new ModalDialog(Activity);
            _loginDialog.ModalClosed += DialogClosed;

            TriggerHandler(parameters, true);
        }
        
        /// <summary>
        /// Does nothing when no account instance exists. Otherwise it overwrites the name, email
        /// and phone fields and refreshes their asterisks against the new values.
        /// </summary>
        void SetAccountInformation()
        {
            ApplicationUser account = UIEngine.Instance.UserManager.Configuration.ApplicationUserInstance;

            if (account != null)
            {
                // The full name is split on spaces. The first word becomes the first name and the
                // rest, joined by single spaces, the last name. Example: "Ann Marie Smith" gives
                // first name "Ann" and last name "Marie Smith", while a single word fills only the
                // first name.
                string[] b = account.FullName.Split(' ');
                string firstName = string.Empty;
                string lastName = string.Empty;

                if (b.Length > 1)
                {
                    firstName = b[0];
                    lastName = string.Join(" ", b.Skip(1).ToArray());
                }
                else if (b.Length == 1)
                {
                    firstName = b[0];
                }
                else
                {
                    firstName = account.FullName;
                }

                _firstNameControl.Value = firstName;
                _firstNameControl.RefreshAsteriskStatus(_firstNameControl.Value.AsString());
                _lastNameControl.Value = lastName;
                _lastNameControl.RefreshAsteriskStatus(_lastNameControl.Value.AsString());
                this._emailAddressControl.Value = account.EmailAddress;   
                _emailAddressControl.RefreshAsteriskStatus(account.EmailAddress);
                this._phoneNumberControl.Value = account.PhoneNumber;                
                _phoneNumberControl.RefreshAsteriskStatus(account.PhoneNumber);
            }
        }

        /// <summary>
        /// Shows the activity indicator while authorization is awaited. On success it hides the
        /// login section and copies the account details in, as InitializeControl does for users who
        /// are already authorized. The indicator is hidden whether or not authorization succeeds.
        /// </summary>
        private async void UpdateInformationClick(object sender, EventArgs e)
        {
            ShowActivityIndicator(null);
            if (await UIEngine.Instance.UserManager.AuthorizeAsync(AuthorizationLevel.Authorized, true, "Checkout"))
            {
                _loginControlProxy.Visible = false;
                SetAccountInformation();
                BaseLayoutTemplate.HideKeyboard();
            }
            HideActivityIndicator();
        }

        /// <summary>
        /// Disposes the dialog created in SubmitOrder, if any, and clears the field before the base
        /// teardown runs.
        /// </summary>
        public override void OnDestroy()
        {
            
            if (_loginDialog != null)
            {
                _loginDialog.Dispose();
                _loginDialog = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Runs the navigation that SubmitOrder prepared, once the dialog is closed.
        /// </summary>
        private void DialogClosed(object sender, EventArgs e)
        {
            ExecuteNavigation();
        }
    }
}

/*
 * Drives a manual checkout form. It pre-fills contact fields from stored settings or from the
 * signed-in account, and switches panels and required flags between pickup and delivery. On submit
 * it saves the contact details and turns the form into a JSON order, which it hands to a
 * confirmation child screen. AMSetupControls must run first, because it looks up every panel and
 * field and then applies the merchant's service-type setting through ChangeServiceType. CreateJSON
 * reads the same fields and widget settings again to decide which address values go into the
 * payload. A close broadcast receiver, kept in a field until OnDestroy, finishes this widget when
 * it fires.
 */
using System;
using Environment=Pelvedor.Environment;
using Newtonsoft.Json.Linq;
using MitaDex;
using Pelvedor.Controls;
using System.Linq;
using System.Collections.Generic;
using Pelvedor.Scripting;

namespace Pelvedor.Widgets
{
    [Widget("InternalCheckoutManual")]
    [System.WidgetLayout("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
    class CHOManualController : WidgetBase
    {
        /// <summary>
        /// Settings keys under which the contact fields are saved on each valid submit and read
        /// back in AMSetupControls, so the next checkout starts pre-filled.
        /// </summary>
        internal const string FirstNameSettingKey = "Checkout_FirstName";
        internal const string LastNameSettingKey = "Checkout_LastName";
        internal const string PhoneSettingKey = "Checkout_Phone";
        internal const string EmailSettingKey = "Checkout_Email";
        internal const string ContactAddressLine1SettingKey = "Checkout_InvoiceAddressLine1";
        internal const string ContactAddressLine2SettingKey = "Checkout_InvoiceAddressLine2";
        internal const string ContactPostalSettingKey = "Checkout_InvoicePostal";
        internal const string ContactCitySettingKey = "Checkout_InvoiceCity";
        internal const string ContactCountrySettingKey = "Checkout_InvoiceCountry";

        /// <summary>
        /// The numeric values are written as "service" in the JSON, and HandleChangeService
        /// compares the picker's value to the Delivery value as text. Unknown (-1) is what
        /// GetSelectedServiceType returns when the picker has no value.
        /// </summary>
        internal enum CheckoutServiceType
        {
            Unknown = -1, Pickup = 0, Delivery = 1
        }

        /// <summary>
        /// Layout panels whose Visible flag the Update*Panel helpers toggle; they are resolved by
        /// name from the layout template.
        /// </summary>
        private ControlProxy pnlSignInOrRegisterProxy;
        private ControlProxy pnlAddress;
        private ControlProxy pnlShipmentSelection;
        private ControlProxy pnlDeliveryAddress;
        private ControlProxy pnlContainer;
        private ControlProxy pnlShipping;
        private ControlProxy pnlService;
        private ControlProxy pnlPickupTimeslotSelection;

        private DWTextField txtFirstName;
        private DWTextField txtLastName;
        private DWTextField txtPhone;
        private DWTextField txtEmail;
        private DWTextField txtCompanyName;
        private DWTextField txtAddressLine1;
        private DWTextField txtAddressLine2;
        private DWTextField txtPostalCode;
        private DWTextField txtCity;
        private DWTextField txtCountry;
        private DWTextField txtShipmentAddressLine1;
        private DWTextField txtShipmentAddressLine2;
        private DWTextField txtShipmentPostalCode;
        private DWTextField txtShipmentCity;
        private DWTextField txtShipmentCountry;
        private DWWebView wvDescription;
        private DWTextArea txtNotes;
        private DWButton submitButton;
        private DWDatePickerView ddPickupTimeslot;

        private DWButton btnSignInOrRegister;
        private DWPickerWheelView ddService;
        private DWPickerWheelView ddUseInvoiceAddress;
        /// <summary>
        /// Created in ShowConfirmationScreen and disposed in OnDestroy; its OnClose handler
        /// finishes this widget.
        /// </summary>
        private CloseBroadcastReceiver closeReceiver;

        public CHOManualController()
        {
        }

        public CHOManualController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void AMSetupControls()
        {
            // Every proxy and control must be found before the service-type switch below, because
            // ChangeServiceType touches the panels, the shipment fields, ddUseInvoiceAddress and
            // ddPickupTimeslot.
            base.AMSetupControls();
            pnlContainer = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlContainer");
            pnlSignInOrRegisterProxy = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlSignInOrRegister");
            pnlShipmentSelection = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlShipmentSelection");
            pnlService = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlService");
            pnlPickupTimeslotSelection = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlPickupTimeslotSelection");
            pnlAddress = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlAddress");
            pnlShipping = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlShipping");
            pnlDeliveryAddress = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlDeliveryAddress");

            wvDescription = FindControl<DWWebView>("wvDescription");
            // The widget's HeaderForm setting is rendered as HTML above the form.
            wvDescription.LoadHtml(this["HeaderForm"], false);

            btnSignInOrRegister = FindControl<DWButton>("btnSignInOrRegister");
            btnSignInOrRegister.OnClick += HandleSignInOrRegisterButtonClicked;

            submitButton = FindControl<DWButton>("submit");
            submitButton.OnClick += HandleSubmitButtonClicked;

            txtFirstName = FindControl<DWTextField>("txtFirstName");
            // LoadValue with a null default leaves the field empty on a first checkout;
            // Global.DBString turns the stored value into display text.
            txtFirstName.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.FirstNameSettingKey, null);
            txtFirstName.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "firstName", IsRequired = true };
            txtFirstName.SetText(Global.DBString(txtFirstName.Value));

            txtLastName = FindControl<DWTextField>("txtLastName");
            txtLastName.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.LastNameSettingKey, null);
            txtLastName.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "lastName", IsRequired = true };
            txtLastName.SetText(Global.DBString(txtLastName.Value));

            txtPhone = FindControl<DWTextField>("txtPhone");
            txtPhone.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.PhoneSettingKey, null);
            // Both the parameter binding and the field's own IsRequired follow the RequirePhone
            // setting, which defaults to true.
            txtPhone.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "phone", IsRequired = this.GetPhoneNumberRequiredSetting(), DataTypeId = Pelvedor.Environment.DataTypes.Phone };
            txtPhone.IsRequired = this.GetPhoneNumberRequiredSetting();
            // A required field keeps the template's placeholder; an optional one shows the
            // localized "Optional" text instead.
            txtPhone.SetPlaceholder(txtPhone.IsRequired ? txtPhone.Placeholder : System.L.S["Optional"]);
            txtPhone.SetText(Global.DBString(txtPhone.Value));

            txtEmail = FindControl<DWTextField>("txtEmail");
            txtEmail.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.EmailSettingKey, null);
            txtEmail.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "email", IsRequired = true, DataTypeId = Pelvedor.Environment.DataTypes.Email };
            txtEmail.SetText(Global.DBString(txtEmail.Value));

            txtCompanyName = FindControl<DWTextField>("txtCompanyName");
            txtCompanyName.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "company", IsRequired = this.GetCompanyNameRequiredSetting() };
            txtCompanyName.IsRequired = this.GetCompanyNameRequiredSetting();
            // Company is never pre-filled from settings, and RequireCompany defaults to false, so
            // by default it shows "Optional".
            txtCompanyName.SetPlaceholder(txtCompanyName.IsRequired ? "" : System.L.S["Optional"]);

            txtAddressLine1 = FindControl<DWTextField>("txtAddressLine1");
            txtAddressLine1.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.ContactAddressLine1SettingKey, null);
            txtAddressLine1.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "address1", IsRequired = false };
            txtAddressLine1.SetText(Global.DBString(txtAddressLine1.Value));

            txtAddressLine2 = FindControl<DWTextField>("txtAddressLine2");
            txtAddressLine2.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.ContactAddressLine2SettingKey, null);
            txtAddressLine2.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "address2", IsRequired = false };
            txtAddressLine2.SetText(Global.DBString(txtAddressLine2.Value));

            txtPostalCode = FindControl<DWTextField>("txtPostalCode");
            txtPostalCode.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.ContactPostalSettingKey, null);
            txtPostalCode.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "postal", IsRequired = false };
            // The binding says not required, but IsRequired here follows RequirePostalCode.
            // UpdateAddressPanel later resets it to match the address panel's visibility.
            txtPostalCode.IsRequired = this.GetPostalCodeRequiredSetting();
            txtPostalCode.SetPlaceholder(txtPostalCode.IsRequired ? "" : System.L.S["Optional"]);
            txtPostalCode.SetText(Global.DBString(txtPostalCode.Value));

            txtCity = FindControl<DWTextField>("txtCity");
            txtCity.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.ContactCitySettingKey, null);
            txtCity.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "city", IsRequired = false };
            txtCity.SetText(Global.DBString(txtCity.Value));

            txtCountry = FindControl<DWTextField>("txtCountry");
            txtCountry.Value = AppData.Services.IApplicationSettingsService.LoadValue(CHOManualController.ContactCountrySettingKey, null);
            txtCountry.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "country", IsRequired = false };
            txtCountry.IsRequired = this.GetCountryNameRequiredSetting();
            txtCountry.SetPlaceholder(txtCountry.IsRequired ? "" : System.L.S["Optional"]);
            txtCountry.SetText(Global.DBString(txtCountry.Value));

            // Shipment fields start with no stored value. Their IsRequired flags are set only by
            // UpdateDeliveryAddressPanel, while their placeholders already reflect the postal and
            // country settings.
            txtShipmentAddressLine1 = FindControl<DWTextField>("txtShipmentAddressLine1");
            txtShipmentAddressLine1.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "shippingAddress1", IsRequired = false };

            txtShipmentAddressLine2 = FindControl<DWTextField>("txtShipmentAddressLine2");
            txtShipmentAddressLine2.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "shippingAddress2", IsRequired = false };

            txtShipmentPostalCode = FindControl<DWTextField>("txtShipmentPostalCode");
            txtShipmentPostalCode.SetPlaceholder(this.GetPostalCodeRequiredSetting() ? "" : System.L.S["Optional"]);
            txtShipmentPostalCode.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "shippingPostal", IsRequired = false };

            txtShipmentCity = FindControl<DWTextField>("txtShipmentCity");
            txtShipmentCity.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "shippingCity", IsRequired = false };

            txtShipmentCountry = FindControl<DWTextField>("txtShipmentCountry");
            txtShipmentCountry.SetPlaceholder(this.GetCountryNameRequiredSetting() ? "" : System.L.S["Optional"]);
            txtShipmentCountry.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "shippingCountry", IsRequired = false };

            txtNotes = FindControl<DWTextArea>("txtNotes");
            txtNotes.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "notes", IsRequired = false };

            ddService = FindControl<DWPickerWheelView>("ddService");
            // Choosing a service immediately reshapes the form through HandleChangeService.
            ddService.OnSelect = HandleChangeService;
            ddService.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "service", IsRequired = true };

            ddUseInvoiceAddress = FindControl<DWPickerWheelView>("ddUseInvoiceAddress");
            // Choosing "other" here reveals the separate delivery-address panel.
            ddUseInvoiceAddress.OnSelect = HandleChangeAddress;
            ddUseInvoiceAddress.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "ddUseInvoiceAddress", IsRequired = false };

            ddPickupTimeslot = FindControl<DWDatePickerView>("ddPickupTimeslot");
            ddPickupTimeslot.ParameterBinding = new Pelvedor.DataModel.WSInputParameter { Name = "ddPickupTimeslot", IsRequired = true };
            // The time chooser starts at the current UTC time; whether its panel is shown depends
            // on EnablePickupTimeChooser.
            ddPickupTimeslot.Value = DateTime.UtcNow;

            // ServiceType 2 fixes the service to pickup and 3 to delivery; 1, a missing value or
            // anything else lets the user choose. In the fixed cases the shipping panel is hidden
            // first. For 3, ChangeServiceType's UpdateShipmentPanel(true) shows it again, while
            // for 2 it stays hidden.
            switch (GetMerchantServiceTypeSetting())
            {
                case 2:
                    pnlShipping.Visible = false;
                    ChangeServiceType(CheckoutServiceType.Pickup);
                    break;
                case 3:
                    pnlShipping.Visible = false;
                    ChangeServiceType(CheckoutServiceType.Delivery);
                    break;
                case 1:
                default:
                    pnlShipmentSelection.Visible = true;
                    ddService.IsRequired = true;
                    break;
            }

            // A signed-in user hides the sign-in panel, and their account's name, email and phone
            // overwrite the values loaded from settings above. When app login is disabled, the
            // panel is hidden without filling anything.
            if (AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel(Environment.AuthorizationLevel.Authorized))
            {
                pnlSignInOrRegisterProxy.Visible = false;
                this.UpdateControlsFromApplicationUser();
            }
            else if (!AppData.Services.IApplicationService.CurrentApplication.IsUserLoginEnabled)
            {
                pnlSignInOrRegisterProxy.Visible = false;
            }
        }

        private DateTime RoundUp(DateTime dt, TimeSpan d)
        {
            return new DateTime((dt.Ticks + d.Ticks - 1) / d.Ticks * d.Ticks);
        }

        private void HandleChangeService(object obj)
        {
            // The picker passes a tuple whose second item is the value. For example ("Delivery",
            // "1") matches the Delivery value and selects delivery; any other value, or a
            // non-tuple argument, falls back to pickup.
            var data = obj as Tuple<string, string>;
            if(data != null && data.Item2.DBString() == ((int)CheckoutServiceType.Delivery).ToString())
            {
                ChangeServiceType(CheckoutServiceType.Delivery);
            }
            else
            {
                ChangeServiceType(CheckoutServiceType.Pickup);
            }
        }

        /// <summary>
        /// Delivery always shows the address and shipment panels and hides the time chooser. Pickup
        /// shows the time chooser only if enabled, and shows the address panel only if
        /// RequireAddress is true. Unknown changes nothing but the layout request.
        /// </summary>
        private void ChangeServiceType(CheckoutServiceType type)
        {
            if (type == CheckoutServiceType.Delivery)
            {
                this.UpdateTimeChooserPanel(false);
                this.UpdateAddressPanel(true);
                this.UpdateShipmentPanel(true);
            }
            else if (type == CheckoutServiceType.Pickup)
            {
                this.UpdateTimeChooserPanel(GetIsPickupTimeChooserEnabledSetting());
                this.UpdateAddressPanel(this.GetAddressRequiredSetting());
                this.UpdateShipmentPanel(false);
                // Clearing the invoice-address choice on pickup means a later switch back to
                // delivery starts with no choice made.
                ddUseInvoiceAddress.SelectedItem = null;
            }

            // Visibility changes only take effect on screen after the template is asked to lay out
            // again.
            this.BaseLayoutTemplate.SetNeedsLayout();
        }

        private void HandleChangeAddress(object obj)
        {
            var data = obj as Tuple<string, string>;
            // The match on "other" is exact here, while CreateJSON lowercases the picker value
            // before comparing.
            if (data != null && data.Item2.DBString() == "other")
            {
                UpdateDeliveryAddressPanel(true);
            }
            else
            {
                UpdateDeliveryAddressPanel(false);
            }
            this.BaseLayoutTemplate.SetNeedsLayout();
        }

        private void UpdateShipmentPanel(bool visible)
        {
            this.pnlShipping.Visible = visible;
            this.ddUseInvoiceAddress.IsRequired = visible;
            // Showing or hiding the shipment panel always collapses the delivery-address
            // sub-panel. The user must pick "other" again to reopen it.
            this.UpdateDeliveryAddressPanel(false);
        }

        private void UpdateDeliveryAddressPanel(bool visible)
        {
            this.txtShipmentAddressLine1.IsRequired = visible;
            // Example: RequirePostalCode "false" with the panel visible gives false; the panel
            // hidden also gives false.
            this.txtShipmentPostalCode.IsRequired = visible ? this.GetPostalCodeRequiredSetting() : false;
            this.txtShipmentCity.IsRequired = visible;
            this.txtShipmentCountry.IsRequired = visible ? this.GetCountryNameRequiredSetting() : false;
            this.pnlDeliveryAddress.Visible = visible;
        }

        private void UpdateAddressPanel(bool visible)
        {
            this.txtAddressLine1.IsRequired = visible;
            this.txtPostalCode.IsRequired = visible ? this.GetPostalCodeRequiredSetting() : false;
            this.txtCity.IsRequired = visible;
            this.txtCountry.IsRequired = visible ? this.GetCountryNameRequiredSetting() : false;
            this.pnlAddress.Visible = visible;
        }

        private void UpdateTimeChooserPanel(bool visible)
        {
            this.ddPickupTimeslot.IsRequired = visible;
            this.pnlPickupTimeslotSelection.Visible = visible;
        }

        /// <summary>
        /// Widget settings are read through the indexer. An empty or missing value takes the given
        /// default before conversion, here "1", meaning the user chooses the service.
        /// </summary>
        private int GetMerchantServiceTypeSetting()
        {
            return this["ServiceType"].OrWhenNullOrEmpty("1").DBInt();
        }

        /// <summary>
        /// Defaults: RequireAddress, RequirePhone, RequirePostalCode and RequireCountry default to
        /// true; RequireCompany and EnablePickupTimeChooser default to false.
        /// </summary>
        private bool GetAddressRequiredSetting()
        {
            return this["RequireAddress"].OrWhenNullOrEmpty("true").DBBool();
        }

        private bool GetPhoneNumberRequiredSetting()
        {
            return this["RequirePhone"].OrWhenNullOrEmpty("true").DBBool();
        }

        private bool GetCompanyNameRequiredSetting()
        {
            return this["RequireCompany"].OrWhenNullOrEmpty("false").DBBool();
        }

        private bool GetPostalCodeRequiredSetting()
        {
            return this["RequirePostalCode"].OrWhenNullOrEmpty("true").DBBool();
        }

        private bool GetCountryNameRequiredSetting()
        {
            return this["RequireCountry"].OrWhenNullOrEmpty("true").DBBool();
        }

        private bool GetIsPickupTimeChooserEnabledSetting()
        {
            return this["EnablePickupTimeChooser"].OrWhenNullOrEmpty("false").DBBool();
        }

        private CheckoutServiceType GetSelectedServiceType()
        {
            // An empty picker value becomes "-1" and so Unknown; "0" gives Pickup and "1" gives
            // Delivery.
            return (CheckoutServiceType)this.ddService.GetValue().DBString().OrWhenNullOrEmpty("-1").DBInt();
        }

        private void HandleSubmitButtonClicked(object? sender, EventArgs e)
        {
            // On failed validation only a message is shown: nothing is saved and no JSON is built.
            if (!this.ScreenProxy.Validate())
            {
                ShowMessage(string.Empty, System.L.S["Please enter all the required fields."], null, null);
                return;
            }

            // Contact details are saved before the JSON is built. They persist for the next
            // checkout even if CreateJSON fails.
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.FirstNameSettingKey, this.txtFirstName.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.LastNameSettingKey, this.txtLastName.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.PhoneSettingKey, this.txtPhone.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.EmailSettingKey, this.txtEmail.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.ContactAddressLine1SettingKey, this.txtAddressLine1.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.ContactAddressLine2SettingKey, this.txtAddressLine2.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.ContactPostalSettingKey, this.txtPostalCode.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.ContactCitySettingKey, this.txtCity.GetValue());
            AppData.Services.IApplicationSettingsService.SaveValue(CHOManualController.ContactCountrySettingKey, this.txtCountry.GetValue());
            ShowActivityIndicator();
            BaseLayoutTemplate.SetNeedsLayout();
            // CreateJSON runs synchronously and returns an empty string on any exception. An empty
            // result just hides the indicator and leaves the user on the form.
            var result = this.CreateJSON();
            if (!string.IsNullOrEmpty(result))
            {
                HideActivityIndicator();
                this.ShowConfirmationScreen(result);
            }
            else
            {
                HideActivityIndicator();
                return;
            }
        }

        /// <summary>
        /// Builds the order payload from the current field values. Every key is written on each
        /// successful call, with empty strings for sections that do not apply, except
        /// "shippingcosts", which appears only for delivery.
        /// </summary>
        protected string CreateJSON()
        {
            try
            {
                JValue? addressLine1 = null;
                JValue? addressLine2 = null;
                JValue? postalCode = null;
                JValue? city = null;
                JValue? country = null;
                JValue? serviceTypeVal = null;
                JValue? shiptoAddress1 = null;
                JValue? shiptoAddress2 = null;
                JValue? shiptoAddress3 = null;
                JValue? shiptoCity = null;
                JValue? shiptoCountry = null;
                // In fixed-service modes the service picker was never set up for a choice. The
                // merchant setting therefore overrides it: 2 forces pickup and 3 forces delivery.
                var serviceType = this.GetSelectedServiceType();
                var merchantServiceType = GetMerchantServiceTypeSetting();
                if (merchantServiceType == 2)
                {
                    serviceType = CheckoutServiceType.Pickup;
                }
                if (merchantServiceType == 3)
                {
                    serviceType = CheckoutServiceType.Delivery;
                }
                // applicationUserAccountId is read from the current application's user instance.
                // createdOn keeps the local clock's ticks and only marks them with
                // DateTimeKind.Utc.
                var json = new JObject
                {
                    new JProperty("firstName", new JValue(this.txtFirstName.GetValue().DBString())),
                    new JProperty("lastName", new JValue(this.txtLastName.GetValue().DBString())),
                    new JProperty("phone", new JValue(this.txtPhone.GetValue().DBString())),
                    new JProperty("email", new JValue(this.txtEmail.GetValue().DBString())),
                    new JProperty("company", new JValue(this.txtCompanyName.GetValue().DBString())),
                    new JProperty("notes", new JValue(this.txtNotes.GetValue().DBString())),
                    new JProperty("service", new JValue((int)serviceType)),
                    new JProperty("applicationUserAccountId", new JValue(AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId)),
                    new JProperty("language", new JValue(System.L.Language)),
                    new JProperty("createdOn", new JValue(new DateTime(DateTime.Now.Ticks, DateTimeKind.Utc)))
                };
                var timerValue = ddPickupTimeslot.Value.DBDateTimeNull();
                // A pickup time is sent only when the chooser is enabled, the service is pickup
                // and the picker has a value; in every other case the key holds an empty string.
                if (GetIsPickupTimeChooserEnabledSetting() && (serviceType == CheckoutServiceType.Pickup) && (timerValue != null))
                {
                    json.Add(new JProperty("pickuptime", new JValue(new DateTime(timerValue.Value.Ticks, DateTimeKind.Utc))));
                }
                else
                {
                    json.Add(new JProperty("pickuptime", ""));
                }
                // The contact address is sent for delivery, or for pickup when RequireAddress is
                // true. Otherwise all five keys carry empty strings.
                if ((serviceType == CheckoutServiceType.Delivery) || this.GetAddressRequiredSetting())
                {
                    addressLine1 = new JValue(this.txtAddressLine1.GetValue().DBString());
                    addressLine2 = new JValue(this.txtAddressLine2.GetValue().DBString());
                    postalCode = new JValue(this.txtPostalCode.GetValue().DBString());
                    city = new JValue(this.txtCity.GetValue().DBString());
                    country = new JValue(this.txtCountry.GetValue().DBString());
                }
                else
                {
                    addressLine1 = new JValue("");
                    addressLine2 = new JValue("");
                    postalCode = new JValue("");
                    city = new JValue("");
                    country = new JValue("");
                }
                json.Add(new JProperty("address1", addressLine1));
                json.Add(new JProperty("address2", addressLine2));
                json.Add(new JProperty("postal", postalCode));
                json.Add(new JProperty("city", city));
                json.Add(new JProperty("country", country));
                // Pickup sends empty shipping fields. Delivery copies either the separate shipment
                // fields, when the invoice-address picker says "other", or the contact address.
                // For Unknown the shipping values stay null.
                if (serviceType == CheckoutServiceType.Pickup)
                {
                    shiptoAddress1 = new JValue("");
                    shiptoAddress2 = new JValue("");
                    shiptoAddress3 = new JValue("");
                    shiptoCity = new JValue("");
                    shiptoCountry = new JValue("");
                }
                else if (serviceType == CheckoutServiceType.Delivery)
                {
                    if (this.ddUseInvoiceAddress.GetValue().DBString().ToLowerInvariant() == "other")
                    {
                        shiptoAddress1 = new JValue(this.txtShipmentAddressLine1.GetValue().DBString());
                        shiptoAddress2 = new JValue(this.txtShipmentAddressLine2.GetValue().DBString());
                        // The postal code is carried in the variable named shiptoAddress3 and
                        // written under the "shippingPostal" key.
                        shiptoAddress3 = new JValue(this.txtShipmentPostalCode.GetValue().DBString());
                        shiptoCity = new JValue(this.txtShipmentCity.GetValue().DBString());
                        shiptoCountry = new JValue(this.txtShipmentCountry.GetValue().DBString());
                    }
                    else
                    {
                        shiptoAddress1 = new JValue(this.txtAddressLine1.GetValue().DBString());
                        shiptoAddress2 = new JValue(this.txtAddressLine2.GetValue().DBString());
                        shiptoAddress3 = new JValue(this.txtPostalCode.GetValue().DBString());
                        shiptoCity = new JValue(this.txtCity.GetValue().DBString());
                        shiptoCountry = new JValue(this.txtCountry.GetValue().DBString());
                    }
                }
                json.Add(new JProperty("shippingAddress1", shiptoAddress1));
                json.Add(new JProperty("shippingAddress2", shiptoAddress2));
                json.Add(new JProperty("shippingPostal", shiptoAddress3));
                json.Add(new JProperty("shippingCity", shiptoCity));
                json.Add(new JProperty("shippingCountry", shiptoCountry));
                var products = new JArray();
                // A missing CartContent argument yields an empty list, so "products" is then an
                // empty array.
                var cartContent = this.ApplicationItem.GetArgument<List<CMSListContent>>("CartContent", new List<CMSListContent>());
                foreach (var item in cartContent)
                {
                    products.Add(new JObject
                    {
                        new JProperty("name", item.Name.OrWhenNullOrEmpty("Product")),
                        new JProperty("price", item["Price"].DBDouble().ToString().Replace(',', '.')),
                        new JProperty("amount", item["Amount"].DBString()) 
                    });
                }
                json.Add(new JProperty("products", products));
                if (serviceType == CheckoutServiceType.Delivery)
                {
                    // The shipping-cost argument is passed through as stored, without conversion.
                    json.Add(new JProperty("shippingcosts", this.ApplicationItem.Arguments["__priceshippingcosts"]));
                }
                // The indented form goes to the debug log only; the compact form is what the
                // confirmation screen receives.
                System.Log.Debug(json.ToString(Newtonsoft.Json.Formatting.Indented));
                return json.ToString(Newtonsoft.Json.Formatting.None);
            }
            catch (Exception ex)
            {
                // Any failure while reading fields or arguments is logged, and the empty string
                // below signals it to the caller.
                System.Log.Debug(ex);
            }
            return string.Empty;
        }

        private void ShowConfirmationScreen(string json)
        {
            // The child screen gets the JSON as its CheckoutFormJSON property, plus the checkout
            // application id and the products' total price as arguments.
            var confirmationController = this.ApplicationItem.CreateChild(System.L.S["Confirmation"], typeof(CHOManualConfirmationController), new KeyValuePair<string, string>[] { });
            confirmationController.CopyProperties(null);
            confirmationController["CheckoutFormJSON"] = json;
            confirmationController.AddArgument("CheckoutApplicationId", this.ApplicationItem.Arguments["CheckoutApplicationId"]);

            decimal ProductsTotalPrice = CHOController.GetProductsTotalPrice(this.ApplicationItem.GetArgument<List<CMSListContent>>("CartContent", new List<CMSListContent>()));
            confirmationController.AddArgument("__priceproducts", ProductsTotalPrice);

            // The receiver is kept in a field so that OnDestroy can dispose it; when it reports a
            // close, this widget finishes.
            closeReceiver = new CloseBroadcastReceiver(Activity);
            closeReceiver.OnClose += (s, a) =>
            {
                Finish();
            };

            ShowChild(confirmationController, true);

        }
        private void UpdateControlsFromApplicationUser()
        {
            var accountInfo = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
            if (accountInfo != null)
            {
                // The full name is split on single spaces: the first part becomes the first name
                // and the rest, rejoined with spaces, becomes the last name. For example, "A B C"
                // gives "A" and "B C", and "A" gives "A" with an empty last name.
                var fullNameParts = accountInfo.FullName.Split(' ');
                var firstName = string.Empty;
                var lastName = string.Empty;
                if (fullNameParts.Length > 1)
                {
                    firstName = fullNameParts[0];
                    lastName = string.Join(" ", fullNameParts.Skip(1).ToArray());
                }
                else if (fullNameParts.Length == 1)
                {
                    firstName = fullNameParts[0];
                }
                else
                {
                    firstName = accountInfo.FullName;
                }

                this.txtFirstName.Value = firstName;
                this.txtFirstName.SetText(Global.DBString(txtFirstName.Value));
                this.txtLastName.Value = lastName;
                this.txtLastName.SetText(Global.DBString(txtLastName.Value));
                // Email and phone are taken from the account as-is, replacing any values loaded
                // from settings.
                txtEmail.Value = accountInfo.EmailAddress;
                this.txtEmail.SetText(accountInfo.EmailAddress);
                this.txtPhone.Value = accountInfo.PhoneNumber;
                this.txtPhone.SetText(accountInfo.PhoneNumber);
            }
        }

        /// <summary>
        /// Awaits the account service's role check. Only on success is the sign-in panel hidden and
        /// the form filled from the account. The activity indicator is hidden after the check
        /// whatever its result.
        /// </summary>
        private async void HandleSignInOrRegisterButtonClicked(object? sender, EventArgs e)
        {
            ShowActivityIndicator();
            if (await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Environment.AuthorizationLevel.Authorized, true, "application"))
            {
                pnlSignInOrRegisterProxy.Visible = false;
                UpdateControlsFromApplicationUser();
                this.BaseLayoutTemplate.SetNeedsLayout();
            }
            HideActivityIndicator();
        }
        public override void OnDestroy()
        {
            // The receiver exists only after a confirmation screen was shown; it is nulled after
            // disposal so the check stays valid.
            if (closeReceiver != null)
            {
                closeReceiver.Dispose();
                closeReceiver = null;
            }
            base.OnDestroy();
        }
    }
}

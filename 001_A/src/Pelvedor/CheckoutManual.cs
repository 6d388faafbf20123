/*
 * Drives a manual checkout form. XZB looks up the step containers and inputs, prefills contact and
 * address fields from values stored under the Checkout_* keys, binds each input to a named request
 * parameter with a required flag, and fills a preferred-time picker with 15-minute slots. The
 * order-type and where-to-pay pickers call ShowDeliveryAddress and ShowInvoiceInfo, which change
 * step visibility and input required flags together. On save, the form is validated, the values
 * are written back under the same keys, CreateDeliveryDetailsData builds a JSON order from the
 * inputs and the cart list, and OpenPayment hands that JSON to a new page item. Logging in before
 * saving prefills name, email and phone from the signed-in user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using A;
using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.DataModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;


namespace Pelvedor
{
  /// <summary>
  /// Checkout page whose state lives in the controls looked up in XZB plus currentPayment; all
  /// handlers are wired in XZB.
  /// </summary>
  [IWC("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
  [JWC("InternalCheckoutManual")]
  internal sealed class CheckoutManual : ME
  {
    /// <summary>
    /// Keys under which contact and address values persist between checkouts; XZB and
    /// SaveButton_Click use the same strings as literals, so a change here must be matched in both
    /// places.
    /// </summary>
    internal const string FirstNamePropertyName = "Checkout_FirstName";
    internal const string LastNamePropertyName = "Checkout_LastName";
    internal const string PhonePropertyName = "Checkout_Phone";
    internal const string EmailPropertyName = "Checkout_Email";
    internal const string InvoiceAddressLine1PropertyName = "Checkout_InvoiceAddressLine1";
    internal const string InvoiceAddressLine2PropertyName = "Checkout_InvoiceAddressLine2";
    internal const string InvoicePostalPropertyName = "Checkout_InvoicePostal";
    internal const string InvoiceCityPropertyName = "Checkout_InvoiceCity";
    internal const string InvoiceCountryPropertyName = "Checkout_InvoiceCountry";

    #region Layout
    /// <summary>
    /// Step containers; their Visible flags decide which parts of the form show, and the Show*
    /// methods change them together with the required flags of the inputs inside.
    /// </summary>
    private ControlProxy loginStep;
    private ControlProxy addressStep;
    private ControlProxy orderTypeStep;
    private ControlProxy invoiceStep;
    private ControlProxy toggleTakeawayButton;
    private ControlProxy paymentStep;
    private ControlProxy toggleDeliveryButton;
    private ControlProxy deliveryStep;
    /// <summary>
    /// Inputs looked up in XZB; each gets a ParameterBinding whose Name matches the JSON property
    /// CreateDeliveryDetailsData writes for it.
    /// </summary>
    private XS WSFirstName;
    private XS WSLastName;
    private XS WSPhone;
    private XS WSEmail;
    private XS WSAdditionalInfo;
    private XS WSDeliveryAddress;
    private XS WSPostcode;
    private XS WSPostDistrict;
    private XS WSContactNameFirstName;
    private XS WSContactPhone;
    private XS WSInvoiceCompanyName;
    private XS WSInvoiceCompanyId;
    private XS WSInvoiceAddressLine1;
    private XS WSInvoiceAddressLine2;
    private XS WSInvoicePostalCode;
    private DWWebView loginScreen;
    private OJ timePicker;
    private DWButton saveButton;
    private DWButton loginButton;
    /// <summary>
    /// The order-type and where-to-pay pickers have OnSelect handlers that re-lay out the form; the
    /// preferred-delivery picker holds the 15-minute slots built in XZB.
    /// </summary>
    private QV selectOrderType;
    private QV selectWhereToPay;
    private QV selectPreferredDelivery;

    #endregion Layout

    /// <summary>
    /// Payment object created by OpenPayment and held until OnDestroy disposes it and clears the
    /// field.
    /// </summary>
    private FYC currentPayment;

    public CheckoutManual()
    {
    }
    /// <summary>
    /// Constructor with a Java reference and JniHandleOwnership, the signature Xamarin.Android uses
    /// when it wraps an existing Java object.
    /// </summary>
    public CheckoutManual(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// Looks up every control, binds and prefills the inputs, then picks the initial layout; the
    /// handlers further down rely on these fields being set here.
    /// </summary>
    protected override void XZB()
    {
      base.XZB();
      // Step containers come from the base layout template, while the inputs below are found
      // through QNB on this instance.
      this.toggleTakeawayButton = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(518720));
      this.loginStep = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(518745));
      this.orderTypeStep = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(518784));
      this.toggleDeliveryButton = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(518825));
      this.deliveryStep = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(518846));
      this.addressStep = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(518899));
      this.paymentStep = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(517452));
      this.invoiceStep = BaseLayoutTemplate.OC<ControlProxy>(KOZ.Z(518920));
      this.loginScreen = this.QNB<DWWebView>("PhCntLoginScreen");
      this.loginScreen.QNB(this[KOZ.Z(167330)], false);
      this.loginButton = this.QNB<DWButton>("PhCtrLoginButton");
      this.loginButton.TX += new EventHandler(this.LoginButton_Click);
      this.saveButton = this.QNB<DWButton>("PhCtrSaveButton");
      this.saveButton.TX += new EventHandler(this.SaveButton_Click);
      this.WSFirstName = this.QNB<XS>("PhCtrTextFirstName");
      // Prefill from the value stored under Checkout_FirstName, which SaveButton_Click writes on
      // each successful save; SNB receives the same value converted by amu.
      this.WSFirstName.Value = ESB.OSB.W.V("Checkout_FirstName", (object) null);
      this.WSFirstName.ParameterBinding = new WSInputParameter()
      {
        Name = "ContactPersonFirstName",
        IsRequired = true
      };
      this.WSFirstName.SNB(A.PHB.amu(this.WSFirstName.Value));
      this.WSLastName = this.QNB<XS>("PhCtrTextLastName");
      this.WSLastName.Value = ESB.OSB.W.V("Checkout_LastName", (object) null);
      this.WSLastName.ParameterBinding = new WSInputParameter()
      {
        Name = "ContactPersonLastName",
        IsRequired = true
      };
      this.WSLastName.SNB(A.PHB.amu(this.WSLastName.Value));
      this.WSPhone = this.QNB<XS>("PhCtrTextPhone");
      this.WSPhone.Value = ESB.OSB.W.V("Checkout_Phone", (object) null);
      // The phone's required flag comes from the CollectPhoneNumber setting and is applied both to
      // the binding and to the input itself.
      this.WSPhone.ParameterBinding = new WSInputParameter()
      {
        Name = "ContactPersonPhone",
        IsRequired = this.IsPhoneInputRequired(),
        DataTypeId = new Guid?(A.CP.BB.X)
      };
      this.WSPhone.IsRequired = this.IsPhoneInputRequired();
      XS wsPhone = this.WSPhone;
      string str1;
      // When phone is optional, UNB gets a text from UGB.Y; when it is required, it gets the
      // input's own QNB value.
      if (!this.WSPhone.IsRequired)
        str1 = UGB.Y[KOZ.Z(321506)];
      else
        str1 = this.WSPhone.QNB;
      wsPhone.UNB(str1);
      this.WSPhone.SNB(A.PHB.amu(this.WSPhone.Value));
      this.WSEmail = this.QNB<XS>("PhCtrTextEmail");
      this.WSEmail.Value = ESB.OSB.W.V("Checkout_Email", (object) null);
      this.WSEmail.ParameterBinding = new WSInputParameter()
      {
        Name = "ContactPersonEmail",
        IsRequired = true,
        DataTypeId = new Guid?(A.CP.BB.U)
      };
      this.WSEmail.SNB(A.PHB.amu(this.WSEmail.Value));
      // Additional info has no prefill and no SNB call, unlike the contact inputs above.
      this.WSAdditionalInfo = this.QNB<XS>(KOZ.Z(519187));
      this.WSAdditionalInfo.ParameterBinding = new WSInputParameter()
      {
        Name = KOZ.Z(150099),
        IsRequired = this.IsAdditionalInfoRequired()
      };
      this.WSAdditionalInfo.IsRequired = this.IsAdditionalInfoRequired();
      // Same pattern as the phone input: an empty string when required, the UGB.Y text otherwise.
      this.WSAdditionalInfo.UNB(this.WSAdditionalInfo.IsRequired ? "" : UGB.Y[KOZ.Z(321506)]);
      this.WSDeliveryAddress = this.QNB<XS>("PhCtrTextDeliveryAddress");
      // The delivery address prefills from the Checkout_InvoiceAddressLine1 key, and
      // SaveButton_Click stores it back under that same key; the input-to-key pairing below must
      // stay aligned between both methods.
      this.WSDeliveryAddress.Value = ESB.OSB.W.V("Checkout_InvoiceAddressLine1", (object) null);
      XS wsDeliveryAddress = this.WSDeliveryAddress;
      WSInputParameter wsInputParameter1 = new WSInputParameter();
      wsInputParameter1.Name = "ShippingStreetName";
      wsInputParameter1.IsRequired = true;
      wsDeliveryAddress.ParameterBinding = wsInputParameter1;
      this.WSDeliveryAddress.SNB(A.PHB.amu(this.WSDeliveryAddress.Value));
      this.WSPostcode = this.QNB<XS>("PhCtrTextPostalCode");
      this.WSPostcode.Value = ESB.OSB.W.V("Checkout_InvoiceAddressLine2", (object) null);
      XS wsPostcode = this.WSPostcode;
      WSInputParameter wsInputParameter2 = new WSInputParameter();
      wsInputParameter2.Name = "ShippingPostalCode";
      // Postal code is the one shipping input that ShowAddressStep never touches, so it stays
      // optional.
      wsInputParameter2.IsRequired = false;
      wsPostcode.ParameterBinding = wsInputParameter2;
      this.WSPostcode.SNB(A.PHB.amu(this.WSPostcode.Value));
      this.WSPostDistrict = this.QNB<XS>("PhCtrTextPostalDistrict");
      this.WSPostDistrict.Value = ESB.OSB.W.V("Checkout_InvoicePostal", (object) null);
      this.WSPostDistrict.ParameterBinding = new WSInputParameter()
      {
        Name = "ShippingPostalDistrict",
        IsRequired = this.IsInvoiceAddressRequired()
      };
      // The initial required state follows CollectInvoiceAddress; ShowAddressStep later recomputes
      // it together with step visibility.
      this.WSPostDistrict.IsRequired = this.IsInvoiceAddressRequired();
      this.WSPostDistrict.UNB(this.WSPostDistrict.IsRequired ? "" : UGB.Y[KOZ.Z(321506)]);
      this.WSPostDistrict.SNB(A.PHB.amu(this.WSPostDistrict.Value));
      this.WSContactNameFirstName = this.QNB<XS>("PhCtrTextContactPersonFirstName");
      this.WSContactNameFirstName.Value = ESB.OSB.W.V("Checkout_InvoiceCity", (object) null);
      this.WSContactNameFirstName.ParameterBinding = new WSInputParameter()
      {
        Name = "ContactPersonAlternativeFirstName",
        IsRequired = true
      };
      this.WSContactNameFirstName.SNB(A.PHB.amu(this.WSContactNameFirstName.Value));
      this.WSContactPhone = this.QNB<XS>(KOZ.Z(519520));
      this.WSContactPhone.Value = ESB.OSB.W.V("Checkout_InvoiceCountry", (object) null);
      this.WSContactPhone.ParameterBinding = new WSInputParameter()
      {
        Name = KOZ.Z(242646),
        IsRequired = this.IsSecondaryInputRequired()
      };
      // Depends on the same setting as the invoice postal code, read through
      // IsSecondaryInputRequired.
      this.WSContactPhone.IsRequired = this.IsSecondaryInputRequired();
      this.WSContactPhone.UNB(this.WSContactPhone.IsRequired ? "" : UGB.Y[KOZ.Z(321506)]);
      this.WSContactPhone.SNB(A.PHB.amu(this.WSContactPhone.Value));
      // The invoice inputs get no prefill and start with optional bindings; ShowInvoiceInfo sets
      // IsRequired when the invoice step is shown.
      this.WSInvoiceCompanyName = this.QNB<XS>("PhCtrTextInvoiceCompanyName");
      this.WSInvoiceCompanyName.ParameterBinding = new WSInputParameter()
      {
        Name = "InvoicingCompanyName",
        IsRequired = false
      };
      this.WSInvoiceCompanyId = this.QNB<XS>("PhCtrTextInvoiceCompanyId");
      this.WSInvoiceCompanyId.ParameterBinding = new WSInputParameter()
      {
        Name = "InvoicingCompanyLegalId",
        IsRequired = false
      };
      this.WSInvoiceAddressLine1 = this.QNB<XS>("PhCtrTextInvoiceAddressLine1");
      // The text passed to UNB depends only on the setting, even before the invoice step is
      // visible.
      this.WSInvoiceAddressLine1.UNB(this.IsInvoiceAddressRequired() ? "" : UGB.Y[KOZ.Z(321506)]);
      this.WSInvoiceAddressLine1.ParameterBinding = new WSInputParameter()
      {
        Name = "InvoicingStreetName",
        IsRequired = false
      };
      this.WSInvoiceAddressLine2 = this.QNB<XS>("PhCtrTextInvoiceAddressLine2");
      this.WSInvoiceAddressLine2.ParameterBinding = new WSInputParameter()
      {
        Name = "InvoicingStreetNameSupplement",
        IsRequired = false
      };
      this.WSInvoicePostalCode = this.QNB<XS>("PhCtrTextInvoicePostalCode");
      this.WSInvoicePostalCode.UNB(this.IsSecondaryInputRequired() ? "" : UGB.Y[KOZ.Z(321506)]);
      this.WSInvoicePostalCode.ParameterBinding = new WSInputParameter()
      {
        Name = "InvoicingPostalCode",
        IsRequired = false
      };
      this.timePicker = this.QNB<OJ>(KOZ.Z(162184));
      this.timePicker.ParameterBinding = new WSInputParameter()
      {
        Name = KOZ.Z(150201),
        IsRequired = false
      };
      this.selectOrderType = this.QNB<QV>("PhCtrPickerOrderType");
      // Picking an order type re-runs the layout through ShowDeliveryAddress.
      this.selectOrderType.OnSelect = new Action<object>(this.SelectOrderType_ValueChanged);
      this.selectOrderType.ParameterBinding = new WSInputParameter()
      {
        Name = "DeliveryType",
        IsRequired = true
      };
      this.selectWhereToPay = this.QNB<QV>(KOZ.Z(519812));
      // Picking where to pay shows or hides the invoice step.
      this.selectWhereToPay.OnSelect = new Action<object>(this.SelectWhereToPay_ValueChanged);
      this.selectWhereToPay.ParameterBinding = new WSInputParameter()
      {
        Name = KOZ.Z(519812),
        IsRequired = true
      };
      this.selectPreferredDelivery = this.QNB<QV>(KOZ.Z(519851));
      this.selectPreferredDelivery.ParameterBinding = new WSInputParameter()
      {
        Name = KOZ.Z(519851),
        IsRequired = true
      };
      List<object> plat = new List<object>();
      // The first slot is now rounded up to the next quarter hour. At 10:07 the first slot is
      // 10:15 and endTime is 16:07; the loop appends 15-minute steps while the slot is before
      // endTime, so the last slot is 16:15 and the list has 25 entries. endTime comes from a
      // second read of DateTime.Now.
      DateTime dateTime1 = this.RoundUp(DateTime.Now, TimeSpan.FromMinutes(15.0));
      DateTime now = DateTime.Now;
      DateTime endTime = now.AddHours(6.0);
      plat.Add((object) dateTime1);
      while (dateTime1 < endTime)
      {
        dateTime1 = dateTime1.AddMinutes(15.0);
        plat.Add((object) dateTime1);
      }
      this.selectPreferredDelivery.QHB(plat);
      // A setting of 2 fixes pickup and 3 fixes delivery; ShowDeliveryAddress then sets the
      // payment step's final visibility (shown for delivery, hidden for pickup). Any other value
      // shows the order-type picker and makes it required, leaving the other steps as the template
      // defines them until a type is picked.
      switch (this.GetDefaultDeliveryType())
      {
        case 2:
          this.paymentStep.Visible = false;
          this.ShowDeliveryAddress(CheckoutManual.DeliveryMethod.Pickup);
          break;
        case 3:
          this.paymentStep.Visible = false;
          this.ShowDeliveryAddress(CheckoutManual.DeliveryMethod.Delivery);
          break;
        default:
          this.orderTypeStep.Visible = true;
          this.selectOrderType.IsRequired = true;
          break;
      }
      // An already authorized user skips the login step, and the account data overwrites the
      // stored values loaded above; otherwise the login step is hidden only when user login is
      // disabled.
      if (ESB.OSB.W.Q(A.CP.AuthorizationLevel.Authorized))
      {
        this.loginStep.Visible = false;
        this.InitializeLoginInfo();
      }
      else
      {
        if (!ESB.OSB.W.LC.IsUserLoginEnabled)
          this.loginStep.Visible = false;
      }
    }

    /// <summary>
    /// Rounds up to a multiple of d in ticks: (ticks + d - 1) / d * d. With d of 15 minutes, 10:07
    /// becomes 10:15, and exactly 10:15 stays 10:15. The result is built from ticks alone, so its
    /// Kind is Unspecified. d must not be zero.
    /// </summary>
    private DateTime RoundUp(DateTime dt, TimeSpan d)
    {
      return new DateTime((dt.Ticks + d.Ticks - 1L) / d.Ticks * d.Ticks);
    }

    /// <summary>
    /// sender is the selected item as a tuple. Delivery is chosen only when Item2 matches the
    /// constant; anything else, including a non-tuple sender, falls back to pickup.
    /// </summary>
    private void SelectOrderType_ValueChanged(object sender)
    {
      Tuple<string, string> tuple = sender as Tuple<string, string>;
      if (tuple != null && A.PHB.amu((object) tuple.Item2) == KOZ.Z(84296))
        this.ShowDeliveryAddress(CheckoutManual.DeliveryMethod.Delivery);
      else
        this.ShowDeliveryAddress(CheckoutManual.DeliveryMethod.Pickup);
    }

    /// <summary>
    /// Delivery hides the preferred-time options and shows the address and payment steps. Pickup
    /// shows the time options only for express checkout, shows the address step only when customer
    /// info is collected for pickups, hides payment, and clears the where-to-pay selection.
    /// DeliveryMethod.None changes nothing but still calls DC.
    /// </summary>
    private void ShowDeliveryAddress(CheckoutManual.DeliveryMethod orderType)
    {
      if (orderType == CheckoutManual.DeliveryMethod.Delivery)
      {
        this.ShowPaymentDeliveryOptions(false);
        this.ShowAddressStep(true);
        this.ShowPaymentStep(true);
      }
      else if (orderType == CheckoutManual.DeliveryMethod.Pickup)
      {
        this.ShowPaymentDeliveryOptions(this.IsExpressCheckout());
        this.ShowAddressStep(this.IsCustomerInfoPolicy());
        this.ShowPaymentStep(false);
        this.selectWhereToPay.w_ = null;
      }
      BaseLayoutTemplate.DC();
    }

    /// <summary>
    /// Item2 equal to the constant shows the invoice inputs; any other selection, or a non-tuple
    /// sender, hides them. CreateDeliveryDetailsData lowercases the picker value before making the
    /// same comparison.
    /// </summary>
    private void SelectWhereToPay_ValueChanged(object sender)
    {
      Tuple<string, string> tuple = sender as Tuple<string, string>;
      if (tuple != null && A.PHB.amu((object) tuple.Item2) == KOZ.Z(519884))
        this.ShowInvoiceInfo(true);
      else
        this.ShowInvoiceInfo(false);
      BaseLayoutTemplate.DC();
    }

    /// <summary>
    /// Showing or hiding the payment step always resets the invoice step to hidden, so the invoice
    /// step only reappears after a new where-to-pay pick.
    /// </summary>
    private void ShowPaymentStep(bool visible)
    {
      this.paymentStep.Visible = visible;
      this.selectWhereToPay.IsRequired = visible;
      this.ShowInvoiceInfo(false);
    }

    private void ShowInvoiceInfo(bool visible)
    {
      this.WSInvoiceCompanyName.IsRequired = visible;
      this.WSInvoiceAddressLine1.IsRequired = visible && this.IsInvoiceAddressRequired();
      this.WSInvoiceAddressLine2.IsRequired = visible;
      this.WSInvoicePostalCode.IsRequired = visible && this.IsSecondaryInputRequired();
      this.invoiceStep.Visible = visible;
    }

    /// <summary>
    /// Same rule as ShowInvoiceInfo for the shipping inputs; the postcode is left out and stays
    /// optional.
    /// </summary>
    private void ShowAddressStep(bool visible)
    {
      this.WSDeliveryAddress.IsRequired = visible;
      this.WSPostDistrict.IsRequired = visible && this.IsInvoiceAddressRequired();
      this.WSContactNameFirstName.IsRequired = visible;
      this.WSContactPhone.IsRequired = visible && this.IsSecondaryInputRequired();
      this.addressStep.Visible = visible;
    }

    private void ShowPaymentDeliveryOptions(bool visible)
    {
      this.selectPreferredDelivery.IsRequired = visible;
      this.deliveryStep.Visible = visible;
    }

    /// <summary>
    /// Reads the DefaultDeliveryType setting with a fallback and converts it to int. XZB and
    /// CreateDeliveryDetailsData treat 2 as pickup, 3 as delivery, and anything else as the user's
    /// choice.
    /// </summary>
    private int GetDefaultDeliveryType()
    {
      return A.PHB.amt((object) YDB.C(this["DefaultDeliveryType"], KOZ.Z(84296)));
    }

    /// <summary>
    /// Each Is* helper reads a named setting, passes it through YDB.C with a fallback, and converts
    /// the result to bool with PHB.U. Nothing is cached, so every call reads the setting again.
    /// </summary>
    private bool IsCustomerInfoPolicy()
    {
      bool flag = A.PHB.U((object) YDB.C(this["CollectCustomerInformationForPickups"], KOZ.Z(82658)));
      return flag;
    }

    private bool IsPhoneInputRequired()
    {
      bool flag = A.PHB.U((object) YDB.C(this["CollectPhoneNumber"], KOZ.Z(82658)));
      return flag;
    }

    private bool IsAdditionalInfoRequired()
    {
      // Uses a different fallback constant from most of the Is* helpers; IsExpressCheckout uses
      // the same one.
      bool flag = A.PHB.U((object) YDB.C(this[KOZ.Z(167461)], KOZ.Z(120248)));
      return flag;
    }

    private bool IsInvoiceAddressRequired()
    {
      bool flag = A.PHB.U((object) YDB.C(this["CollectInvoiceAddress"], KOZ.Z(82658)));
      return flag;
    }

    private bool IsSecondaryInputRequired()
    {
      bool flag = A.PHB.U((object) YDB.C(this[KOZ.Z(167515)], KOZ.Z(82658)));
      return flag;
    }

    private bool IsExpressCheckout()
    {
      bool flag = A.PHB.U((object) YDB.C(this["EnableExpressCheckout"], KOZ.Z(120248)));
      return flag;
    }

    /// <summary>
    /// Converts the order-type picker's current value to int and casts it. 0, 1 and -1 give Pickup,
    /// Delivery and None. CreateDeliveryDetailsData overrides the result when the default type is
    /// fixed.
    /// </summary>
    private CheckoutManual.DeliveryMethod GetOrderType()
    {
      CheckoutManual.DeliveryMethod deliveryMethod = (CheckoutManual.DeliveryMethod) A.PHB.amt((object) YDB.C(A.PHB.amu(this.selectOrderType.GetValue()), "DeliveryMethod"));
      return deliveryMethod;
    }

    private void SaveButton_Click(object sender, EventArgs e)
    {
      // A validation failure shows a UGB.Y message and stops; nothing is stored or sent.
      if (!this.QNB.Validate())
      {
        this.HHB(string.Empty, UGB.Y[KOZ.Z(322079)], null, null);
      }
      else
      {
        // Values are stored before the JSON is built, so they persist for the next checkout even
        // if building fails.
        ESB.OSB.W.CC("Checkout_FirstName", this.WSFirstName.GetValue());
        ESB.OSB.W.CC("Checkout_LastName", this.WSLastName.GetValue());
        ESB.OSB.W.CC("Checkout_Phone", this.WSPhone.GetValue());
        ESB.OSB.W.CC("Checkout_Email", this.WSEmail.GetValue());
        ESB.OSB.W.CC("Checkout_InvoiceAddressLine1", this.WSDeliveryAddress.GetValue());
        ESB.OSB.W.CC("Checkout_InvoiceAddressLine2", this.WSPostcode.GetValue());
        ESB.OSB.W.CC("Checkout_InvoicePostal", this.WSPostDistrict.GetValue());
        ESB.OSB.W.CC("Checkout_InvoiceCity", this.WSContactNameFirstName.GetValue());
        ESB.OSB.W.CC("Checkout_InvoiceCountry", this.WSContactPhone.GetValue());
        this.ShowActivityIndicator(null);
        BaseLayoutTemplate.DC();
        // An empty string comes back from CreateDeliveryDetailsData's catch block and means
        // failure; the indicator is hidden on both paths, and payment opens only on success.
        string orderDataAsText = this.CreateDeliveryDetailsData();
        if (!string.IsNullOrEmpty(orderDataAsText))
        {
          this.HideActivityIndicator();
          this.OpenPayment(orderDataAsText);
        }
        else
          this.HideActivityIndicator();
      }
    }

    /// <summary>
    /// Builds the order request as compact JSON. Property names match the input bindings set in
    /// XZB. Any exception is logged through PJB.FC and yields an empty string.
    /// </summary>
    protected string CreateDeliveryDetailsData()
    {
      try
      {
        JValue jvalue1 = (JValue) null;
        JValue jvalue2 = (JValue) null;
        JValue jvalue3 = (JValue) null;
        JValue jvalue4 = (JValue) null;
        JValue jvalue5 = (JValue) null;
        JValue jvalue6 = (JValue) null;
        JValue jvalue7 = (JValue) null;
        JValue jvalue8 = (JValue) null;
        JValue jvalue9 = (JValue) null;
        JValue jvalue10 = (JValue) null;
        // The picker value is overridden when the default delivery type is fixed, with the same
        // 2/3 mapping XZB uses for the initial layout.
        CheckoutManual.DeliveryMethod orderType = this.GetOrderType();
        switch (this.GetDefaultDeliveryType())
        {
          case 2:
            orderType = CheckoutManual.DeliveryMethod.Pickup;
            break;
          case 3:
            orderType = CheckoutManual.DeliveryMethod.Delivery;
            break;
        }
        // DeliveryType is written as the enum's numeric value: -1, 0 or 1.
        JObject jobject = new JObject(new object[10]
        {
          (object) new JProperty("ContactPersonFirstName", (object) new JValue(A.PHB.amu(this.WSFirstName.GetValue()))),
          (object) new JProperty("ContactPersonLastName", (object) new JValue(A.PHB.amu(this.WSLastName.GetValue()))),
          (object) new JProperty("ContactPersonPhone", (object) new JValue(A.PHB.amu(this.WSPhone.GetValue()))),
          (object) new JProperty("ContactPersonEmail", (object) new JValue(A.PHB.amu(this.WSEmail.GetValue()))),
          (object) new JProperty(KOZ.Z(150099), (object) new JValue(A.PHB.amu(this.WSAdditionalInfo.GetValue()))),
          (object) new JProperty(KOZ.Z(150201), (object) new JValue(A.PHB.amu(this.timePicker.GetValue()))),
          (object) new JProperty("DeliveryType", (object) new JValue((long) (int) orderType)),
          (object) new JProperty("OrderInvoiceSendToEmail", (object) new JValue(ESB.OSB.W.LC.ApplicationUserInstance.AccountId)),
          (object) new JProperty("OrderInvoiceReceiverType", (object) new JValue(UGB.Y)),
          (object) new JProperty("DeliveryDateTime", (object) new JValue(new DateTime(DateTime.Now.Ticks, DateTimeKind.Utc)))
        });
        // DeliveryPreference carries the chosen slot only for express-checkout pickups where ane
        // returns a value; otherwise it is an empty string, so the property is always present.
        DateTime? nullable = A.PHB.ane(this.selectPreferredDelivery.w_);
        if (this.IsExpressCheckout() && orderType == CheckoutManual.DeliveryMethod.Pickup && nullable.HasValue)
          ((JContainer) jobject).Add((object) new JProperty("DeliveryPreference", (object) new JValue(new DateTime(nullable.Value.Ticks, DateTimeKind.Utc))));
        else
          ((JContainer) jobject).Add((object) new JProperty("DeliveryPreference", (object) ""));
        // The shipping fields carry input values for delivery, or for pickup when customer info is
        // collected; in every other case all five are empty strings.
        if (orderType == CheckoutManual.DeliveryMethod.Delivery || this.IsCustomerInfoPolicy())
        {
          jvalue1 = new JValue(A.PHB.amu(this.WSDeliveryAddress.GetValue()));
          jvalue2 = new JValue(A.PHB.amu(this.WSPostcode.GetValue()));
          jvalue3 = new JValue(A.PHB.amu(this.WSPostDistrict.GetValue()));
          jvalue4 = new JValue(A.PHB.amu(this.WSContactNameFirstName.GetValue()));
          jvalue5 = new JValue(A.PHB.amu(this.WSContactPhone.GetValue()));
        }
        else
        {
          jvalue1 = new JValue(string.Empty);
          jvalue2 = new JValue(string.Empty);
          jvalue3 = new JValue(string.Empty);
          jvalue4 = new JValue(string.Empty);
          jvalue5 = new JValue(string.Empty);
        }
        ((JContainer) jobject).Add((object) new JProperty("ShippingStreetName", (object) jvalue1));
        ((JContainer) jobject).Add((object) new JProperty("ShippingPostalCode", (object) jvalue2));
        ((JContainer) jobject).Add((object) new JProperty("ShippingPostalDistrict", (object) jvalue3));
        ((JContainer) jobject).Add((object) new JProperty("ContactPersonAlternativeFirstName", (object) jvalue4));
        ((JContainer) jobject).Add((object) new JProperty(KOZ.Z(242646), (object) jvalue5));
        // Invoicing is empty for pickup. For delivery, the invoice inputs are used when the
        // lowercased where-to-pay value matches the constant; otherwise the shipping values are
        // copied in. With DeliveryMethod.None no branch runs, and the five values stay null when
        // they are added.
        if (orderType == CheckoutManual.DeliveryMethod.Pickup)
        {
          jvalue6 = new JValue(string.Empty);
          jvalue7 = new JValue(string.Empty);
          jvalue8 = new JValue(string.Empty);
          jvalue9 = new JValue(string.Empty);
          jvalue10 = new JValue(string.Empty);
        }
        else if (orderType == CheckoutManual.DeliveryMethod.Delivery)
        {
          string lower = A.PHB.amu(this.selectWhereToPay.GetValue()).ToLowerInvariant();
          if (lower == KOZ.Z(519884))
          {
            jvalue6 = new JValue(A.PHB.amu(this.WSInvoiceCompanyName.GetValue()));
            jvalue7 = new JValue(A.PHB.amu(this.WSInvoiceCompanyId.GetValue()));
            jvalue8 = new JValue(A.PHB.amu(this.WSInvoiceAddressLine1.GetValue()));
            jvalue9 = new JValue(A.PHB.amu(this.WSInvoiceAddressLine2.GetValue()));
            jvalue10 = new JValue(A.PHB.amu(this.WSInvoicePostalCode.GetValue()));
          }
          else
          {
            jvalue6 = new JValue(A.PHB.amu(this.WSDeliveryAddress.GetValue()));
            jvalue7 = new JValue(A.PHB.amu(this.WSPostcode.GetValue()));
            jvalue8 = new JValue(A.PHB.amu(this.WSPostDistrict.GetValue()));
            jvalue9 = new JValue(A.PHB.amu(this.WSContactNameFirstName.GetValue()));
            jvalue10 = new JValue(A.PHB.amu(this.WSContactPhone.GetValue()));
          }
        }
        ((JContainer) jobject).Add((object) new JProperty("InvoicingCompanyName", (object) jvalue6));
        ((JContainer) jobject).Add((object) new JProperty("InvoicingCompanyLegalId", (object) jvalue7));
        ((JContainer) jobject).Add((object) new JProperty("InvoicingStreetName", (object) jvalue8));
        ((JContainer) jobject).Add((object) new JProperty("InvoicingStreetNameSupplement", (object) jvalue9));
        ((JContainer) jobject).Add((object) new JProperty("InvoicingPostalCode", (object) jvalue10));
        JArray jarray = new JArray();
        // Cart lines come from the application item under a fixed key and default to an empty
        // list, which yields an empty OrderLines array.
        List<CMSListContent> list = CDB.C<List<CMSListContent>>(this.ApplicationItem, KOZ.Z(167307), new List<CMSListContent>());
        foreach (CMSListContent cmsListContent in list)
        {
          // Each line's quantity is formatted with the current culture and its commas are replaced
          // by dots, so 1,5 under a comma-decimal culture is sent as 1.5.
          jarray.Add((JToken) new JObject(new object[3]
          {
            (object) new JProperty("OrderLineValue", (object) YDB.C(cmsListContent.Name, KOZ.Z(167127))),
            (object) new JProperty("OrderLineQuantity", (object) A.PHB.anb(cmsListContent["Quantity"]).ToString().Replace(',', '.')),
            (object) new JProperty("OrderLineOptions", (object) A.PHB.amu(cmsListContent["Options"]))
          }));
        }
        ((JContainer) jobject).Add((object) new JProperty("OrderLines", (object) jarray));
        // The shipping charge id is added only for delivery and is taken from the page arguments.
        if (orderType == CheckoutManual.DeliveryMethod.Delivery)
          ((JContainer) jobject).Add((object) new JProperty("ShippingChargeId", this.ApplicationItem.Arguments["ChargeId"]));
        // The indented copy goes to the log; the caller gets the unindented form.
        PJB.FC(((JToken) jobject).ToString(Formatting.Indented, new JsonConverter[0]), new object[0]);
        string str = ((JToken) jobject).ToString(Formatting.None, new JsonConverter[0]);
        return str;
      }
      catch (Exception ex)
      {
        PJB.FC(ex);
      }
      return string.Empty;
    }

    /// <summary>
    /// Creates a child page item, attaches the order JSON, copies one argument across, and stores a
    /// total computed by VDC.QNB from the same cart list used for OrderLines. The payment object is
    /// created and subscribed before BHB is called with the page item.
    /// </summary>
    private void OpenPayment(string orderData)
    {
      ApplicationItem pageItem = this.ApplicationItem.BM(UGB.Y[KOZ.Z(519949)], typeof (QCZ), new KeyValuePair<string, string>[0]);
      pageItem.HM(null);
      pageItem[KOZ.Z(516429)] = orderData;
      CDB.C(pageItem, KOZ.Z(167264), this.ApplicationItem.Arguments[KOZ.Z(167264)]);
      List<CMSListContent> cmsListInstance = CDB.C<List<CMSListContent>>(this.ApplicationItem, KOZ.Z(167307), new List<CMSListContent>());
      decimal num = VDC.QNB(cmsListInstance);
      CDB.C(pageItem, "TotalCartValue", (object) num);
      this.currentPayment = new FYC((global::Android.App.Activity) this.Activity);
      // When the payment object raises Z, ReturnToApplication calls NZB on this page.
      this.currentPayment.Z += new EventHandler(this.ReturnToApplication);
      this.BHB(pageItem, true);
    }

    /// <summary>
    /// Returns early without touching any field when there is no user. Otherwise FullName is split
    /// on single spaces: the first piece becomes the first name, and the rest, joined with spaces,
    /// becomes the last name. For example, "first middle last" gives "first" and "middle last", and
    /// a one-word name leaves the last name empty.
    /// </summary>
    private void InitializeLoginInfo()
    {
      ApplicationUser applicationUserInstance = ESB.OSB.W.LC.ApplicationUserInstance;
      if (applicationUserInstance == null)
        return;
      string[] source = applicationUserInstance.FullName.Split(new char[1]
      {
        ' '
      });
      string str1 = string.Empty;
      string str2 = string.Empty;
      if (source.Length > 1)
      {
        str1 = source[0];
        str2 = string.Join(" ", source.Skip<string>(1).ToArray<string>());
      }
      else if (source.Length == 1)
        str1 = source[0];
      else
        str1 = applicationUserInstance.FullName;
      this.WSFirstName.Value = str1;
      this.WSFirstName.SNB(A.PHB.amu((object) this.WSFirstName.Value));
      this.WSLastName.Value = str2;
      this.WSLastName.SNB(A.PHB.amu((object) this.WSLastName.Value));
      // Email and phone go to SNB as they are, without the amu conversion used for the name
      // fields.
      this.WSEmail.Value = applicationUserInstance.EmailAddress;
      this.WSEmail.SNB(applicationUserInstance.EmailAddress);
      this.WSPhone.Value = applicationUserInstance.PhoneNumber;
      this.WSPhone.SNB(applicationUserInstance.PhoneNumber);
    }

    /// <summary>
    /// async void event handler: the activity indicator is shown before awaiting U and hidden
    /// afterwards, whether or not authorization succeeds; on success the login step is hidden and
    /// the fields are prefilled.
    /// </summary>
    private async void LoginButton_Click(object sender, EventArgs e)
    {
      this.ShowActivityIndicator(null);
      bool isAuthorized = await ESB.OSB.W.U(A.CP.AuthorizationLevel.Authorized, true);
      if (isAuthorized)
      {
        this.loginStep.Visible = false;
        this.InitializeLoginInfo();
        BaseLayoutTemplate.DC();
      }
      this.HideActivityIndicator();
    }

    /// <summary>
    /// Disposes the payment object from OpenPayment and clears the field before base teardown, so a
    /// repeated call skips the dispose.
    /// </summary>
    public override void OnDestroy()
    {
      if (this.currentPayment != null)
      {
        this.currentPayment.Dispose();
        this.currentPayment = null;
      }
      base.OnDestroy();
    }

    private void ReturnToApplication(object sender, EventArgs e)
    {
      this.NZB();
    }

    /// <summary>
    /// The numeric values are what CreateDeliveryDetailsData writes as DeliveryType and what
    /// GetOrderType casts from.
    /// </summary>
    internal enum DeliveryMethod
    {
      None = -1,
      Pickup = 0,
      Delivery = 1,
    }
  }
}

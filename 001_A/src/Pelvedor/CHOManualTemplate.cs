/*
 * Builds and runs a manual checkout form on Android. RenderControls looks up layout areas and
 * input controls, prefills contact and invoice fields from values stored in ServerAPI, binds the
 * inputs and pickers to WSInputParameter names, and fills the pickup-time picker with 15-minute
 * slots. Picker selections call HandleOrderTypeSelect and HandleDeliveryMethodSelect, which change
 * which areas are visible and which fields are required, then refresh the layout. On checkout, the
 * form is validated and the entered values are stored back into ServerAPI. PostCheckout then turns
 * the form and the cart list into a JSON string, and SendPostRequest opens a payment request
 * carrying it. Configuration flags read through the template indexer decide the fixed order type,
 * the required fields and whether pickup time is used.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Pelvedor.DataModel;
using Pelvedor.Logic;
using Pelvedor.Scripting;
using Pelvedor.Extensions;
using Android.Views;
using Pelvedor.DWExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;

namespace Pelvedor
{
	/// <summary>
	/// Checkout screen template. The two attributes tie it to a CMS type name and to the layout XML
	/// it renders from. It builds on CHOBaseTemplate, whose RenderControls, Validator, indexer and
	/// request helpers are used throughout.
	/// </summary>
	[MapCMSType("InternalCheckoutManual")]
	[MapCMSControl("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
	internal sealed class CHOManualTemplate : CHOBaseTemplate
	{
		#region Constants

		/// <summary>
		/// Keys under which contact and invoice values are kept in ServerAPI. RenderControls reads
		/// them to prefill the form, and HandleCheckoutButtonClick writes them back after a
		/// successful validation, so the next checkout starts with the last entered details.
		/// </summary>
		internal const string FirstNameKey = "Checkout_FirstName";
		internal const string LastNameKey = "Checkout_LastName";
		internal const string PhoneKey = "Checkout_Phone";
		internal const string EmailKey = "Checkout_Email";
		internal const string AddressLine1Key = "Checkout_InvoiceAddressLine1";
		internal const string AddressLine2Key = "Checkout_InvoiceAddressLine2";
		internal const string PostalCodeKey = "Checkout_InvoicePostal";
		internal const string CityKey = "Checkout_InvoiceCity";
		internal const string CountryKey = "Checkout_InvoiceCountry";

		#endregion

		#region Variables

		/// <summary>
		/// Layout areas that the Enable helpers and the delivery-method switch in RenderControls
		/// show or hide. Each one is looked up once by its layout id.
		/// </summary>
		private ControlProxy myPersonalArea;
		private ControlProxy myPersonalInfoArea;
		private ControlProxy myAlternativeArea;
		private ControlProxy myDeliveryArea;
		private ControlProxy myPickupArea;
		private ControlProxy myOrderTotalArea;
		private ControlProxy myInfoArea;
		private ControlProxy myAlternativeListArea;

		/// <summary>
		/// The first name through invoice country inputs are prefilled from ServerAPI. The alt
		/// inputs hold a second address that PostCheckout sends only for company orders whose
		/// delivery method is POST.
		/// </summary>
		private DWTextBox firstNameInput;
		private DWTextBox lastNameInput;
		private DWTextBox phoneInput;
		private DWTextBox emailInput;
		private DWTextBox commentInput;
		private DWTextBox invoiceLine1Input;
		private DWTextBox invoiceLine2Input;
		private DWTextBox invoicePostalInput;
		private DWTextBox invoiceCityInput;
		private DWTextBox invoiceCountryInput;
		private DWTextBox altAddressLine1;
		private DWTextBox altAddressLine2;
		private DWTextBox altPostal;
		private DWTextBox altCity;
		private DWTextBox altCountry;

		private DWWebView termsWeb;
		private DWLabel couponCodeInput;
		private DWButton checkoutButton;
		private DWButton loginButton;
		private DWPicker myIndividualCompanyPicker;
		private DWPicker myDeliveryMethodPicker;
		private DWPicker myPickupTimePicker;
		/// <summary>
		/// Created for each payment request in SendPostRequest and disposed in OnDestroy.
		/// </summary>
		private CheckoutProgressDialog paymentProgressDialog;

		#endregion

		public CHOManualTemplate()
		{
		}

		/// <summary>
		/// Constructor used by the Xamarin.Android runtime when it wraps an existing Java object.
		/// It only forwards the handle to the base class.
		/// </summary>
		public CHOManualTemplate(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		#region Overrides

		protected override void RenderControls()
		{
			base.RenderControls();

			// Set up proxies
			this.myPickupArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_PICKUPAREA");
			this.myPersonalArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_PERSONALAREA");
			this.myAlternativeArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_ALTERNATIVEAREA");
			this.myInfoArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_INFORMATION");
			this.myOrderTotalArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_ORDERTOTAL");
			this.myAlternativeListArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_ALTERNATIVE_LIST");
			this.myDeliveryArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_DELIVERYMETHODAREA");
			this.myPersonalInfoArea = this.BaseLayoutTemplate.GetControl<ControlProxy>("CHO_FILL_INFO_AREA");

			// web view event
			termsWeb = this.GetControl<DWWebView>("CHO_TERMSWEBVIEW");
			// The terms text from the template configuration is loaded as HTML into the web view.
			termsWeb.LoadHtml(this[CHOPropertyKey.KeyTermContent], false);

			this.loginButton = this.GetControl<DWButton>("CHO_LOGINBUTTON");
			this.loginButton.Click += this.LoginButton_Click;

			this.checkoutButton = this.GetControl<DWButton>("CHO_CHECKOUTBUTTON");
			this.checkoutButton.Click += this.HandleCheckoutButtonClick;

			// input controls
			this.firstNameInput = this.GetControl<DWTextBox>("CHO_FIRSTNAME");
			// Each prefilled field follows the same steps: read the stored value from ServerAPI
			// with null as the default, attach the parameter binding, then run Validate on the
			// current value so the control's validation state matches the prefilled text before
			// the user edits anything.
			this.firstNameInput.Value = FoundationFramework.Instance.ServerAPI.GetValue(FirstNameKey, null);
			this.firstNameInput.ParameterBinding = new WSInputParameter
			{
				Name = "FirstName",
				IsRequired = true
			};
			this.firstNameInput.Validate(TypeConverter.ToString(this.firstNameInput.Value));

			this.lastNameInput = this.GetControl<DWTextBox>("CHO_LASTNAME");
			this.lastNameInput.Value = FoundationFramework.Instance.ServerAPI.GetValue(LastNameKey, null);
			this.lastNameInput.ParameterBinding = new WSInputParameter
			{
				Name = "LastName",
				IsRequired = true
			};
			this.lastNameInput.Validate(TypeConverter.ToString(this.lastNameInput.Value));

			this.phoneInput = this.GetControl<DWTextBox>("CHO_PHONE");
			this.phoneInput.Value = FoundationFramework.Instance.ServerAPI.GetValue(PhoneKey, null);
			// Whether phone is required comes from configuration and is set both on the binding
			// and on the control. When it is optional, the localized "Undefined" text replaces the
			// layout's placeholder; otherwise the layout's own placeholder is kept.
			this.phoneInput.ParameterBinding = new WSInputParameter
			{
				Name = "PhoneNumber",
				IsRequired = this.PhoneIsRequired,
				DataTypeId = DM.DataTypeIds.Phone
			}; 
			this.phoneInput.IsRequired = this.PhoneIsRequired;
			this.phoneInput.SetPlaceHolder(this.phoneInput.IsRequired ? this.phoneInput.PlaceHolder : Texts.Current["Undefined"]);
			this.phoneInput.Validate(TypeConverter.ToString(this.phoneInput.Value));

			this.emailInput = this.GetControl<DWTextBox>("CHO_EMAIL");
			this.emailInput.Value = FoundationFramework.Instance.ServerAPI.GetValue(EmailKey, null);
			this.emailInput.ParameterBinding = new WSInputParameter
			{
				Name = "EmailAddress",
				IsRequired = true,
				DataTypeId = DM.DataTypeIds.Email
			};
			this.emailInput.Validate(TypeConverter.ToString(this.emailInput.Value));

			// The comment is not prefilled, not stored in ServerAPI and not validated here. It is
			// read only when PostCheckout builds the JSON. A required comment gets an empty
			// placeholder, and an optional one gets the "Undefined" text.
			this.commentInput = this.GetControl<DWTextBox>("CHO_COMMENT");
			this.commentInput.ParameterBinding = new WSInputParameter
			{
				Name = "Comment",
				IsRequired = this.CommentIsRequired
			};
			this.commentInput.IsRequired = this.CommentIsRequired;
			this.commentInput.SetPlaceHolder(this.commentInput.IsRequired ? string.Empty : Texts.Current["Undefined"]);

			this.invoiceLine1Input = this.GetControl<DWTextBox>("CHO_INVOICE_LINE_1");
			this.invoiceLine1Input.Value = FoundationFramework.Instance.ServerAPI.GetValue(AddressLine1Key, null);
			this.invoiceLine1Input.ParameterBinding = new WSInputParameter
			{
				Name = "InvoiceAddressLine1",
				IsRequired = true
			};
			this.invoiceLine1Input.Validate(TypeConverter.ToString(this.invoiceLine1Input.Value));

			this.invoiceLine2Input = this.GetControl<DWTextBox>("CHO_INVOICE_LINE_2");
			this.invoiceLine2Input.Value = FoundationFramework.Instance.ServerAPI.GetValue(AddressLine2Key, null);
			// The second invoice line is always bound as not required, whatever the configuration
			// says.
			this.invoiceLine2Input.ParameterBinding = new WSInputParameter
			{
				Name = "InvoiceAddressLine2",
				IsRequired = false
			};
			this.invoiceLine2Input.Validate(TypeConverter.ToString(this.invoiceLine2Input.Value));

			this.invoicePostalInput = this.GetControl<DWTextBox>("CHO_INVOICE_POSTAL");
			this.invoicePostalInput.Value = FoundationFramework.Instance.ServerAPI.GetValue(PostalCodeKey, null);
			this.invoicePostalInput.ParameterBinding = new WSInputParameter
			{
				Name = "InvoicePostal",
				IsRequired = this.PostalIsRequired
			};
			this.invoicePostalInput.IsRequired = this.PostalIsRequired;
			this.invoicePostalInput.SetPlaceHolder(this.invoicePostalInput.IsRequired ? string.Empty : Texts.Current["Undefined"]);
			this.invoicePostalInput.Validate(TypeConverter.ToString(this.invoicePostalInput.Value));

			this.invoiceCityInput = this.GetControl<DWTextBox>("CHO_INVOICE_CITY");
			this.invoiceCityInput.Value = FoundationFramework.Instance.ServerAPI.GetValue(CityKey, null);
			this.invoiceCityInput.ParameterBinding = new WSInputParameter
			{
				Name = "InvoiceCity",
				IsRequired = true
			};
			this.invoiceCityInput.Validate(TypeConverter.ToString(this.invoiceCityInput.Value));

			this.invoiceCountryInput = this.GetControl<DWTextBox>("CHO_INVOICE_COUNTRY");
			this.invoiceCountryInput.Value = FoundationFramework.Instance.ServerAPI.GetValue(CountryKey, null);
			this.invoiceCountryInput.ParameterBinding = new WSInputParameter
			{
				Name = "InvoiceCountry",
				IsRequired = this.CountryIsRequired
			};
			this.invoiceCountryInput.IsRequired = this.CountryIsRequired;
			this.invoiceCountryInput.SetPlaceHolder(this.invoiceCountryInput.IsRequired ? string.Empty : Texts.Current["Undefined"]);
			this.invoiceCountryInput.Validate(TypeConverter.ToString(this.invoiceCountryInput.Value));

			// alternative address
			this.altAddressLine1 = this.GetControl<DWTextBox>("CHO_ALT_LINE_1");
			// The alternative address inputs start out optional. EnableAlternativeInformation
			// makes them required when POST delivery is chosen. Their binding names are the same
			// property names that PostCheckout uses for these values in the JSON.
			this.altAddressLine1.ParameterBinding = new WSInputParameter
			{
				Name = "Checkout_InvoicePhoneNumber",
				IsRequired = false
			};

			this.altAddressLine2 = this.GetControl<DWTextBox>("CHO_ALT_LINE_2");
			this.altAddressLine2.ParameterBinding = new WSInputParameter
			{
				Name = "Checkout_InvoiceEmail",
				IsRequired = false
			};

			this.altPostal = this.GetControl<DWTextBox>("CHO_ALT_POSTAL");
			// The postal and country placeholders follow the same configuration flags as the
			// invoice fields, even though these fields stay optional until
			// EnableAlternativeInformation runs.
			this.altPostal.SetPlaceHolder(this.PostalIsRequired ? string.Empty : Texts.Current["Undefined"]);
			this.altPostal.ParameterBinding = new WSInputParameter
			{
				Name = "Checkout_InvoiceAddressLine3",
				IsRequired = false
			};

			this.altCity = this.GetControl<DWTextBox>("CHO_ALT_CITY");
			this.altCity.ParameterBinding = new WSInputParameter
			{
				Name = "Checkout_InvoiceAddressLine4",
				IsRequired = false
			};

			this.altCountry = this.GetControl<DWTextBox>("CHO_ALT_COUNTRY");
			this.altCountry.SetPlaceHolder(this.CountryIsRequired ? string.Empty : Texts.Current["Undefined"]);
			this.altCountry.ParameterBinding = new WSInputParameter
			{
				Name = "Checkout_InvoiceAddressLine5",
				IsRequired = false
			};

			// The coupon code is a label rather than a text box and is bound as optional.
			// PostCheckout reads its value as CouponCode.
			this.couponCodeInput = this.GetControl<DWLabel>("CHO_COUPONCODE");
			this.couponCodeInput.ParameterBinding = new WSInputParameter
			{
				Name = "CouponCode",
				IsRequired = false
			};

			// picker events:
			this.myIndividualCompanyPicker = this.GetControl<DWPicker>("CHO_INDIVIDUAL_COMPANY");
			// Selecting an entry switches the form between the individual and company layouts
			// through HandleIndividualCompanySelect.
			this.myIndividualCompanyPicker.OnSelect = this.HandleIndividualCompanySelect;
			this.myIndividualCompanyPicker.ParameterBinding = new WSInputParameter
			{
				Name = "CustomerTab",
				IsRequired = true
			};

			this.myDeliveryMethodPicker = this.GetControl<DWPicker>("CHO_METHOD");
			// Selecting POST here shows the alternative address area and makes it required; any
			// other choice hides it.
			this.myDeliveryMethodPicker.OnSelect = this.HandleDeliveryMethodSelect;
			this.myDeliveryMethodPicker.ParameterBinding = new WSInputParameter
			{
				Name = "CHO_METHOD",
				IsRequired = true
			};

			this.myPickupTimePicker = this.GetControl<DWPicker>("CHO_PICKUP_TIME");
			this.myPickupTimePicker.ParameterBinding = new WSInputParameter
			{
				Name = "CHO_PICKUP_TIME",
				IsRequired = true
			};

			#region Pickup time
			// handling picker (pickup method) INTERVAL is 15 min
			var pickUpIntervals = new List<object>();

			// Pickup slots start at the current time rounded up to the next quarter hour. They
			// continue every 15 minutes while the last slot is before now plus six hours, so the
			// final slot can pass that limit. Example: at 10:07 the list runs 10:15, 10:30 …
			// 16:00, and 16:15 is also added because 16:00 is before 16:07, giving 25 entries.
			var x = RoundUp(DateTime.Now, TimeSpan.FromMinutes(15));
			var end = DateTime.Now.AddHours(6);
			pickUpIntervals.Add(x);
			while (x < end)
			{
				x = x.AddMinutes(15);
				pickUpIntervals.Add(x);
			}

			this.myPickupTimePicker.SetItems(pickUpIntervals);
			#endregion

			// DeliveryMethod 2 or 3 fixes the order type to individual or company and hides the
			// delivery-method area. Any other value leaves the choice to the individual/company
			// picker, which is then made required. PostCheckout applies the same 2/3 mapping when
			// it reads the order type.
			switch (this.DeliveryMethod)
			{
				case 2:
					this.myDeliveryArea.Visible = false;
					this.HandleOrderTypeSelect(OrderType.Individual);
					break;
				case 3:
					this.myDeliveryArea.Visible = false;
					this.HandleOrderTypeSelect(OrderType.Company);
					break;
				default:
					this.myAlternativeArea.Visible = true;
					myIndividualCompanyPicker.IsRequired = true;
					break;
			}

			// For an authorized user, the personal area is hidden and the contact fields are
			// filled from the account. An anonymous user sees the personal area only when user
			// login is enabled in the configuration.
			if(FoundationFramework.Instance.ServerAPI.IsAuthorized(DM.AuthorizationLevel.Authorized))
			{
				this.myPersonalArea.Visible = false;
				this.SetCustomerInfo();
			}
			else
			{
				if (!FoundationFramework.Instance.ServerAPI.Configuration.IsUserLoginEnabled)
				{
					this.myPersonalArea.Visible = false;
				}
			}
		}

		/// <summary>
		/// Rounds up to the next multiple of d counted from tick zero; a value already on a
		/// multiple comes back unchanged. Example with 15 minutes: 10:07 becomes 10:15, and 10:15
		/// stays 10:15. The result is built from ticks alone, so its Kind is Unspecified.
		/// </summary>
		private DateTime RoundUp(DateTime dt, TimeSpan d)
		{
			return new DateTime((dt.Ticks + d.Ticks - 1) / d.Ticks * d.Ticks);
		}

		/// <summary>
		/// Only a Tuple&lt;string,string&gt; whose Item2 equals the string form of
		/// CO_IND_COMP.COMPANY selects the company layout. Any other selection, including null or
		/// another type, falls through to the individual layout.
		/// </summary>
		private void HandleIndividualCompanySelect(object obj)
		{
			if (obj is Tuple<string, string> item)
			{
				if (TypeConverter.ToString(item.Item2) == CO_IND_COMP.COMPANY.ToString())
				{
					HandleOrderTypeSelect(OrderType.Company);
					return;
				}
			}

			HandleOrderTypeSelect(OrderType.Individual);
		}

		/// <summary>
		/// Company: pickup time is not required and the order-total area is hidden, the invoice
		/// address is required, and the delivery-method area is shown with its picker required.
		/// Individual: the pickup and invoice requirements follow configuration, the delivery area
		/// is hidden, and its picker selection is cleared. OrderType.None changes nothing except
		/// triggering the refresh.
		/// </summary>
		private void HandleOrderTypeSelect(OrderType type)
		{
			if (type == OrderType.Company)
			{
				EnablePickupTime(false);
				EnableMemberInformation(true);
				EnableOrderTypeInformation(true);
			}
			else if (type == OrderType.Individual)
			{
				EnablePickupTime(this.PickupTimeEnabled);
				EnableMemberInformation(this.MemberInformationEnabled);
				EnableOrderTypeInformation(false);
				myDeliveryMethodPicker.SelectedItem = null;
			}

			this.BaseLayoutTemplate.Refresh();
		}

		/// <summary>
		/// Only the POST choice shows the alternative address and makes it required. Any other or
		/// empty selection hides it and drops the requirement, and then the layout is refreshed.
		/// </summary>
		private void HandleDeliveryMethodSelect(object obj)
		{
			if (obj is Tuple<string, string> item && TypeConverter.ToString(item.Item2) == CO_DELIVERY.POST.ToString())
			{
				EnableAlternativeInformation(true);
			}
			else
			{
				EnableAlternativeInformation(false);
			}

			this.BaseLayoutTemplate.Refresh();
		}

		/// <summary>
		/// Switching the order-type section on or off always turns the alternative address off, so
		/// it comes back only after a new POST selection.
		/// </summary>
		private void EnableOrderTypeInformation(bool value)
		{
			this.myDeliveryArea.Visible = value;
			this.myDeliveryMethodPicker.IsRequired = value;
			this.EnableAlternativeInformation(false);
		}

		/// <summary>
		/// Postal and country become required only when the section is on and the matching
		/// configuration flag is set. The other two fields are required whenever the section is on.
		/// Visibility is controlled through myPersonalInfoArea.
		/// </summary>
		private void EnableAlternativeInformation(bool value)
		{
			this.altAddressLine1.IsRequired = value;
			this.altPostal.IsRequired = value ? this.PostalIsRequired : false;
			this.altCity.IsRequired = value;
			this.altCountry.IsRequired = value ? this.CountryIsRequired : false;
			this.myPersonalInfoArea.Visible = value;
		}

		/// <summary>
		/// Uses the same rule as the alternative address: invoice postal and country also depend on
		/// their configuration flags. Visibility is controlled through myAlternativeListArea.
		/// </summary>
		private void EnableMemberInformation(bool value)
		{
			this.invoiceLine1Input.IsRequired = value;
			this.invoicePostalInput.IsRequired = value ? this.PostalIsRequired : false;
			this.invoiceCityInput.IsRequired = value;
			this.invoiceCountryInput.IsRequired = value ? this.CountryIsRequired : false;
			this.myAlternativeListArea.Visible = value;
		}

		/// <summary>
		/// The pickup picker's requirement and the order-total area's visibility always change
		/// together.
		/// </summary>
		private void EnablePickupTime(bool value)
		{
			this.myPickupTimePicker.IsRequired = value;
			this.myOrderTotalArea.Visible = value;
		}

		/// <summary>
		/// Reads the configured delivery method as an integer, using the string form of
		/// CO_IND_COMP.COMPANY as the OrDefault fallback. Only the values 2 and 3 get special
		/// handling, in RenderControls and in PostCheckout.
		/// </summary>
		private int DeliveryMethod
		{
			get
			{
				return TypeConverter.ToInt32(this[CHOPropertyKey.KeyDeliveryMethod].OrDefault(CO_IND_COMP.COMPANY.ToString()));
			}
		}

		/// <summary>
		/// The configuration flags below are read through the template indexer with OrDefault
		/// fallbacks. Member information, phone, postal and country default to false; comment and
		/// pickup time default to true.
		/// </summary>
		private bool MemberInformationEnabled
		{
			get
			{
				return TypeConverter.ToBoolean(this[CHOPropertyKey.KeyMemberInformation].OrDefault(bool.FalseString));
			}
		}

		private bool PhoneIsRequired
		{
			get
			{
				return TypeConverter.ToBoolean(this[CHOPropertyKey.KeyPhoneRequired].OrDefault(bool.FalseString));
			}
		}

		private bool CommentIsRequired
		{
			get
			{
				return TypeConverter.ToBoolean(this[CHOPropertyKey.KeyCommentRequired].OrDefault(bool.TrueString));
			}
		}

		private bool PostalIsRequired
		{
			get
			{
				return TypeConverter.ToBoolean(this[CHOPropertyKey.KeyPostalRequired].OrDefault(bool.FalseString));
			}
		}

		private bool CountryIsRequired
		{
			get
			{
				return TypeConverter.ToBoolean(this[CHOPropertyKey.KeyCountryRequired].OrDefault(bool.FalseString));
			}
		}

		private bool PickupTimeEnabled
		{
			get
			{
				return TypeConverter.ToBoolean(this[CHOPropertyKey.KeyPickupTime].OrDefault(bool.TrueString));
			}
		}
		#endregion

		/// <summary>
		/// Converts the individual/company picker's value to an integer and casts it to OrderType
		/// without a range check. PostCheckout overrides the result when DeliveryMethod is 2 or 3.
		/// </summary>
		private OrderType GetOrderTypeEnum()
		{
			return (OrderType)TypeConverter.ToInt32(TypeConverter.ToString(this.myIndividualCompanyPicker.GetValue()).OrDefault(string.Empty));
		}

		/// <summary>
		/// If validation fails, the click ends through Complete with the localized message and
		/// nothing is stored. On success, the contact and invoice values are stored in ServerAPI
		/// before the JSON is built, so they are kept even if building or sending later fails.
		/// </summary>
		private void HandleCheckoutButtonClick(object sender, EventArgs e)
		{
			if (!this.Validator.Validate())
			{
				Complete(string.Empty, Texts.Current["ValidationFailedMessage"], null, null);
				return;
			}

			FoundationFramework.Instance.ServerAPI.SetValue(FirstNameKey, this.firstNameInput.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(LastNameKey, this.lastNameInput.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(PhoneKey, this.phoneInput.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(EmailKey, this.emailInput.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(AddressLine1Key, this.invoiceLine1Input.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(AddressLine2Key, this.invoiceLine2Input.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(PostalCodeKey, this.invoicePostalInput.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(CityKey, this.invoiceCityInput.GetValue());
			FoundationFramework.Instance.ServerAPI.SetValue(CountryKey, this.invoiceCountryInput.GetValue());

			// The activity indicator is hidden on both paths. SendPostRequest is reached only when
			// PostCheckout returns a non-empty string; an empty string means an exception was
			// caught there.
			this.ShowActivityIndicator(null);
			this.BaseLayoutTemplate.Refresh();

			var jsonData = this.PostCheckout();
			if (!string.IsNullOrEmpty(jsonData))
			{
				this.HideActivityIndicator();
				this.SendPostRequest(jsonData);
				return;
			}
			this.HideActivityIndicator();
		}

		/// <summary>
		/// Builds the payload in stages: contact fields and order data, then PickupTime, the
		/// invoice block, the alternative address block, the cart items and, for company orders,
		/// MemberEmail. Every property except MemberEmail is added on each run, so the key set is
		/// stable. Any exception is shown through SafeShowDebug and results in an empty string.
		/// </summary>
		protected string PostCheckout()
		{
			try
			{
				JValue invoiceLine1 = null, invoiceLine2 = null, invoicePostal = null, invoiceCity = null, invoiceCountry = null,
					altLine1 = null, altLine2 = null, altPostalCode = null, altCityName = null, altCountryName = null;

				OrderType type = this.GetOrderTypeEnum();
				int deliveryMethod = this.DeliveryMethod;
				// Fixed delivery methods override whatever the picker holds, matching the layout
				// chosen in RenderControls.
				if (deliveryMethod == 2)
				{
					type = OrderType.Individual;
				}
				if (deliveryMethod == 3)
				{
					type = OrderType.Company;
				}

				// DeliveryDate takes the local clock's ticks and labels them UTC without
				// converting them. CustomerTab carries the order type's numeric value: 0 for
				// individual, 1 for company.
				var jObject = new JObject(
					new JProperty("FirstName", new JValue(TypeConverter.ToString(this.firstNameInput.GetValue()))),
					new JProperty("LastName", new JValue(TypeConverter.ToString(this.lastNameInput.GetValue()))),
					new JProperty("PhoneNumber", new JValue(TypeConverter.ToString(this.phoneInput.GetValue()))),
					new JProperty("EmailAddress", new JValue(TypeConverter.ToString(this.emailInput.GetValue()))),
					new JProperty("Comment", new JValue(TypeConverter.ToString(this.commentInput.GetValue()))),
					new JProperty("CouponCode", new JValue(TypeConverter.ToString(this.couponCodeInput.GetValue()))),

					new JProperty("CustomerTab", new JValue((int)type)),
					new JProperty("AccountId", new JValue(FoundationFramework.Instance.ServerAPI.Configuration.ApplicationUserInstance.AccountId)),

					new JProperty("CultureInfo", new JValue(Texts.Current)),
					new JProperty("DeliveryDate", new JValue(new DateTime(DateTime.Now.Ticks, DateTimeKind.Utc))));

				DateTime? pickupTime = TypeConverter.ToNullableDateTime(this.myPickupTimePicker.SelectedItem);

				// PickupTime is always present. It holds the selected slot, relabelled as UTC in
				// the same way, only for individual orders with pickup enabled and a slot
				// selected; otherwise it is an empty string.
				if (this.PickupTimeEnabled && type == OrderType.Individual)
				{
					if (pickupTime != null)
					{
						jObject.Add(new JProperty("PickupTime", new JValue(new DateTime(pickupTime.Value.Ticks, DateTimeKind.Utc))));
					}
					else
					{
						jObject.Add(new JProperty("PickupTime", ""));
					}
				}
				else
				{
					jObject.Add(new JProperty("PickupTime", ""));
				}

				// The invoice fields carry the entered values for company orders or when member
				// information is enabled, and empty strings otherwise.
				if(type == OrderType.Company || this.MemberInformationEnabled)
				{
					invoiceLine1 = new JValue(TypeConverter.ToString(this.invoiceLine1Input.GetValue()));
					invoiceLine2 = new JValue(TypeConverter.ToString(this.invoiceLine2Input.GetValue()));
					invoicePostal = new JValue(TypeConverter.ToString(this.invoicePostalInput.GetValue()));
					invoiceCity = new JValue(TypeConverter.ToString(this.invoiceCityInput.GetValue()));
					invoiceCountry = new JValue(TypeConverter.ToString(this.invoiceCountryInput.GetValue()));
				}
				else
				{
					invoiceLine1 = new JValue("");
					invoiceLine2 = new JValue("");
					invoicePostal = new JValue("");
					invoiceCity = new JValue("");
					invoiceCountry = new JValue("");
				}

				jObject.Add(new JProperty("InvoiceAddressLine1", invoiceLine1));
				jObject.Add(new JProperty("InvoiceAddressLine2", invoiceLine2));
				jObject.Add(new JProperty("InvoicePostal", invoicePostal));
				jObject.Add(new JProperty("InvoiceCity", invoiceCity));
				jObject.Add(new JProperty("InvoiceCountry", invoiceCountry));

				// The alternative-address values are empty strings for individual orders. Any type
				// other than individual or company leaves them at their initial null.
				if (type == OrderType.Individual)
				{
					altLine1 = new JValue("");
					altLine2 = new JValue("");
					altPostalCode = new JValue("");
					altCityName = new JValue("");
					altCountryName = new JValue("");
				}
				else if (type == OrderType.Company)
				{
					// For company orders with POST delivery the separate delivery address is sent.
					// For any other method the invoice address is copied into the delivery fields.
					// The picker value and CO_DELIVERY.POST.ToString() are both lower-cased before
					// the comparison.
					if (TypeConverter.ToString(this.myDeliveryMethodPicker.GetValue()).ToLowerInvariant() == CO_DELIVERY.POST.ToString().ToLowerInvariant())
					{
						altLine1 = new JValue(TypeConverter.ToString(this.altAddressLine1.GetValue()));
						altLine2 = new JValue(TypeConverter.ToString(this.altAddressLine2.GetValue()));
						altPostalCode = new JValue(TypeConverter.ToString(this.altPostal.GetValue()));
						altCityName = new JValue(TypeConverter.ToString(this.altCity.GetValue()));
						altCountryName = new JValue(TypeConverter.ToString(this.altCountry.GetValue()));
					}
					else
					{
						altLine1 = new JValue(TypeConverter.ToString(this.invoiceLine1Input.GetValue()));
						altLine2 = new JValue(TypeConverter.ToString(this.invoiceLine2Input.GetValue()));
						altPostalCode = new JValue(TypeConverter.ToString(this.invoicePostalInput.GetValue()));
						altCityName = new JValue(TypeConverter.ToString(this.invoiceCityInput.GetValue()));
						altCountryName = new JValue(TypeConverter.ToString(this.invoiceCountryInput.GetValue()));
					}
				}

				// These property names match the ParameterBinding names set on the alt inputs in
				// RenderControls.
				jObject.Add(new JProperty("Checkout_InvoicePhoneNumber", altLine1));
				jObject.Add(new JProperty("Checkout_InvoiceEmail", altLine2));
				jObject.Add(new JProperty("Checkout_InvoiceAddressLine3", altPostalCode));
				jObject.Add(new JProperty("Checkout_InvoiceAddressLine4", altCityName));
				jObject.Add(new JProperty("Checkout_InvoiceAddressLine5", altCountryName));

				// Each cart entry becomes ItemId, Quantity and ChoiceId, with OrDefault supplying
				// CBConstants.DefaultItemId for the item name. Quantity is formatted with the
				// current culture and then any comma is replaced by a dot, so a culture that
				// writes 1.5 as "1,5" still sends "1.5". Without a CartList, the supplied empty
				// list gives an empty OrderItems array.
				var cartItems = new JArray();
				foreach (var item in this.ApplicationItem.GetValue<List<CMSListContent>>("CartList", new List<CMSListContent>()))
				{
					cartItems.Add(new JObject(
						new JProperty("ItemId", item.Name.OrDefault(CBConstants.DefaultItemId)),
						new JProperty("Quantity", TypeConverter.ToDouble(item[CBCartContentKey.Quantity]).ToString().Replace(',', '.')),
						new JProperty("ChoiceId", TypeConverter.ToString(item[CBCartContentKey.ChoiceId]))));
				}

				jObject.Add(new JProperty("OrderItems", cartItems));
				if (type == OrderType.Company)
				{
					// MemberEmail comes from the ApplicationItem arguments under EmailAddress, not
					// from the email input.
					jObject.Add(new JProperty("MemberEmail", ApplicationItem.Arguments["EmailAddress"]));
				}

				// The indented form goes to SafeShowDebug; the compact form is the one returned
				// and sent.
				MessageBox.SafeShowDebug(jObject.ToString(Formatting.Indented));

				return jObject.ToString(Formatting.None);
			}
			catch (Exception exception)
			{
				MessageBox.SafeShowDebug(exception);
			}

			return string.Empty;
		}

		private void SendPostRequest(string jsonData)
		{
			// Opens a CHOPaymentTemplate request for the localized "url" text with no extra
			// key/value pairs and no parent. It carries the JSON under PostResultContent, the
			// caller's ResultCallback argument, and the cart total under CBConstants.KeyPrice.
			var request = this.ApplicationItem.CreateRequest(Texts.Current["url"], typeof(CHOPaymentTemplate), new KeyValuePair<string, string>[0]);
			request.SetParent(null);
			request[PostResultContent] = jsonData;
			request.SetValue("ResultCallback", this.ApplicationItem.Arguments["ResultCallback"]);

			var cartSumm = CBFoundation.GetCartCompleteSumm(this.ApplicationItem.GetValue<List<CMSListContent>>("CartList", new List<CMSListContent>()));
			request.SetValue(CBConstants.KeyPrice, cartSumm);

			this.paymentProgressDialog = new CheckoutProgressDialog(this.Activity);
			// Cancelling the progress dialog cancels this template through StopPayment.
			this.paymentProgressDialog.Canceled += StopPayment;
			this.OpenRequestInternal(request, true);
		}

		/// <summary>
		/// Declared async void because it is an event handler. The indicator is hidden once the
		/// authorization call returns, whether it succeeded or not. Only success hides the personal
		/// area, fills the contact fields and refreshes the layout.
		/// </summary>
		private async void LoginButton_Click(object sender, EventArgs e)
		{
			this.ShowActivityIndicator(null);

			if(await FoundationFramework.Instance.ServerAPI.AuthorizeApplicationUser(DM.AuthorizationLevel.Authorized, true, "Checkout"))
			{
				//Logged in
				myPersonalArea.Visible = false;
				this.SetCustomerInfo();

				this.BaseLayoutTemplate.Refresh();
			}

			this.HideActivityIndicator();
		}

		/// <summary>
		/// Splits the account's FullName on single spaces. The first word becomes the first name,
		/// and the rest, joined again with spaces, becomes the last name. Example: "First Middle
		/// Last" gives "First" and "Middle Last"; a one-word name leaves the last name empty. Each
		/// field is validated right after it is set, as in RenderControls. With no user, nothing
		/// changes.
		/// </summary>
		private void SetCustomerInfo()
		{
			var user = FoundationFramework.Instance.ServerAPI.Configuration.ApplicationUserInstance;

			if (user != null)
			{
				var names = user.FullName.Split(' ');

                string firstName = string.Empty;
                string lastName = string.Empty;

                if (names.Length > 1)
                {
                    firstName = names[0];
                    lastName = string.Join(" ", names.Skip(1).ToArray());
                }
                else if (names.Length == 1)
                {
                    firstName = names[0];
                }
                else
                {
                    firstName = user.FullName;
                }

                this.firstNameInput.Value = firstName;
                this.firstNameInput.Validate(TypeConverter.ToString(this.firstNameInput.Value));

                this.lastNameInput.Value = lastName;
                this.lastNameInput.Validate(TypeConverter.ToString(this.lastNameInput.Value));

                this.emailInput.Value = user.EmailAddress;
                this.emailInput.Validate(user.EmailAddress);

                this.phoneInput.Value = user.PhoneNumber;
                this.phoneInput.Validate(user.PhoneNumber);
			}
		}

		/// <summary>
		/// Disposes the progress dialog before the base teardown and clears the field so the same
		/// dialog is not disposed again.
		/// </summary>
		public override void OnDestroy()
		{
			if (this.paymentProgressDialog != null)
			{
				this.paymentProgressDialog.Dispose();
				this.paymentProgressDialog = null;
			}

			base.OnDestroy();
		}

		private void StopPayment(object sender, EventArgs e)
		{
			this.Cancel();
		}

		/// <summary>
		/// These numeric values are what CustomerTab sends and what GetOrderTypeEnum casts from the
		/// picker value. None matches no type-specific branch in HandleOrderTypeSelect or
		/// PostCheckout.
		/// </summary>
		internal enum OrderType : int
		{
			None = -1,
			Individual = 0,
			Company = 1,
		}
	}
}

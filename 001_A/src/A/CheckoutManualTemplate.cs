/*
 * Builds and drives a manual checkout form. AMSetupControls looks up the panels and inputs,
 * prefills contact and invoice fields from stored values or the logged-in account, binds each
 * input to a named order parameter, and sets which sections are visible and required from template
 * settings. Choosing a fulfillment or billing option shows or hides the delivery-time,
 * invoice-address, billing-choice and alternative-address sections through small setter methods,
 * each of which changes visibility and required flags together. On checkout the form is validated,
 * the entered values are passed to MRT.HRT.V.JJ, BuildOrderPayload turns the form and cart into a
 * JSON order, and SubmitOrder sends it as a child request item whose completion finishes the
 * screen. The panel and input fields are assigned only in AMSetupControls, so every handler
 * depends on that method having run first.
 */
using JD = Pelvedor.Environment;
using MitaDex;
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Android.Runtime;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using JValue = Newtonsoft.Json.Linq.JValue;
	using Pelvedor;
	using Pelvedor.DataModel;
	using Pelvedor.Scripting;

	[FLJ("InternalCheckoutManual")]
	[YLJ("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
	internal sealed class CheckoutManualTemplate : PN
	{
		internal const string FirstNameKey = "Checkout_FirstName";
		internal const string LastNameKey = "Checkout_LastName";
		internal const string PhoneKey = "Checkout_Phone";
		internal const string EmailKey = "Checkout_Email";
		internal const string InvoiceAddressLine1Key = "Checkout_InvoiceAddressLine1";
		internal const string InvoiceAddressLine2Key = "Checkout_InvoiceAddressLine2";
		internal const string InvoicePostalKey = "Checkout_InvoicePostal";
		internal const string InvoiceCityKey = "Checkout_InvoiceCity";
		internal const string InvoiceCountryKey = "Checkout_InvoiceCountry";

		/// <summary>
		/// Section containers looked up in AMSetupControls; the setter methods below change their
		/// Visible flags to show or hide whole parts of the form.
		/// </summary>
		private ControlProxy loginPanel;
		private ControlProxy invoiceAddressPanel;
		private ControlProxy fulfillmentPanel;
		private ControlProxy alternativeAddressPanel;
		private ControlProxy infoPanel;
		private ControlProxy billingChoicePanel;
		private ControlProxy detailsPanel;
		private ControlProxy deliveryTimePanel;
		/// <summary>
		/// The contact and invoice inputs are prefilled at setup and read again by
		/// OnCheckoutClicked and BuildOrderPayload; the alternative inputs are read only when
		/// delivery is chosen together with the alternative billing option.
		/// </summary>
		private DWTextField firstNameInput;
		private DWTextField lastNameInput;
		private DWTextField phoneInput;
		private DWTextField emailInput;
		private DWTextField promotionCodeInput;
		private DWTextField addressLine1Input;
		private DWTextField addressLine2Input;
		private DWTextField postalCodeInput;
		private DWTextField cityInput;
		private DWTextField countryInput;
		private DWTextField alternativeAddressLine1Input;
		private DWTextField alternativeAddressLine2Input;
		private DWTextField alternativePostalCodeInput;
		private DWTextField alternativeCityInput;
		private DWTextField alternativeCountryInput;
		private DWWebView headerWebView;
		private AE commentInput;
		private DWButton checkoutButton;
		private DWButton loginButton;
		private NF fulfillmentSelector;
		private NF billingAddressSelector;
		private NF deliveryTimeSelector;
		/// <summary>
		/// Kept in a field so that OnDestroy can dispose the handler that SubmitOrder creates.
		/// </summary>
		private ODJ orderResultHandler;

		public CheckoutManualTemplate()
		{
		}

		/// <summary>
		/// Standard Xamarin.Android constructor that lets the runtime create the managed wrapper
		/// for an existing Java instance.
		/// </summary>
		public CheckoutManualTemplate(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			infoPanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(519505));
			loginPanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(519530));
			fulfillmentPanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(519569));
			detailsPanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(519610));
			deliveryTimePanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(519631));
			invoiceAddressPanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(519684));
			billingChoicePanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(518237));
			alternativeAddressPanel = BaseLayoutTemplate.WJ<ControlProxy>(BWU.J(519705));

			headerWebView = this.FindControl<DWWebView>(BWU.J(196496));
			headerWebView.LoadHtml(this[BWU.J(167609)], false);

			loginButton = this.FindControl<DWButton>(BWU.J(519742));
			loginButton.QI += OnLoginClicked;

			checkoutButton = this.FindControl<DWButton>(BWU.J(519781));
			checkoutButton.QI += OnCheckoutClicked;

			firstNameInput = this.FindControl<DWTextField>(BWU.J(519794));
			// Each prefilled field follows the same three steps: an initial value from MRT.HRT.V.R
			// under a per-field key with null as the fallback, a WSInputParameter that names the
			// order parameter the field feeds, and then LKT with the value converted by
			// Global.DBString.
			firstNameInput.Value = MRT.HRT.V.R(BWU.J(519819), (object)null);
			firstNameInput.ParameterBinding = new WSInputParameter { Name = BWU.J(517562), IsRequired = true };
			firstNameInput.LKT(Global.DBString(firstNameInput.Value));

			lastNameInput = this.FindControl<DWTextField>(BWU.J(519856));
			lastNameInput.Value = MRT.HRT.V.R(BWU.J(519879), (object)null);
			lastNameInput.ParameterBinding = new WSInputParameter { Name = BWU.J(517581), IsRequired = true };
			lastNameInput.LKT(Global.DBString(lastNameInput.Value));

			phoneInput = this.FindControl<DWTextField>(BWU.J(181339));
			phoneInput.Value = MRT.HRT.V.R(BWU.J(519914), (object)null);
			// Phone, promotion code, postal code and country take their required flag from
			// template settings. The flag is set on both the parameter binding and the control,
			// and it decides which argument is passed to OKT.
			phoneInput.ParameterBinding = new WSInputParameter { Name = BWU.J(83991), IsRequired = IsPhoneRequired(), DataTypeId = JD.DataTypes.Phone };
			phoneInput.IsRequired = IsPhoneRequired();
			phoneInput.OKT(phoneInput.IsRequired ? phoneInput.YKT : IZT.U[BWU.J(322326)]);
			phoneInput.LKT(Global.DBString(phoneInput.Value));

			emailInput = this.FindControl<DWTextField>(BWU.J(181264));
			emailInput.Value = MRT.HRT.V.R(BWU.J(519943), (object)null);
			emailInput.ParameterBinding = new WSInputParameter { Name = BWU.J(83883), IsRequired = true, DataTypeId = JD.DataTypes.Email };
			emailInput.LKT(Global.DBString(emailInput.Value));

			promotionCodeInput = this.FindControl<DWTextField>(BWU.J(519972));
			promotionCodeInput.ParameterBinding = new WSInputParameter { Name = BWU.J(150378), IsRequired = IsPromotionCodeRequired() };
			promotionCodeInput.IsRequired = IsPromotionCodeRequired();
			promotionCodeInput.OKT(promotionCodeInput.IsRequired ? "" : IZT.U[BWU.J(322326)]);

			addressLine1Input = this.FindControl<DWTextField>(BWU.J(520001));
			addressLine1Input.Value = MRT.HRT.V.R(BWU.J(520032), (object)null);
			addressLine1Input.ParameterBinding = new WSInputParameter { Name = BWU.J(517643), IsRequired = true };
			addressLine1Input.LKT(Global.DBString(addressLine1Input.Value));

			addressLine2Input = this.FindControl<DWTextField>(BWU.J(520089));
			addressLine2Input.Value = MRT.HRT.V.R(BWU.J(520120), (object)null);
			addressLine2Input.ParameterBinding = new WSInputParameter { Name = BWU.J(517705), IsRequired = false };
			addressLine2Input.LKT(Global.DBString(addressLine2Input.Value));

			postalCodeInput = this.FindControl<DWTextField>(BWU.J(520177));
			postalCodeInput.Value = MRT.HRT.V.R(BWU.J(520204), (object)null);
			postalCodeInput.ParameterBinding = new WSInputParameter { Name = BWU.J(517771), IsRequired = IsPostalCodeRequired() };
			postalCodeInput.IsRequired = IsPostalCodeRequired();
			postalCodeInput.OKT(postalCodeInput.IsRequired ? "" : IZT.U[BWU.J(322326)]);
			postalCodeInput.LKT(Global.DBString(postalCodeInput.Value));

			cityInput = this.FindControl<DWTextField>(BWU.J(520249));
			cityInput.Value = MRT.HRT.V.R(BWU.J(520264), (object)null);
			cityInput.ParameterBinding = new WSInputParameter { Name = BWU.J(517784), IsRequired = true };
			cityInput.LKT(Global.DBString(cityInput.Value));

			countryInput = this.FindControl<DWTextField>(BWU.J(520305));
			countryInput.Value = MRT.HRT.V.R(BWU.J(520326), (object)null);
			countryInput.ParameterBinding = new WSInputParameter { Name = BWU.J(243474), IsRequired = IsCountryRequired() };
			countryInput.IsRequired = IsCountryRequired();
			countryInput.OKT(countryInput.IsRequired ? "" : IZT.U[BWU.J(322326)]);
			countryInput.LKT(Global.DBString(countryInput.Value));

			// The alternative address inputs start with no value, and their bindings have
			// IsRequired = false; SetAlternativeAddressRequired sets the control flags later.
			alternativeAddressLine1Input = this.FindControl<DWTextField>(BWU.J(520373));
			alternativeAddressLine1Input.ParameterBinding = new WSInputParameter { Name = BWU.J(517828), IsRequired = false };

			alternativeAddressLine2Input = this.FindControl<DWTextField>(BWU.J(520420));
			alternativeAddressLine2Input.ParameterBinding = new WSInputParameter { Name = BWU.J(518031), IsRequired = false };

			alternativePostalCodeInput = this.FindControl<DWTextField>(BWU.J(520467));
			// The alternative postal code and country choose their OKT argument from the same
			// template settings as the invoice fields, although their required flags are set only
			// when the alternative address is shown.
			alternativePostalCodeInput.OKT(IsPostalCodeRequired() ? "" : IZT.U[BWU.J(322326)]);
			alternativePostalCodeInput.ParameterBinding = new WSInputParameter { Name = BWU.J(518115), IsRequired = false };

			alternativeCityInput = this.FindControl<DWTextField>(BWU.J(520510));
			alternativeCityInput.ParameterBinding = new WSInputParameter { Name = BWU.J(518144), IsRequired = false };

			alternativeCountryInput = this.FindControl<DWTextField>(BWU.J(520541));
			alternativeCountryInput.OKT(IsCountryRequired() ? "" : IZT.U[BWU.J(322326)]);
			alternativeCountryInput.ParameterBinding = new WSInputParameter { Name = BWU.J(518206), IsRequired = false };

			commentInput = this.FindControl<AE>(BWU.J(162463));
			commentInput.ParameterBinding = new WSInputParameter { Name = BWU.J(150480), IsRequired = false };

			fulfillmentSelector = this.FindControl<NF>(BWU.J(520578));
			// These selection callbacks control section visibility; see OnFulfillmentSelected and
			// OnBillingAddressSelected.
			fulfillmentSelector.OnSelect = OnFulfillmentSelected;
			fulfillmentSelector.ParameterBinding = new WSInputParameter { Name = BWU.J(517353), IsRequired = true };

			billingAddressSelector = this.FindControl<NF>(BWU.J(520597));
			billingAddressSelector.OnSelect = OnBillingAddressSelected;
			billingAddressSelector.ParameterBinding = new WSInputParameter { Name = BWU.J(520597), IsRequired = true };

			deliveryTimeSelector = this.FindControl<NF>(BWU.J(520636));
			deliveryTimeSelector.ParameterBinding = new WSInputParameter { Name = BWU.J(520636), IsRequired = true };

			// The delivery time choices run in 15-minute steps. They start from now, rounded up to
			// the next quarter hour, and stop at the first slot at or past six hours from now.
			// Example: at 10:07 the list is 10:15, 10:30, …, 16:00, 16:15, which is 25 entries,
			// because 16:00 is still before 16:07 and so one more slot is added.
			List<object> timeSlots = new List<object>();
			DateTime slot = RoundUp(DateTime.Now, TimeSpan.FromMinutes(15d));
			DateTime lastSlot = DateTime.Now.AddHours(6d);
			timeSlots.Add(slot);
			while (slot < lastSlot)
			{
				slot = slot.AddMinutes(15d);
				timeSlots.Add(slot);
			}
			deliveryTimeSelector.FCT(timeSlots);

			// Mode 2 forces pickup and mode 3 forces delivery, and neither shows the fulfillment
			// panel. The billing choice ends up hidden for pickup but visible for delivery,
			// because ApplyFulfillmentMethod sets it after this line. Mode 1 and any other value
			// show the fulfillment panel and require a choice, and the other sections keep their
			// layout defaults until a selection is made.
			switch (GetFulfillmentMode())
			{
				case 2:
					billingChoicePanel.Visible = false;
					ApplyFulfillmentMethod(FulfillmentMethod.Pickup);
					break;

				case 3:
					billingChoicePanel.Visible = false;
					ApplyFulfillmentMethod(FulfillmentMethod.Delivery);
					break;

				case 1:
				default:
					fulfillmentPanel.Visible = true;
					fulfillmentSelector.IsRequired = true;
					break;
			}

			// An already authorized user gets the login panel hidden and the form filled from the
			// account; the early return skips the login-enabled check below.
			if (MRT.HRT.V.H(JD.AuthorizationLevel.Authorized))
			{
				loginPanel.Visible = false;
				FillFromUser();
				return;
			}

			// Otherwise, the login panel stays visible only when the current application enables
			// user login.
			if (!Pelvedor.AppData.Services.IApplicationService.CurrentApplication.IsUserLoginEnabled)
			{
				loginPanel.Visible = false;
			}
		}

		/// <summary>
		/// Rounds up to a multiple of interval by adding one tick less than interval before the
		/// integer division. Example with 15 minutes: 10:07 becomes 10:15, while exactly 10:15
		/// stays 10:15. Because only ticks are passed, the result has DateTimeKind.Unspecified.
		/// </summary>
		private DateTime RoundUp(DateTime time, TimeSpan interval)
		{
			return new DateTime((time.Ticks + interval.Ticks - 1L) / interval.Ticks * interval.Ticks);
		}

		private void OnFulfillmentSelected(object G)
		{
			// Only a Tuple<string, string> whose Item2 matches BWU.J(84734) selects delivery; a
			// null value, a different type or any other Item2 falls through to pickup.
			Tuple<string, string> selection = G as Tuple<string, string>;
			if (selection != null && Global.DBString(selection.Item2) == BWU.J(84734))
			{
				ApplyFulfillmentMethod(FulfillmentMethod.Delivery);
				return;
			}

			ApplyFulfillmentMethod(FulfillmentMethod.Pickup);
		}

		/// <summary>
		/// Delivery requires the invoice address, shows the billing choice and hides delivery time.
		/// Pickup lets template settings decide the delivery time and invoice address, hides the
		/// billing choice and clears billingAddressSelector.w_. FulfillmentMethod.None matches
		/// neither branch and only reaches the HJ call.
		/// </summary>
		private void ApplyFulfillmentMethod(FulfillmentMethod method)
		{
			if (method == FulfillmentMethod.Delivery)
			{
				SetDeliveryTimeRequired(false);
				SetInvoiceAddressRequired(true);
				SetBillingChoiceVisible(true);
			}
			else if (method == FulfillmentMethod.Pickup)
			{
				SetDeliveryTimeRequired(IsDeliveryTimeEnabled());
				SetInvoiceAddressRequired(IsInvoiceAddressEnabled());
				SetBillingChoiceVisible(false);
				billingAddressSelector.w_ = null;
			}

			BaseLayoutTemplate.HJ();
		}

		private void OnBillingAddressSelected(object G)
		{
			// Only a tuple whose Item2 matches BWU.J(520669) shows and requires the alternative
			// address. BuildOrderPayload compares the lowercased selector value with the same
			// string when it chooses the billing lines.
			Tuple<string, string> selection = G as Tuple<string, string>;
			if (selection != null && Global.DBString(selection.Item2) == BWU.J(520669))
			{
				SetAlternativeAddressRequired(true);
			}
			else
			{
				SetAlternativeAddressRequired(false);
			}

			BaseLayoutTemplate.HJ();
		}

		/// <summary>
		/// Always resets the alternative address to hidden and not required, so switching the
		/// fulfillment method removes an earlier alternative-address choice from the form.
		/// </summary>
		private void SetBillingChoiceVisible(bool G)
		{
			billingChoicePanel.Visible = G;
			billingAddressSelector.IsRequired = G;

			SetAlternativeAddressRequired(false);
		}

		private void SetAlternativeAddressRequired(bool G)
		{
			alternativeAddressLine1Input.IsRequired = G;
			alternativePostalCodeInput.IsRequired = G ? IsPostalCodeRequired() : false;
			alternativeCityInput.IsRequired = G;
			alternativeCountryInput.IsRequired = G ? IsCountryRequired() : false;

			alternativeAddressPanel.Visible = G;
		}

		/// <summary>
		/// Uses the same rules as the alternative address: postal code and country also depend on
		/// their template settings, and the panel is shown exactly when G is true.
		/// </summary>
		private void SetInvoiceAddressRequired(bool G)
		{
			addressLine1Input.IsRequired = G;
			postalCodeInput.IsRequired = G ? IsPostalCodeRequired() : false;
			cityInput.IsRequired = G;
			countryInput.IsRequired = G ? IsCountryRequired() : false;

			invoiceAddressPanel.Visible = G;
		}

		/// <summary>
		/// The delivery time panel is shown exactly when its selector is required.
		/// </summary>
		private void SetDeliveryTimeRequired(bool G)
		{
			deliveryTimeSelector.IsRequired = G;

			deliveryTimePanel.Visible = G;
		}

		/// <summary>
		/// Reads the template's fulfillment setting through PHT.G and Global.DBInt. The result is
		/// compared with 2 and 3 both at setup and in BuildOrderPayload, so both places force the
		/// same method.
		/// </summary>
		private int GetFulfillmentMode()
		{
			return Global.DBInt(PHT.G(this[BWU.J(167630)], BWU.J(84734)));
		}

		/// <summary>
		/// The template-setting readers below share this pattern, converting with Global.DBBool.
		/// They read the setting again on every call instead of caching it.
		/// </summary>
		private bool IsInvoiceAddressEnabled()
		{
			bool enabled = Global.DBBool(PHT.G(this[BWU.J(167711)], BWU.J(83096)));
			return enabled;
		}

		private bool IsPhoneRequired()
		{
			bool required = Global.DBBool(PHT.G(this[BWU.J(167769)], BWU.J(83096)));
			return required;
		}

		private bool IsPromotionCodeRequired()
		{
			bool required = Global.DBBool(PHT.G(this[BWU.J(167740)], BWU.J(120527)));
			return required;
		}

		private bool IsPostalCodeRequired()
		{
			bool required = Global.DBBool(PHT.G(this[BWU.J(520680)], BWU.J(83096)));
			return required;
		}

		private bool IsCountryRequired()
		{
			bool required = Global.DBBool(PHT.G(this[BWU.J(167794)], BWU.J(83096)));
			return required;
		}

		private bool IsDeliveryTimeEnabled()
		{
			bool enabled = Global.DBBool(PHT.G(this[BWU.J(167823)], BWU.J(120527)));
			return enabled;
		}

		/// <summary>
		/// The selector value goes through Global.DBString, PHT.G and Global.DBInt and is then cast
		/// directly to the enum, so any integer passes through, including values with no named
		/// member.
		/// </summary>
		private FulfillmentMethod GetSelectedFulfillmentMethod()
		{
			FulfillmentMethod returnValue = (FulfillmentMethod)Global.DBInt(PHT.G(Global.DBString(fulfillmentSelector.GetValue()), BWU.J(198260)));
			return returnValue;
		}

		/// <summary>
		/// If validation fails, a message is shown through HCT and the method stops before any
		/// value is passed on.
		/// </summary>
		private void OnCheckoutClicked(object G, EventArgs J)
		{
			if (!base.YKT.Validate())
			{
				HCT(string.Empty, IZT.U[BWU.J(322899)], null, null);
				return;
			}

			// The nine contact and invoice values are passed to MRT.HRT.V.JJ under the same keys
			// that AMSetupControls reads them from; promotion code, comment and alternative
			// address are not included.
			MRT.HRT.V.JJ(BWU.J(519819), firstNameInput.GetValue());
			MRT.HRT.V.JJ(BWU.J(519879), lastNameInput.GetValue());
			MRT.HRT.V.JJ(BWU.J(519914), phoneInput.GetValue());
			MRT.HRT.V.JJ(BWU.J(519943), emailInput.GetValue());
			MRT.HRT.V.JJ(BWU.J(520032), addressLine1Input.GetValue());
			MRT.HRT.V.JJ(BWU.J(520120), addressLine2Input.GetValue());
			MRT.HRT.V.JJ(BWU.J(520204), postalCodeInput.GetValue());
			MRT.HRT.V.JJ(BWU.J(520264), cityInput.GetValue());
			MRT.HRT.V.JJ(BWU.J(520326), countryInput.GetValue());

			ShowActivityIndicator(null);
			BaseLayoutTemplate.HJ();

			// An empty payload, which BuildOrderPayload returns after any exception, means nothing
			// is submitted. The activity indicator is hidden on both paths and before SubmitOrder
			// runs.
			string payload = BuildOrderPayload();
			if (!string.IsNullOrEmpty(payload))
			{
				HideActivityIndicator();
				SubmitOrder(payload);
			}
			else
			{
				HideActivityIndicator();
			}
		}

		/// <summary>
		/// Builds the order JSON. Contact fields, promotion code, comment, fulfillment method,
		/// account id, language and the current time are added first. Then come delivery time,
		/// invoice address, billing address and the cart lines, plus one value from
		/// ApplicationItem.Arguments for delivery.
		/// </summary>
		protected string BuildOrderPayload()
		{
			JValue addressLine1 = null;
			JValue addressLine2 = null;
			JValue postalCode = null;
			JValue city = null;
			JValue countryCode = null;
			JValue billingAddressLine1 = null;
			JValue billingAddressLine2 = null;
			JValue billingAddressLine3 = null;
			JValue billingAddressLine4 = null;
			JValue billingAddressLine5 = null;

			try
			{
				// Modes 2 and 3 override whatever the selector holds, matching the forced method
				// applied in AMSetupControls.
				FulfillmentMethod fulfillmentMethod = GetSelectedFulfillmentMethod();
				int mode = GetFulfillmentMode();

				if (mode == 2)
				{
					fulfillmentMethod = FulfillmentMethod.Pickup;
				}
				if (mode == 3)
				{
					fulfillmentMethod = FulfillmentMethod.Delivery;
				}

				// Each text value goes through Global.DBString before it is wrapped in a JValue.
				// The fulfillment method is sent as its integer value, for example 1 for Delivery.
				JObject payload = new JObject(
					new JProperty(BWU.J(517562), new JValue(Global.DBString(firstNameInput.GetValue()))),
					new JProperty(BWU.J(517581), new JValue(Global.DBString(lastNameInput.GetValue()))),
					new JProperty(BWU.J(83991), new JValue(Global.DBString(phoneInput.GetValue()))),
					new JProperty(BWU.J(83883), new JValue(Global.DBString(emailInput.GetValue()))),
					new JProperty(BWU.J(150378), new JValue(Global.DBString(promotionCodeInput.GetValue()))),
					new JProperty(BWU.J(150480), new JValue(Global.DBString(commentInput.GetValue()))),
					new JProperty(BWU.J(517353), new JValue((long)(int)fulfillmentMethod)),
					new JProperty(BWU.J(222815), new JValue(Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId)),
					new JProperty(BWU.J(243489), new JValue(System.L.Language)),
					new JProperty(BWU.J(520715), new JValue(new DateTime(DateTime.Now.Ticks, DateTimeKind.Utc))));

				// The delivery time key is always present. It holds the selected time only when
				// delivery time is enabled, the method is pickup and the selector value converts
				// to a DateTime; otherwise it holds an empty string.
				DateTime? fulfillmentDateTime = Global.DBDateTimeNull(deliveryTimeSelector.w_);
				if (IsDeliveryTimeEnabled() && fulfillmentMethod == FulfillmentMethod.Pickup && fulfillmentDateTime.HasValue)
				{
					payload.Add(new JProperty(BWU.J(517385), new JValue(new DateTime(fulfillmentDateTime.Value.Ticks, DateTimeKind.Utc))));
				}
				else
				{
					payload.Add(new JProperty(BWU.J(517385), ""));
				}

				// Invoice address values are sent for delivery or when the template enables the
				// invoice address; otherwise the five keys carry empty strings.
				if (fulfillmentMethod == FulfillmentMethod.Delivery || IsInvoiceAddressEnabled())
				{
					addressLine1 = new JValue(Global.DBString(addressLine1Input.GetValue()));
					addressLine2 = new JValue(Global.DBString(addressLine2Input.GetValue()));
					postalCode = new JValue(Global.DBString(postalCodeInput.GetValue()));
					city = new JValue(Global.DBString(cityInput.GetValue()));
					countryCode = new JValue(Global.DBString(countryInput.GetValue()));
				}
				else
				{
					addressLine1 = new JValue("");
					addressLine2 = new JValue("");
					postalCode = new JValue("");
					city = new JValue("");
					countryCode = new JValue("");
				}

				payload.Add(new JProperty(BWU.J(517643), addressLine1));
				payload.Add(new JProperty(BWU.J(517705), addressLine2));
				payload.Add(new JProperty(BWU.J(517771), postalCode));
				payload.Add(new JProperty(BWU.J(517784), city));
				payload.Add(new JProperty(BWU.J(243474), countryCode));

				// Billing lines are empty for pickup. For delivery, they copy the alternative
				// address when the lowercased selector value matches BWU.J(520669), and the
				// invoice address otherwise. For any other method value, the five variables are
				// still null when they are added.
				if (fulfillmentMethod == FulfillmentMethod.Pickup)
				{
					billingAddressLine1 = new JValue("");
					billingAddressLine2 = new JValue("");
					billingAddressLine3 = new JValue("");
					billingAddressLine4 = new JValue("");
					billingAddressLine5 = new JValue("");
				}
				else if (fulfillmentMethod == FulfillmentMethod.Delivery)
				{
					string billingAddressType = Global.DBString(billingAddressSelector.GetValue()).ToLowerInvariant();
					if (billingAddressType == BWU.J(520669))
					{
						billingAddressLine1 = new JValue(Global.DBString(alternativeAddressLine1Input.GetValue()));
						billingAddressLine2 = new JValue(Global.DBString(alternativeAddressLine2Input.GetValue()));
						billingAddressLine3 = new JValue(Global.DBString(alternativePostalCodeInput.GetValue()));
						billingAddressLine4 = new JValue(Global.DBString(alternativeCityInput.GetValue()));
						billingAddressLine5 = new JValue(Global.DBString(alternativeCountryInput.GetValue()));
					}
					else
					{
						billingAddressLine1 = new JValue(Global.DBString(addressLine1Input.GetValue()));
						billingAddressLine2 = new JValue(Global.DBString(addressLine2Input.GetValue()));
						billingAddressLine3 = new JValue(Global.DBString(postalCodeInput.GetValue()));
						billingAddressLine4 = new JValue(Global.DBString(cityInput.GetValue()));
						billingAddressLine5 = new JValue(Global.DBString(countryInput.GetValue()));
					}
				}

				payload.Add(new JProperty(BWU.J(517828), billingAddressLine1));
				payload.Add(new JProperty(BWU.J(518031), billingAddressLine2));
				payload.Add(new JProperty(BWU.J(518115), billingAddressLine3));
				payload.Add(new JProperty(BWU.J(518144), billingAddressLine4));
				payload.Add(new JProperty(BWU.J(518206), billingAddressLine5));

				JArray orderArray = new JArray();
				// Cart items come from ApplicationItem under BWU.J(167586), with an empty list as
				// the fallback, so an empty cart gives an empty array. SubmitOrder reads the same
				// list again to compute the total.
				List<CMSListContent> cartItems = THT.G<List<CMSListContent>>(ApplicationItem, BWU.J(167586), new List<CMSListContent>());

				foreach (CMSListContent x in cartItems)
				{
					// The numeric value is formatted with the current culture, and any comma is
					// then replaced with a dot, so 2,5 becomes "2.5".
					orderArray.Add(new JObject(
						new JProperty(BWU.J(86083), PHT.G(x.Name, BWU.J(167406))),
						new JProperty(BWU.J(124479), Global.DBDouble(x[BWU.J(167442)]).ToString().Replace(',', '.')),
						new JProperty(BWU.J(518484), Global.DBString(x[BWU.J(167086)]))));
				}

				payload.Add(new JProperty(BWU.J(518467), orderArray));

				if (fulfillmentMethod == FulfillmentMethod.Delivery)
				{
					payload.Add(new JProperty(BWU.J(518260), ApplicationItem.Arguments[BWU.J(167870)]));
				}

				// The indented form is passed to PET.GJ; the compact form is the one returned and
				// submitted.
				PET.GJ(payload.ToString(Formatting.Indented), new object[0]);

				return payload.ToString(Formatting.None);
			}
			catch (Exception exc)
			{
				// Any exception raised while building is passed to PET.GJ and leads to the
				// empty-string result.
				PET.GJ(exc);
			}

			return string.Empty;
		}

		/// <summary>
		/// Creates a child request item of type RJU and stores the payload on it under
		/// BWU.J(517231). It then calls THT.G with BWU.J(167543) and the matching application
		/// argument, and with BWU.J(518287) and the cart total from IHJ.YKT, and finally hands the
		/// item to WCT.
		/// </summary>
		private void SubmitOrder(string G)
		{
			XGT serverRequestItem = ApplicationItem.CreateChild(IZT.U[BWU.J(520734)], typeof(RJU), new KeyValuePair<string, string>[0]);
			XGT defaultSuccessAction = serverRequestItem.CopyProperties((XGT)null);

			serverRequestItem[BWU.J(517231)] = G;
			XGT successAction = THT.G(serverRequestItem, BWU.J(167543), ApplicationItem.Arguments[BWU.J(167543)]);

			List<CMSListContent> cartItems = THT.G<List<CMSListContent>>(ApplicationItem, BWU.J(167586), new List<CMSListContent>());
			decimal totalBasketSum = IHJ.YKT(cartItems);
			XGT amountItem = THT.G(serverRequestItem, BWU.J(518287), (object)totalBasketSum);

			// The ODJ handler is stored before WCT runs. Its J event calls OnOrderCompleted, which
			// finishes the screen, and OnDestroy disposes the handler.
			orderResultHandler = new ODJ((Android.App.Activity)Activity);
			orderResultHandler.J += OnOrderCompleted;

			WCT(serverRequestItem, true);
		}

		/// <summary>
		/// Splits the account's full name on spaces. The first piece becomes the first name, and
		/// the remaining pieces, joined with BWU.J(140838), become the last name. Example: "A B C"
		/// gives "A" as the first name and "B" and "C" joined as the last name, while a single word
		/// leaves the last name empty. Nothing changes when there is no current user.
		/// </summary>
		private void FillFromUser()
		{
			// Autofill when logged in
			ApplicationUser user = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
			if (user != null)
			{
				string[] fullName = user.FullName.Split(new char[] { ' ' });
				string[] nameArray = fullName;

				string firstName = string.Empty;
				string lastName = string.Empty;
				if (nameArray.Length > 1)
				{
					firstName = nameArray[0];
					lastName = string.Join(BWU.J(140838), nameArray.Skip(1).ToArray());
				}
				else if (nameArray.Length == 1)
				{
					firstName = nameArray[0];
				}
				else
				{
					firstName = user.FullName;
				}

				firstNameInput.Value = firstName;
				firstNameInput.LKT(Global.DBString(firstNameInput.Value));

				lastNameInput.Value = lastName;
				lastNameInput.LKT(Global.DBString(lastNameInput.Value));

				// Email and phone are taken from the account as they are, without going through
				// Global.DBString.
				emailInput.Value = user.EmailAddress;
				emailInput.LKT(user.EmailAddress);

				phoneInput.Value = user.PhoneNumber;
				phoneInput.LKT(user.PhoneNumber);
			}
		}

		/// <summary>
		/// This is async void. It shows the activity indicator and awaits MRT.HRT.V.Q; on true it
		/// hides the login panel and fills the form, just as setup does for an already authorized
		/// user. The indicator is hidden whether or not the login succeeded.
		/// </summary>
		private async void OnLoginClicked(object G, EventArgs J)
		{
			ShowActivityIndicator(null);

			bool loggedIn = await MRT.HRT.V.Q(JD.AuthorizationLevel.Authorized, true);
			if (loggedIn)
			{
				loginPanel.Visible = false;
				FillFromUser();
				BaseLayoutTemplate.HJ();
			}

			HideActivityIndicator();
		}

		/// <summary>
		/// Disposes and clears the handler from SubmitOrder before the base teardown; the handler
		/// is null when no order was submitted.
		/// </summary>
		public override void OnDestroy()
		{
			if (orderResultHandler != null)
			{
				orderResultHandler.Dispose();
				orderResultHandler = null;
			}

			base.OnDestroy();
		}

		private void OnOrderCompleted(object G, EventArgs J)
		{
			Finish();
		}

		/// <summary>
		/// These integer values are what the payload sends under the fulfillment key. None (-1) is
		/// never assigned here; it can only come from the cast in GetSelectedFulfillmentMethod.
		/// </summary>
		internal enum FulfillmentMethod : int
		{
			None = -1,
			Pickup = 0,
			Delivery = 1,
		}
	}
}

/*
 * Builds a manual checkout form for pickup or delivery and turns it into an order JSON string
 * handed to a payment page. UUJ runs first: it looks up the panels, fields and pickers, prefills
 * fields from stored values, binds each one to a named input parameter, and applies the configured
 * checkout type. The method and delivery-address pickers then call back into ApplyMethod and
 * SetDeliveryAddressRequired, which toggle panel visibility and required flags and refresh the
 * layout. On checkout, the whole form is validated and the entered values are stored back.
 * BuildOrderJson assembles the order with Newtonsoft.Json, and OpenPayment opens a child page with
 * that JSON and the cart total. The payment observer created there triggers HJJ when payment
 * finishes and is disposed in OnDestroy.
 */
using Android.Runtime;
using Pelvedor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;
using System;
using System.Collections.Generic;
using System.Linq;
using static A.KNU;
using static A.LJ;
using static A.UTD;
using static A.XU;
using DataModel = Pelvedor.DataModel;
using HL = Pelvedor.DWTextBox;

namespace A
{
	[CJ("InternalCheckoutManual")]
	[FJ("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
	internal sealed class FEJ : TS
	{
		internal const string DTD = "Checkout_FirstName";

		internal const string JTD = "Checkout_LastName";

		internal const string UTD = "Checkout_Phone";

		internal const string GTD = "Checkout_Email";

		internal const string RTD = "Checkout_InvoiceAddressLine1";

		internal const string XTD = "Checkout_InvoiceAddressLine2";

		internal const string YTD = "Checkout_InvoicePostal";

		internal const string NTD = "Checkout_InvoiceCity";

		internal const string QTD = "Checkout_InvoiceCountry";

        /// <summary>
        /// The panel, field and picker references are all assigned in UUJ, so every handler and
        /// helper below expects UUJ to have run before it is called.
        /// </summary>
        private Pelvedor.Scripting.ControlProxy loginPanel;

        private Pelvedor.Scripting.ControlProxy invoiceAddressPanel;

        private Pelvedor.Scripting.ControlProxy methodPanel;

        private Pelvedor.Scripting.ControlProxy deliveryAddressPanel;

        private Pelvedor.Scripting.ControlProxy introPanel;

        private Pelvedor.Scripting.ControlProxy deliveryPanel;

        private Pelvedor.Scripting.ControlProxy summaryPanel;

        private Pelvedor.Scripting.ControlProxy pickupTimePanel;

        private HL firstNameField;

        private HL lastNameField;

        private HL phoneField;

        private HL emailField;

        private HL additionalField;

        private HL invoiceLine1Field;

        private HL invoiceLine2Field;

        private HL invoicePostalField;

        private HL invoiceCityField;

        private HL invoiceCountryField;

        private HL deliveryLine1Field;

        private HL deliveryLine2Field;

        private HL deliveryPostalField;

        private HL deliveryCityField;

        private HL deliveryCountryField;

        private DWWebView infoWebView;

        private BL remarksField;

        private DWButton checkoutButton;

        private DWButton loginButton;

        private global::Pelvedor.Controls.DWPickerWheelView methodPicker;

        private global::Pelvedor.Controls.DWPickerWheelView deliveryAddressPicker;

        private global::Pelvedor.Controls.DWPickerWheelView pickupTimePicker;

        /// <summary>
        /// Created per checkout in OpenPayment and released in OnDestroy.
        /// </summary>
        private VK paymentObserver;

		/// <summary>
		/// The numeric value is what reaches the order JSON through the (int)method cast, so Pickup
		/// is sent as 0 and Delivery as 1.
		/// </summary>
		internal enum CheckoutMethod
		{
			None = -1,
			Pickup,
			Delivery
		}

		public FEJ()
		{
		}

		/// <summary>
		/// The standard Xamarin.Android constructor, which the runtime uses when it wraps an
		/// existing Java-side instance.
		/// </summary>
		public FEJ(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		protected override void UUJ()
		{
			base.UUJ();
			introPanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(261860));
			loginPanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(261885));
			methodPanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(261924));
			summaryPanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(261965));
			pickupTimePanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(261986));
			invoiceAddressPanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(262039));
			deliveryPanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(260592));
			deliveryAddressPanel = BaseLayoutTemplate.W<Pelvedor.Scripting.ControlProxy>(D(262060));
			infoWebView = FQJ<DWWebView>(D(262097));
			infoWebView.FQJ(this[D(237594)], false);
			loginButton = FQJ<DWButton>(D(262124));
			loginButton.QWD += OnLoginClicked;
			checkoutButton = FQJ<DWButton>(D(262163));
			checkoutButton.QWD += OnCheckoutClicked;
			firstNameField = FQJ<HL>(D(262176));
			// Fields are prefilled from the same store keys that OnCheckoutClicked writes to, so
			// values entered in one checkout reappear in the next. Validate runs right away so the
			// field's state matches the prefilled value.
			firstNameField.Value = RCD.JCD.H[D(262201), null];
			firstNameField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(259883),
				IsRequired = true
			};
			firstNameField.Validate(aeo(firstNameField.Value));
			lastNameField = FQJ<HL>(D(262238));
			lastNameField.Value = RCD.JCD.H[D(262261), null];
			lastNameField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(259902),
				IsRequired = true
			};
			lastNameField.Validate(aeo(lastNameField.Value));
			phoneField = FQJ<HL>(D(249095));
			phoneField.Value = RCD.JCD.H[D(262296), null];
			// Whether the phone is required comes from the template settings. It is set both on
			// the parameter binding and on the control itself, and the placeholder is replaced
			// with localized text only when the field is optional.
			phoneField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(15955),
				IsRequired = IsPhoneRequired(),
				DataTypeId = XN.NR.I
			};
			phoneField.IsRequired = IsPhoneRequired();
			phoneField.SetPlaceHolder(phoneField.IsRequired ? phoneField.PlaceHolder : U[D(262325)]);
			phoneField.Validate(aeo(phoneField.Value));
			emailField = FQJ<HL>(D(249053));
			emailField.Value = RCD.JCD.H[D(262342), null];
			emailField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(15847),
				IsRequired = true,
				DataTypeId = XN.NR.Z
			};
			emailField.Validate(aeo(emailField.Value));
			additionalField = FQJ<HL>(D(262371));
			// Unlike the other contact fields, this one is neither prefilled nor validated at
			// setup.
			additionalField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(203940),
				IsRequired = IsAdditionalFieldRequired()
			};
			additionalField.IsRequired = IsAdditionalFieldRequired();
			additionalField.SetPlaceHolder(additionalField.IsRequired ? "" : U[D(262325)]);
			invoiceLine1Field = FQJ<HL>(D(262400));
			invoiceLine1Field.Value = RCD.JCD.H[D(262431), null];
			invoiceLine1Field.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(259964),
				IsRequired = true
			};
			invoiceLine1Field.Validate(aeo(invoiceLine1Field.Value));
			invoiceLine2Field = FQJ<HL>(D(262488));
			invoiceLine2Field.Value = RCD.JCD.H[D(262519), null];
			invoiceLine2Field.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260026),
				IsRequired = false
			};
			invoiceLine2Field.Validate(aeo(invoiceLine2Field.Value));
			invoicePostalField = FQJ<HL>(D(262576));
			invoicePostalField.Value = RCD.JCD.H[D(262603), null];
			invoicePostalField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260092),
				IsRequired = IsPostalRequired()
			};
			invoicePostalField.IsRequired = IsPostalRequired();
			invoicePostalField.SetPlaceHolder(invoicePostalField.IsRequired ? "" : U[D(262325)]);
			invoicePostalField.Validate(aeo(invoicePostalField.Value));
			invoiceCityField = FQJ<HL>(D(262648));
			invoiceCityField.Value = RCD.JCD.H[D(262663), null];
			invoiceCityField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260105),
				IsRequired = true
			};
			invoiceCityField.Validate(aeo(invoiceCityField.Value));
			invoiceCountryField = FQJ<HL>(D(262704));
			invoiceCountryField.Value = RCD.JCD.H[D(262725), null];
			invoiceCountryField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(95658),
				IsRequired = IsCountryRequired()
			};
			invoiceCountryField.IsRequired = IsCountryRequired();
			invoiceCountryField.SetPlaceHolder(invoiceCountryField.IsRequired ? "" : U[D(262325)]);
			invoiceCountryField.Validate(aeo(invoiceCountryField.Value));
			// Delivery address fields start as not required in their bindings. Their control-level
			// IsRequired is switched later by SetDeliveryAddressRequired, depending on the
			// delivery-address picker.
			deliveryLine1Field = FQJ<HL>(D(262772));
			deliveryLine1Field.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260183),
				IsRequired = false
			};
			deliveryLine2Field = FQJ<HL>(D(262819));
			deliveryLine2Field.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260386),
				IsRequired = false
			};
			deliveryPostalField = FQJ<HL>(D(262866));
			deliveryPostalField.SetPlaceHolder(IsPostalRequired() ? "" : U[D(262325)]);
			deliveryPostalField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260470),
				IsRequired = false
			};
			deliveryCityField = FQJ<HL>(D(262909));
			deliveryCityField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260499),
				IsRequired = false
			};
			deliveryCountryField = FQJ<HL>(D(262940));
			deliveryCountryField.SetPlaceHolder(IsCountryRequired() ? "" : U[D(262325)]);
			deliveryCountryField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(260561),
				IsRequired = false
			};
			remarksField = FQJ<BL>(D(262977));
			remarksField.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(204122),
				IsRequired = false
			};
			methodPicker = FQJ<global::Pelvedor.Controls.DWPickerWheelView>(D(262994));
			methodPicker.OnSelect = OnMethodSelected;
			methodPicker.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(259661),
				IsRequired = true
			};
			deliveryAddressPicker = FQJ<global::Pelvedor.Controls.DWPickerWheelView>(D(263013));
			deliveryAddressPicker.OnSelect = OnDeliveryAddressSelected;
			// The picker's lookup key is reused as its parameter name, and the pickup time picker
			// below does the same.
			deliveryAddressPicker.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(263013),
				IsRequired = true
			};
			pickupTimePicker = FQJ<global::Pelvedor.Controls.DWPickerWheelView>(D(263052));
			pickupTimePicker.ParameterBinding = new DataModel.WSInputParameter
			{
				Name = D(263052),
				IsRequired = true
			};
			// Builds 15-minute pickup slots from now, rounded up, until the first slot at or past
			// six hours ahead. For example, at 10:07 the list starts at 10:15, and the loop stops
			// after adding 16:15, giving 25 entries. DateTime.Now is read twice, so the two ends
			// come from separate clock readings.
			List<object> list = new List<object>();
			DateTime dateTime = RoundUp(DateTime.Now, TimeSpan.FromMinutes(15.0));
			DateTime dateTime2 = DateTime.Now.AddHours(6.0);
			list.Add(dateTime);
			while (dateTime < dateTime2)
			{
				dateTime = dateTime.AddMinutes(15.0);
				list.Add(dateTime);
			}
			pickupTimePicker.LQJ(list);
			// A checkout type of 2 fixes pickup and 3 fixes delivery, with the method picker left
			// as the template lays it out. For type 3, ApplyMethod makes deliveryPanel visible
			// again through SetDeliveryVisible. Any other value shows the method picker and makes
			// it required.
			switch (GetCheckoutType())
			{
			case 2:
				deliveryPanel.Visible = false;
				ApplyMethod(CheckoutMethod.Pickup);
				break;
			case 3:
				deliveryPanel.Visible = false;
				ApplyMethod(CheckoutMethod.Delivery);
				break;
			default:
				methodPanel.Visible = true;
				methodPicker.IsRequired = true;
				break;
			}
			// An already authorized user gets the login panel hidden and the fields overwritten
			// from the account, replacing the stored values loaded above. Otherwise the panel is
			// hidden only when user login is disabled.
			if (RCD.JCD.H.Y(Pelvedor.Environment.AuthorizationLevel.Authorized))
			{
				loginPanel.Visible = false;
				FillUserDetails();
			}
			else if (!RCD.JCD.H.C.IsUserLoginEnabled)
			{
				loginPanel.Visible = false;
			}
		}

		/// <summary>
		/// Rounds up on whole ticks: adding interval − 1 before the integer division pushes any
		/// remainder to the next multiple, while an exact multiple stays unchanged. For example,
		/// 10:07 with 15 minutes becomes 10:15, and 10:15 stays 10:15. The result is built from
		/// ticks alone, so its Kind is Unspecified.
		/// </summary>
		private DateTime RoundUp(DateTime time, TimeSpan interval)
		{
			return new DateTime((time.Ticks + interval.Ticks - 1) / interval.Ticks * interval.Ticks);
		}

		/// <summary>
		/// Only a tuple whose Item2 matches the compared key selects Delivery. Any other tuple, a
		/// selection of another type, or null falls back to Pickup.
		/// </summary>
		private void OnMethodSelected(object selection)
		{
			Tuple<string, string> tuple = selection as Tuple<string, string>;
			if (tuple != null)
			{
				if (aeo(tuple.Item2) == D(3026))
				{
					ApplyMethod(CheckoutMethod.Delivery);
				}
				else
				{
					ApplyMethod(CheckoutMethod.Pickup);
				}
			}
			else
			{
				ApplyMethod(CheckoutMethod.Pickup);
			}
		}

		/// <summary>
		/// For delivery, the pickup time is never required and the invoice address always is. For
		/// pickup, both follow the template settings, and the delivery-address picker's value is
		/// cleared. CheckoutMethod.None changes no fields and only refreshes the layout.
		/// </summary>
		private void ApplyMethod(CheckoutMethod method)
		{
			if (method == CheckoutMethod.Delivery)
			{
				SetPickupTimeRequired(false);
				SetInvoiceAddressRequired(true);
				SetDeliveryVisible(true);
			}
			else if (method == CheckoutMethod.Pickup)
			{
				SetPickupTimeRequired(IsPickupTimeEnabled());
				SetInvoiceAddressRequired(IsInvoiceAddressEnabled());
				SetDeliveryVisible(false);
				deliveryAddressPicker.Value = null;
			}
			BaseLayoutTemplate.DD();
		}

		/// <summary>
		/// Item2 is compared case-sensitively here, while BuildOrderJson lowercases the picker
		/// value before comparing it with the same key.
		/// </summary>
		private void OnDeliveryAddressSelected(object selection)
		{
			Tuple<string, string> tuple = selection as Tuple<string, string>;
			if (tuple != null)
			{
				if (aeo(tuple.Item2) == D(263085))
				{
					SetDeliveryAddressRequired(true);
				}
				else
				{
					SetDeliveryAddressRequired(false);
				}
			}
			else
			{
				SetDeliveryAddressRequired(false);
			}
			BaseLayoutTemplate.DD();
		}

		/// <summary>
		/// Always resets the custom delivery address to hidden and optional. Showing delivery
		/// therefore makes the address picker required, but the address fields stay hidden until
		/// the matching picker entry is chosen.
		/// </summary>
		private void SetDeliveryVisible(bool visible)
		{
			deliveryPanel.Visible = visible;
			deliveryAddressPicker.IsRequired = visible;
			SetDeliveryAddressRequired(false);
		}

		private void SetDeliveryAddressRequired(bool required)
		{
			deliveryLine1Field.IsRequired = required;
			deliveryPostalField.IsRequired = (required && IsPostalRequired());
			deliveryCityField.IsRequired = required;
			deliveryCountryField.IsRequired = (required && IsCountryRequired());
			deliveryAddressPanel.Visible = required;
		}

		/// <summary>
		/// Uses the same rules as SetDeliveryAddressRequired, applied to the invoice fields and
		/// panel.
		/// </summary>
		private void SetInvoiceAddressRequired(bool required)
		{
			invoiceLine1Field.IsRequired = required;
			invoicePostalField.IsRequired = (required && IsPostalRequired());
			invoiceCityField.IsRequired = required;
			invoiceCountryField.IsRequired = (required && IsCountryRequired());
			invoiceAddressPanel.Visible = required;
		}

		private void SetPickupTimeRequired(bool required)
		{
			pickupTimePicker.IsRequired = required;
			pickupTimePanel.Visible = required;
		}

		/// <summary>
		/// These helpers read a template setting through the indexer and V on every call, without
		/// caching. Z converts a flag and aen converts the checkout type number.
		/// </summary>
		private int GetCheckoutType()
		{
			return aen(V(this[D(237615)], D(3026)));
		}

		private bool IsInvoiceAddressEnabled()
		{
			return Z(V(this[D(237638)], D(15060)));
		}

		private bool IsPhoneRequired()
		{
			return Z(V(this[D(237696)], D(15060)));
		}

		private bool IsAdditionalFieldRequired()
		{
			return Z(V(this[D(237667)], D(33104)));
		}

		private bool IsPostalRequired()
		{
			return Z(V(this[D(263096)], D(15060)));
		}

		private bool IsCountryRequired()
		{
			return Z(V(this[D(237721)], D(15060)));
		}

		private bool IsPickupTimeEnabled()
		{
			return Z(V(this[D(237750)], D(33104)));
		}

		/// <summary>
		/// The picker value is cast to the enum without a range check. A number other than 0 or 1
		/// takes neither the pickup nor the delivery branch in BuildOrderJson.
		/// </summary>
		private CheckoutMethod GetSelectedMethod()
		{
			return (CheckoutMethod)aen(V(aeo(methodPicker.GetValue()), D(65394)));
		}

		/// <summary>
		/// A failed form validation shows a message and stops before anything is stored. On
		/// success, the entered values are saved before the JSON is built, so they persist even if
		/// building fails. An empty result means BuildOrderJson caught an exception, and no payment
		/// page opens.
		/// </summary>
		private void OnCheckoutClicked(object sender, EventArgs e)
		{
			if (!((TS)this).FQJ.Validate())
			{
				AUJ(string.Empty, U[D(263131)]);
				return;
			}
			RCD.JCD.H[D(262201)] = firstNameField.GetValue();
			RCD.JCD.H[D(262261)] = lastNameField.GetValue();
			RCD.JCD.H[D(262296)] = phoneField.GetValue();
			RCD.JCD.H[D(262342)] = emailField.GetValue();
			RCD.JCD.H[D(262431)] = invoiceLine1Field.GetValue();
			RCD.JCD.H[D(262519)] = invoiceLine2Field.GetValue();
			RCD.JCD.H[D(262603)] = invoicePostalField.GetValue();
			RCD.JCD.H[D(262663)] = invoiceCityField.GetValue();
			RCD.JCD.H[D(262725)] = invoiceCountryField.GetValue();
			ShowActivityIndicator();
			BaseLayoutTemplate.DD();
			string orderJson = BuildOrderJson();
			if (!string.IsNullOrEmpty(orderJson))
			{
				HideActivityIndicator();
				OpenPayment(orderJson);
			}
			else
			{
				HideActivityIndicator();
			}
		}

		/// <summary>
		/// Returns compact JSON, or string.Empty after logging any exception. An indented copy is
		/// logged before returning. A fixed checkout type overrides the picker's choice, matching
		/// what UUJ applied.
		/// </summary>
		protected string BuildOrderJson()
		{
			try
			{
				JValue invoiceLine1 = null;
				JValue invoiceLine2 = null;
				JValue invoicePostal = null;
				JValue invoiceCity = null;
				JValue invoiceCountry = null;
				JValue deliveryLine1 = null;
				JValue deliveryLine2 = null;
				JValue deliveryPostal = null;
				JValue deliveryCity = null;
				JValue deliveryCountry = null;
				CheckoutMethod method = GetSelectedMethod();
				switch (GetCheckoutType())
				{
				case 2:
					method = CheckoutMethod.Pickup;
					break;
				case 3:
					method = CheckoutMethod.Delivery;
					break;
				}
				// The creation time takes the local clock ticks and labels them UTC, so the
				// serialized value is the local reading with a UTC marker. The pickup time below
				// is handled the same way.
				JObject order = new JObject(new JProperty(D(259883), new JValue(aeo(firstNameField.GetValue()))), new JProperty(D(259902), new JValue(aeo(lastNameField.GetValue()))), new JProperty(D(15955), new JValue(aeo(phoneField.GetValue()))), new JProperty(D(15847), new JValue(aeo(emailField.GetValue()))), new JProperty(D(203940), new JValue(aeo(additionalField.GetValue()))), new JProperty(D(204122), new JValue(aeo(remarksField.GetValue()))), new JProperty(D(259661), new JValue((int)method)), new JProperty(D(85258), RCD.JCD.H.C.ApplicationUserInstance.AccountId), new JProperty(D(95673), U), new JProperty(D(263206), new JValue(new DateTime(DateTime.Now.Ticks, DateTimeKind.Utc))));
				DateTime? pickupTime = aex(pickupTimePicker.Value);
				// A pickup time is sent only when the setting is enabled, the method is pickup,
				// and aex produced a value. Otherwise the property is an empty string rather than
				// absent.
				if (IsPickupTimeEnabled() && method == CheckoutMethod.Pickup && pickupTime.HasValue)
				{
					order.Add(new JProperty(D(259706), new JValue(new DateTime(pickupTime.Value.Ticks, DateTimeKind.Utc))));
				}
				else
				{
					order.Add(new JProperty(D(259706), ""));
				}
				// Invoice address values are sent for delivery or when the invoice address setting
				// is on. Otherwise each property is an empty string.
				if (method == CheckoutMethod.Delivery || IsInvoiceAddressEnabled())
				{
					invoiceLine1 = new JValue(aeo(invoiceLine1Field.GetValue()));
					invoiceLine2 = new JValue(aeo(invoiceLine2Field.GetValue()));
					invoicePostal = new JValue(aeo(invoicePostalField.GetValue()));
					invoiceCity = new JValue(aeo(invoiceCityField.GetValue()));
					invoiceCountry = new JValue(aeo(invoiceCountryField.GetValue()));
				}
				else
				{
					invoiceLine1 = new JValue("");
					invoiceLine2 = new JValue("");
					invoicePostal = new JValue("");
					invoiceCity = new JValue("");
					invoiceCountry = new JValue("");
				}
				order.Add(new JProperty(D(259964), invoiceLine1));
				order.Add(new JProperty(D(260026), invoiceLine2));
				order.Add(new JProperty(D(260092), invoicePostal));
				order.Add(new JProperty(D(260105), invoiceCity));
				order.Add(new JProperty(D(95658), invoiceCountry));
				if (method == CheckoutMethod.Pickup)
				{
					deliveryLine1 = new JValue("");
					deliveryLine2 = new JValue("");
					deliveryPostal = new JValue("");
					deliveryCity = new JValue("");
					deliveryCountry = new JValue("");
				}
				else if (method == CheckoutMethod.Delivery)
				{
					// When the lowercased picker value matches the key, the separate delivery
					// fields are used. Any other choice copies the invoice address into the
					// delivery properties.
					if (aeo(deliveryAddressPicker.GetValue()).ToLowerInvariant() == D(263085))
					{
						deliveryLine1 = new JValue(aeo(deliveryLine1Field.GetValue()));
						deliveryLine2 = new JValue(aeo(deliveryLine2Field.GetValue()));
						deliveryPostal = new JValue(aeo(deliveryPostalField.GetValue()));
						deliveryCity = new JValue(aeo(deliveryCityField.GetValue()));
						deliveryCountry = new JValue(aeo(deliveryCountryField.GetValue()));
					}
					else
					{
						deliveryLine1 = new JValue(aeo(invoiceLine1Field.GetValue()));
						deliveryLine2 = new JValue(aeo(invoiceLine2Field.GetValue()));
						deliveryPostal = new JValue(aeo(invoicePostalField.GetValue()));
						deliveryCity = new JValue(aeo(invoiceCityField.GetValue()));
						deliveryCountry = new JValue(aeo(invoiceCountryField.GetValue()));
					}
				}
				order.Add(new JProperty(D(260183), deliveryLine1));
				order.Add(new JProperty(D(260386), deliveryLine2));
				order.Add(new JProperty(D(260470), deliveryPostal));
				order.Add(new JProperty(D(260499), deliveryCity));
				order.Add(new JProperty(D(260561), deliveryCountry));
				JArray products = new JArray();
				foreach (CMSListContent item in WAD.V(ApplicationItem, D(237571), new List<CMSListContent>()))
				{
					// Commas in the price text become dots. For example, a culture-formatted
					// "12,50" is sent as "12.50".
					products.Add(new JObject(new JProperty(D(18029), V(item.Name, D(237391))), new JProperty(D(34124), aev(item[D(237427)]).ToString().Replace(',', '.')), new JProperty(D(260839), aeo(item[D(237091)]))));
				}
				order.Add(new JProperty(D(260822), products));
				// For delivery only, one extra property is taken from the page arguments.
				if (method == CheckoutMethod.Delivery)
				{
					order.Add(new JProperty(D(260615), ApplicationItem.Arguments[D(237797)]));
				}
				IU.H(order.ToString(Formatting.Indented));
				return order.ToString(Formatting.None);
			}
			catch (Exception exception)
			{
				IU.H(exception);
			}
			return string.Empty;
		}

		/// <summary>
		/// The child page of type LEJ receives the order JSON, one argument copied from this page,
		/// and a total that MFJ.FQJ computes from the same cart list read in BuildOrderJson. The
		/// observer is created and subscribed before MUJ opens the page.
		/// </summary>
		private void OpenPayment(string orderJson)
		{
			ApplicationItem page = ApplicationItem.CreateChild(U[D(263225)], typeof(LEJ));
			page.CopyProperties(null);
			page[D(259539)] = orderJson;
			WAD.V(page, D(237528), ApplicationItem.Arguments[D(237528)]);
			decimal total = MFJ.FQJ(WAD.V(ApplicationItem, D(237571), new List<CMSListContent>()));
			WAD.V(page, D(260642), total);
			paymentObserver = new VK(base.Activity);
			paymentObserver.D += OnPaymentFinished;
			MUJ(page, D: true);
		}

		/// <summary>
		/// Splits FullName on spaces. The first part becomes the first name, and the rest are
		/// joined with the D(3159) separator as the last name. For example, "Ann Marie Smith" gives
		/// "Ann" plus "Marie" and "Smith" joined. A single word leaves the last name empty. Email
		/// and phone are validated with their raw values, without aeo.
		/// </summary>
		private void FillUserDetails()
		{
			DataModel.ApplicationUser user = RCD.JCD.H.C.ApplicationUserInstance;
			if (user != null)
			{
				string[] nameParts = user.FullName.Split(' ');
				string firstName = string.Empty;
				string lastName = string.Empty;
				if (nameParts.Length > 1)
				{
					firstName = nameParts[0];
					lastName = string.Join(D(3159), nameParts.Skip(1).ToArray());
				}
				else if (nameParts.Length == 1)
				{
					firstName = nameParts[0];
				}
				else
				{
					firstName = user.FullName;
				}
				firstNameField.Value = firstName;
				firstNameField.Validate(aeo(firstNameField.Value));
				lastNameField.Value = lastName;
				lastNameField.Validate(aeo(lastNameField.Value));
				emailField.Value = user.EmailAddress;
				emailField.Validate(user.EmailAddress);
				phoneField.Value = user.PhoneNumber;
				phoneField.Validate(user.PhoneNumber);
			}
		}

		/// <summary>
		/// The activity indicator is shown before awaiting the login prompt and hidden afterwards,
		/// whether or not login succeeded. Only a successful login hides the panel and fills the
		/// fields.
		/// </summary>
		private async void OnLoginClicked(object sender, EventArgs e)
		{
			ShowActivityIndicator();
			if (await RCD.JCD.H.Q(Pelvedor.Environment.AuthorizationLevel.Authorized, true, D(45260)))
			{
				loginPanel.Visible = false;
				FillUserDetails();
				BaseLayoutTemplate.DD();
			}
			HideActivityIndicator();
		}

		/// <summary>
		/// The observer is disposed and the field cleared before the base teardown, so a second
		/// call finds null and skips disposal.
		/// </summary>
		public override void OnDestroy()
		{
			if (paymentObserver != null)
			{
				paymentObserver.Dispose();
				paymentObserver = null;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Raised by the observer created in OpenPayment. HJJ is called without checking the sender
		/// or the arguments.
		/// </summary>
		private void OnPaymentFinished(object sender, EventArgs e)
		{
			HJJ();
		}
	}
}

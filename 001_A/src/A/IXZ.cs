/*
 * Drives a manual checkout form. OnLoad awaits an authorization check and, when it passes, hides
 * the register layout and fills the sender fields from the current application user. OnModeChanged
 * and OnReceiverChoiceChanged set which layouts are visible and which fields are required, then
 * call BaseLayoutTemplate.J. OnNext validates the form, hands the sender and invoice values to
 * XSZ.ISZ.H.T, and asks GetContentTemplate for a JSON string. A non-empty string goes to
 * NavigateToConfirmation, which opens an RXZ item that carries it.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Java.Lang;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Google.Zxing.Common;
using Com.Google.Zxing.Qrcode;
using Com.Google.Zxing.Qrcode.Encoder;
using Com.Google.Zxing;

namespace A
{
	[YUH("InternalCheckoutManual")]
	[NUH("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
	internal sealed class IXZ : WD
	{
		internal const string FIRSTNAME = "Checkout_FirstName";
		internal const string LASTNAME = "Checkout_LastName";
		internal const string PHONE = "Checkout_Phone";
		internal const string EMAIL = "Checkout_Email";
		internal const string ADDRESS1 = "Checkout_InvoiceAddressLine1";
		internal const string ADDRESS2 = "Checkout_InvoiceAddressLine2";
		internal const string POSTALCODE = "Checkout_InvoicePostal";
		internal const string CITY = "Checkout_InvoiceCity";
		internal const string COUNTRY = "Checkout_InvoiceCountry";

		private Pelvedor.Scripting.ControlProxy _registerLayout;
		private Pelvedor.Scripting.ControlProxy _invoiceLayout;
		private Pelvedor.Scripting.ControlProxy _senderLayout;
		private Pelvedor.Scripting.ControlProxy _receiverLayout;
		private Pelvedor.Scripting.ControlProxy _buttonsLayout;
		private Pelvedor.Scripting.ControlProxy _receiverChoiceLayout;
		private Pelvedor.Scripting.ControlProxy _personalNumberLayout;
		private Pelvedor.Scripting.ControlProxy _dateLayout;

		private NE _senderName;
		private NE _senderLastName;
		private NE _senderPhone;
		private NE _senderEmail;
		private NE _personalNumber;
		private NE _invoiceAddressLine1;
		private NE _invoiceAddressLine2;
		private NE _invoiceAddressPostal;
		private NE _invoiceAddressCity;
		private NE _invoiceAddressCountry;
		private NE _receiverAddressLine1;
		private NE _receiverAddressLine2;
		private NE _receiverAddressPostal;
		private NE _receiverAddressCity;
		private NE _receiverAddressCountry;
		private DWWebView _informationButton;
		private DN _optionsController;
		private DWButton _nextButton;
		private DWButton _backButton;
		private BR _modeContainer;
		private BR _receiverAddressContainer;
		private BR _dateContainer;
		/// <summary>
		/// Created in NavigateToConfirmation with its H event wired to OnConfirmationClosed;
		/// OnDestroy disposes it and sets it back to null.
		/// </summary>
		private EAH _confirmationListener;

		/// <summary>
		/// GetSelectedMode casts an int into this enum and GetContentTemplate writes (int)mode into
		/// the JSON, so these numbers are part of the payload and must not change.
		/// </summary>
		internal enum CheckoutMode
		{
			None = -1,
			Standard = 0,
			Extended = 1,
		}

		public IXZ()
		{
		}

		public IXZ(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		/// <summary>
		/// Rounds date up to the next whole multiple of interval, counted in ticks from
		/// DateTime.MinValue; a date already on a boundary comes back unchanged. With a 15-minute
		/// interval, 10:07 becomes 10:15 and 10:15 stays 10:15. A zero interval throws
		/// DivideByZeroException, and the result's Kind is Unspecified.
		/// </summary>
		private DateTime RoundUp(DateTime date, TimeSpan interval)
		{
			return new DateTime((date.Ticks + interval.Ticks - 1L) / interval.Ticks * interval.Ticks);
		}

		/// <summary>
		/// Extended is chosen only for a Tuple&lt;string,string&gt; whose second item, after
		/// HCZ.jwo, equals the compared constant. A null parameter, any other type or any other
		/// value falls back to Standard, so None is never chosen here.
		/// </summary>
		private void OnModeChanged(object parameter)
		{
			Tuple<string, string> item = parameter as Tuple<string, string>;
			if (item != null)
			{
				if (HCZ.jwo(item.Item2) == YWC.H(87454))
				{
					SelectMode(CheckoutMode.Extended);
					return;
				}
			}
			SelectMode(CheckoutMode.Standard);
		}

		/// <summary>
		/// Extended hides the date and shows the invoice address and the receiver choice, whatever
		/// the settings say. Standard shows the date and the invoice address only when their
		/// settings are on, hides the receiver choice and sets the receiver container's QD to null.
		/// None changes no visibility but still reaches BaseLayoutTemplate.J.
		/// </summary>
		private void SelectMode(CheckoutMode mode)
		{
			if (mode == CheckoutMode.Extended)
			{
				ShowDateSelection(false);
				ShowInvoiceAddress(true);
				ShowReceiverChoice(true);
			}
			else if (mode == CheckoutMode.Standard)
			{
				ShowDateSelection(IsDateSelectionEnabled());
				ShowInvoiceAddress(IsInvoiceAddressEnabled());
				ShowReceiverChoice(false);
				_receiverAddressContainer.QD = null;
			}
			BaseLayoutTemplate.J();
		}

		/// <summary>
		/// Compares the raw second item, while GetContentTemplate lower-cases the container's value
		/// before making the same comparison; any other value, or a non-tuple, hides the receiver
		/// address.
		/// </summary>
		private void OnReceiverChoiceChanged(object parameter)
		{
			Tuple<string, string> item = parameter as Tuple<string, string>;
			if (item != null && HCZ.jwo(item.Item2) == YWC.H(518163))
			{
				ShowReceiverAddress(true);
			}
			else
			{
				ShowReceiverAddress(false);
			}
			BaseLayoutTemplate.J();
		}

		/// <summary>
		/// The receiver container is required only while the choice is visible. The receiver
		/// address is always collapsed, so a newly shown choice starts with the address hidden.
		/// </summary>
		private void ShowReceiverChoice(bool show)
		{
			_receiverChoiceLayout.Visible = show;
			_receiverAddressContainer.IsRequired = show;
			ShowReceiverAddress(false);
		}

		private void ShowReceiverAddress(bool show)
		{
			_receiverAddressLine1.IsRequired = show;
			_receiverAddressPostal.IsRequired = (show ? IsPostalCodeRequired() : false);
			_receiverAddressCity.IsRequired = show;
			_receiverAddressCountry.IsRequired = (show ? IsCountryRequired() : false);
			_receiverLayout.Visible = show;
		}

		private void ShowInvoiceAddress(bool show)
		{
			_invoiceAddressLine1.IsRequired = show;
			_invoiceAddressPostal.IsRequired = (show ? IsPostalCodeRequired() : false);
			_invoiceAddressCity.IsRequired = show;
			_invoiceAddressCountry.IsRequired = (show ? IsCountryRequired() : false);
			_invoiceLayout.Visible = show;
		}

		private void ShowDateSelection(bool show)
		{
			_dateContainer.IsRequired = show;
			_dateLayout.Visible = show;
		}

		/// <summary>
		/// GetContentTemplate treats the result as an override: 2 forces Standard, 3 forces
		/// Extended, and any other count keeps the mode read from the container.
		/// </summary>
		private int NumberOfSteps()
		{
			return HCZ.jwn(KQZ.H(this[YWC.H(166585)], YWC.H(87454)));
		}

		private bool IsInvoiceAddressEnabled()
		{
			bool value = HCZ.Z(KQZ.H(this[YWC.H(166666)], YWC.H(85822)));
			return value;
		}

		private bool IsSendConfirmation()
		{
			bool value = HCZ.Z(KQZ.H(this[YWC.H(166724)], YWC.H(85822)));
			return value;
		}

		private bool IsExtraInformation()
		{
			bool value = HCZ.Z(KQZ.H(this[YWC.H(166695)], YWC.H(123755)));
			return value;
		}

		private bool IsPostalCodeRequired()
		{
			bool value = HCZ.Z(KQZ.H(this[YWC.H(518174)], YWC.H(85822)));
			return value;
		}

		private bool IsCountryRequired()
		{
			bool value = HCZ.Z(KQZ.H(this[YWC.H(166749)], YWC.H(85822)));
			return value;
		}

		private bool IsDateSelectionEnabled()
		{
			bool value = HCZ.Z(KQZ.H(this[YWC.H(166778)], YWC.H(123755)));
			return value;
		}

		/// <summary>
		/// The int from the container is cast without a range check. Unless the step count
		/// overrides it, any value other than 0 or 1 matches neither the Standard branch nor the
		/// Extended branch in GetContentTemplate.
		/// </summary>
		private CheckoutMode GetSelectedMode()
		{
			CheckoutMode mode = (CheckoutMode)HCZ.jwn(KQZ.H(HCZ.jwo(_modeContainer.GetValue()), YWC.H(194194)));
			return mode;
		}

		/// <summary>
		/// If Validate fails, DZ gets a text and nothing else runs. Otherwise the values go to
		/// XSZ.ISZ.H.T before the JSON is built, so they are passed on even when GetContentTemplate
		/// returns an empty string.
		/// </summary>
		private void OnNext(object sender, EventArgs e)
		{
			if (!base.QD.Validate())
			{
				DZ(string.Empty, GQZ.H[YWC.H(320080)]);
				return;
			}

			XSZ.ISZ.H.T(YWC.H(517313), _senderName.GetValue());
			XSZ.ISZ.H.T(YWC.H(517373), _senderLastName.GetValue());
			XSZ.ISZ.H.T(YWC.H(517408), _senderPhone.GetValue());
			XSZ.ISZ.H.T(YWC.H(517437), _senderEmail.GetValue());
			XSZ.ISZ.H.T(YWC.H(517526), _invoiceAddressLine1.GetValue());
			XSZ.ISZ.H.T(YWC.H(517614), _invoiceAddressLine2.GetValue());
			XSZ.ISZ.H.T(YWC.H(517698), _invoiceAddressPostal.GetValue());
			XSZ.ISZ.H.T(YWC.H(517758), _invoiceAddressCity.GetValue());
			XSZ.ISZ.H.T(YWC.H(517820), _invoiceAddressCountry.GetValue());

			// The indicator is hidden on both paths. GetContentTemplate returns an empty string
			// after passing an exception to YYZ.C, and in that case the form stays open.
			ShowActivityIndicator();
			BaseLayoutTemplate.J();
			string template = this.GetContentTemplate();
			if (!string.IsNullOrEmpty(template))
			{
				HideActivityIndicator();
				this.NavigateToConfirmation(template);
				return;
			}
			HideActivityIndicator();
		}

		/// <summary>
		/// Builds the payload in this order: sender fields and mode, date, invoice address,
		/// delivery address, item list, and one extra argument in Extended mode only. An indented
		/// copy goes to YYZ.C and the compact form is returned.
		/// </summary>
		protected string GetContentTemplate()
		{
			string result;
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
				CheckoutMode mode = this.GetSelectedMode();
				int numberOfSteps = this.NumberOfSteps();
				if (numberOfSteps == 2)
				{
					mode = CheckoutMode.Standard;
				}
				if (numberOfSteps == 3)
				{
					mode = CheckoutMode.Extended;
				}

				// The creation time takes the local DateTime.Now ticks and only labels them UTC,
				// so the value written is the local clock reading marked as UTC. The selected date
				// below gets the same relabelling.
				JObject jObject = new JObject
				{
					new JProperty(YWC.H(515052), new JValue(HCZ.jwo(_senderName.GetValue()))),
					new JProperty(YWC.H(515071), new JValue(HCZ.jwo(_senderLastName.GetValue()))),
					new JProperty(YWC.H(86708), new JValue(HCZ.jwo(_senderPhone.GetValue()))),
					new JProperty(YWC.H(86600), new JValue(HCZ.jwo(_senderEmail.GetValue()))),
					new JProperty(YWC.H(149835), new JValue(HCZ.jwo(_personalNumber.GetValue()))),
					new JProperty(YWC.H(149937), new JValue(HCZ.jwo(_optionsController.GetValue()))),
					new JProperty(YWC.H(514843), new JValue((int)mode)),

					new JProperty(YWC.H(220378), new JValue(XSZ.ISZ.H.Z.ApplicationUserInstance.AccountId)),
					new JProperty(YWC.H(240803), new JValue(GQZ.H)),
					new JProperty(YWC.H(518209), new JValue(new DateTime(System.DateTime.Now.Ticks, DateTimeKind.Utc))),
				};

				// The date key is always added. It holds the date only when date selection is
				// enabled, the effective mode is Standard and the container yields a value;
				// otherwise it holds an empty string.
				DateTime? value = HCZ.jwx(_dateContainer.QD);
				if (this.IsDateSelectionEnabled() && mode == CheckoutMode.Standard && value.HasValue)
				{
					jObject.Add(new JProperty(YWC.H(514875), new JValue(new DateTime(value.Value.Ticks, DateTimeKind.Utc))));
				}
				else
				{
					jObject.Add(new JProperty(YWC.H(514875), ""));
				}
				// Invoice fields are filled in Extended mode or when the invoice setting is on.
				// Otherwise empty strings keep all five keys, so the payload keeps the same shape.
				if (mode == CheckoutMode.Extended || this.IsInvoiceAddressEnabled())
				{
					invoiceLine1 = new JValue(HCZ.jwo(_invoiceAddressLine1.GetValue()));
					invoiceLine2 = new JValue(HCZ.jwo(_invoiceAddressLine2.GetValue()));
					invoicePostal = new JValue(HCZ.jwo(_invoiceAddressPostal.GetValue()));
					invoiceCity = new JValue(HCZ.jwo(_invoiceAddressCity.GetValue()));
					invoiceCountry = new JValue(HCZ.jwo(_invoiceAddressCountry.GetValue()));
				}
				else
				{
					invoiceLine1 = new JValue("");
					invoiceLine2 = new JValue("");
					invoicePostal = new JValue("");
					invoiceCity = new JValue("");
					invoiceCountry = new JValue("");
				}

				jObject.Add(new JProperty(YWC.H(515133), invoiceLine1));
				jObject.Add(new JProperty(YWC.H(515195), invoiceLine2));
				jObject.Add(new JProperty(YWC.H(150029), invoicePostal));
				jObject.Add(new JProperty(YWC.H(515261), invoiceCity));
				jObject.Add(new JProperty(YWC.H(240788), invoiceCountry));
				// Standard sends empty delivery fields. Extended sends the receiver fields when
				// the lower-cased receiver choice equals the compared constant, and otherwise
				// repeats the invoice fields as the delivery address.
				if (mode == CheckoutMode.Standard)
				{
					deliveryLine1 = new JValue("");
					deliveryLine2 = new JValue("");
					deliveryPostal = new JValue("");
					deliveryCity = new JValue("");
					deliveryCountry = new JValue("");
				}
				else if (mode == CheckoutMode.Extended)
				{
					string text = HCZ.jwo(_receiverAddressContainer.GetValue()).ToLowerInvariant();
					if (text == YWC.H(518163))
					{
						deliveryLine1 = new JValue(HCZ.jwo(_receiverAddressLine1.GetValue()));
						deliveryLine2 = new JValue(HCZ.jwo(_receiverAddressLine2.GetValue()));
						deliveryPostal = new JValue(HCZ.jwo(_receiverAddressPostal.GetValue()));
						deliveryCity = new JValue(HCZ.jwo(_receiverAddressCity.GetValue()));
						deliveryCountry = new JValue(HCZ.jwo(_receiverAddressCountry.GetValue()));
					}
					else
					{
						deliveryLine1 = new JValue(HCZ.jwo(_invoiceAddressLine1.GetValue()));
						deliveryLine2 = new JValue(HCZ.jwo(_invoiceAddressLine2.GetValue()));
						deliveryPostal = new JValue(HCZ.jwo(_invoiceAddressPostal.GetValue()));
						deliveryCity = new JValue(HCZ.jwo(_invoiceAddressCity.GetValue()));
						deliveryCountry = new JValue(HCZ.jwo(_invoiceAddressCountry.GetValue()));
					}
				}
				jObject.Add(new JProperty(YWC.H(515322), deliveryLine1));
				jObject.Add(new JProperty(YWC.H(515525), deliveryLine2));
				jObject.Add(new JProperty(YWC.H(515609), deliveryPostal));
				jObject.Add(new JProperty(YWC.H(515638), deliveryCity));
				jObject.Add(new JProperty(YWC.H(515700), deliveryCountry));
				// Each CMS entry becomes an object holding a name from KQZ.H, a price string, and
				// the value that RXZ.FZ multiplies by that price. The price is printed in the
				// current culture and its commas are swapped for dots, so a culture that prints
				// 12,5 still sends 12.5. An empty list gives an empty array.
				JArray jArray = new JArray();
				List<CMSListContent> list = RQZ.H<List<CMSListContent>>(ApplicationItem, YWC.H(166541), new List<CMSListContent>());
				foreach (CMSListContent current in list)
				{
					jArray.Add(new JObject
					{
						new JProperty(YWC.H(88762), KQZ.H(current.Name, YWC.H(166361))),
						new JProperty(YWC.H(127707), HCZ.jwv(current[YWC.H(166397)]).ToString().Replace(',', '.')),
						new JProperty(YWC.H(515978), HCZ.jwo(current[YWC.H(166041)]))
					});
				}
				jObject.Add(new JProperty(YWC.H(515961), jArray));
				if (mode == CheckoutMode.Extended)
				{
					jObject.Add(new JProperty(YWC.H(515754), this.ApplicationItem.Arguments[YWC.H(166825)]));
				}
				YYZ.C(jObject.ToString(Formatting.Indented), new object[0]);
				result = jObject.ToString(Formatting.None);
				return result;
			}
			catch (System.Exception ex)
			{
				YYZ.C(ex);
			}
			result = string.Empty;
			return result;
		}

		/// <summary>
		/// Stores the JSON under the key that RXZ.QD parses. Hands RQZ.H the argument whose key
		/// RXZ.SendRegistration reads back for its URL, and a total from WOH.QD over the same CMS
		/// list used in the payload. The listener is wired before GZ runs.
		/// </summary>
		private void NavigateToConfirmation(string template)
		{
			SXH confirmationItem = ApplicationItem.J(GQZ.H[YWC.H(518228)], typeof(RXZ));
			confirmationItem.CopyProperties(null);

			confirmationItem[YWC.H(514721)] = template;

			RQZ.H(confirmationItem, YWC.H(166498), this.ApplicationItem.Arguments[YWC.H(166498)]);
			var value = RQZ.H<List<CMSListContent>>(ApplicationItem, YWC.H(166541), new List<CMSListContent>());
			decimal total = WOH.QD(value);

			RQZ.H(confirmationItem, YWC.H(515781), total);

			_confirmationListener = new EAH(base.Activity);
			_confirmationListener.H += new EventHandler(OnConfirmationClosed);

			GZ(confirmationItem, true);
		}

		/// <summary>
		/// Splits FullName on spaces. The first piece becomes the first name and the rest are
		/// joined with a separator constant into the last name, so "A B C" gives first name A and a
		/// last name built from B and C. Each field gets its Value and a DD call with the same
		/// text. Nothing happens when there is no user instance.
		/// </summary>
		private void SetUserInformation()
		{
			ApplicationUser applicationUserInstance = XSZ.ISZ.H.Z.ApplicationUserInstance;
			if (applicationUserInstance != null)
			{
				string[] names = applicationUserInstance.FullName.Split(new char[]
				{
					' '
				});
				string[] splitNames = names;
				string firstName = string.Empty;
				string lastName = string.Empty;
				if (splitNames.Length > 1)
				{
					firstName = splitNames[0];
					lastName = string.Join(YWC.H(143911), splitNames.Skip(1).ToArray<string>());
				}
				else if (splitNames.Length == 1)
				{
					firstName = splitNames[0];
				}
				else
				{
					firstName = applicationUserInstance.FullName;
				}
				this._senderName.Value = firstName;
				this._senderName.DD(HCZ.jwo(this._senderName.Value));
				this._senderLastName.Value = lastName;
				this._senderLastName.DD(HCZ.jwo(this._senderLastName.Value));
				this._senderEmail.Value = applicationUserInstance.EmailAddress;
				this._senderEmail.DD(applicationUserInstance.EmailAddress);
				this._senderPhone.Value = applicationUserInstance.PhoneNumber;
				this._senderPhone.DD(applicationUserInstance.PhoneNumber);
			}
		}

		private async void OnLoad(object sender, EventArgs e)
		{
			ShowActivityIndicator();
			if (await XSZ.ISZ.H.Q(ZA.AuthorizationLevel.Authorized, true))
			{
				_registerLayout.Visible = false;
				SetUserInformation();
				BaseLayoutTemplate.J();
			}
			HideActivityIndicator();
		}

		/// <summary>
		/// Disposes the listener from NavigateToConfirmation and clears the field before base
		/// cleanup.
		/// </summary>
		public override void OnDestroy()
		{
			if (this._confirmationListener != null)
			{
				((Java.Lang.Object)this._confirmationListener).Dispose();
				this._confirmationListener = null;
			}
			base.OnDestroy();
		}

		private void OnConfirmationClosed(object sender, EventArgs e)
		{
			this.RH();
		}
	}
}

using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MitaDex;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// An input of a web service (or of a form or service provider): where it goes in the request
	/// (ParameterType), whether it is required, its default and its current value. A parameter can
	/// be bound to a control; a change of value is announced through PropertyChanged ("Value").
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Name} = {Value}")]
	internal class WSInputParameter : INotifyPropertyChanged
	{
		// Keys under which the checkout form keeps what the user typed.
		internal const string CHECKOUT_FNAME = "Checkout_FirstName";
		internal const string CHECKOUT_LAST_NAME = "Checkout_LastName";
		internal const string CHECKOUT_PHONE = "Checkout_Phone";
		internal const string CHECKOUT_EMAILADDRESS = "Checkout_Email";
		internal const string CHECKOUT_INVOICEADDRESS = "Checkout_InvoiceAddressLine1";
		internal const string CHECKOUT_CO = "Checkout_InvoiceAddressLine2";
		internal const string CHECKOUT_POSTALCODE = "Checkout_InvoicePostal";
		internal const string CHECKOUT_CITY = "Checkout_InvoiceCity";
		internal const string CHECKOUT_COUNTRY = "Checkout_InvoiceCountry";

		// Settings of the checkout widget.
		internal const string SHIPPING_TYPE = "Checkout_ShippingType";
		internal const string CHECKOUT_SADDRESS_VIS = "Checkout_ShippingAddressVisible";
		internal const string CHECKOUT_PHONE_AR = "Checkout_PhoneNumberRequired";
		internal const string CHECKOUT_ORDER_COMMENT_VIS = "Checkout_OrderCommentVisible";
		internal const string CHECKOUT_DELIVERY_TIME_VIS = "Checkout_DeliveryTimeVisible";

		/// <summary>
		/// A lookup in a text: a tag such as "{sp:AccessToken}" or "{user:Email}" that a
		/// TextTemplate fills in.
		/// </summary>
		internal static readonly Regex LookupParameterRegex = new Regex(@"\{([a-zA-Z0-9]+[\:\.])([^}]*)\}", RegexOptions.Compiled);

		internal static Regex Pattern
		{
			get { return LookupParameterRegex; }
		}

		object value;

		public event PropertyChangedEventHandler PropertyChanged;

		internal Guid Id { get; set; }

		internal string Name { get; set; }

		/// <summary>
		/// The type as the service names it, e.g. "xsd:string" or "email".
		/// </summary>
		internal string DataType { get; set; }

		internal Guid? DataTypeId { get; set; }

		internal bool IsRequired { get; set; }

		internal bool IsSearchable { get; set; }

		internal WSParamterType ParameterType { get; set; }

		internal object DefaultValue { get; set; }

		/// <summary>
		/// A text with lookups (see LookupParameterRegex) that the value is built from.
		/// </summary>
		internal string ValueTemplate { get; set; }

		/// <summary>
		/// The web service, provider or form the parameter belongs to; may be null.
		/// </summary>
		internal object Owner { get; set; }

		internal object Value
		{
			get { return value; }
			set { SetValue(value); }
		}

		/// <summary>
		/// Whether the value is looked up from other data when the service runs, so a cached result
		/// cannot stand for it.
		/// </summary>
		internal bool IsParameterBound
		{
			get
			{
				return (!string.IsNullOrEmpty(ValueTemplate) && LookupParameterRegex.IsMatch(ValueTemplate))
					|| (DefaultValue is string && LookupParameterRegex.IsMatch((string)DefaultValue));
			}
		}

		/// <summary>
		/// The value to send: the value set, else the default value.
		/// </summary>
		internal object GetValue()
		{
			return value ?? DefaultValue;
		}

		/// <summary>
		/// The value a user edits or a validator checks; the same as GetValue.
		/// </summary>
		internal object GetInputValue()
		{
			return GetValue();
		}

		internal object EditValue()
		{
			return GetValue();
		}

		/// <summary>
		/// Sets the value and announces the change, unless suppressPropertyChangedEvent is set (as
		/// when a paging index is put back to its default) or the setter is exclusive, i.e. the
		/// caller alone uses the new value.
		/// </summary>
		internal void SetValue(object newValue, bool suppressPropertyChangedEvent = false, bool exclusive = false)
		{
			value = newValue;
			if (!suppressPropertyChangedEvent && !exclusive)
			{
				OnValueChanged();
			}
		}

		/// <summary>
		/// Fills the value from a control and announces it.
		/// </summary>
		internal void Populate(object newValue)
		{
			SetValue(newValue);
		}

		/// <summary>
		/// Builds the value from ValueTemplate, looking up "{sp:...}" and "{object:...}" tags in
		/// source (e.g. "OAuth {sp:AccessToken}" with a token object).
		/// </summary>
		internal void SetValueUsingTemplate(object source)
		{
			SetValue(string.IsNullOrEmpty(ValueTemplate) ? null : GetParameterValue(ValueTemplate, source), true);
		}

		/// <summary>
		/// Back to the default value; the change is announced.
		/// </summary>
		internal void Reset()
		{
			SetValue(null);
		}

		/// <summary>
		/// Whether the parameter can go into a call: a required one needs a non-blank value.
		/// </summary>
		internal bool Qualify()
		{
			return !IsRequired || !string.IsNullOrWhiteSpace(Global.DBString(GetValue()));
		}

		/// <summary>
		/// Tells the bound controls and the service that the value (may have) changed.
		/// </summary>
		internal void OnValueChanged()
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(nameof(Value)));
			}
		}

		/// <summary>
		/// The text with its lookups filled in, dataObject answering "{sp:...}" and
		/// "{object:...}".
		/// </summary>
		internal static string GetParameterValue(string text, object dataObject)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			return new TextTemplate(text) { DataObject = dataObject }.BuildText(dataObject);
		}

		internal static string Resolve(string text, object dataObject)
		{
			return GetParameterValue(text, dataObject);
		}

		/// <summary>
		/// Reads a &lt;param&gt; element: name, id, type (data type id), datatype, required,
		/// searchable, style (Header, Query, Template, Body or Local; Query when absent), default,
		/// and value, which is a template when it holds lookups and a default value otherwise.
		/// </summary>
		internal static WSInputParameter FromXElement(XElement element, object owner)
		{
			Guard.NotNull(nameof(element), element);

			var parameter = new WSInputParameter
			{
				Owner = owner,
				Id = element.GetAttributeValue("id", "", true).DBGuid(),
				Name = element.GetAttributeValue("name", "", false).DBString(),
				DataType = element.GetAttributeValue("datatype", null, true),
				DataTypeId = element.GetAttributeValue("type", "", true).DBGuidNull(),
				IsRequired = element.GetAttributeValue("required", "false", true).DBBool(),
				IsSearchable = element.GetAttributeValue("searchable", "false", true).DBBool(),
				DefaultValue = element.GetAttributeValue("default", null, true),
			};

			WSParamterType style;
			if (Enum.TryParse(element.GetAttributeValue("style", "", true), true, out style))
			{
				parameter.ParameterType = style;
			}
			else
			{
				parameter.ParameterType = WSParamterType.Query;
			}

			var valueText = element.GetAttributeValue("value", null, true);
			if (valueText != null)
			{
				if (LookupParameterRegex.IsMatch(valueText))
				{
					parameter.ValueTemplate = valueText;
				}
				else if (parameter.DefaultValue == null)
				{
					parameter.DefaultValue = valueText;
				}
			}
			return parameter;
		}

		internal static WSInputParameter FromElement(XElement element, object owner)
		{
			return FromXElement(element, owner);
		}

		internal static WSInputParameter LoadFromXml(XElement element, object owner)
		{
			return FromXElement(element, owner);
		}
	}
}

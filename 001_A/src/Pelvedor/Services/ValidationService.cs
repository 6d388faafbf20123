/*
 * Checks that required inputs hold usable values, picking the check by the declared data type.
 * Email inputs must be non-blank and pass the email rule, dates must not be DateTime.MinValue,
 * numeric and phone inputs need only be present, and everything else must be non-blank text.
 */
using System;
using Pelvedor.DataModel;
using MitaDex;

namespace Pelvedor.Services
{
	[IoC.ServiceRegistration(typeof(IValidationService), Pelvedor.IoC.RegistrationType.Singleton)]
	internal class ValidationService : IValidationService
	{
		public ValidationService()
		{
		}

		/// <summary>
		/// Null and whitespace-only values both fail.
		/// </summary>
		private bool IsValidText(object value)
		{
			if (value == null) return false;
			string stringvalue = value.DBString();

			return IsNotNullOrWhitespaces(stringvalue);
		}

		private bool IsValidEmailAddress(object value)
		{
			var isValidText = IsValidText(value);
			if (!isValidText) return false;

			string stringvalue = value.DBString();

			return isValidText && IsValidEmail(stringvalue);
		}

		/// <summary>
		/// Strings go through the string overload, so an empty string counts as missing.
		/// </summary>
		public bool IsNotNull(object input)
		{
			if (input is string)
			{
				return IsNotNull(input.DBString());
			}
			return input != null;
		}

		/// <summary>
		/// Only DateTime values are range-checked; any other non-null object passes.
		/// </summary>
		public bool IsValidDateTime(object input)
		{
			if (input is DateTime)
			{
				return ((DateTime)input != DateTime.MinValue);
			}
			return input != null;
		}

		public bool IsNotNull(string input)
		{
			return !string.IsNullOrEmpty(input);
		}

		public bool IsNotNullOrWhitespaces(string input)
		{
			return !string.IsNullOrWhiteSpace(input);
		}

		public bool IsValidEmail(string input)
		{
			return Validation.IsValidEmail(input);
		}

		/// <summary>
		/// A null control fails, while a control that is not required, directly or through its
		/// binding, passes without a check.
		/// </summary>
		public bool IsValid(IInputControl inputControl)
		{
			if (inputControl == null)
			{
				return false;
			}

			if (ShouldValidateInputControl(inputControl))
			{
				// The binding's type wins over the control's; an empty one is derived from the
				// binding itself.
				var dataType = inputControl.ParameterBinding != null ? inputControl.ParameterBinding.DataType : inputControl.DataType;
				if (string.IsNullOrEmpty(dataType) && inputControl.ParameterBinding != null)
				{
					dataType = AMDataField.GetDataTypeStringToFromWSParameter(inputControl.ParameterBinding);
				}
				// Matching is case-insensitive, and a null type falls to the text check.
				switch ((dataType ?? string.Empty).ToLower())
				{
					case "email": return IsValidEmailAddress(inputControl.GetValue());
					case "int":
					case "integer":
					case "number":
						{
							return IsNotNull(inputControl.GetValue());
						}
					case "float":
					case "double":
					case "decimal":
						{
							return IsNotNull(inputControl.GetValue());
						}
					case "phonenumber":
					case "phone":
						{
							return IsNotNull(inputControl.GetValue());
						}
					case "datetime":
						{
							return IsValidDateTime(inputControl.GetValue());
						}
					case "string":
					case "text":
					default:
						return IsValidText(inputControl.GetValue());
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Unlike the control overload, a null parameter passes; there is no datetime case, so
		/// dates get the text check.
		/// </summary>
		public bool IsValid(WSInputParameter inputParameter)
		{
			if (inputParameter == null) { return true; }

			if (!inputParameter.IsRequired) { return true; }

			switch ((inputParameter.DataType ?? string.Empty).ToLower())
			{
				case "email": return IsValidEmailAddress(inputParameter.GetValue());
				case "int":
				case "integer":
				case "number":
					{
						return IsNotNull(inputParameter.GetValue());
					}
				case "float":
				case "double":
				case "decimal":
					{
						return IsNotNull(inputParameter.GetValue());
					}
				case "phonenumber":
				case "phone":
					{
						return IsNotNull(inputParameter.GetValue());
					}
				case "string":
				case "text":
				default:
					return IsValidText(inputParameter.GetValue());
			}
		}

		private static bool ShouldValidateInputControl(IInputControl inputControl)
		{
			if (inputControl.IsRequired)
				return true;
			if (inputControl.ParameterBinding != null && inputControl.ParameterBinding.IsRequired)
				return true;

			return false;
		}
	}
}

/*
 * Decides whether a parameter's value passes its required-field check, choosing the check from the
 * parameter's data type name. Both IsValid overloads look up the lowercased type name in a static
 * table that is built on first use and reused afterwards; the InputParameter table also has a date
 * entry and the WSInputParameter table does not. Email types need non-blank, well-formed text.
 * Text types need a non-empty string or any non-null value, dates must not be DateTime.MinValue,
 * and any other name, unknown ones included, needs non-blank text. Non-null parameters that are
 * not required pass.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
using Pelvedor.IoC;

namespace Pelvedor
{
	[RegisterService( typeof( IValidationService ), RegistrationType.Singleton, null )]
	internal sealed class ValidationService : IValidationService
	{
		private enum DataTypeKind
		{
			Email,
			Text,
			Date,
			Other
		}

		private static Dictionary<string, DataTypeKind> parameterDataTypes;
		private static Dictionary<string, DataTypeKind> inputDataTypes;

		public ValidationService()
		{
		}

		/// <summary>
		/// Null values and values whose text is empty or only whitespace count as missing.
		/// </summary>
		private bool HasText( object value )
		{
			if ( value == null )
			{
				return false;
			}
			string text = ValueConverter.ToText( value );
			return IsNotBlank( text );
		}

		/// <summary>
		/// An email value must have non-blank text before TextHelper's well-formedness rule is
		/// applied to it.
		/// </summary>
		private bool IsWellFormedValue( object value )
		{
			bool hasText = this.HasText( value );
			if ( !hasText )
			{
				return false;
			}
			string text = ValueConverter.ToText( value );
			return IsWellFormed( text );
		}

		/// <summary>
		/// A string needs at least one character, so " " counts as a value here even though HasText
		/// rejects it. Any other non-null object counts as a value.
		/// </summary>
		public bool HasValue( object value )
		{
			if ( value is string )
			{
				return this.HasValue( ValueConverter.ToText( value ) );
			}
			return value != null;
		}

		/// <summary>
		/// DateTime.MinValue is treated as the unset date; values that are not DateTime only need
		/// to be non-null.
		/// </summary>
		public bool HasDateValue( object value )
		{
			if ( value is DateTime )
			{
				return (DateTime)value != DateTime.MinValue;
			}
			return value != null;
		}

		public bool HasValue( string value )
		{
			return !string.IsNullOrEmpty( value );
		}

		public bool IsNotBlank( string value )
		{
			return !string.IsNullOrWhiteSpace( value );
		}

		public bool IsWellFormed( string value )
		{
			return TextHelper.IsWellFormed( value );
		}

		/// <summary>
		/// A null parameter fails here, while the WSInputParameter overload lets null pass. The
		/// binding's data type takes precedence over the parameter's own, and when it is empty,
		/// ParameterBindingHelper can still supply one from the binding.
		/// </summary>
		public bool IsValid( InputParameter parameter )
		{
			if ( parameter == null )
			{
				return false;
			}
			if ( IsRequired( parameter ) )
			{
				string dataType = parameter.ParameterBinding != null ? parameter.ParameterBinding.DataType : parameter.DataType;
				if ( string.IsNullOrEmpty( dataType ) )
				{
					if ( parameter.ParameterBinding != null )
					{
						dataType = ParameterBindingHelper.GetDataType( parameter.ParameterBinding );
					}
				}
				if ( parameterDataTypes == null )
				{
					parameterDataTypes = CreateDataTypes( true );
				}
				DataTypeKind kind;
				// A null type becomes empty before lowering, so only table keys stored in lower
				// case can match. Entries of kind Other fall out of the switch like unknown names
				// and end in HasText.
				if ( parameterDataTypes.TryGetValue( ( dataType ?? string.Empty ).ToLower(), out kind ) )
				{
					switch ( kind )
					{
						case DataTypeKind.Email:
							return IsWellFormedValue( parameter.GetValue() );
						case DataTypeKind.Text:
							return this.HasValue( parameter.GetValue() );
						case DataTypeKind.Date:
							return HasDateValue( parameter.GetValue() );
					}
				}
				return this.HasText( parameter.GetValue() );
			}
			return true;
		}

		public bool IsValid( WSInputParameter parameter )
		{
			if ( parameter == null )
			{
				return true;
			}
			if ( !parameter.IsRequired )
			{
				return true;
			}
			string dataType = parameter.DataType;
			if ( inputDataTypes == null )
			{
				inputDataTypes = CreateDataTypes( false );
			}
			DataTypeKind kind;
			if ( inputDataTypes.TryGetValue( ( dataType ?? string.Empty ).ToLower(), out kind ) )
			{
				switch ( kind )
				{
					case DataTypeKind.Email:
						return IsWellFormedValue( parameter.GetInputValue() );
					case DataTypeKind.Text:
						return this.HasValue( parameter.GetInputValue() );
				}
			}
			return this.HasText( parameter.GetInputValue() );
		}

		/// <summary>
		/// Shared by both tables; withDate adds the single date entry, which only the
		/// InputParameter table uses. Dictionary.Add throws on a repeated key, so the entries must
		/// stay distinct.
		/// </summary>
		private static Dictionary<string, DataTypeKind> CreateDataTypes( bool withDate )
		{
			var dataTypes = new Dictionary<string, DataTypeKind>();
			dataTypes.Add( StringTable.Get( 83655 ), DataTypeKind.Email );
			dataTypes.Add( StringTable.Get( 83666 ), DataTypeKind.Text );
			dataTypes.Add( StringTable.Get( 83673 ), DataTypeKind.Text );
			dataTypes.Add( StringTable.Get( 83688 ), DataTypeKind.Text );
			dataTypes.Add( StringTable.Get( 83701 ), DataTypeKind.Text );
			dataTypes.Add( StringTable.Get( 83712 ), DataTypeKind.Text );
			dataTypes.Add( StringTable.Get( 83725 ), DataTypeKind.Text );
			dataTypes.Add( StringTable.Get( 83740 ), DataTypeKind.Text );
			dataTypes.Add( StringTable.Get( 83763 ), DataTypeKind.Text );
			if ( withDate )
			{
				dataTypes.Add( StringTable.Get( 517446 ), DataTypeKind.Date );
			}
			dataTypes.Add( StringTable.Get( 83774 ), DataTypeKind.Other );
			dataTypes.Add( StringTable.Get( 83787 ), DataTypeKind.Other );
			return dataTypes;
		}

		/// <summary>
		/// A parameter counts as required if either the parameter itself or its binding is flagged
		/// as required.
		/// </summary>
		private static bool IsRequired( InputParameter parameter )
		{
			if ( parameter.IsRequired )
			{
				return true;
			}
			if ( parameter.ParameterBinding != null )
			{
				if ( parameter.ParameterBinding.IsRequired )
				{
					return true;
				}
			}
			return false;
		}
	}
}

/*
 * Holds a field's display text, binding name, control kind, required flag, type and group as
 * settable properties behind IControlDataBinding.
 */
using System; 
 
using Pelvedor;

namespace A
{
	internal sealed class LHI : IControlDataBinding
	{
		private string text;
		private string binding;
		private string control;
		private bool isRequired;
		private Type type;
		private string group;

		internal LHI() {}
		
		/// <summary>
		/// Fills four properties from a data field: binding is its name, text is its display name,
		/// required is true when the field is not nullable, and control is the data type id as a
		/// string; Type and Group stay null.
		/// </summary>
		internal LHI(Pelvedor.DataModel.AMDataField column) : this()
		{
			Binding = column.Name;
			Text = column.DisplayName;
			IsRequired = !column.IsNullable;
			Control = column.DataTypeId.ToString();
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public string Binding
		{
			get
			{
				return binding;
			}
			set
			{
				binding = value;
			}
		}

		public string Control
		{
			get
			{
				return control;
			}
			set
			{
				control = value;
			}
		}

		public bool IsRequired
		{
			get
			{
				return isRequired;
			}
			set
			{
				isRequired = value;
			}
		}

		public Type Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public string Group
		{
			get
			{
				return group;
			}
			set
			{
				group = value;
			}
		}
	}
}

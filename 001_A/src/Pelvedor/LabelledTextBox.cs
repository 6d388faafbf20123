using System;
using Android.Content;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// A text box under its description. The description gets an asterisk while the box is
	/// required and still empty (RefreshAsteriskStatus). Value, binding and checks are the text
	/// box's.
	/// </summary>
	internal class LabelledTextBox : DWLinearLayout, IInputControl
	{
		private readonly DWLabel descriptionLabel;
		private readonly DWTextBox textBox;
		private string description = string.Empty;

		public LabelledTextBox(Context context)
			: this(context, null, null)
		{
		}

		public LabelledTextBox(Context context, IControlDataBinding dataBinding, Style style)
			: base(context, dataBinding, style)
		{
			SetOrientation(global::Android.Widget.Orientation.Vertical);
			descriptionLabel = new DWLabel(context, null, style);
			textBox = new DWTextBox(context, null, style);
			AddView(descriptionLabel);
			AddView(textBox);
		}

		public DWTextBox TextBox
		{
			get { return textBox; }
		}

		public string Description
		{
			get { return description; }
		}

		public void SetDescription(string text)
		{
			description = text ?? string.Empty;
			RefreshAsteriskStatus(MitaDex.Global.DBString(textBox.GetValue()));
		}

		/// <summary>
		/// Shows the description, with " *" after it when the box is required and the value is
		/// empty.
		/// </summary>
		public void RefreshAsteriskStatus(string value)
		{
			descriptionLabel.Text = IsRequired && string.IsNullOrEmpty(value) ? description + " *" : description;
		}

		public new object Value
		{
			get { return textBox.Value; }
			set { textBox.SetText(MitaDex.Global.DBString(value)); }
		}

		public object GetValue()
		{
			return textBox.GetValue();
		}

		public bool IsRequired
		{
			get { return textBox.IsRequired; }
			set { textBox.IsRequired = value; }
		}

		public string DataType
		{
			get { return textBox.DataType; }
			set { textBox.DataType = value; }
		}

		public Pelvedor.DataModel.WSInputParameter ParameterBinding
		{
			get { return textBox.ParameterBinding; }
			set { textBox.ParameterBinding = value; }
		}

		public void Bind()
		{
			textBox.Bind();
		}

		public bool Validate()
		{
			return textBox.Validate();
		}

		public bool Validate(out string errorMessage)
		{
			return textBox.Validate(out errorMessage);
		}

		public void Reset()
		{
			textBox.Reset();
		}
	}
}

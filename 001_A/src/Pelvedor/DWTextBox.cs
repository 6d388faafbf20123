using System;
using Android.Content;

namespace Pelvedor
{
	/// <summary>
	/// The text box of the checkout and registration templates: a text field whose value can be
	/// checked as it is set, with the place holder readable and settable under that name.
	/// </summary>
	internal class DWTextBox : DWTextField
	{
		public DWTextBox(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public DWTextBox(Context context)
			: base(context)
		{
		}

		public DWTextBox(Context context, Style style)
			: base(context, style)
		{
		}

		public DWTextBox(Context context, IControlDataBinding dataBinding, Style style)
			: base(context, dataBinding, style)
		{
		}

		public string PlaceHolder
		{
			get { return Placeholder; }
			set { SetPlaceholder(value); }
		}

		public void SetPlaceHolder(string placeHolder)
		{
			SetPlaceholder(placeHolder);
		}

		/// <summary>
		/// Shows the value (when it differs from what the box holds) and checks it, marking the
		/// box when it is not valid.
		/// </summary>
		public bool Validate(string value)
		{
			if (!string.Equals(MitaDex.Global.DBString(GetValue()), value ?? string.Empty, StringComparison.Ordinal))
				SetText(value);
			return Validate();
		}
	}
}

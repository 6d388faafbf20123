// Stand-in for Mono.Android's Android.Widget.ToggleButton: a button that shows TextOn or TextOff by its state.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class ToggleButton : CompoundButton
	{
		string textOn = "ON", textOff = "OFF";

		public ToggleButton(Context context) : this(context, null)
		{
		}

		public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs != null)
			{
				textOn = attrs.GetAttributeValue(Android.Views.LayoutInflater.AndroidNamespace, "textOn") ?? textOn;
				textOff = attrs.GetAttributeValue(Android.Views.LayoutInflater.AndroidNamespace, "textOff") ?? textOff;
			}
			SyncText();
		}

		public ToggleButton(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public string TextOn
		{
			get { return textOn; }
			set
			{
				textOn = value;
				SyncText();
			}
		}

		public string TextOff
		{
			get { return textOff; }
			set
			{
				textOff = value;
				SyncText();
			}
		}

		public override bool Checked
		{
			get { return base.Checked; }
			set
			{
				base.Checked = value;
				SyncText();
			}
		}

		void SyncText()
		{
			Text = Checked ? textOn : textOff;
		}
	}
}

// Stand-in for Mono.Android's Android.Widget.EditText: a text field; its text is editable and has a selection.
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;

namespace Android.Widget
{
	public partial class EditText : TextView
	{
		public EditText(Context context) : this(context, null)
		{
		}

		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Focusable = true;
			FocusableInTouchMode = true;
			Clickable = true;
			if (InputType == InputTypes.Null)
				InputType = InputTypes.ClassText;
		}

		public EditText(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int SelectionStart { get; private set; }

		public int SelectionEnd { get; private set; }

		public void SetSelection(int index)
		{
			SetSelection(index, index);
		}

		public void SetSelection(int start, int stop)
		{
			int length = Length();
			if (start < 0 || start > length || stop < 0 || stop > length)
				throw new IndexOutOfRangeException("setSpan (" + start + " ... " + stop + ") ends beyond length " + length);
			SelectionStart = start;
			SelectionEnd = stop;
		}

		public override void SetText(Java.Lang.ICharSequence text, BufferType type)
		{
			base.SetText(text, type);
			SelectionStart = SelectionEnd = Length();
		}
	}
}

// Stand-in for Mono.Android's Android.Widget.Spinner: shows the selected item; the user picks another from the
// drop-down list, which the host does with SetSelection.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class Spinner : AbsSpinner
	{
		public Spinner(Context context) : base(context)
		{
		}

		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Spinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public string Prompt { get; set; }
	}
}

// Stand-in for Mono.Android's Android.Widget.AdapterView<T>: an AdapterView whose adapter is of a given kind.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context) : base(context)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public abstract T Adapter { get; set; }

		protected override IAdapter RawAdapter
		{
			get { return Adapter; }
			set { Adapter = (T)value; }
		}
	}
}

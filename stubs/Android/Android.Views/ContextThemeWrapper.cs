// Stand-in for Mono.Android's Android.Views.ContextThemeWrapper.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
	public partial class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper() : base((Context)null)
		{
		}

		protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}

// Stand-in for Mono.Android's Android.App.Service (minimal: the base of the push services' stand-ins).
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
	public abstract partial class Service : ContextWrapper
	{
		protected Service() : base((Context)null)
		{
		}

		protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}

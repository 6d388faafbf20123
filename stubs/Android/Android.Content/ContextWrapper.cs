// Stand-in for Mono.Android's Android.Content.ContextWrapper: a context over another one.
using System;
using Android.Runtime;

namespace Android.Content
{
	public partial class ContextWrapper : Context
	{
		public ContextWrapper(Context @base)
		{
			BaseContext = @base;
		}

		protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual Context BaseContext { get; private set; }

		public override void StartActivity(Intent intent)
		{
			if (BaseContext != null)
				BaseContext.StartActivity(intent);
			else
				base.StartActivity(intent);
		}
	}
}

// Stand-in for Mono.Android's Android.Views.InflateException: a layout that cannot be turned into views.
using System;

namespace Android.Views
{
	public partial class InflateException : Java.Lang.RuntimeException
	{
		public InflateException(string message) : base(message)
		{
		}

		public InflateException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}

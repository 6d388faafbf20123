/*
 * Same placeholder screen as IIF, as a separate sealed type.
 */
using System;

namespace A
{
	sealed class OIF : IIF
	{
		public OIF(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {}
		
		public OIF() : base() {}
	}
}

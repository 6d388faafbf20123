/*
 * Derives from RWU without adding behavior; both constructors only reach the base.
 */
using System;

namespace A
{
	internal sealed class LWU : RWU
    {
        public LWU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public LWU()
        {
        }
	}
}

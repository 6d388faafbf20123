/*
 * A TableCell with no behaviour of its own; both constructors only defer to the base.
 */
using System;

using Android.Runtime;

namespace A
{
	internal sealed class PlainTableCell : TableCell
	{
		public PlainTableCell()
		{
		}

		public PlainTableCell( IntPtr intPtr, JniHandleOwnership jniHandleOwnership ) : base( intPtr, jniHandleOwnership )
		{
		}
	}
}

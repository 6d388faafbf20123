/*
 * An Android-bound OO subclass marked Login; its static hook sets an item's ControllerType to XEN
 * and returns the item.
 */
using System;
using Android.Runtime;

namespace A
{
	[CN("Login")]
	internal sealed class QVL : OO
	{
		public QVL()
		{
		}

		public QVL(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		internal static GPL PreInitializeWidget(GPL item)
		{
			item.ControllerType = typeof(XEN);
			return item;
		}
	}
}

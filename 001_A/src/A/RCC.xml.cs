/*
 * Holds an NID. Every assignment, including the one in the NID constructor, sets the inherited
 * Fragment from YM.vv of the new value, even when it is null.
 */
using System;
using Android.App;
using Pelvedor;
using Pelvedor.Droid.Extensions;

namespace A
{
	sealed class RCC : RA, OA
	{
		NID applicationItem;

		public RCC(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal RCC() { }
		internal RCC(NID applicationItem) => ApplicationItem = applicationItem;

		public NID ApplicationItem
		{
			get => applicationItem;
			set
			{
				applicationItem = value;
				Fragment = YM.vv(value);
			}
		}
	}
}

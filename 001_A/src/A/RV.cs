using System;
using System.Collections.Generic;
using Android.Support.V4.App;

namespace A
{
	/// <summary>
	/// <see cref="Pelvedor.Controls.FragmentAdapter{T}"/> under the name that the pager screens of this folder (FFJ,
	/// IconMenuPager, JIJ, WebSlideshowView) give it: one fragment per page from the page delegate, and DT hands the
	/// adapter a new list (SetData).
	/// </summary>
	internal sealed class RV<T> : Pelvedor.Controls.FragmentAdapter<T>
	{
		public RV(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public RV(FragmentManager fm, IList<T> elements, GetItemDelegate getItem, PageCountDelegate pageCount = null)
			: base(fm, elements, getItem, pageCount)
		{
		}

		internal void DT(IList<T> elements)
		{
			SetData(elements);
		}
	}
}

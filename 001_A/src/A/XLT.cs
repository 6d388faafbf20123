/*
 * Copies MH from the assigned DLT<NZ> into RYT.CurrentItem, both in the HF setter and in
 * OnViewCreated, and only when MH is above zero.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor;
using Pelvedor.Components.Views;

namespace A
{
	sealed class XLT : GGO
	{
		#region Constructors
		public XLT (): base (null, 0, true) { }
		public XLT (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		#endregion Constructors

		internal new DLT<NZ> HF
		{
			get => base.HF as DLT<NZ>; set
			{
				base.HF = value;
				if (value != null)
				{
					// The setter also skips this step when RYT.Empty(false) is true. OnViewCreated
					// does not make that check.
					if (!RYT.Empty (false))
					{
						if (value.MH > 0)
						{
							RYT.CurrentItem = value.MH;
						}
					}
				}
			}
		}

		public XLT (DLT<NZ> pagerable = null, int sidePadding = 0, bool
				hasLeftScroll = true) : base (pagerable, sidePadding, hasLeftScroll) { }

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			var ra = HF;
			if (ra != null)
			{
				if (ra.MH > 0)
				{
					RYT.CurrentItem = ra.MH;
				}
			}
		}
	}
}

/*
 * On its first show only, builds an intent from three values read from the application item; when
 * one results, it starts that activity and closes this screen.
 */
using System;
using Android.Runtime;
using Android.Content;
using Android.Widget;

namespace A
{
	[FLJ("Mailen")]
	internal sealed class PBJ : MY<LinearLayout>
	{
		public PBJ(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}
		public PBJ() : base(2130903095, 2131427447) {}

		private bool isFirstStart = true;

		public override void OnShow()
		{
			base.OnShow(); if (!isFirstStart) {return;} isFirstStart = false;

			var intent = CDJ.C (SUU.J (ApplicationItem), SUU.G (ApplicationItem), SUU.T (ApplicationItem)); if (null != intent)
			{
				StartActivity (intent); this.Finish ();
			}
		}

	}
}

/*
 * On the first OnShow only, builds an intent with FYN.I from three values that LVL derives from
 * ApplicationItem, starts that activity and finishes this one. The flag is cleared before the
 * intent is built, so a null intent is not tried again on later shows.
 */
using System;
using System.Net.Http;
using Java.Lang;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Collections = System.Collections;
using Pelvedor;
using Java.Interop;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using Android.Text.Format;
using Exception = System.Exception;
using Fragment = Android.Support.V4.App.Fragment;
using NineOldAndroids.Animation;
using Color = Android.Graphics.Color;

namespace A
{
	[CN("Mailen")]
	internal sealed class YQL : XO<LinearLayout>
	{
		private bool isFirstShow = true;
		
		public YQL(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		
		public YQL() : base(2130903095, 2131493001)
		{
		}
		
		public override void OnShow()
		{
			base.OnShow();
			// Later shows run only the base behavior.
			if (!this.isFirstShow)
			{
				return;
			}
			this.isFirstShow = false;
			Intent intent = FYN.I(LVL.N(this.ApplicationItem), LVL.Q(this.ApplicationItem), LVL.T(this.ApplicationItem));
            if (intent != null)
			{
				base.StartActivity(intent);
				// Finish runs only after an activity was started, never when no intent could be
				// built.
				this.Finish();
			}
		}
	}
}

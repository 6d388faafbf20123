/*
 * A sealed subclass of LVC that adds no behaviour. Both constructors, including the JNI handle
 * one, only pass through to the base.
 */
using System;
using Pelvedor.Controls.Animcol;
using Math = Java.Lang.Math;
using Animcol.ViewHolder;
using Animcol.Translators;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Text;
using A;

namespace A
{
	internal sealed class WVC : LVC
	{
		#region Ctor
		public WVC(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public WVC() { }
		#endregion
	}
}

/*
 * Generic form of the DDC activity that hosts a fragment of type TFragment. The parameterless
 * constructor stores that type in aj_.
 */
using System;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor;

namespace A
{
	[Android.App.Activity(
		WindowSoftInputMode = SoftInput.AdjustResize,
		ConfigurationChanges = ConfigChanges.Orientation
							| ConfigChanges.ScreenSize
							| ConfigChanges.KeyboardHidden
	)]
	sealed class BDC<TFragment> : DDC where TFragment : Fragment
	{
		public BDC(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public BDC()
		{
			aj_ = typeof(TFragment);
		}

		/// <summary>
		/// Reads base.SQD with an as cast, so a fragment of another type reads as null instead of
		/// throwing.
		/// </summary>
		internal TFragment SQD { get => base.SQD as TFragment; set => base.SQD = value; }
	}
}

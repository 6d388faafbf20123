/*
 * An IIJ activity that is generic over a fragment type. Its default constructor records the type
 * in aj_, and LWI re-exposes the base fragment typed as TFragment.
 */
namespace A
{
	using System;
	
	using Android.Support.V4.App;
	using Java.Lang;

	/// <summary>
	/// Orientation, keyboard and screen-size changes are handled without recreating the activity,
	/// and the window resizes for the soft keyboard.
	/// </summary>
	[Android.App.Activity (WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
	sealed class GIJ<TFragment> : IIJ where TFragment : Fragment
	{
		#region [ Constructors ]
		
		public GIJ(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {  }
		
		public GIJ() : base () { aj_ = typeof(TFragment); }
		#endregion
		#region [ Properties ]
		/// <summary>
		/// Because of the as cast, this returns null when base.LWI holds a fragment of another
		/// type.
		/// </summary>
		internal new TFragment LWI { get { return base.LWI as TFragment; } set { base.LWI = value; } }
		#endregion
	}
}

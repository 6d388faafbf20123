/*
 * ConfigError subclasses Placeholder and adds nothing, so it inherits the Placeholder layout and
 * its "not configured correctly" message, styled from the theme.
 */
using System;

using Android.Widget;
using Android.OS;
using Pelvedor;
using Pelvedor.Core.Base;

using String = System.L;

namespace Pelvedor
{
	class ConfigError : Placeholder
	{
		#region ctor that necessary for Android view -inflate- constructor

		public ConfigError (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		#endregion
		public ConfigError () : base ()
		{
		}
	}
}

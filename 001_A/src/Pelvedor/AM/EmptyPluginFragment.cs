/*
 * Declares a fragment that adds nothing to AMFragment; it only forwards the two constructor forms.
 */
using System;

using Android.Runtime;

namespace Pelvedor.AM
{
	sealed class EmptyPluginFragment : AMFragment
	{
		public EmptyPluginFragment()
		{
		}

		public EmptyPluginFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
	}
}

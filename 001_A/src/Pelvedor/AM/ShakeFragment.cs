/*
 * Declares a fragment registered as the Shake plugin under a fixed identifier; beyond that it only
 * forwards AMFragment's constructors.
 */
using System;

using Android.Runtime;

namespace Pelvedor.AM
{
	[PluginRegistration("DCB1E29E-A068-4F67-B152-8F9C126451F1", "Shake")]
	[Preserve(AllMembers = true)]
	[UseCacheUsage("Shake")]
	sealed class ShakeFragment : AMFragment
	{
		public ShakeFragment()
		{
		}

		public ShakeFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
	}
}

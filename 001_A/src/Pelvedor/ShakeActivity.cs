/*
 * Registers an empty widget named "Shake" with a fixed ID; it adds no members beyond its two
 * constructors.
 */
using Android.Runtime;
using System;

namespace Pelvedor {

	[Widget("Shake")]
	[PelvedorID("DCB1E29E-A068-4F67-B152-8F9C126451F1", "Shake")]
	[Preserve(AllMembers=true)]
	class ShakeActivity : WidgetBase
	{
		public ShakeActivity() {
			
		}
		public ShakeActivity(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) {			
		}
	}
}

/*
 * An empty Cell registered with the designer and as the "Shake" layout type; Preserve keeps its
 * members when the app is linked.
 */
using System;

using Android.Runtime;

namespace A
{
	[DesignerRegister( "DCB1E29E-A068-4F67-B152-8F9C126451F1", "Shake" )]
	[LayoutType( "Shake" )]
	[Android.Runtime.Preserve( AllMembers = true )]
	internal sealed class ShakeCell : Cell
	{
		public ShakeCell()
		{
		}

		public ShakeCell( IntPtr intPtr, JniHandleOwnership jniHandleOwnership ) : base( intPtr, jniHandleOwnership )
		{
		}
	}
}

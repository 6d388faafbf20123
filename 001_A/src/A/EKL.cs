/*
 * Declares an empty OO-derived widget type, tagged with a fixed identifier and the name Shake,
 * that adds only two constructors.
 */
namespace A
{
	using System;

	using Android.Runtime;
	using Android.Views;
	using Android.Widget;

	using Pelvedor;
	using Pelvedor.Scripting;

	[EN("DCB1E29E-A068-4F67-B152-8F9C126451F1", "Shake")]
	[CN("Shake")]
	[Pelvedor.Preserve(AllMembers = true)]
	internal sealed class EKL : OO
	{
		public EKL()
		{ }

		public EKL(IntPtr Q, JniHandleOwnership N):base(Q, N)
		{ }
	}
}

namespace A
{
	using System;

	using Android.Runtime;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.DataModel;

	/// <summary>
	/// Adds nothing to REN beyond the two constructors.
	/// </summary>
	internal sealed class UKL : REN
	{
		public UKL()
		{ }

		public UKL(IntPtr Q, JniHandleOwnership N):base(Q, N)
		{ }
	}
}

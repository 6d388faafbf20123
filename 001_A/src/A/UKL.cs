namespace A
{
	using System;

	using Android.Runtime;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.DataModel;

	/// <summary>
	/// Adds nothing to the Information screen (REN in another version) beyond the two constructors.
	/// </summary>
	internal sealed class UKL : global::Pelvedor.Widgets.Informatie.Information
	{
		public UKL()
		{ }

		public UKL(IntPtr Q, JniHandleOwnership N):base(Q, N)
		{ }
	}
}

using System;
using Android.Runtime;
using Android.Views;

namespace A
{
	/// <summary>
	/// <see cref="VK"/> whose layout root is a <typeparamref name="TRoot"/> (the generic widget
	/// activity of the same framework version).
	/// </summary>
	class TS<TRoot> : VK where TRoot : View
	{
		public TS()
		{
		}

		protected TS(int layout, int root)
			: base(layout, root)
		{
		}

		public TS(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}
}

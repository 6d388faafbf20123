using System;
using Android.Runtime;

namespace A
{
	/// <summary>
	/// <see cref="RA"/> whose layout root is a <typeparamref name="TRoot"/> (the generic widget
	/// activity of the same framework version; its copies root it in a view or an item).
	/// </summary>
	class NO<TRoot> : RA
	{
		public NO()
		{
		}

		protected NO(int layout, int root)
			: base(layout, root)
		{
		}

		public NO(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}
}

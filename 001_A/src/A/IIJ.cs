namespace A
{
	using System;

	/// <summary>
	/// The fragment screen under the name that the copy A/GIJ (of WidgetFragmentActivity&lt;TFragment&gt;) gives its base,
	/// <see cref="Pelvedor.WidgetFragmentActivity"/>; the copy names FragmentType aj_ and Fragment LWI.
	/// </summary>
	class IIJ : Pelvedor.WidgetFragmentActivity
	{
		public IIJ(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public IIJ() { }

		internal Type aj_
		{
			get { return FragmentType; }
			set { FragmentType = value; }
		}

		internal Android.Support.V4.App.Fragment LWI
		{
			get { return Fragment; }
			set { Fragment = value; }
		}
	}
}

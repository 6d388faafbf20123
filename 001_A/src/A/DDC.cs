namespace A
{
	using System;

	/// <summary>
	/// The fragment screen under the name that the copy A/BDC (of WidgetFragmentActivity&lt;TFragment&gt;) gives its base,
	/// <see cref="Pelvedor.WidgetFragmentActivity"/>; the copy names FragmentType aj_ and Fragment SQD.
	/// </summary>
	class DDC : Pelvedor.WidgetFragmentActivity
	{
		public DDC(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public DDC() { }

		internal Type aj_
		{
			get { return FragmentType; }
			set { FragmentType = value; }
		}

		internal Android.Support.V4.App.Fragment SQD
		{
			get { return Fragment; }
			set { Fragment = value; }
		}
	}
}

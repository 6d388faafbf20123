namespace A
{
	using System;

	/// <summary>
	/// The fragment screen under the name that the copy A/RIU (of WidgetFragmentActivity&lt;TFragment&gt;) gives its base,
	/// <see cref="Pelvedor.WidgetFragmentActivity"/>; the copy names FragmentType aj_ and Fragment EVI.
	/// </summary>
	class BIU : Pelvedor.WidgetFragmentActivity
	{
		public BIU(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public BIU() { }

		internal Type aj_
		{
			get { return FragmentType; }
			set { FragmentType = value; }
		}

		internal Android.Support.V4.App.Fragment EVI
		{
			get { return Fragment; }
			set { Fragment = value; }
		}
	}
}

using System;
using Android.Runtime;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The widget activity of another framework version (NPF is its version of ContactScreen): a
	/// <see cref="WidgetActivity"/> whose hook carries that version's name and runs at the same point.
	/// </summary>
	class IP : WidgetActivity
	{
		public IP()
		{
		}

		protected IP(int layout, int root)
			: base(layout, root)
		{
		}

		public IP(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs the first time the widget starts (OnWidgetStarted).
		/// </summary>
		protected virtual void WF()
		{
		}

		protected override void OnWidgetStarted()
		{
			base.OnWidgetStarted();
			WF();
		}
	}
}

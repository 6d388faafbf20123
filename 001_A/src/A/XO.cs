using System;
using Android.Runtime;

namespace A
{
	/// <summary>
	/// The name that KUN, KLL, NZN, RKL, TQL, YQL, WebPageView and ONL (copies of the framework's data screens, such as
	/// FacebookLoginWebview over DataWidgetBase&lt;LinearLayout&gt;) give to their base class: the framework's
	/// <see cref="Pelvedor.DataWidgetBase{TObject}"/> under that name.
	/// </summary>
	internal class XO<TObject> : Pelvedor.DataWidgetBase<TObject>
	{
		public XO(int layout, int root)
			: base(layout, root)
		{
		}

		public XO(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public XO()
		{
		}
	}
}

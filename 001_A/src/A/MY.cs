using System;
using Android.Runtime;

namespace A
{
	/// <summary>
	/// The name that PBJ, WidgetContact, JIJ, OBJ, PVJ, JYJ, IconMenuPager, WebSlideshowView, MediaFotoController, FFJ and
	/// DataListController (copies of the framework's data screens, with PN's member names) give to their base class: the
	/// framework's <see cref="Pelvedor.DataWidgetBase{TObject}"/> under that name, as <see cref="XO{TObject}"/> is for OO's copies.
	/// </summary>
	internal class MY<TObject> : Pelvedor.DataWidgetBase<TObject>
	{
		public MY(int layout, int root)
			: base(layout, root)
		{
		}

		public MY(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public MY()
		{
		}
	}
}

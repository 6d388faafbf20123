/*
 * Fragment whose content type is Pelvedor.CMSListContent; all three constructors pass their
 * arguments straight to LayoutFragment, which builds and binds the layout.
 */
using System;

namespace A
{
    internal sealed class CMSListContentFragment : LayoutFragment<Pelvedor.CMSListContent>
    {
        public CMSListContentFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public CMSListContentFragment() { }

        internal CMSListContentFragment(Pelvedor.Style style, string template, Pelvedor.CMSListContent content = null) : base(style, template, content) { }
    }
}

using Android.Util;
using System;
using Pelvedor;
using Android.Support.V4.App;
using Pelvedor.StaticResources;

namespace A
{
    /// <summary>
    /// Pager whose pages are built from CMS list content, each from its image id and a value
    /// derived from its name.
    /// </summary>
    internal sealed class CmsListContentPager : UEV<Pelvedor.CMSListContent>
    {
        internal CmsListContentPager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal CmsListContentPager(Android.Support.V4.App.Fragment fragment) : base(fragment)
        {
            this.Initialize();
        }

        internal CmsListContentPager(Android.Content.Context context) : base(context)
        {
            this.Initialize();
        }

        internal CmsListContentPager(Android.Content.Context context, IAttributeSet attributes) : base(context, attributes)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            // Every constructor but the Java-handle one sets the page factory; a pager created
            // from a Java handle has none set here.
            this.I = delegate (Pelvedor.CMSListContent content)
            {
                return new XEV(content.ImageId, KHE.J(KHE.Q(AX.ajw(content.Name))));
            };
        }
    }
}

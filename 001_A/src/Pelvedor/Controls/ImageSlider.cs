/*
 * Specializes ItemSlider for CMSListContent items by giving it a fragment factory, so each item is
 * shown as a SlidingImageFragment page.
 */
using System;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using Pelvedor.Components.Views;

namespace Pelvedor.Controls
{
    /// <summary>
    ///     Slider that uses fragments to display images
    /// </summary>
    internal class ImageSlider : ItemSlider<CMSListContent>
    {
        internal ImageSlider(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr,
            owner)
        {
        }

        internal ImageSlider(Fragment parent) : base(parent)
        {
            Initialize();
        }

        internal ImageSlider(Context context) : base(context)
        {
            Initialize();
        }

        internal ImageSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Each page gets the item's ImageId and a caption built from Name passed through
            // EmptyIfNull, HtmlDecode and RemoveHtmlTags; the handle constructor skips this and
            // leaves OnFragment unset.
            OnFragment = i => new SlidingImageFragment(i.ImageId,
                i.Name.EmptyIfNull().HtmlDecode().RemoveHtmlTags());
        }
    }
}

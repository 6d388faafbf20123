/*
 * Supplies a gallery with image views that cycle through a list of slider items without end,
 * mapping every position back onto the list by remainder. The constructor reads a background
 * resource from the context's theme once, and every view built in GetView reuses it. Each view
 * loads either the item's own URL or one derived from its image id. The context is held only
 * weakly.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace A
{
    internal sealed class WNK : Android.Widget.BaseAdapter
    {
        IList<Pelvedor.CMSListContent> _listSliderItems;
        /// <summary>
        /// Resource id from the first GalleryTheme attribute; GetResourceId yields 0 when the theme
        /// does not set it.
        /// </summary>
        int itemBackground;

        public WNK(Context c, IList<Pelvedor.CMSListContent> _ListSliderItem)
        {
            _listSliderItems = _ListSliderItem;
            // Must be set before the next line, which reads the context back through the weak
            // reference.
            this.mContext = c;
            var styledAttributes = this.mContext.ObtainStyledAttributes(0, Pelvedor.Resource.Styleable.GalleryTheme);
            itemBackground = styledAttributes.GetResourceId(0, 0);
            // Styled attributes are released here, so they are not read after this point.
            styledAttributes.Recycle();
        }

        WeakReference<Context> mContext_INTERNAL;
        /// <summary>
        /// The getter returns null once the context has been collected. The setter retargets the
        /// existing reference instead of replacing it.
        /// </summary>
        internal Context mContext
        {
            get
            {
                Context context;
                if (mContext_INTERNAL != null && mContext_INTERNAL.TryGetTarget(out context))
                    return context;
                return null;
            }
            set
            {
                if (mContext_INTERNAL == null)
                    mContext_INTERNAL = new WeakReference<Context>(value);
                else mContext_INTERNAL.SetTarget(value);
            }
        }

        // reports an unbounded count so the gallery scrolls endlessly
        public override int Count
        {
            get
            {
                return int.MaxValue;
            }
        }

        // returns the position as the item
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        // return the ID of each item
        public override long GetItemId(int position)
        {
            return position;
        }

        //returns an ImageView view
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            int i = 0;
            if (_listSliderItems.Count > 0)
            {
                // The remainder wraps positions onto the list: with 3 items, position 7 maps to
                // index 1. An empty list leaves index 0 unused.
                i = position % _listSliderItems.Count;
            }
            // convertView is ignored, so a fresh view is created on every call.
            var imageView = new Pelvedor.DWImageView(this.mContext);
            imageView.LayoutParameters = new Android.Widget.Gallery.LayoutParams(180, 150);
            if (_listSliderItems.Count > 0)
            {
                // A non-empty Url wins; otherwise the address is built from the item's ImageId.
                var _imageurl = string.IsNullOrEmpty(_listSliderItems[i].Url) ? Pelvedor.AppData.GetImageUrl(_listSliderItems[i].ImageId, -1, null, false) : _listSliderItems[i].Url;
                imageView.ImageUrl = _imageurl;
            }

            imageView.SetScaleType(ImageView.ScaleType.CenterInside);
            imageView.SetBackgroundDrawable(Pelvedor.ImageHandler.GetResourceDrawable(itemBackground));

            return imageView;
        }
    }
}

/*
 * Lists the item's children as rows in a menu fragment registered through MQF, adjusting each row.
 * YC checks, before the base runs, whether any item has an image, and RZ hides every row's image
 * view when none has. SZ then applies row height, title size and bold titles, each only when its
 * setting is set.
 */
using System;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Support.V4.App;


using Pelvedor;

namespace A
{
    [MQF("Menu", 2, "lijst")]
    sealed class HMF : VMF<RW<JAF>>
    {
        int rowHeight;
        int fontSize;
        bool boldTitles;

        public HMF() : base(Resource.Layout.pelvedor_masterview)
        {
        }
        public HMF(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        bool showImages = true;
        internal override void YC()
        {
            UN<JAF> source = this;
            // If the source has no items, showImages keeps its previous value, which starts as
            // true.
            if (source.RS != null)
                showImages = source.RS.Count(item => !String.IsNullOrEmpty(item.Image)) > 0;

            base.YC();
        }

        /// <summary>
        /// Returns the first data source whose Widget matches a fixed name, ignoring case under the
        /// current culture. It returns null when DataSources is null or empty, or when nothing
        /// matches.
        /// </summary>
        internal static JAF RS(JAF item)
        {
            if (item.DataSources != null)
                if (item.DataSources.Count > 0)
                    return item.DataSources.FirstOrDefault(dataSource => String.Equals(dataSource.Widget, IPC.D(192929), StringComparison.CurrentCultureIgnoreCase));

            return null;
        }
        protected override void RZ(RW<JAF> holder)
        {
            base.RZ(holder);
            if (!showImages)
                holder.Image.Visibility = ViewStates.Gone;
            holder.ApplyImageColorOverlay = true;
        }

        #pragma warning disable 612
        protected override void SZ(int position, RW<JAF> holder, JAF item)
        {
            base.SZ(position, holder, item);
            if (rowHeight > 0)
            {
                var LayoutParams = holder.View.LayoutParameters;
                if (LayoutParams != null)
                {
                    LayoutParams.Height = rowHeight.D(); 
                    holder.View.LayoutParameters = LayoutParams;
                }
            }

            if (fontSize > 0)
            {
                // The title size is scaled down and raised by 2: fontSize 20 gives (int)17.0 + 2 =
                // 19.
                holder.Title.TextSize = (int)(fontSize * 0.85F) + 2;
            }

            if (boldTitles)
            {
                holder.Title.SetTypeface(holder.Title.Typeface, Android.Graphics.TypefaceStyle.Bold);
            }
        }
        #pragma warning restore
    }
}

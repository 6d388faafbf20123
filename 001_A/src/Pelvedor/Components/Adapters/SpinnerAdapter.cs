/*
 * Spinner adapter whose list can begin with a placeholder: the placeholder is put before the items
 * when it is not the type's default value, and in the drop-down list it is shown as an invisible
 * zero-height row so it cannot be picked there. The selected view and the drop-down rows use the
 * theme's text entry colour when they are TextViews.
 */
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Components.Adapters
{
    internal class SpinnerAdapter<T> : ArrayAdapter<T>
    {
        internal T PlaceHolder { get; set; }

        internal SpinnerAdapter(Context context, IList<T> items, T placeHolder = default(T)) :
            base(context, global::Android.Resource.Layout.SimpleSpinnerItem, AddPlaceHolder(items, placeHolder))
        {
            PlaceHolder = placeHolder;
            SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
        }
        /// <summary>
        /// Example: items [a, b] with placeholder p become [p, a, b]; a default placeholder leaves
        /// the list as given.
        /// </summary>
        private static IList<T> AddPlaceHolder(IList<T> items, T placeHolder)
        {
            return EqualityComparer<T>.Default.Equals(placeHolder, default(T)) ? items : new List<T> { placeHolder }.Concat(items).ToList();
        }

        internal SpinnerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = base.GetView(position, convertView, parent);
            TextView t = view as TextView;
            t?.SetTextColor(Theme.TextEntryColor);
            return view;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            parent.VerticalScrollBarEnabled = false;
            if (!EqualityComparer<T>.Default.Equals(PlaceHolder, default(T)) && position == 0)
            {
                TextView textView = new TextView(Context);
                textView.SetHeight(0);
                textView.Visibility = ViewStates.Gone;
                return textView;
            }
            // Passing null instead of convertView keeps a recycled placeholder row, which is
            // hidden, from being reused for a real item.
            View view = base.GetDropDownView(position, null, parent);
            TextView t = view as TextView;
            t?.SetTextColor(Theme.TextEntryColor);
            return view;
        }
    }
}

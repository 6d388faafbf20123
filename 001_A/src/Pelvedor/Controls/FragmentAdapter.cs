/*
 * Supplies pages to a pager from a list of elements, creating each page's fragment through a
 * caller-supplied delegate. The constructor stores the list in a FragmentAdapterData holder, along
 * with the item delegate and an optional page-count delegate. Count, CreateFragment, GetElement
 * and CurrentElement all read that same list. SetData swaps the list and calls
 * NotifyDataSetChanged inside a UIManager.Post callback. Titles come from the optional OnGetTitle
 * function, and every page reports the same PageWidth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor.Components.Interfaces;
using Pelvedor.Core.Adapters;

namespace Pelvedor.Controls
{
    internal class FragmentAdapter<T> : AMPagerAdapter<Fragment>, ITitleProvider, IItemAdapter
    {
        internal delegate Fragment GetItemDelegate(int position, IList<T> elements);

        internal delegate int PageCountDelegate(IList<T> elements);

        private FragmentAdapterData<T> _data;
        private bool _disposed;
        public Func<int, string> OnGetTitle;

        public event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
        public event GetItemDelegate OnGetItem;
        public event PageCountDelegate OnPageCount;

        /// <summary>
        /// Handle constructor that runs no setup, so _data stays null and PageWidth keeps its
        /// default of 0.
        /// </summary>
        public FragmentAdapter(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public FragmentAdapter(FragmentManager fm, IList<T> elements, GetItemDelegate GetItemEvent,
            PageCountDelegate PageCountEvent = null) : base(fm, null, 0)
        {
            _data = new FragmentAdapterData<T>();
            _data.Elements = elements;
            OnGetItem = GetItemEvent;
            OnPageCount = PageCountEvent;
            PageWidth = 1;
        }

        protected IList<T> Elements => _data.NotNull(d => d.Elements);

        internal T CurrentElement => Elements != null && Elements.Count != 0
            ? Elements[CurrentIndex]
            : default;

        public override int Count
        {
            get
            {
                if (Elements == null) return 0;
                // Without OnPageCount the page count equals the element count; with it the
                // delegate decides, e.g. returning 1 for a five-element list gives one page.
                return OnPageCount != null ? OnPageCount(_data.Elements) : _data.Elements.Count;
            }
        }

        internal float PageWidth { get; set; }

        public void SetData(IList<T> elements)
        {
            UIManager.Post(() =>
            {
                _data.Elements = elements;
                NotifyDataSetChanged();
            });
        }

        internal override Fragment CreateFragment(int position)
        {
            // With no OnGetItem subscriber item is null, and OnItem still receives the position
            // paired with that result.
            var item = OnGetItem?.Invoke(position, Elements);
            OnItem.Dispatch(this, () => new KeyValueEventArgs<int, Java.Lang.Object>(position, item));

            return item;
        }

        public T GetElement(int position)
        {
            // Out-of-range positions such as -1 or Count give default(T) instead of throwing.
            if (position < 0 || position >= Elements.Count)
                return default;
            return Elements[position];
        }

        public override float GetPageWidth(int position)
        {
            return PageWidth;
        }

        protected override void Dispose(bool disposing)
        {
            // The _disposed flag makes later calls skip the cleanup and go straight to
            // base.Dispose.
            if (disposing && !_disposed)
            {
                _disposed = true;

                OnItem.Unwire();
                OnGetItem.Unwire();
                OnPageCount.Unwire();
                OnItem = null;
                OnGetItem = null;
                OnPageCount = null;

                _data.Elements = null;
                OnGetItem = null;
                OnPageCount = null;
                _data = null;
            }

            base.Dispose(disposing);
        }

        public string GetTitle(int position)
        {
            // Without a title function every page gets an empty title.
            if (OnGetTitle != null)
                return OnGetTitle(position);
            return string.Empty;
        }
    }
}

/*
 * Serves a typed list as pager pages: a caller-supplied factory builds each page's fragment from
 * its position and the list, an optional counter can override the page count, and a selector
 * supplies titles. UL replaces the list and posts a data-set-changed notice, and Dispose detaches
 * the delegates and drops the list.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Support.V4.App;
using Pelvedor;

namespace A
{
    internal sealed class ElementPagerAdapter<T> : QRN<Fragment>, ITitleProvider, ZTK
    {
        internal delegate Fragment FragmentFactory(int position, IList<T> elements);
        internal delegate int CountProvider(IList<T> elements);

        public event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
        public event FragmentFactory IL;
        public event CountProvider ML;

        public Func<int, string> TitleSelector;
        private PLK<T> data;
        private bool disposed;
        private float pageWidth;

        public ElementPagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        /// <summary>
        /// The counter is optional; without it Count falls back to the list size. Page width starts
        /// at 1, one full pager width per page.
        /// </summary>
        public ElementPagerAdapter(FragmentManager fragmentManager, IList<T> elements, FragmentFactory factory, CountProvider counter = null) : base(fragmentManager, (BW)null, 0)
        {
            data = new PLK<T> { Q = elements };
            IL = factory;
            ML = counter;
            PageWidth = 1f;
        }

        protected IList<T> Elements
        {
            get
            {
                return WG.Q(data, item => item.Q);
            }
        }

        /// <summary>
        /// Returns default(T) for a null or empty list instead of indexing it.
        /// </summary>
        internal T CurrentElement { get { if (Elements != null && Elements.Count != 0) { return Elements[base.EL]; } else return default(T); } }

        public override int Count
        {
            get
            {
                // The null check reads Elements, but the counter and the fallback read data.Q
                // directly.
                return Elements == null ? 0 : ML != null ? ML(data.Q) : data.Q.Count;
            }
        }

        internal float PageWidth
        {
            get
            {
                return pageWidth;
            }

            set
            {
                pageWidth = value;
            }
        }

        public void UL(IList<T> elements)
        {
            // The list swap and the change notice run in one posted delegate, so the notice
            // follows the new list.
            UIManager.Post(delegate () { data.Q = elements; NotifyDataSetChanged(); });
        }

        internal override Fragment WL(int position)
        {
            // With no factory this yields null, and OnItem still gets the position paired with
            // that null.
            Fragment fragment = IL == null ? null : IL(position, Elements);
            WG.Q<KeyValueEventArgs<int, Java.Lang.Object>>(OnItem, this, () => new KeyValueEventArgs<int, Java.Lang.Object>(position, fragment));
            return fragment;
        }

        public T EL(int position)
        {
            // Out-of-range positions, such as -1 or 3 for a 3-item list, give default(T) rather
            // than throwing.
            if (position < 0 || position >= Elements.Count)
                return default(T);
            return Elements[position];
        }

        public override float GetPageWidth(int position)
        {
            return PageWidth;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes cleanup run once; a call with disposing false skips it and goes
            // straight to the base.
            if (disposing && !disposed)
            {
                disposed = true;

                NDL.J(OnItem);
                NDL.J(IL);
                NDL.J(ML);

                OnItem = null;
                IL = null;
                ML = null;

                data.Q = null;
                data = null;
            }

            base.Dispose(disposing);
        }

        public string GetTitle(int position)
        {
            // With no selector, every page gets an empty title.
            return TitleSelector != null ? TitleSelector(position) : string.Empty;
        }
    }
}

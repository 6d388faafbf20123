/*
 * Keeps an ordered list of child view groups and adds each one to a container view, acting as the
 * PQQ the navigator uses for its views. The container is this layout itself unless one is passed
 * in. Every constructor except the JNI handle one starts CurrentIndex at -1. Y inserts a given or
 * newly made full-size FrameLayout at the same index in both the list and the container. T
 * collects the groups from a start index onward through I.
 */
namespace A
{
    using System;
    using System.Collections.Generic;

    using Android.Content;

    using Android.Support.V4.App;

    using Android.Runtime;

    using Android.Util;

    using Android.Views;

    using Android.Widget;

    using Pelvedor;

    internal sealed partial class GQQ : FrameLayout, PQQ
    {
        /// <summary>
        /// The order here matches the order in which Y adds children to Container.
        /// </summary>
        private List<ViewGroup> views = new List<ViewGroup>();

        public GQQ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public GQQ(Context context) : base(context, null)
        {
            Container = this;
            // -1 marks that no view is current yet.
            CurrentIndex = -1;
        }

        public GQQ(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Container = this;
            CurrentIndex = -1;
        }

        public GQQ(Context context, ViewGroup container) : base(context, null)
        {
            Container = container;
            CurrentIndex = -1;
        }

        internal event EventHandler<DataEventArgs<int>> CurrentIndexChanging;

        internal event EventHandler<DataEventArgs<int>> CurrentIndexChanged;

        private ViewGroup container;

        public ViewGroup Container
        {
            get
            {
                return container;
            }
            set
            {
                container = value;
            }
        }

        private int currentIndex;

        public int CurrentIndex
        {
            get
            {
                return currentIndex;
            }
            set
            {
                currentIndex = value;
            }
        }

        public int W
        {
            get
            {
                return views.Count;
            }
        }

        public ViewGroup Y(ViewGroup view = null, int index = -1)
        {
            // -1 means append. Any other index passes through EBQ.Z with bounds 0 and views.Count,
            // so views.Count itself names the end of the list.
            index = (index == -1) ? views.Count : EBQ.Z<int>(index, 0, views.Count, EBQ.BBQ.Z);

            if (view == null)
            {
                // -1, -1 are match-parent layout parameters, so the new group fills its parent.
                view = new FrameLayout(Context)
                {
                    LayoutParameters = new FrameLayout.LayoutParams(-1, -1)
                };
                view.GenerateId();
            }

            // The view is inserted into the list at index, then added to Container at that same
            // index, and the result is returned.
            return EBQ.Z<ViewGroup>(views, index, view, true).AddTo(Container, index);
        }

        public List<ViewGroup> T(int startIndex)
        {
            List<ViewGroup> viewGroups = new List<ViewGroup>();

            // Indices from startIndex up, with int.MaxValue as the upper bound, are visited, and
            // I(index) is collected for each one.
            EBQ.C<ViewGroup>(views, (index, _) => viewGroups.Add(I(index)), startIndex, int.MaxValue);
            return viewGroups;
        }
	}
}

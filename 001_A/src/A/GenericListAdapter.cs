using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;

using Pelvedor;

#pragma warning disable 0169, 0414, 0618
namespace A
{
	/// <summary>
	/// A standard base adapter for a list of generic content.
	/// </summary>
	/// <typeparam name="T">Content item type of the list.</typeparam>
	internal sealed partial class GenericListAdapter<T> : Android.Widget.BaseAdapter
    {
        private int layoutId;

        private bool disposed;

        private Android.Views.LayoutInflater inflater;

        private FAJ<T> cache;

        private System.WeakReference<Android.Views.View> avoidContainer;

        private System.Func<int, Android.Views.View> onCreate;

        private bool overrideIsEmpty;

        private int columns;
        
        /// <summary>
        /// Cache, layout id and flags are set before Items, because assigning Items calls
        /// NotifyDataSetChanged, which clears the cache.
        /// </summary>
        public GenericListAdapter(System.Collections.Generic.IList<T> items, System.Func<int, Android.Views.View> onCreate, GenericListAdapter<T>.GetViewHandler onGetView = null) : 
                base()
        {
            cache = new FAJ<T>();
            OverrideIsEmpty = false;
            layoutId = -1;
            Items = items;
            OnCreate = onCreate;
            G = onGetView;
        }
        
        /// <summary>
        /// Inflates layoutId for each new view; OnCreate is left unset, so a layoutId of zero or
        /// less gives no factory for new views.
        /// </summary>
        public GenericListAdapter(Android.Content.Context context, int layoutId, System.Collections.Generic.IList<T> items, GenericListAdapter<T>.GetViewHandler onGetView, GenericListAdapter<T>.CreateViewHandler onCreateView) : 
                base()
        {
            cache = new FAJ<T>();
            OverrideIsEmpty = false;
            this.layoutId = layoutId;
            Items = items;
            G = onGetView;
            J = onCreateView;
            // The inflater exists only in this constructor, so a view is inflated from layoutId
            // only when this constructor was used.
            inflater = (Android.Views.LayoutInflater)context.GetSystemService(BWU.J(107484));
        }
        
        public GenericListAdapter(Android.Content.Context context, int layoutId, System.Collections.Generic.IList<T> items, GenericListAdapter<T>.GetViewHandler onGetView) : 
                this(context, layoutId, items, onGetView, null)
        {
        }
        
        public GenericListAdapter(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : 
                base(handle, transfer)
        {
        }
        
        /// <summary>
        /// Optional on create override func, if a layout id is not provided.
        /// </summary>
        /// <value>The on create.</value>
        
        public System.Func<int, Android.Views.View> OnCreate
        {
            get
            {
                return onCreate;
            }
            set
            {
                onCreate = value;
            }
        }
        
        /// <summary>
        /// Occurs when a view gets its content.
        /// </summary>
        
        public event GenericListAdapter<T>.GetViewHandler G;
        
        /// <summary>
        /// Occurs when a view is created.
        /// </summary>
        
        public event GenericListAdapter<T>.CreateViewHandler J;

        /// <summary>
        /// Gets or sets the list of content elements.
        /// </summary>
        /// <value>The list.</value>
        
        internal System.Collections.Generic.IList<T> Items
        {
            get
            {
                return cache.G;
            }
            set 
            { 
                // After disposal the list is frozen and no change notification is raised; Dispose
                // sets Items to null only after disposed is already true, so that assignment is
                // skipped too.
                if(disposed)
                    return;
                cache.G = value;
                NotifyDataSetChanged();
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether IsEmpty is overridden.
        /// </summary>
        /// <value><c>true</c> if the adapter never reports empty; otherwise, <c>false</c>.</value>
        public bool OverrideIsEmpty
        {
            get
            {
                return overrideIsEmpty;
            }
            set
            {
                overrideIsEmpty = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        /// <value>The columns.</value>
        
        public int Columns
        {
            get
            {
                return columns;
            }
            set
            {
                columns = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the avoid container.
        /// </summary>
        /// <value>The avoid container.</value>
        
        internal Android.Views.View AvoidContainer
        {
            get
            {
                Android.Views.View view;
                if (avoidContainer != null && avoidContainer.TryGetTarget(out view))
                    return view;
                return null;
            }
            set
            {
                avoidContainer = System.GenericWeakReferenceExtensions.SetTargetOrCreate<Android.Views.View>(avoidContainer, value);
            }
        }
        
        /// <summary>
        /// Gets the container width used for calculation.
        /// </summary>
        /// <value>The width.</value>
        
        internal int ContainerWidth
        {
            get
            {
                // When the container has not been laid out yet (width 0), the width from BP.vg()
                // is used instead; the padding is taken off in both cases. AvoidContainer must be
                // set and alive, otherwise the property dereferences null.
                return (AvoidContainer.Width > 0 ? AvoidContainer.Width : BP.vg().Width) - AvoidContainer.PaddingLeft - AvoidContainer.PaddingRight;
            }
        }
        
        /// <summary>
        /// Gets the width of a grid cell.
        /// </summary>
        /// <value>The width.</value>
        
        internal int CellWidth
        {
            get
            {
                // Integer division, so the remainder pixels are dropped: a width of 1000 with 3
                // columns gives cells of 333. Columns must be non-zero.
                return ContainerWidth / Columns;
            }
        }
        
        private int GetRowHeight(int position)
        {
            // A row is keyed by position / Columns, so with 3 columns positions 3, 4 and 5 share
            // row 1. A row not yet measured reads as 0.
            return DataExtensions.GetOrDefault<int, int>((System.Collections.Generic.IDictionary<int, int>)cache.J, position / Columns, 0);
        }
        
        /// <summary>
        /// Measures the view at the exact cell width with unbounded height, keeps the larger of
        /// that height and the cached row height, and stores it back. The cached height of a row
        /// therefore only grows until the cache is cleared.
        /// </summary>
        private int MeasureRow(int position, Android.Views.View view, int width)
        {
            int height = GetRowHeight(position);
            if (!Pelvedor.AndroidExtensions.abd(view))
            {
                // The known row height is applied before measuring, so the measured height is
                // never below it.
                view.SetMinimumHeight(height);
                view.Invalidate();
                view.Measure(Android.Views.View.MeasureSpec.MakeMeasureSpec(width, Android.Views.MeasureSpecMode.Exactly), Android.Views.View.MeasureSpec.MakeMeasureSpec(0, Android.Views.MeasureSpecMode.Unspecified));
                height = System.Math.Max(view.MeasuredHeight, height);
                view.SetMinimumHeight(height);
                cache.J[position / Columns] = height;
            }
            return height;
        }
        
        /// <summary>
        /// Keeps every cell of a grid row at the height of its tallest cell. The earlier cells in
        /// the row are raised only when this cell made the row taller.
        /// </summary>
        private void AlignRow(int position, Android.Views.View view)
        {
            int previousHeight = GetRowHeight(position);
            int height = MeasureRow(position, view, CellWidth);
            cache.T[position] = new System.WeakReference<Android.Views.View>(view);
            // A previous height of 0 means this is the first cell measured in the row, so there
            // are no siblings to update yet.
            if (previousHeight != 0)
            {
                if (height > previousHeight)
                {
                    Android.Views.View sibling;
                    // Rounds down to the first position of the row, e.g. position 7 with 3 columns
                    // starts at 6. Only cells before this one are updated; later cells pick up the
                    // new height when they are measured.
                    int index = position / Columns * Columns;
                    for (; index < position; index++)
                    {
                        System.WeakReference<Android.Views.View> reference = DataExtensions.GetOrDefault<int, System.WeakReference<Android.Views.View>>((System.Collections.Generic.IDictionary<int, System.WeakReference<Android.Views.View>>)cache.T, index);
                        sibling = Pelvedor.AndroidExtensions.NotNull<System.WeakReference<Android.Views.View>, Android.Views.View>(reference, new System.Func<System.WeakReference<Android.Views.View>, Android.Views.View>(R));
                        if (!Pelvedor.AndroidExtensions.abd(sibling))
                        {
                            sibling.SetMinimumHeight(height);
                            sibling.Invalidate();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Row heights and view references are cleared synchronously so the next layout pass
        /// measures again. The base notification goes through YW.LJ and is skipped if the adapter
        /// is disposed by then.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            cache.T.Clear();
            cache.J.Clear();
            YW.LJ(new System.Action(NotifyIfAlive));
        }
        
        public override bool IsEmpty
        {
            get
            {
                // With the override set, the list never reports empty even with no items.
                if(OverrideIsEmpty)
                    return false;
                return base.IsEmpty;
            }
        }
        
        public override int Count
        {
            get
            {
                if(Items != null)
                    return Items.Count;
                return 0;
            }
        }
        
        /// <summary> 
        ///  Returns the element at the specified position in the underlying list.
        /// </summary>
        /// <param name="position">The position of the listitem.</param>
        /// <returns>Element in the underlying list.</returns>
        
        public T adg(int position)
        {
            // Positions out of range return default(T) instead of throwing, so G may receive a
            // null element.
            if(position < 0 || position >= Count)
                return default(T);
            return Items[position];
        }
        
        /// <summary>
        /// Returns the index of the specified item in the underlying list.
        /// </summary>
        /// <param name="item">Element to look up in the underlying list.</param>
        /// <returns>Index of the element in the underlying list.</returns>
        
        public int I(T item)
        {
            return Items.IndexOf(item);
        }
        
        /// <summary>
        /// Runs only once, and only when disposing. adh is applied to each tracked view before the
        /// caches, inflater and handlers are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(!disposed)
                {
                    disposed = true;
                    if(cache.T != null)
                    {
                        System.Collections.Generic.ICollection<System.WeakReference<Android.Views.View>> views = cache.T.Values;
                        EHT.G<System.WeakReference<Android.Views.View>>(views, new System.Action<System.WeakReference<Android.Views.View>>(adh));
                    }
                    cache.T.Clear();
                    cache.J.Clear();
                    inflater = null;
                    Items = null;
                    G = null;
                    J = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the id for the specified position in the underlying list.
        /// </summary>
        /// <param name="position">Position of the item.</param>
        /// <returns>Id of the element at the specified position.</returns>
        
        public override long GetItemId(int position)
        {
            // The position itself serves as the id, so ids are not stable when items are inserted
            // or removed.
            return position;
        }
        
        /// <summary>
        /// Gets the type of the item view.
        /// </summary>
        /// <returns>The item view type.</returns>
        /// <param name="position">Position.</param>
        
        public override int GetItemViewType(int position)
        {
            // All rows share one view type, so any recycled view may be reused for any position.
            return 0;
        }
        
        /// <summary>
        /// Gets the item at the specific position in the underlying list.
        /// </summary>
        /// <remarks>Not available, use adg(int).</remarks>
        /// <param name="position">Position of the item.</param>
        /// <returns>Always null.</returns>

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
        
        /// <summary>
        /// Gets the position of an specific item in the underlying list.
        /// </summary>
        /// <remarks>Not available, use I(T).</remarks>
        /// <param name="item">Item, use I(T).</param>
        /// <returns>Always -1.</returns>
        
        public int R(Java.Lang.Object item)
        {
            return -1;
        }
        
        /// <summary>
        /// Gets the view for a specific item in the list.
        /// </summary>
        /// <param name="position">Position of the item.</param>
        /// <param name="convertView">The recycled view to populate.</param>
        /// <param name="parent">The parent ViewGroup that is used for inflation.</param>
        /// <returns>The view corresponding to the data at the specified position.</returns>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            try
            {
                Android.Views.View view = convertView;
                if(convertView == null)
                {
                    // A new view is created only when none is recycled: inflated when layoutId is
                    // above 0, otherwise built by OnCreate.
                    view = layoutId > 0 ? inflater.Inflate(layoutId, parent, false) : SUJ.G<Android.Views.View, int>(OnCreate, position);
                }
                // J runs only for newly created views and can replace the view through its ref
                // parameter.
                if(convertView == null && J != null)
                    J.Invoke(ref view);
                if(G != null)
                    G.Invoke(position, view, adg(position));
                // Row alignment runs only in a grid layout of more than one column.
                if(Columns > 1)
                    AlignRow(position, view);
                return view;
            }
            catch(System.Exception ex)
            {
                // Errors are logged and an empty view is returned instead of propagating out of
                // the list's layout pass; the result is null when there is no parent.
                PET.V(BWU.J(146946), new object[]{ex});
                return !Pelvedor.AndroidExtensions.abd(parent) ? new Android.Views.View(parent.Context) : null;
            }
        }
        
        private void NotifyBase()
        {
            base.NotifyDataSetChanged();
        }
        
        /// <summary>
        /// Runs after the deferral from NotifyDataSetChanged and checks again that the adapter has
        /// not been disposed in the meantime.
        /// </summary>
        private void NotifyIfAlive()
        {
            if(!disposed)
            {
                if(!Pelvedor.AndroidExtensions.H(this))
                    NotifyBase();
            }
        }
        /// <summary>
        /// Delegate for changing the content of a view according to the data of the original element
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="view">View.</param>
        /// <param name="element">Original element. Can be null.</param>

        internal delegate void GetViewHandler(int position, Android.Views.View view, T element);
        /// <summary>
        /// Delegate for changing the content of a view during on creation.
        /// </summary>
        /// <param name="view">View.</param>

        internal delegate void CreateViewHandler(ref Android.Views.View view);  
	}
}

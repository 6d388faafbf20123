using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// Adapter that lays items out in rows of Columns cells and stretches every cell in a row to
	/// the height of the tallest one measured so far.
	/// </summary>
	internal sealed class GridViewAdapter<T> : BaseAdapter
	{

		/// <summary>
		/// Passed by ref so a handler can replace the freshly created view; the replacement is what
		/// gets bound and returned.
		/// </summary>
		internal delegate void ViewCreatedHandler(ref View view);

		internal delegate void BindViewHandler(int position, View view, T element);

		/// <summary>
		/// Resources used to created views.
		/// </summary>
		private int resource;

		/// <summary>
		/// If true then the adapter is considered disposed.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Layout inflater
		/// </summary>
		private LayoutInflater layoutInflater;

		/// <summary>
		/// Holds the items, the created views and the row heights.
		/// </summary>
		private readonly ItemContainer<T> Items;

		/// <summary>
		/// Held weakly so the adapter does not keep the row view alive after it leaves the screen.
		/// </summary>
		private WeakReference<View> rowView;

		/// <summary>
		/// Initializes a new instance of the <see cref="GridViewAdapter{T}"/> class.
		/// </summary>
		/// <param name="context">Activity context</param>
		/// <param name="resource">Resource identifier</param>
		/// <param name="source">Source</param>
		/// <param name="onBindView">Called for every view requested</param>
		/// <param name="onViewCreated">Called for the first time the view is created</param>
		public GridViewAdapter(global::Android.Content.Context context, int resource, IList<T> source, BindViewHandler onBindView, ViewCreatedHandler onViewCreated)
		{
			Items = new ItemContainer<T>();
			OverrideIsEmpty = false;

			this.resource = resource;
			this.Source = source;
			this.BindView = onBindView;
			this.ViewCreated = onViewCreated;
			this.layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

		}

		public GridViewAdapter(Context context, int resource, IList<T> source, BindViewHandler onBindView) : this(context, resource, source, onBindView, (ViewCreatedHandler)null)
		{ }

		/// <summary>
		/// Views come from onCreate instead of a layout; resource -1 makes GetView skip the
		/// inflater, which stays unset here.
		/// </summary>
		public GridViewAdapter(IList<T> source, Func<int, View> onCreate, BindViewHandler onBind = null) : base()
		{

			Items = new ItemContainer<T>();
			OverrideIsEmpty = false;
			resource = -1;

			Source = source;
			OnCreate = onCreate;
			this.BindView = onBind;

		}

		public GridViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>
		/// Called when an item is created
		/// </summary>
		public Func<int, View> OnCreate { get; set; }

		/// <summary>
		/// Called for every view requested.
		/// </summary>
		public event BindViewHandler BindView;

		/// <summary>
		/// Called the first time a view is created.
		/// </summary>
		public event ViewCreatedHandler ViewCreated;


		/// <summary>
		/// Gets the items this adapter is holding.
		/// </summary>
		internal IList<T> Source
		{
			get
			{
				return Items.Items;
			}
			set
			{
				// Once disposed, a new source is ignored so no notification runs against released
				// state.
				if (disposed) return;

				Items.Items = value;
				this.NotifyDataSetChanged();
			}
		}

		/// <summary>
		/// DON'T OVERRIDE this iff you have overloaded the Dispose() method
		///
		/// Helpful when dynamically changing the behaviour of your adapter.
		/// </summary>
		public bool OverrideIsEmpty { get; set; }

		public int Columns { get; set; }

		/// <summary>
		/// The row view the columns are laid out in, held by a weak reference.
		/// </summary>
		internal View RowView
		{
			get
			{
				return rowView.TargetOrDefault();
			}
			set
			{
				rowView = rowView.Bind(value);
			}
		}

		/// <summary>
		/// Gets the width of the view.
		/// </summary>
		internal int RowWidth
		{
			get
			{
				// Falls back to the root view width while the row has not been laid out yet and
				// still reports 0.
				return (RowView.Width > 0 ? RowView.Width : UIGlobals.GetRootView().Width) - RowView.PaddingLeft - RowView.PaddingRight;
			}

		}

		/// <summary>
		/// Gets the available list item width.
		/// </summary>
		internal int ColumnWidth
		{
			get
			{
				// Integer division: a 1000 px row with 3 columns gives 333 px per cell, leaving 1
				// px unused.
				return RowWidth / Columns;
			}

		}

		private int GetMinHeight(int position)
		{
			// Heights are keyed by row, so position / Columns maps positions 3, 4 and 5 to row 1
			// when Columns is 3.
			if (Items.MinHeights.ContainsKey(position / Columns))
				return Items.MinHeights[position / Columns];

			return 0;
		}

		/// <summary>
		/// Measures the view at the exact column width with unbounded height and records the larger
		/// of that and the row's stored height.
		/// </summary>
		private int SetMinHeight(int position, View view, int columnWidth)
		{
			var newHeight = GetMinHeight(position);

			if (!view.IsNull())
			{
				// The stored row height is applied before measuring so the measured height is
				// never below it.
				view.SetMinimumHeight(newHeight);
				view.Invalidate();

				view.Measure(
					View.MeasureSpec.MakeMeasureSpec(columnWidth, MeasureSpecMode.Exactly),
					View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));

				newHeight = System.Math.Max(view.MeasuredHeight, newHeight);
				view.SetMinimumHeight(newHeight);

				Items.MinHeights[position / Columns] = newHeight;
			}

			return newHeight;
		}

		private void SetTargetMinHeight(int position, View view)
		{
			var minH = GetMinHeight(position);
			var _return = SetMinHeight(position, view, ColumnWidth);

			// Kept weakly so earlier cells in the row can be resized later without being kept
			// alive by the adapter.
			Items.Views[position] = new WeakReference<View>(view);

			// Only a row that already had a stored height and just grew needs earlier cells
			// raised; the first cell of a row has nothing before it.
			if (minH != 0 && _return > minH)
			{
				//Now find all the other views in the row that were positioned first, and update their min height.
				for (var i = (position / Columns) * Columns; i < position; i++)
				{
					View targetView = Items.Views.ContainsKey(i) ? Items.Views[i].TargetOrDefault() : null;

					if (!targetView.IsNull())
					{
						targetView.SetMinimumHeight(_return);
						targetView.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Cached views and heights belong to the old layout, so both are dropped before the list
		/// redraws.
		/// </summary>
		public override void NotifyDataSetChanged()
		{
			//Clear the saves.
			Items.Views.Clear();
			Items.MinHeights.Clear();

			//This is needed to redraw the view to reflect the changes.
			MobilEngine.RunOnUI(OnDataSetChanged);
		}
		public override bool IsEmpty
		{
			get
			{
				// When OverrideIsEmpty is set the list never shows its empty state.
				return OverrideIsEmpty ? false : base.IsEmpty;
			}
		}

		/// <inheritdoc />
		public override int Count
		{
			get
			{
				return Source != null ? Source.Count : 0;
			}
		}

		/// <summary>
		/// Gets the item at the specified position.
		/// </summary>
		/// <param name="position">Position.</param>
		/// <returns>item at the index specified. Null if not found.</returns>
		public T ElementAt(int position)
		{
			// Out-of-range positions give default(T) instead of throwing.
			return (position >= 0 && position < Count) ? Source[position] : default(T);
		}

		/// <summary>
		/// Gets the row index for the specified item.
		/// </summary>
		/// <returns>The index.</returns>
		/// <param name="element">Element.</param>
		public int IndexOf(T element)
		{
			return Source.IndexOf(element);
		}

		/// <summary>
		/// Only an explicit dispose releases the cached views and handlers, and only once;
		/// base.Dispose runs in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{

			if (disposing)
			{
				if (!disposed)
				{
					disposed = true;

					//Cleanup weak references to views.
					Items.Views?.Values.ForEach(x => x.TargetOrDefault()?.Dispose());

					Items.Views.Clear();
					Items.MinHeights.Clear();

					//Cleanup
					layoutInflater = null;
					// Goes through the Source setter, which returns early because disposed was set
					// above.
					Source = null;
					BindView = null;
					ViewCreated = null;
				}
			}
			base.Dispose(disposing);
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int GetItemViewType(int position)
		{
			return 0;
		}

		public override Java.Lang.Object GetItem(int position)
		{
			//not used
			return null;
		}

		/// <summary>
		/// Not used; always returns -1.
		/// </summary>
		/// <param name="element">Element to find index.</param>
		/// <returns>Always -1.</returns>
		public int IndexOf(Java.Lang.Object element)
		{
			// not used
			return -1;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			try
			{
				// A recycled view is reused as is; otherwise it is inflated from the resource or
				// built by OnCreate.
				View view = convertView ?? (resource > 0 ? layoutInflater.Inflate(resource, parent, false) : OnCreate.InvokeOrDefault(position));
				View viewToCallCallBack = view;

				// ViewCreated runs only for newly created views, never for recycled ones.
				if (convertView == null)
					if (ViewCreated != null)
						ViewCreated(ref viewToCallCallBack);

				BindView?.Invoke(position, viewToCallCallBack, ElementAt(position));

				// Setup linked columns.
				if (Columns > 1)
					SetTargetMinHeight(position, viewToCallCallBack);

				convertView = viewToCallCallBack;

				return viewToCallCallBack;
			}
			catch (Exception ex)
			{
				Logger.Error("Exception while inflating view: {0}", ex);

				//Have to return something!
				if (!parent.IsNull())
				{
					return new View(parent.Context);
				}
				else
				{
					return null;
				}
			}
		}

		private void RealNotifyDataSetChanged()
		{
			base.NotifyDataSetChanged();
		}

		private void OnDataSetChanged()
		{
			// The UI callback may run after disposal, so both flags are checked before notifying
			// the base adapter.
			if (!disposed)
			{
				if (!this.IsNullOrDisposed())
					RealNotifyDataSetChanged();
			}
		}
	}
}

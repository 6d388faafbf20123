/*
 * Android adapter exposing an IList<T> to list and grid views. Views come from a layout resource
 * through the inflater or from OnCreate. OnFirstBind runs only on newly created views, while
 * OnBind fills every view. When Columns is above 1, the adapter records the tallest measured
 * height per row and raises earlier cells in that row to match, keeping rows even. Replacing
 * Elements or calling NotifyDataSetChanged clears the cached views and heights and posts the base
 * notification through UIManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;

namespace Pelvedor
{
	internal class ObjectAdapter<T>:BaseAdapter
	{
		int resourceId = -1;
		bool _disposed = false;
		LayoutInflater _inflator;
		ObjectAdapterData<T> _data = new ObjectAdapterData<T>();
		/// <summary>
		/// Weakly held, so the adapter does not keep its container view alive.
		/// </summary>
		WeakReference<View> _container;

		internal IList<T> Elements { get { return _data.elements; } set { SetData(value); } }
		public Func<int, View> OnCreate { get; set; }
		/// <summary>
		/// Setting OverrideIsEmpty makes IsEmpty report false whatever the count.
		/// </summary>
		public override bool IsEmpty => !OverrideIsEmpty && base.IsEmpty;
		public bool OverrideIsEmpty { get; set; } = false;
		public int Columns { get; set; } = 1;
		internal View Container { get => _container.GetTarget(); set => _container = _container.SetTargetOrCreate(value); }
		/// <summary>
		/// Falls back to the window width while the container is not laid out (Width 0), minus
		/// horizontal padding. ColumnWidth splits this evenly, e.g. 1000 over 3 columns gives 333.
		/// </summary>
		internal int ContainerWidth => ((Container.Width > 0 ? Container.Width : Theme.GetWindowDimensions().Width) - Container.PaddingLeft - Container.PaddingRight);
		internal int ColumnWidth => ContainerWidth / Columns;
		public override int Count => Elements?.Count ?? 0;
		internal delegate void BindDelegate(int position, View view, T element);
		internal delegate void FirstBindDelegate(ref View view);
		public event BindDelegate OnBind;
		public event FirstBindDelegate OnFirstBind;

		internal ObjectAdapter(IList<T> elements, Func<int,View> create, BindDelegate binder = null)
		{
			Elements = elements;
			OnCreate = create;
			OnBind = binder;
		}

		internal ObjectAdapter(Context context, int resourceId, IList<T> elements, BindDelegate binder, FirstBindDelegate firstbind)
		{
			this.resourceId = resourceId;
			Elements = elements;
			OnBind = binder;
			OnFirstBind = firstbind;
			_inflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
		}

		internal ObjectAdapter(Context context, int resourceId, IList<T> elements, BindDelegate binder) : this(context, resourceId, elements, binder, null) { }

		public ObjectAdapter(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
		{ }

		/// <summary>
		/// Out-of-range positions yield default(T) instead of throwing.
		/// </summary>
		public T GetElement(int position)
		{
			if (position < 0 || position >= Count)
			{
				return default(T);
			}
			return Elements[position];
		}

		public int GetElementPosition(T item)
		{
			return Elements.IndexOf(item);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !_disposed)
			{
				_disposed = true;

				if (_data.views != null)
				{
					_data.views.Values.ForEach(v => v.GetTarget().Destroy());
				}
				_data.views.Clear();
				_data.rowHeights.Clear();
				_inflator = null;
				Elements = null;
				OnBind = null;
				OnFirstBind = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Ids are the positions themselves, so an element's id changes when it moves.
		/// </summary>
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
			return null;
		}

		public int GetPosition(Java.Lang.Object item)
		{
			return -1;
		}

		void SetData(IList<T> data)
		{
			if (!_disposed)
			{
				_data.elements = data;
				NotifyDataSetChanged();
			}
		}

		/// <summary>
		/// The row is position / Columns, e.g. position 7 with 3 columns is row 2; unrecorded rows
		/// give 0.
		/// </summary>
		int GetRowHeight(int position) => _data.rowHeights.GetOrDefault(position / Columns, 0);

		/// <summary>
		/// Measures at the exact column width with an unspecified height, then keeps the larger of
		/// the measured height and the stored row height.
		/// </summary>
		int RegisterHeight(int idx, View view, int width)
		{
			int rowHeight = GetRowHeight(idx);
			if (!view.IsDestroyed())
			{
				view.SetMinimumHeight(rowHeight);
				view.Invalidate();
				view.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
				rowHeight = System.Math.Max(view.MeasuredHeight, rowHeight);
				view.SetMinimumHeight(rowHeight);
				_data.rowHeights[idx / Columns] = rowHeight;
			}
			return rowHeight;
		}

		// check if the current item is taller than a previous item with a lower offset in the same row
		void HandleHeight(int position, View view)
		{
			// Read before RegisterHeight updates the row. If this cell grew the row, earlier cells
			// from the row start are raised, e.g. position 5 with 3 columns updates 3 and 4.
			int previousHeight = GetRowHeight(position);
			int currentHeight = RegisterHeight(position, view, ColumnWidth);
			_data.views[position] = new WeakReference<View>(view);
			if (previousHeight != 0 && currentHeight > previousHeight) {
				for (int i = (position / Columns) * Columns; i < position; i++) {
					var v = _data.views.GetOrDefault(i).NotNull(vRef => vRef.GetTarget());
					if (v != null && !v.IsDestroyed()) {
						v.SetMinimumHeight(currentHeight);
						v.Invalidate();
					}
				}
			}
		}

		public override void NotifyDataSetChanged()
		{
			// Caches are cleared at once, while the base notification is deferred and skipped if
			// the adapter was disposed meanwhile.
			_data.views.Clear();
			_data.rowHeights.Clear();
			UIManager.Execute(() => {
				if (!_disposed && !this.IsDisposed()) {
					base.NotifyDataSetChanged();
				}
			});
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			try
			{
				// A recycled convertView is reused; otherwise the view is inflated when resourceId
				// > 0, else built by OnCreate.
				View view = convertView ?? (resourceId > 0 ? _inflator.Inflate(resourceId, parent, false) : OnCreate.Dispatch(position));
				// only call this first callback on recylables
				if (convertView == null && OnFirstBind != null)
				{
					OnFirstBind.Invoke(ref view);
				}
				// OnBind is optional. When no binder is set the created view is returned unbound.
				OnBind?.Invoke(position, view, GetElement(position));

				// apply visual feedback (heights) if neccessary
				if (Columns > 1) {
					HandleHeight(position, view);
				}
				convertView = view;
				return view;
			}
			catch (Exception ex)
			{
				System.Log.Error("GetView: {0}", ex);
				// On failure a blank placeholder View is returned so the list can still render.
				return !parent.IsDestroyed() ? new View(parent.Context) : null;
			}
		}
	}
}

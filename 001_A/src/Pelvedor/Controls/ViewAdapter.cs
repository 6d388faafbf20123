/*
 * Pages a ViewPager over a list: InstantiateItem asks the supplied delegate for the view of a
 * position and its item, adds it to the container and returns the view itself as the page key, and
 * DestroyItem removes and cleans that view up. SetData replaces the list through UIManager.Post
 * and then notifies the pager. SetPrimaryItem records the position that CurrentItem reads. After
 * disposal Count reports zero and no pages are built.
 */
using Android.Views;
using Android.Support.V4.View;
using Pelvedor.Core;
using System;
using System.Collections.Generic;

namespace Pelvedor.Controls
{
	//Viewpager adapter
	public sealed partial class ViewAdapter<T> : PagerAdapter
	{
		private Func<int, T, View> viewDelegate;
		private int currentPosition;
		private bool isDisposed;
		private IList<T> data;

		public ViewAdapter(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer){}

		public ViewAdapter(Func<int, T, View> viewDelegate, IList<T> data)
		{
			this.Data = data;
			this.viewDelegate = viewDelegate;
		}

		internal IList<T> Data { get { return this.data; } set { this.data = value; } }

		public T CurrentItem { get { return this.GetItem(this.currentPosition); } }

		// A position outside the list gives default, like FragmentAdapter.GetElement.
		public T GetItem(int position)
		{
			if (this.Data == null || position < 0 || position >= this.Data.Count)
				return default(T);
			return this.Data[position];
		}

		#region View pager implementation

		public override int Count
		{
			// Zero both after disposal and when no list is set, so the pager asks for no pages in
			// either case.
			get { return !this.isDisposed ? this.Data?.Count ?? 0 : 0; }
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			if (this.isDisposed)
				return null;
			// Indexes the list directly, unlike GetItem, so the position must lie within the list
			// the pager last counted.
			View view = this.viewDelegate(position, this.Data[position]);
			container.AddView(view);
			return view;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			try
			{
				View view = @object as View;
				if (!view.IsNull())
				{
					container.RemoveView(view);
					view.Cleanup();
				}
			}
			catch (System.Exception ex) { Log.Error(ex); }
		}

		public override bool IsViewFromObject(View view, Java.Lang.Object @object)
		{
			// Plain identity works because InstantiateItem returns the page view itself as the key
			// object.
			return view == @object;
		}

		#endregion

		#region Internal methods

		public void SetData(IList<T> elements)
		{
			if (this.isDisposed)
				return;
			// Swapping the list and notifying run in the same posted delegate, so the pager never
			// reads the new count against the old list.
			UIManager.Post(delegate { this.Data = elements; this.NotifyDataSetChanged(); });
		}

		public override void SetPrimaryItem(View container, int position, Java.Lang.Object @object)
		{
			if (!this.isDisposed)
			{
				this.currentPosition = position;
				base.SetPrimaryItem(container, position, @object);
			}
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			// The flag makes a second Dispose leave the fields alone and only reach the base call.
			if (disposing && !this.isDisposed)
			{
				this.isDisposed = true;
				this.Data = null;
				this.viewDelegate = null;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}

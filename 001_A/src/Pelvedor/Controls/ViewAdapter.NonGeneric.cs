using System;
using Android.Runtime;
using Android.Views;
using Android.Support.V4.View;

namespace Pelvedor.Controls
{
	/// <summary>
	/// Pager adapter over a number of pages (the PDF viewers' base): the page views come from the
	/// factory given, or from an InstantiateItem override when the factory is null. SetCount changes
	/// the number of pages; CurrentIndex is the page shown last, and OnPageSelected tells when it
	/// changes. Once disposed, the pager is told it has no pages.
	/// </summary>
	internal class ViewAdapter : PagerAdapter
	{
		private Func<int, View> viewFactory;
		private int count;
		protected bool _disposed;

		internal event EventHandler OnPageSelected;

		internal int CurrentIndex { get; private set; } = -1;

		public ViewAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public ViewAdapter(Func<int, View> viewFactory, int count)
		{
			this.viewFactory = viewFactory;
			this.count = count;
		}

		protected void SetCount(int count)
		{
			if (_disposed)
				return;
			this.count = count;
			NotifyDataSetChanged();
		}

		public override int Count
		{
			get { return _disposed ? 0 : count; }
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			if (_disposed || viewFactory == null)
				return null;
			var view = viewFactory(position);
			container.AddView(view);
			return view;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			var view = @object as View;
			if (view != null)
				container.RemoveView(view);
		}

		public override bool IsViewFromObject(View view, Java.Lang.Object @object)
		{
			return view == @object;
		}

		public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			base.SetPrimaryItem(container, position, @object);
			if (_disposed || position == CurrentIndex)
				return;
			CurrentIndex = position;
			OnPageSelected?.Invoke(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !_disposed)
			{
				_disposed = true;
				OnPageSelected = null;
				viewFactory = null;
			}
			base.Dispose(disposing);
		}
	}
}

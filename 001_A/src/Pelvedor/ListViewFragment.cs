using System;
using Android.Runtime;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// Base of the list screens of another framework version; it is a
	/// <see cref="BaseList{TObject, TRoot, TViewHolder}"/>, whose cell drawing and item clicks hand on
	/// to its hooks.
	/// </summary>
	class ListViewFragment<TObject, TRoot, TViewHolder> : BaseList<TObject, TRoot, TViewHolder> where TRoot : View where TViewHolder : Java.Lang.Object, IViewHolder<TObject>
	{
		public ListViewFragment(int layout, int root)
			: base(layout, root)
		{
		}

		public ListViewFragment(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Fills the holder of the item at the position.
		/// </summary>
		protected virtual void OnBindHolder(int position, TViewHolder holder, TObject element)
		{
			base.DrawCell(position, holder, element);
		}

		/// <summary>
		/// Runs when the item of the holder is clicked.
		/// </summary>
		protected virtual void OnItemClick(TViewHolder holder)
		{
			base.ItemClick(holder);
		}

		protected override void DrawCell(int position, TViewHolder view, TObject item)
		{
			OnBindHolder(position, view, item);
		}

		protected override void ItemClick(TViewHolder view)
		{
			OnItemClick(view);
		}
	}
}

// Stand-in for Mono.Android's Android.Widget.BaseAdapter: the common part of adapters; NotifyDataSetChanged tells
// the views that show it.
using System;
using System.Collections.Generic;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver>();

		protected BaseAdapter()
		{
		}

		protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem(int position);

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return GetView(position, convertView, parent);
		}

		public virtual bool HasStableIds
		{
			get { return false; }
		}

		public virtual bool IsEmpty
		{
			get { return Count == 0; }
		}

		public virtual int ViewTypeCount
		{
			get { return 1; }
		}

		public virtual int GetItemViewType(int position)
		{
			return 0;
		}

		public virtual bool AreAllItemsEnabled()
		{
			return true;
		}

		public virtual bool IsEnabled(int position)
		{
			return true;
		}

		public virtual void RegisterDataSetObserver(DataSetObserver observer)
		{
			if (observers.Contains(observer))
				throw new Java.Lang.IllegalStateException("Observer " + observer + " is already registered.");
			observers.Add(observer);
		}

		public virtual void UnregisterDataSetObserver(DataSetObserver observer)
		{
			if (!observers.Remove(observer))
				throw new Java.Lang.IllegalStateException("Observer " + observer + " was not registered.");
		}

		public virtual void NotifyDataSetChanged()
		{
			for (int i = observers.Count - 1; i >= 0; i--)
				observers[i].OnChanged();
		}
	}
}

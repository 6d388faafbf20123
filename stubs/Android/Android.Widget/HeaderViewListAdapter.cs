// Stand-in for Mono.Android's Android.Widget.HeaderViewListAdapter: a list adapter with header views before its
// items and footer views after them.
using System;
using System.Collections.Generic;
using Android.Database;
using Android.Views;

namespace Android.Widget
{
	public partial class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
	{
		readonly IList<View> headers;
		readonly IList<View> footers;

		public HeaderViewListAdapter(IList<View> headerViewInfos, IList<View> footerViewInfos, IListAdapter adapter)
		{
			headers = headerViewInfos ?? new List<View>();
			footers = footerViewInfos ?? new List<View>();
			WrappedAdapter = adapter;
		}

		public IListAdapter WrappedAdapter { get; private set; }

		int Items
		{
			get { return WrappedAdapter != null ? WrappedAdapter.Count : 0; }
		}

		public int Count
		{
			get { return headers.Count + Items + footers.Count; }
		}

		public bool IsEmpty
		{
			get { return WrappedAdapter == null || WrappedAdapter.IsEmpty; }
		}

		public bool HasStableIds
		{
			get { return WrappedAdapter != null && WrappedAdapter.HasStableIds; }
		}

		public int ViewTypeCount
		{
			get { return WrappedAdapter != null ? WrappedAdapter.ViewTypeCount : 1; }
		}

		public Java.Lang.Object GetItem(int position)
		{
			int item = position - headers.Count;
			return item >= 0 && item < Items ? WrappedAdapter.GetItem(item) : null;
		}

		public long GetItemId(int position)
		{
			int item = position - headers.Count;
			return item >= 0 && item < Items ? WrappedAdapter.GetItemId(item) : -1;
		}

		// Headers and footers are of no adapter view type, so they are never handed to the adapter to reuse.
		public int GetItemViewType(int position)
		{
			int item = position - headers.Count;
			return item >= 0 && item < Items ? WrappedAdapter.GetItemViewType(item) : -2;
		}

		public View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < 0 || position >= Count)
				throw new IndexOutOfRangeException("position " + position);
			if (position < headers.Count)
				return headers[position];
			int item = position - headers.Count;
			return item < Items ? WrappedAdapter.GetView(item, convertView, parent) : footers[item - Items];
		}

		public bool AreAllItemsEnabled()
		{
			return WrappedAdapter == null || WrappedAdapter.AreAllItemsEnabled();
		}

		public bool IsEnabled(int position)
		{
			int item = position - headers.Count;
			return item >= 0 && item < Items ? WrappedAdapter.IsEnabled(item) : true;
		}

		public void RegisterDataSetObserver(DataSetObserver observer)
		{
			if (WrappedAdapter != null)
				WrappedAdapter.RegisterDataSetObserver(observer);
		}

		public void UnregisterDataSetObserver(DataSetObserver observer)
		{
			if (WrappedAdapter != null)
				WrappedAdapter.UnregisterDataSetObserver(observer);
		}
	}
}

// Stand-in for Mono.Android's Android.Widget.ListView: a vertical list of item views, with header and footer views
// that scroll with the items (the adapter is then wrapped in a HeaderViewListAdapter, as on the device).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class ListView : AbsListView
	{
		readonly List<View> headers = new List<View>();
		readonly List<View> footers = new List<View>();
		IListAdapter ownAdapter;

		public ListView(Context context) : base(context)
		{
		}

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs != null)
				DividerHeight = LayoutInflater.Dimension(attrs, "dividerHeight", 0);
		}

		public ListView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override IListAdapter Adapter
		{
			get { return base.Adapter; }
			set
			{
				ownAdapter = value;
				base.Adapter = headers.Count > 0 || footers.Count > 0 ? new HeaderViewListAdapter(headers, footers, value) : value;
			}
		}

		public Drawable Divider { get; set; }

		public int DividerHeight { get; set; }

		internal override int RowSpacing
		{
			get { return DividerHeight; }
		}

		public int HeaderViewsCount
		{
			get { return headers.Count; }
		}

		public void AddHeaderView(View v)
		{
			AddHeaderView(v, null, true);
		}

		public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable)
		{
			headers.Add(v);
			Rewrap();
		}

		public void AddFooterView(View v)
		{
			AddFooterView(v, null, true);
		}

		public void AddFooterView(View v, Java.Lang.Object data, bool isSelectable)
		{
			footers.Add(v);
			Rewrap();
		}

		void Rewrap()
		{
			if (ownAdapter != null || base.Adapter != null)
				Adapter = ownAdapter;
		}

		public void SetSelectionAfterHeaderView()
		{
			SetSelection(headers.Count);
		}
	}
}

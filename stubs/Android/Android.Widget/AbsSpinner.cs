// Stand-in for Mono.Android's Android.Widget.AbsSpinner: an AdapterView that shows its selected item.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		ISpinnerAdapter adapter;

		protected AbsSpinner(Context context) : base(context)
		{
		}

		protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AbsSpinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// Setting an adapter selects its first item, as on the device.
		public override ISpinnerAdapter Adapter
		{
			get { return adapter; }
			set
			{
				ISpinnerAdapter old = adapter;
				adapter = value;
				WatchAdapter(old, value);
				SelectPosition(value != null && value.Count > 0 ? 0 : InvalidPosition);
			}
		}

		public override void SetSelection(int position)
		{
			SelectPosition(position);
			RequestLayout();
		}

		public void SetSelection(int position, bool animate)
		{
			SetSelection(position);
		}

		internal override void DataChanged()
		{
			if (SelectedItemPosition >= Count)
				SelectPosition(Count > 0 ? Count - 1 : InvalidPosition);
			else if (SelectedItemPosition == InvalidPosition && Count > 0)
				SelectPosition(0);
			base.DataChanged();
		}

		// The view of the selected item is the one child.
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			View old = ChildCount > 0 ? GetChildAt(0) : null;
			DetachAllItems();
			FirstVisiblePosition = Math.Max(0, SelectedItemPosition);
			if (adapter == null || SelectedItemPosition == InvalidPosition)
				return;
			View child = adapter.GetView(SelectedItemPosition, old, this);
			AttachItem(child, -1, child.LayoutParameters ?? GenerateDefaultLayoutParams());
			child.Measure(MeasureSpec.MakeMeasureSpec(Math.Max(0, r - l - PaddingLeft - PaddingRight), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
			child.Layout(PaddingLeft, PaddingTop, PaddingLeft + child.MeasuredWidth, PaddingTop + child.MeasuredHeight);
		}
	}
}

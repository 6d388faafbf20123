using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// A scrolling row of tabs, one per page of a pager (titles from the pager's adapter) or added
	/// one by one (AddTab). A tab view comes from OnCreateCustomTabView when a subscriber makes one,
	/// else from the layout resource layoutTab (its text view gets the title), else it is a plain
	/// text view. Tapping a tab selects it, shows its page and raises OnTabChanged.
	/// </summary>
	internal class TabPageIndicator : HorizontalScrollView, ViewPager.IOnPageChangeListener
	{
		protected readonly LinearLayout mTabLayout;
		protected int mSelectedTabIndex;
		ViewPager mViewPager;

		/// <summary>
		/// Layout resource of one tab; 0 for a plain text view.
		/// </summary>
		public int layoutTab;

		/// <summary>
		/// The index of the tab that was tapped.
		/// </summary>
		public event Action<int> OnTabChanged;

		/// <summary>
		/// Asked for the view of the tab at the index; a null answer falls back to layoutTab.
		/// </summary>
		public event Func<int, View> OnCreateCustomTabView;

		public TabPageIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public TabPageIndicator(Context context) : this(context, null)
		{
		}

		public TabPageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			mTabLayout = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			AddView(mTabLayout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent));
		}

		/// <summary>
		/// Builds one tab per page of the pager and follows its page changes.
		/// </summary>
		public void SetViewPager(ViewPager pager)
		{
			if (mViewPager == pager)
				return;
			if (mViewPager != null)
				mViewPager.RemoveOnPageChangeListener(this);
			mViewPager = pager;
			if (pager == null)
				return;
			pager.AddOnPageChangeListener(this);
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Rebuilds the tabs from the pager's adapter.
		/// </summary>
		public void NotifyDataSetChanged()
		{
			mTabLayout.RemoveAllViews();
			var adapter = mViewPager == null ? null : mViewPager.Adapter;
			if (adapter == null)
				return;
			var titles = adapter as ITitleProvider;
			for (int i = 0; i < adapter.Count; i++)
				AddTab(i, titles != null ? titles.GetTitle(i) : adapter.GetPageTitle(i));
			SetCurrentItem(Math.Min(mSelectedTabIndex, Math.Max(0, adapter.Count - 1)));
		}

		/// <summary>
		/// Puts a tab with the text at the index (at the end when the index is past it).
		/// </summary>
		public void AddTab(int index, string text)
		{
			View tab = null;
			if (OnCreateCustomTabView != null)
				tab = OnCreateCustomTabView(index);
			if (tab == null && layoutTab != 0)
				tab = LayoutInflater.From(Context).Inflate(layoutTab, mTabLayout, false);
			if (tab == null)
				tab = new TextView(Context) { Gravity = GravityFlags.Center };

			var label = tab as TextView ?? FindTextView(tab);
			if (label != null)
				label.Text = text ?? string.Empty;

			tab.Focusable = true;
			tab.Click += (sender, e) =>
			{
				var position = mTabLayout.IndexOfChild((View)sender);
				if (position < 0)
					return;
				SetCurrentItem(position);
				OnTabChanged?.Invoke(position);
			};

			if (index < 0 || index > mTabLayout.ChildCount)
				index = mTabLayout.ChildCount;
			mTabLayout.AddView(tab, index, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent));
			tab.Selected = index == mSelectedTabIndex;
		}

		/// <summary>
		/// The view of the tab at the position; null when there is none.
		/// </summary>
		public View GetTab(int position)
		{
			return position >= 0 && position < mTabLayout.ChildCount ? mTabLayout.GetChildAt(position) : null;
		}

		static TextView FindTextView(View view)
		{
			var group = view as ViewGroup;
			if (group == null)
				return view as TextView;
			for (int i = 0; i < group.ChildCount; i++)
			{
				var found = FindTextView(group.GetChildAt(i));
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Marks the tab as selected, scrolls it into view and shows its page.
		/// </summary>
		public void SetCurrentItem(int item)
		{
			mSelectedTabIndex = item;
			if (mViewPager != null && mViewPager.CurrentItem != item)
				mViewPager.SetCurrentItem(item, true);
			for (int i = 0; i < mTabLayout.ChildCount; i++)
			{
				var child = mTabLayout.GetChildAt(i);
				child.Selected = i == item;
				if (i == item)
					SmoothScrollTo(Math.Max(0, child.Left - (Width - child.Width) / 2), 0);
			}
		}

		#region ViewPager.IOnPageChangeListener

		public void OnPageScrollStateChanged(int state)
		{
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
		}

		public void OnPageSelected(int position)
		{
			SetCurrentItem(position);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (mViewPager != null && !MemoryUtils.IsDisposed(mViewPager))
					mViewPager.RemoveOnPageChangeListener(this);
				mViewPager = null;
				OnTabChanged = null;
				OnCreateCustomTabView = null;
			}
			base.Dispose(disposing);
		}
	}
}

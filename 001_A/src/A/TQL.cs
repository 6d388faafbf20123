/*
 * Displays an intro widget: a ViewPager with one child fragment per CMS list item and a circle
 * indicator. SetDataSource copies the items into a list. The data-task-completed event, subscribed
 * in the constructor, triggers RefreshPager, and OnViewCreated also refreshes when items arrived
 * before the view existed. BindPager rebuilds the adapter and restores currentPage, which
 * OnPageSelected updates as the user swipes. A sort expression on Order is added when the activity
 * is wired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Java.Lang;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Collections = System.Collections;
using Pelvedor;
using Java.Interop;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using Android.Text.Format;
using Exception = System.Exception;
using Fragment = Android.Support.V4.App.Fragment;
using NineOldAndroids.Animation;
using Color = Android.Graphics.Color;

namespace A
{
	[Pelvedor.UI.AMLayout(2130903116)]
	[EN("153C2BC1-DFB6-44EB-BD6E-34E059E50242", "Intro widget")]
	[CN("Intro")]
	[Pelvedor.UI.AMRootID(2131493001)]
	internal sealed class TQL : XO<Pelvedor.CMSListContent>
	{
		private ViewPager pager;
		private Pelvedor.Controls.CirclePageIndicator indicator;
		private int currentPage;
		private List<Pelvedor.CMSListContent> items;
		
		public TQL(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public TQL()
		{
			// The handler is added under cleanupLock, so it cannot interleave with
			// UnsubscribeDataChanged, which takes the same lock.
			this.SubscribeDataChanged();
		}
		
		protected ViewPager mPager
		{
			get
			{
				return this.pager;
			}
			set
			{
				this.pager = value;
			}
		}

		[Pelvedor.UI.AMLayoutID(2131493162)]
		protected Pelvedor.Controls.CirclePageIndicator mIndicator
		{
			get
			{
				return this.indicator;
			}
			set
			{
				this.indicator = value;
			}
		}
		
		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			this.mPager = base.FindViewById<ViewPager>(2131493161);
			// The indicator background is black at 0.7 alpha. mIndicator is used without a null
			// check, so it must already hold the view here.
			this.mIndicator.SetBackgroundColor(ColorUtil.FromAlpha(Android.Graphics.Color.Black, 0.7f));
			this.ApplyOrdering();
			// Reset so that the first bind after wiring opens the first page.
			this.currentPage = 0;
		}
		
		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			try
			{
				// A failure to assign the data source is caught and its text handed to YK.G, so
				// the widget starts without data instead of failing.
				this.AutoAssignDataSource<LJL>(null, false);
			}
			catch (Exception ex)
			{
				YK log = YK.G(OJK.N(64944), new object[]
				{
					ex.ToString()
				});
			}
		}
		
		public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			if (this.items != null)
			{
				this.RefreshPager();
			}
		}
		
		private Fragment CreatePage(int position, IList<Pelvedor.CMSListContent> pages)
		{
			return new global::Pelvedor.Widgets.INFragment(pages.FromIndex(position), ApplicationItem.Style);
		}
		
		private void OnPageSelected(int position)
		{
			this.currentPage = position;
		}
		
		public override void OnDestroyView()
		{
			// The data source is dropped, and the pager is destroyed, before the base class tears
			// the view down.
			if (this.bjl != null)
			{
				this.bjl = null;
			}
			this.mPager.Destroy();
			base.OnDestroyView();
		}
		
		private void ApplyOrdering()
		{
			DataWidgetBase<Pelvedor.CMSListContent> resultsFragment = this.AddSortExpression(new Func<Pelvedor.CMSListContent, object>(delegate(Pelvedor.CMSListContent content)
			{
				return content.Order;
			}));
		}
		
		private void OnDataChanged(object sender, EventArgs e)
		{
			this.RefreshPager();
		}
		
		protected override void SetDataSource(ICollection<Pelvedor.CMSListContent> Q)
		{
			base.SetDataSource(Q);
			// The items are copied into a list, so later changes to the passed collection are not
			// seen by BindPager.
			this.items = Q.ToList<Pelvedor.CMSListContent>();
		}
		
		protected void SubscribeDataChanged()
		{
			lock (this.cleanupLock)
			{
				this.OnDataTaskCompleted += new EventHandler<EventArgs>(this.OnDataChanged);
			}
		}
		
		protected void UnsubscribeDataChanged()
		{
			lock (this.cleanupLock)
			{
				this.OnDataTaskCompleted -= new EventHandler<EventArgs>(this.OnDataChanged);
			}
		}
		
		private void RefreshPager()
		{
			// Nothing is bound before the view exists; OnViewCreated covers data that arrived
			// earlier.
			if (!base.IsViewAvailable)
			{
				return;
			}
			BX.IL(new Action(this.BindPager));
		}
		
		private void BindPager()
		{
			// Stops if the widget is disposed or either control was destroyed, because the bind is
			// queued through BX.IL and may run after teardown.
			if (this.IsDisposed() || (this.mPager.IsDestroyed() || this.mIndicator.IsDestroyed()))
			{
				return;
			}
			// Each bind replaces any earlier adapter with a new one built from the current items,
			// using CreatePage as the page factory.
			this.mPager.Adapter = new Pelvedor.Controls.FragmentAdapter<Pelvedor.CMSListContent>(this.ChildFragmentManager, this.items, this.CreatePage, null);
			if (this.items.Count > 0)
			{
				this.mIndicator.Visibility = ViewStates.Visible;
				this.mIndicator.SetViewPager(this.mPager);
				this.mIndicator.SetOnPageChangeListener(new Pelvedor.Controls.FragmentPageChangeListener(base.Context, this.OnPageSelected));
				// Example: with 3 items and currentPage 2, the indicator is attached, page 2 is
				// reported and then selected. With 0 items the indicator is hidden instead.
				this.OnPageSelected(this.currentPage);
				this.mIndicator.SetCurrentItem(this.currentPage);
				return;
			}
			this.mIndicator.Visibility = ViewStates.Gone;
		}
	}
}

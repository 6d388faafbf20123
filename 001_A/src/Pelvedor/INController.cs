/*
 * Shows a list of CMS entries as swipeable pages with a circle indicator. On start it assigns its
 * data source automatically, and SetDataSource copies the incoming items after they are sorted by
 * Order. Data can arrive before or after the view exists: OnViewCreated binds when data is already
 * present, and the OnDataTaskCompleted handler binds when data arrives later. BindData rebuilds
 * the pager adapter on the UI thread and keeps the last viewed page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.UI;
using Pelvedor.Widgets;

namespace Pelvedor
{
	[WidgetAttribute("Intro")]
	[PelvedorIDAttribute("153C2BC1-DFB6-44EB-BD6E-34E059E50242", "Intro widget")]
	[AMLayout(Resource.Layout.IntroPage)]
	[AMRootID(Resource.Id.mainFrame)]
	class INController : DataWidgetBase<CMSListContent>
	{
		#region Handel Controls
		protected ViewPager mPager { get; set; }

		[AMLayoutID (Resource.Id.indicator)]
		protected CirclePageIndicator mIndicator { get; set; }
		#endregion

		/// <summary>
		/// Updated by the page change listener through SavePagePosition, and reapplied each time
		/// BindData rebuilds the adapter.
		/// </summary>
		int currentPagePosition = 0;
		List<CMSListContent> data;

		public INController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership handle) : base(ptr, handle)
		{ }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			// Only the pager is looked up by hand. mIndicator carries an AMLayoutID attribute and
			// is used here without a lookup.
			mPager = this.FindViewById<ViewPager>(Resource.Id.pager);
			mIndicator.SetBackgroundColor(ColorUtil.FromAlpha(global::Android.Graphics.Color.Black, 0.7f));

			SetupSortExpressions();
			currentPagePosition = 0;
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();

			try
			{
				this.AutoAssignDataSource<CMSList>();
			}
			catch(Exception ex)
			{
				// A failed assignment is only logged, which leaves data null so that no binding
				// happens.
				Log.Error("Error assigning datasource to IntroWidget: {0}", ex.ToString());
			}
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			if (null != data)
			{
				BindData();	
			}
		}

		/// <summary>
		/// Each page fragment gets the element at its position together with the application item's
		/// style.
		/// </summary>
		private global::Android.Support.V4.App.Fragment GetItem(int position, IList<CMSListContent> elements)
		{
			return new global::Pelvedor.Widgets.INFragment(elements.FromIndex(position), this.ApplicationItem.Style);
		}

		private void SavePagePosition(int position)
		{
			this.currentPagePosition = position;
		}

		public override void OnDestroyView()
		{
			mPager.Destroy();
			base.OnDestroyView();
		}

		public INController()
		{
			// Subscribes in the constructor, so a data task that completes before the view is
			// created is not missed.
			this.WireLocalEvents();
		}


		void SetupSortExpressions()
		{
			this.AddSortExpression(item => item.Order);
		}

		void HandleOnDataTaskCompleted(object sender, EventArgs e)
		{
			BindData();
		}


		protected override void SetDataSource(System.Collections.Generic.ICollection<CMSListContent> data)
		{
			base.SetDataSource(data);
			// Keeps a list copy for the adapter and for the Count check in BindData.
			this.data = data.ToList();

		}

		#region "Local events"
		protected virtual void WireLocalEvents()
		{
			lock (this.cleanupLock)
			{
				base.OnDataTaskCompleted += HandleOnDataTaskCompleted;
			}
		}

		protected virtual void UnwireLocalEvents()
		{
			lock(this.cleanupLock)
			{
				base.OnDataTaskCompleted -= HandleOnDataTaskCompleted;
			}
		}
		#endregion

		/// <summary>
		/// Leaves at once when there is no view, because OnViewCreated calls it again once data is
		/// present.
		/// </summary>
		private void BindData()
		{
			if(this.IsViewAvailable == false)
				return;

			UIManager.Execute(() =>
				{
					// Checked again inside the queued action, since the widget or its controls may
					// be destroyed before it runs.
					if(this.IsDisposed() || mPager.IsDestroyed() || mIndicator.IsDestroyed())
						return;
					mPager.Adapter = new FragmentAdapter<CMSListContent>(this.ChildFragmentManager, data, this.GetItem);
					// An empty list hides the indicator and leaves the pager with an empty
					// adapter.
					if(data.Count > 0)
					{
						mIndicator.Visibility = ViewStates.Visible;
						mIndicator.SetViewPager(mPager);
						mIndicator.SetOnPageChangeListener(new FragmentPageChangeListener(this.Context,this.SavePagePosition));

						// Restores the remembered page after the adapter is replaced. For example,
						// a user on page 2 stays on page 2 after a refresh.
						this.SavePagePosition(this.currentPagePosition);
						mIndicator.SetCurrentItem(this.currentPagePosition);
					}
					else
						mIndicator.Visibility = ViewStates.Gone;

				});
		}
	}
}

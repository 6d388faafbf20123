/*
 * Shows a CMSListContent set as swipeable full-size photo pages with a circle page indicator.
 * SetDataSource stores a snapshot in photoSet. Data events, wired in Initialize and unwired in
 * OnDestroyView, show a loading indicator while nothing is shown and call BindData on completion.
 * OnViewCreated also calls BindData, so binding happens whichever of view and data comes first.
 * BindData builds the adapter and picks the start page once, then only updates adapter data. While
 * shown, rotation is allowed, and landscape switches to fullscreen without the action bar. OnHide
 * restores the saved flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Support.V4.View;

using Pelvedor.Controls;
using Pelvedor.Helpers;
using Pelvedor.Widgets.Photos;
using Java.Lang;
using L = System.L;
using Fragment = Android.Support.V4.App.Fragment;

namespace Pelvedor
{
	class Photo2Slider : DataWidgetBase<CMSListContent>
	{
		CustomViewPager mPager;
		Controls.IPageIndicator mIndicator;
		/// <summary>
		/// Index of the visible page, updated by the page-change listener through SavePagePosition
		/// and read by Share.
		/// </summary>
		int currentPagePosition;
		/// <summary>
		/// Null until the first SetDataSource; read under syncRoot by BindData and the loading
		/// handlers.
		/// </summary>
		List<CMSListContent> photoSet;

		public Photo2Slider () : base (
			Resource.Layout.Widget_Photo2_Slider, Resource.Drawable.Selector)
		{
			currentPagePosition = 0;
		}

		#region ctor that necessary for Android view -inflate- constructor

		public Photo2Slider (IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{
		}

		#endregion

		protected override void Initialize ()
		{
			base.Initialize ();

			// Wired before any data is requested, so the start-updating and start-parsing events
			// are not missed.
			WireDataEvents ();

			mPager = this.FindView<CustomViewPager> (Resource.Id.photo_slider_prm);
			mPager.EnableSwipe = true;
			mIndicator = this.FindView<CirclePageIndicator> (Resource.Id.photo_slider_indicator);
		}

		/// <summary>
		/// Will be raised after the current activity is ready -and constant- e.g. called after onCreate, but
		/// after the layout owning this widget is loaded and fixed
		/// </summary>
		protected override void ActivityDidWire ()
		{
			base.ActivityDidWire ();

			ApplicationItem.SetSimpleBackgroundStyling (true);
		}

		/// <summary>
		/// Prepare the fragment view
		/// </summary>
		/// <param name="view"></param>
		/// <param name="savedInstanceState"></param>
		public override void OnViewCreated (global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			// Data may arrive before the view exists, and BindData then returns early, so binding
			// is repeated here.
			if (photoSet != null)
				BindData ();
		}

        public override void OnStart ()
        {
            // Not awaited; the result arrives through the data events wired in Initialize.
            this.AutoAssignDataSourceAsync ().ConfigureAwait (false);
            // becomes visible for the user ( changes are for the next state: on resume )
            base.OnStart ();
        }

		public override void OnShow ()
		{
			base.OnShow ();

			var bar = AMActionBar;

			if (bar != null)
				bar.SetTitle (ApplicationItem.GetDisplayTileForAppitem ());

			// Saved here and restored in OnHide, so the screen shown next gets back its own
			// rotation and fullscreen settings.
			_allowRotationBackup = UIManager.AllowRotation;
			_fullscreenBackup = UIManager.FullScreen;

			UIManager.AllowRotation = true;

			this.SetupShareButtonInternal ();
		}

		public override void OnHide ()
		{
			base.OnHide ();

			UIManager.AllowRotation = _allowRotationBackup;
			UIManager.FullScreen = _fullscreenBackup;

			this.RemoveShareButton ();
		}

		bool _allowRotationBackup;
		bool _fullscreenBackup;

		public override void OnConfigurationChanged (global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);

			// Portrait restores the fullscreen flag saved in OnShow instead of forcing it off, and
			// puts back the style's top margin that landscape set to 0.
			if (newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
			{
				UIManager.FullScreen = true;

				Activity.Is<Pelvedor.Core.Base.BaseActionBarActivity> (a => a.HideActionBar ());

				View.SetContentMargin (0);
			}
			else
			{
				UIManager.FullScreen = _fullscreenBackup;

				Activity.Is<Pelvedor.Core.Base.BaseActionBarActivity> (a => a.ShowActionBar ());

				View.SetContentMargin (ApplicationItem.Style.ContentTopMargin);
			}
		}

		protected override void SetDataSource (ICollection<CMSListContent> data)
		{
			base.SetDataSource (data);
			// Stored as a list copy because the pager, the indicator and Share index into it by
			// position.
			photoSet = data.ToList ();
		}

		Fragment GetItem (int position, IList<CMSListContent> elements)
		{
			// Factory the FragmentAdapter calls for each page; every call builds a new
			// PhotoFragment for the element at that position.
			return new PhotoFragment (elements.FromIndex (position));
		}

		void SavePagePosition (int position)
		{
			currentPagePosition = position;

			// Reaching the last page asks bjl for more data, e.g. position 9 of 10 photos, when
			// bjl implements ICanLoadMoreData and reports HasMoreData. The next completed data
			// task reaches BindData, which pushes the grown set into the existing adapter.
			if (position + 1 == photoSet.Count () &&
				bjl is ICanLoadMoreData && (bjl as ICanLoadMoreData).HasMoreData)
			{
				(bjl as ICanLoadMoreData).LoadMoreData ();
			}

			var bar = AMActionBar;
		}

		internal void BindData ()
		{
			// Returns before taking the lock when no view is available; OnViewCreated retries once
			// the view exists.
			if (!IsViewAvailable)
				return;

			lock (syncRoot)
			{
				if (photoSet == null)
					return;

				// The adapter work runs through UIManager.Execute under cleanupLock, and photoSet
				// is read when the action runs, not when it is queued.
				UIManager.Execute (() =>
				{
				    lock (cleanupLock)
				    {
				        // Only do this once
				        if (mPager.Adapter == null)
				        {
				            mPager.Adapter = new FragmentAdapter<CMSListContent> (ChildFragmentManager, photoSet, GetItem);
				            mIndicator.SetViewPager (mPager);
				            mIndicator.SetOnPageChangeListener (new FragmentPageChangeListener (Context, SavePagePosition));
				            // Get correct start position
				            CMSListContent startPhoto = null;
				            // Start page rule: first the photo whose ExternalDataSourceID matches
				            // the ExternalId argument ignoring case, then the photo whose Id
				            // string matches DataObject, otherwise page 0.
				            string externalId = ApplicationItem.GetArgument<string> ("ExternalId", string.Empty);

				            if (!string.IsNullOrEmpty (externalId))
				                startPhoto = photoSet.FirstOrDefault (x => !string.IsNullOrEmpty (x.ExternalDataSourceID) && x.ExternalDataSourceID.Equals (externalId, StringComparison.OrdinalIgnoreCase));
				            if (startPhoto == null)
				                if (ApplicationItem.DataObject != null)
				                    startPhoto = photoSet.FirstOrDefault (x => x.Id.ToString ().Equals (ApplicationItem.DataObject.ToString (), StringComparison.OrdinalIgnoreCase));

				            currentPagePosition = startPhoto == null ? 0 : photoSet.IndexOf (startPhoto);
				            // With an empty set the position is 0 and 0 < 0 fails, so no page is
				            // selected.
				            if (currentPagePosition < photoSet.Count)
				            {
				                // Called directly so the start page passes the same load-more
				                // check; opening on the last photo already requests more data.
				                SavePagePosition (currentPagePosition);
				                mIndicator.SetCurrentItem (currentPagePosition);
				            }
				        }
				            // otherwise, DW is modified, and we should just update the content!
				        else
				        {
				            (mPager.Adapter as FragmentAdapter<CMSListContent>).SetData (photoSet);
				        }
				    }
				});
			}
		}

		public override void OnDestroyView ()
		{
			// unwire events
			UnwireDataEvents ();

			// Events are unwired first, so a late completion cannot run BindData against the pager
			// destroyed below.
			if (bjl != null)
				bjl = null;

			mPager.Destroy ();

			base.OnDestroyView ();
		}
			
		internal override void Share ()
		{
			base.Share ();

			// Shares the page the user is on; without a photo at that index nothing is shared.
			var currentPhoto = photoSet.FromIndex (currentPagePosition);
			if (currentPhoto == null)
				return;

			// Like the list cell, Url wins over ImageId. Both the Mobile-size and Raw-size cached
			// files go into the share intent.
			var imageUrlMedium = Runtime.ApplicationInstance.ImageCache.LocalFile
			                         (!string.IsNullOrEmpty (currentPhoto.Url) ? currentPhoto.Url : currentPhoto.ImageId, ImageRequestSize.Mobile);
			var imageUrlRaw = Runtime.ApplicationInstance.ImageCache.LocalFile
			                     (!string.IsNullOrEmpty (currentPhoto.Url) ? currentPhoto.Url : currentPhoto.ImageId, ImageRequestSize.Raw);
			StartActivity (IntentHelper.CreateShareImageIntent (L.S ["Check out this picture!"],
			                                                    L.S ["Share this photo via..."],
			                                                    imageUrlRaw,
			                                                    imageUrlMedium));
		}

		#region events for data connector

		protected virtual void InternalHandleDataTaskCompleted (object sender, EventArgs e)
		{
			// The indicator is hidden before binding, so it clears even when BindData returns
			// early.
			HideActivityIndicator ();
			BindData ();
		}

		protected virtual void InternalHandleDataSourceDidStartUpdating (object sender, EventArgs e)
		{
			lock (syncRoot)
			{
				// if there is no data, show the loading indicator
				if ((photoSet == null) || (photoSet.Count == 0))
					ShowActivityIndicator ();
			}
		}

		/// <summary>
		/// Removes itself after the first call, so later parses show no indicator unless
		/// WireDataEvents runs again.
		/// </summary>
		protected virtual void InternalHandleDataSourceDidStartParsing (object sender, EventArgs e)
		{
			lock (syncRoot)
			{
				// if there is no data, show the loading indicator
				if ((photoSet == null) || (photoSet.Count == 0))
					ShowActivityIndicator ();
			}

			// only accept the first event for start parsing
			OnDataSourceDidStartParsing -= InternalHandleDataSourceDidStartParsing;
		}

		/// <summary>
		/// Mirrors WireDataEvents; OnDestroyView calls it before releasing bjl and the pager.
		/// </summary>
		protected virtual void UnwireDataEvents ()
		{
			// unwire events
			OnDataSourceDidStartParsing -= InternalHandleDataSourceDidStartParsing;
			OnDataSourceDidStartUpdating -= InternalHandleDataSourceDidStartUpdating;
			OnDataTaskCompleted -= InternalHandleDataTaskCompleted;
		}

		protected virtual void WireDataEvents ()
		{
			OnDataSourceDidStartParsing += InternalHandleDataSourceDidStartParsing;
			OnDataSourceDidStartUpdating += InternalHandleDataSourceDidStartUpdating;
			OnDataTaskCompleted += InternalHandleDataTaskCompleted;
		}

		#endregion
	}
}

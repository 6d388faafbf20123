/*
 * Shows the active data list as a horizontally paged carousel, with a caption over it naming the
 * item at the current page. DoLoadData posts to the main thread, where the groups in ActiveData
 * are flattened into _listData. DataToCoverFlow then hands that list to the adapter, shows or
 * hides the no-data label and refreshes the caption. The nested CF pager rotates and scales each
 * page by its distance from the current one. The adapter adds one blank trailing page, which CF
 * steps back from. If OnCreateView has not run yet, DataToCoverFlow returns early and the adapter
 * picks up _listData when the view is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.View.Animation;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.CMSContent;
using Com.NineOldAndroids.Animations;
using DataListView = Pelvedor.Environment.DataListView;

namespace Pelvedor
{
	sealed class CoverFlow : View_DataList
	{
		TextView _jobTitle;
		CF _coverFlow;
		CoverFlowAdapter _adapter;
		/// <summary>
		/// Holds the IS.ReflectionDisabled value seen in OnAppearing, so OnDisappearing can put it
		/// back after this screen forces it to false.
		/// </summary>
		bool _noShimmer;
		TextView _noItemsTextview;
		FrameLayout _vg;
		/// <summary>
		/// Flattened items shared by the adapter and the caption lookup; it stays null until the
		/// first load.
		/// </summary>
		List<CMSListContent> _listData;
		bool _loaded;
		string _postText;

		public CoverFlow (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		internal CoverFlow()
		{
		}

		internal CoverFlow(DataListUI ui) : base(0, ui)
		{
		}

		/// <summary>
		/// UrlReg1 matches a "-digitsxdigits.ext" suffix followed by a query or the end of the
		/// string; UrlReg2 accepts that suffix only at the end.
		/// </summary>
		static Regex UrlReg1 = new Regex (@"-[0-9]+x[0-9]+\.[a-zA-Z0-9]+(\?|$)");
		static Regex UrlReg2 = new Regex (@"-[0-9]+x[0-9]+\.[a-zA-Z0-9]+$");

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try 
			{
				if (this.IsDisposed ())
					return null;
				
				_vg = new FrameLayout (Activity);

				_coverFlow = new CF (Activity);
				_coverFlow.SetAllowParentTouches (true, true);
				_coverFlow.PageSelected += CoverFlowPageSelected;

				// _listData may still be null here, and the adapter's Count is then 0;
				// DataToCoverFlow replaces the list on each later load.
				_adapter = new CoverFlowAdapter (_listData, CreateCell, 0.6f);
				_coverFlow.Adapter = _adapter;

				_jobTitle = new TextView (Activity);
				_jobTitle.SetTextSize (ComplexUnitType.Sp, 17);
				_jobTitle.SetBackgroundColor (global::Android.Graphics.Color.White.WithAlpha(0.6f));
				_jobTitle.SetTextColor (global::Android.Graphics.Color.Black);
				_jobTitle.SetPadding (20, 10, 20, 10);
				_jobTitle.Gravity = GravityFlags.Center;
				_jobTitle.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent){ Gravity = GravityFlags.CenterHorizontal };
				// PositionTitle runs again on global layout, so the caption follows the
				// container's height after every resize.
				_jobTitle.SubscribeGlobalLayout (PositionTitle, true);
				// The caption stays hidden until CoverFlowPageSelected finds a non-blank title.
				_jobTitle.Visibility = ViewStates.Gone;


				_vg.AddViews (_coverFlow, _jobTitle);

				// If data arrived before the view existed, this sets the caption for the first
				// item straight away.
				CoverFlowPageSelected (_coverFlow.CurrentItem);
				return _vg;
			} 
			catch (Exception E) {
				var nrLog = new NewRelicException (LS.T ("Exception in CoverFlow"), E);
			}

			return null;
		}

		public override void OnAppearing ()
		{
			base.OnAppearing ();
			_noShimmer = IS.ReflectionDisabled;
			IS.ReflectionDisabled = false;
		}

		public override void OnDisappearing ()
		{
			base.OnDisappearing ();
			IS.ReflectionDisabled = _noShimmer;
		}

		void TextNoData()
		{
			// The label is created only once; later calls return here and leave the existing label
			// as it is.
			if (_noItemsTextview != null)
				return;

			_noItemsTextview = new TextView (Activity) { LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Center } };

			_noItemsTextview.SetVisible (false, false);

			UpdateTextNoData ();

			(_vg as FrameLayout).AddView (_noItemsTextview);

			_noItemsTextview.NotDestroyed (SetTextViewStyle);
		}

		protected void ShowNoDataText()
		{
			IS.ShowProgress (false);

			TextNoData ();
			// The fade-in runs only when the label was not already visible, so repeated empty
			// loads don't restart the animation.
			_noItemsTextview.NotDestroyed (textView => {
				if (textView.Visibility != ViewStates.Visible) {
					textView.Visibility = ViewStates.Visible;
					textView.FadeIn (400, null);
				}
			});
		}

		protected void HideNoDataText()
		{
			IS.ShowProgress (false);

			_noItemsTextview.NotDestroyed (textView => textView.Visibility = ViewStates.Gone);
		}

		void UpdateTextNoData(string noTextValue)
		{
			// The text is set on the main thread, and skipped once the fragment is disposed.
			if (!this.IsDisposed ())
				IS.RunOnMainThread (() => _noItemsTextview.NotDestroyed (textView => textView.SetHtmlText (noTextValue, true)));
		}

		void UpdateTextNoData()
		{
			UpdateTextNoData (PostText);
		}

		internal string PostText
		{
			get { return _postText; }
			// Setting the value pushes the new HTML into the no-data label at once.
			set {
				_postText = value;
				UpdateTextNoData ();
			}
		}

		internal override DataListView DataListView
		{
			get {
				return Environment.DataListView.CoverFlow;
			}
		}

		protected override void OnException ()
		{
			// On a load failure the label gets the translated "No network" text before the base
			// handling runs.
			PostText = av.T [LS.T ("No network")];
			base.OnException ();
		}

		/// <summary>
		/// Nothing happens here; the empty state is shown by DataToCoverFlow when the flattened
		/// list has no items.
		/// </summary>
		protected override void OnNoData ()
		{
		}

		internal override void RefreshLayout ()
		{
		}

		void DataToCoverFlow ()
		{
			if (_adapter == null)
				return;
			
			// The adapter shares this list instance; NotifyDataSetChanged makes the pager rebuild
			// its pages from it.
			_adapter.Data = _listData;
			_adapter.NotifyDataSetChanged ();
			// _listData is always set before this call from DoLoadData_Async, so only its count
			// decides which label state applies.
			if (_listData.Count < 1) 
				ShowNoDataText ();
			else
				HideNoDataText ();

			// The items may have shifted under the current index, so the caption is read again.
			CoverFlowPageSelected (_coverFlow.CurrentItem);
		}

		string GetCellTitle( CMSListContent carTrimTypes)
		{
			// The "TitleField" setting names the content field that is used as the caption.
			var titleKey = this["TitleField"];
			return carTrimTypes.GetValue(titleKey).ToSafeString();
		}

		/// <summary>
		/// Example: "photo-1300x650.jpg" matches UrlReg1, and the replace turns it into
		/// "photo.jpg".
		/// </summary>
		string FixUrlSize(string url)
		{
			if (UrlReg1.IsMatch (url))
				return url.Replace ("-1300x650.", ".");
			if (UrlReg2.IsMatch (url))
				return url.Replace ("-1300x650", "");
			return url;
		}

		void CoverFlowPageSelected (object sender, ViewPager.PageSelectedEventArgs e)
		{
			CoverFlowPageSelected (e.Position);
		}

		void CoverFlowPageSelected(int position)
		{
			// The index of the blank trailing page equals the item count, so it fails this check
			// and the caption keeps its last title.
			if (_listData != null && _listData.Count > position) {
				_jobTitle.Text = GetCellTitle (_listData [position]);
				_jobTitle.Visibility = _jobTitle.Text.IsNullOrWhiteSpace ().Flop ().ToVisibilityGone ();
			}
		}

		void PositionTitle()
		{
			// The caption's top is placed at 70% of the parent's measured height; with a 1000 px
			// parent, Y becomes 700.
			_jobTitle.NotDestroyed (title => title.Set_Y ((int)title.GetParent ().NotDestroyed (parent => parent.MeasuredHeight * 0.7)));
		}

		void SetTextViewStyle(TextView textView)
		{
			textView.SetRoundedBackground (Style.Colors [""], 14f);
			textView.TextSize = 14f;
			textView.SetTextColor (Style.BodyColor);
		}

		View CreateCell (CMSListContent carTrimTypes)
		{
			var url = carTrimTypes.Value(PictureField);

			// Example: "car-1300x650.jpg" becomes "car.jpg?w=420&zc=1".
			url = (FixUrlSize (url) + "?w=420&zc=1");
			// Tapping a cell calls ItemSelected with the item that cell was built from.
			var cell = new CoverFlowCell (Activity, url, new EventHandler ((s,e) => ItemSelected(carTrimTypes)) );
			return cell;
		}

		public override void OnDestroyView ()
		{
			_coverFlow.NotDestroyed (coverFlow => coverFlow.DeepUnsubscribeAll (""));
			base.OnDestroyView ();
		}

		protected override void DoLoadData()
		{
			// All loading is posted to the main thread, because it touches the adapter and the
			// views.
			IS.RunOnMainThread (DoLoadData_Async);
		}

		void DoLoadData_Async()
		{
			if (ActiveData == null)
				return;
			// Groups are joined in order into one flat list, so page index equals the item's
			// position in that list.
			_listData = ActiveData.SelectMany (g => g).ToList ();

			DataToCoverFlow ();
		}

		/// <summary>
		/// Pager that gives each page a 3D tilt and a shrink; it can also run its own fling mode,
		/// which turns gestures into fake drags.
		/// </summary>
		internal sealed class CF : Pelvedor.Components.Views.StackedViewPager, ViewPager.IPageTransformer, GestureDetector.IOnGestureListener
		{
			/// <summary>
			/// Rotation in degrees for a page one full position away from the centre; MinScale is
			/// both the shrink per unit of position and the floor for the scale.
			/// </summary>
			const int MaxRotation = 70;
			const float MinScale = 0.5f;

			bool _flingEnabled;
			GestureDetector _gestureDetector;
			Java.Lang.Runnable _flingRunnable;
			bool _fakeDragging;
			Scroller _scroller;
			int _lastFlingX;

			public CF (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
			{
			}

			public CF (Context context) : base (context)
			{
				// On API 11 and later, pages get the transformer, a negative margin so they
				// overlap, and the trailing-page skip; older versions just get a 20 px gap between
				// pages.
				if ((int)Build.VERSION.SdkInt >= 11) {
					SetPageTransformer (false, this);
					PageMargin = -100;
					PageSelected += SkipTrailingPage;
					return;
				}
				PageMargin = 20;
			}

			public event EventHandler Tapped;

			internal bool FlingEnabled {
				get { return _flingEnabled; }
				private set { _flingEnabled = value; }
			}

			void SkipTrailingPage (object sender, ViewPager.PageSelectedEventArgs e)
			{
				// Example: with 5 items the adapter reports 6 pages, so selecting page 5 animates
				// back to page 4.
				if (e.Position == Adapter.Count - 1)
					SetCurrentItem (e.Position - 1, true);
			}

			public void EnableFling ()
			{
				FlingEnabled = true;
				// More pages are kept alive in fling mode, so fast travel does not create views
				// during the fling.
				OffscreenPageLimit = 5;
				InitFling ();
			}

			public override void AddView (View child)
			{
				PrepareChild (child);
				base.AddView (child);
			}

			public override void AddView (View child, int index)
			{
				PrepareChild (child);
				base.AddView (child, index);
			}

			void PrepareChild (View child)
			{
				// The transform is applied again on each layout of the child, so a newly added
				// page is tilted before any scroll happens.
				if ((int)Build.VERSION.SdkInt >= 11)
					child.SubscribeGlobalLayout (() => TransformPage (child, GetPagePosition (child)), true);

				// Below API 21, a cell with no image yet stays hidden until ImageLoaded;
				// PrepareChild then runs again and the cell is shown.
				if ((int)Build.VERSION.SdkInt < 21) {
					var cell = child as CoverFlowCell;
					if (!cell.IsDisposed ()) {
						if (cell.Drawable == null) {
							cell.Visibility = ViewStates.Gone;
							cell.ImageLoaded += (s, e) => {
								PrepareChild (cell);
								cell.Visibility = ViewStates.Visible;
							};
						}
					}
				}
			}

			float GetPagePosition (View child)
			{
				if (!this.IsDisposed () && !child.IsDisposed ())
					return (float)(child.Left - ScrollX) / (float)(MeasuredWidth - PaddingLeft - PaddingRight);
				return 0f;
			}

			public void TransformPage (View page, float position)
			{
				if (page.IsDisposed ())
					return;

				// Example: position 0.5 gives a rotation of -35 degrees, and -0.5 gives 35.
				page.Set_RotationY (position * -MaxRotation);

				float scale = MinScale;
				if (position > -1f && position < 1f)
					scale = 1f - Math.Abs (position) * MinScale;

				page.Set_ScaleX (scale);
				page.Set_ScaleY (scale);
			}

			protected override bool DrawChild (Canvas canvas, View child, long drawingTime)
			{
				if (child.IsDisposed ())
					return false;

				int saveCount = canvas.Save ();
				// Each child is shifted right by half the gap between the parent's width and its
				// own, so a page narrower than the parent (width fraction Zoom) is drawn centred.
				canvas.Translate ((float)(((child.Parent as View).Width - child.Width) / 2), 0f);
				bool result = base.DrawChild (canvas, child, drawingTime);
				canvas.Restore ();
				return result;
			}

			void InitFling ()
			{
				_gestureDetector = new GestureDetector (Context, this);
				_scroller = new Scroller (Context);
				if ((int)Build.VERSION.SdkInt >= 11)
					_scroller.SetFriction (ViewConfiguration.ScrollFriction * 4f);
				_flingRunnable = new Java.Lang.Runnable (FlingStep);
			}

			bool IsFlinging {
				get { return !_scroller.IsFinished; }
			}

			public override bool OnInterceptTouchEvent (MotionEvent e)
			{
				if (!FlingEnabled)
					return base.OnInterceptTouchEvent (e);
				// In fling mode every touch is intercepted, so the gesture detector receives the
				// full stream, children's events included.
				return true;
			}

			public override bool OnTouchEvent (MotionEvent e)
			{
				if (!FlingEnabled)
					return base.OnTouchEvent (e);

				bool handled = _gestureDetector.OnTouchEvent (e);
				switch (e.Action) {
				case MotionEventActions.Down:
					// A new touch stops any running fling and keeps parent pagers from taking over
					// the gesture.
					this.AllowParentTouches<ViewPager> (false);
					StopFling ();
					break;
				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					this.AllowParentTouches<ViewPager> (true);
					// On release, parents may take touches again; a fake drag is ended here only
					// when no fling is running, otherwise FlingStep ends it.
					if (!IsFlinging)
						StopFling ();
					break;
				}
				return true;
			}

			void StopFling ()
			{
				bool removed = RemoveCallbacks (_flingRunnable);
				FinishFling ();
			}

			public bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
			{
				Fling ((int)velocityX);
				return false;
			}

			void DragBy (float distance)
			{
				if (Adapter.IsDisposed ())
					return;

				int pageWidth = Width + PageMargin;
				// pageOffset removes the partial scroll, so target equals CurrentItem*pageWidth -
				// distance. Example: pageWidth 500, item 2, distance 600 gives target 400, below
				// minScroll 500, so the item becomes 1.
				float pageOffset = ScrollX - CurrentItem * pageWidth;
				float target = ScrollX - distance - pageOffset;
				float minScroll = Math.Max (0, (CurrentItem - 1) * pageWidth);
				float maxScroll = Math.Min (CurrentItem + 1, Adapter.Count - 1) * pageWidth;

				if (target < minScroll) {
					target = minScroll;
					if (CurrentItem > 0)
						SetCurrentItem (CurrentItem - 1, false);
				}
				else if (target > maxScroll) {
					target = maxScroll;
					if (CurrentItem < Adapter.Count - 1)
						SetCurrentItem (CurrentItem + 1, false);
				}

				// The first drag step starts a fake drag; later steps keep feeding it until
				// EndDrag.
				if (_fakeDragging) {
					FakeDragBy (distance);
					return;
				}

				if (BeginFakeDrag ()) {
					FakeDragBy (distance);
					_fakeDragging = true;
				}
			}

			void EndDrag ()
			{
				if (_fakeDragging) {
					_fakeDragging = false;
					EndFakeDrag ();
				}
			}

			public void Fling (int velocity)
			{
				if (velocity == 0)
					return;

				bool removed = RemoveCallbacks (_flingRunnable);
				// A negative velocity starts at int.MaxValue, which gives the scroller room to
				// decrease; FlingStep uses only the difference between steps.
				int startX = velocity < 0 ? int.MaxValue : 0;
				_lastFlingX = startX;
				_scroller.Fling (startX, 0, velocity, 0, 0, int.MaxValue, 0, int.MaxValue);
				bool posted = Post (_flingRunnable);
			}

			void FinishFling ()
			{
				_scroller.ForceFinished (true);
				EndDrag ();
			}

			public bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
			{
				// GestureDetector reports old minus new position, so the sign is flipped to follow
				// the finger.
				DragBy (-distanceX);
				return false;
			}

			public bool OnDown (MotionEvent e)
			{
				return false;
			}

			public void OnLongPress (MotionEvent e)
			{
			}

			public void OnShowPress (MotionEvent e)
			{
			}

			public bool OnSingleTapUp (MotionEvent e)
			{
				if (Tapped != null)
					Tapped (this, EventArgs.Empty);
				return false;
			}

			protected override void Dispose (bool disposing)
			{
				// Only the SkipTrailingPage handler is removed from PageSelected here; the event
				// itself is left as it is.
				if (disposing)
					PageSelected -= SkipTrailingPage;
				base.Dispose (disposing);
			}

			void FlingStep ()
			{
				var scroller = _scroller;
				// Each step advances the scroller and drags by the distance moved since the last
				// step. Example: lastFlingX 0 and CurrX 40 give DragBy(40). The step posts itself
				// again until the scroller is done, then ends the drag.
				bool more = scroller.ComputeScrollOffset ();
				int currentX = scroller.CurrX;
				int delta = currentX - _lastFlingX;
				DragBy ((float)delta);
				if (more) {
					_lastFlingX = currentX;
					bool posted = Post (_flingRunnable);
					return;
				}
				FinishFling ();
			}
		}

		sealed class CoverFlowAdapter : PagerAdapter {
			List<CMSListContent> _data;
			float _zoom;
			Func<CMSListContent, View> _createCell;

			public CoverFlowAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public CoverFlowAdapter(List<CMSListContent> data, Func<CMSListContent, View> createCell, float zoom = 0.6f)
			{
				Data = data;
				Zoom = zoom;
				_createCell = createCell;
			}

			internal List<CMSListContent> Data
			{ 
				get{ return _data;}
				set{ _data = value;}
			}

			public float Zoom {
				get { return _zoom; }
				set { _zoom = value; }
			}

			/// <summary>
			/// On API 11 and later there is one extra blank page after the items. Example: 5 items
			/// give a Count of 6.
			/// </summary>
			public override int Count {
				get { 
					if (Data == null)
						return 0;

					if((int)Build.VERSION.SdkInt >= 11)
						return Data.Count+1;
					return Data.Count; 
				}
			}

			public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
			{
				View view;

				if((int)Build.VERSION.SdkInt >= 11) {
					if (position == Count - 1)
						view = new View (container.Context);
					else
						view = _createCell (Data [position]);
				}
				else
					view = _createCell (Data [position]);

				return view.AddTo (container, int.MaxValue);
			}

			public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
			{
				var view = @object as View;
				// The page is removed and disposed only while its view is still alive.
				if (!view.IsDisposed ()) {
					container.RemoveView (view);
					view.DisposeDisposable ();
                    AS.RemoveImageCacheFromCurrentThread ();
				}
			}

			public override bool IsViewFromObject (View view, Java.Lang.Object @object)
			{
				// InstantiateItem returns the view itself as the page key, so identity is enough
				// to match them.
				return view == @object;
			}

			public override float GetPageWidth (int position)
			{
				// Every page reports the same width fraction: 0.6 unless another zoom is passed
				// in.
				return Zoom;
			}


		}
	}
}

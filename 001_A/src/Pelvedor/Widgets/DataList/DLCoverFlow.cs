/*
 * Shows a list of content items as a horizontally paged cover flow with a title label over the
 * selected page. Incoming grouped data is flattened into activeData and handed to
 * CoverflowAdapter, which builds one ReflectionView per item through CreateCoverflowView.
 * CoverFlow, a pager, rotates and scales each page by its distance from the centre, and after
 * EnableFling it can drive paging itself with a Scroller and fake drags. ReflectionView loads its
 * image asynchronously and builds a faded mirrored copy below it on a worker thread. Data that
 * arrives before OnCreateView is kept in activeData and only reaches the adapter once OnCreateView
 * creates it.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Graphics.Drawables.Shapes;
using Android.Gestures;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Pelvedor.CMS.Model;
using Pelvedor.Components.Views;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MitaDex;
using Exception = System.Exception;
using Log = System.Log;
using CheckBox = Android.Widget.CheckBox;
using TextView = Android.Widget.TextView;
using Uri = Android.Net.Uri;
using Android.Support.V4.View;
using Android.Views.Animations;
using Java.Lang;
using Color = Android.Graphics.Color;
using Math = System.Math;
using File = Java.IO.File;


# pragma warning disable

namespace Pelvedor.Widgets.DataList
{
	class DLCoverFlow : DLControl
	{
		/// <summary>
		/// These patterns pick out image URLs from two hosts whose thumbnails are upscaled by
		/// GetHighResolutionUrl.
		/// </summary>
		static Regex iTunesHostRegex = new Regex(@"(is[0-9].mzstatic.com).*");
		static Regex soundcloudHostRegex = new Regex(@"(i[0-9].sndcdn.com).*");

		TextView _title;
		CoverFlow _coverflow;
		CoverflowAdapter _adapter;
		bool _navigationGesturesEnabled;

		public DLCoverFlow(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		internal DLCoverFlow() { }
		internal DLCoverFlow(DLDataContainer dataContainer) : base(dataContainer)
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				if (Activity.IsDisposed())
				{
					return null;
				}
				frame = new FrameLayout(Activity);

				_coverflow = new CoverFlow(Activity);
				_coverflow.MatchParent();
				
				// Each page change refreshes the title label for the newly selected item.
				_coverflow.PageSelected += (s,a)=> OnPageSelected(a.Position);

				_adapter = new CoverflowAdapter(activeData, CreateCoverflowView);
				_coverflow.Adapter = _adapter;

				_title = new TextView(Activity);
				_title.SetTextSize(ComplexUnitType.Dip, 17);
				_title.SetBackgroundColor(ColorUtil.FromAlpha(Color.White, 0.6f));
				_title.SetTextColor(Color.Black);
				_title.SetPadding(20,10,20,10);
				_title.Gravity = GravityFlags.Center;

				_title.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterHorizontal };
				// On layout, the title is moved to 70% of the parent's measured height. For
				// example, a parent 1000 px tall puts the label at Y = 700.
				_title.OnLayout(() => _title.NotDestroyed(t => t.Set_Y((int)t.GetParent().NotDestroyed(p => p.MeasuredHeight * 0.7))), true);

				_title.Visibility = ViewStates.Gone;

				frame.AddViews(_coverflow, _title);

				// Sets the title for the starting page. If activeData is still null this does
				// nothing.
				OnPageSelected(_coverflow.CurrentItem);
				// The empty view appears only when data exists and has no items. Null data shows
				// nothing.
				if (activeData != null && activeData.Count < 1)
				{
					ShowEmptyView();
				}

				return frame;
			}
			catch (Exception e)
			{
				Log.Error("Error creating CoverFlow: {0}", e);
			}
			return null;
		}

		public override void OnShow()
		{
			base.OnShow();
			// The current gesture setting is saved and then switched off while this control is
			// visible, so swipes move the cover flow. OnHide restores the saved value.
			_navigationGesturesEnabled = UIManager.NavigationGesturesEnabled;
			UIManager.NavigationGesturesEnabled = false;
		}

		public override void OnHide()
		{
			base.OnHide();
			UIManager.NavigationGesturesEnabled = _navigationGesturesEnabled;
		}

		TextView emptyView;
		FrameLayout frame;
		List<CMSListContent> activeData;

		/// <summary>
		/// Runs only once, because later calls return early. It needs frame, which OnCreateView
		/// creates, to already exist.
		/// </summary>
		void InitEmptyView()
		{
			if (emptyView != null)
			{
				return;
			}
			emptyView = new TextView(Activity)
			{
				LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Center}
			};
			emptyView.SetVisible(false, false);
			// The text is applied later through UIManager.Execute, after the view has been added
			// to the frame.
			UpdateEmptyView();
			frame.AddView(emptyView);


			emptyView.NotDestroyed(ev =>
			{
				ev.SetRoundedBackground(Style.Colors["CellBackgroundColor"], 14);
				ev.TextSize = 14;
				ev.SetTextColor(Style.BodyColor);
			});
		}

		protected virtual void ShowEmptyView()
		{
			UIManager.CheckRunningOnUI(false);

			InitEmptyView();
			emptyView.NotDestroyed(ev =>
			{
				if(ev.Visibility != ViewStates.Visible)
				{
					ev.Visibility = ViewStates.Visible;
					ev.FadeIn();
				}
			});
		}

		protected virtual void HideEmptyView()
		{
			UIManager.CheckRunningOnUI(false);
			emptyView.NotDestroyed(ev => ev.Visibility = ViewStates.Gone);
		}

		string emptyViewText;
		void SetEmptyViewText(string value)
		{
			// After disposal the text is dropped. Otherwise it is set on the UI thread, whenever
			// emptyView is available.
			if (!this.IsDisposed())
				UIManager.Execute(() => emptyView.NotDestroyed(v => v.SetNormalText(value)));
		}

		void OnPageSelected(int position)
		{
			// This skips positions past the real items, such as the blank trailing page the
			// adapter adds. With 3 items the adapter reports 4 pages, and position 3 leaves the
			// title unchanged.
			if(activeData != null && position < activeData.Count)
			{
				_title.Text = GetTitleValue(activeData[position]);
				// The label is hidden when the configured title field is empty for this item.
				_title.SetVisible(!_title.Text.IsNullOrEmpty(), false);
			}
		}

		View CreateCoverflowView(CMSListContent data)
		{
			// The image URL comes from the configured image field and is upscaled where possible.
			// Tapping the view reports this item through ItemSelected.
			var view = new ReflectionView(Activity, GetHighResolutionUrl(GetImageValue(data)), (s, a) => ItemSelected(data));
			return view;
		}

		public override void OnDestroyView()
		{
			_coverflow.NotDestroyed(c => c.UnwireEvents());
			base.OnDestroyView();
		}

		protected override void SetupControl()
		{

		}

		internal override void CleanUp()
		{

		}

		internal override Environment.DataListView ViewType { get { return Environment.DataListView.CoverFlow; } }

		protected override void Initialize()
		{
			emptyViewText = L.S["We couldn't get any data..."];
			base.Initialize();
		}

		protected override void HandleDataChanged()
		{
			UIManager.Execute(() =>
			{
				if (ActiveData == null)
				{
					return;
				}
				// Groups are concatenated in order, so the groups [a,b] and [c] become [a,b,c].
				activeData = ActiveData.SelectMany(group => group.ToList()).ToList();
				UpdateCoverFlow();
			});
		}

		string GetTitleValue(CMSListContent item)
		{
			return Global.DBString(item.GetValue(this["Coverflow_TitleField"]));
		}

		void UpdateCoverFlow()
		{
			// Before OnCreateView there is no adapter, so only activeData is updated. OnCreateView
			// later builds the adapter from it.
			if (_adapter == null)
			{
				return;
			}
			_adapter.Data = activeData;
			_adapter.NotifyDataSetChanged();

			if (activeData.Count < 1)
			{
				ShowEmptyView();
			}
			else
			{
				HideEmptyView();
			}
			// The current index may now point at different content, so the title is recomputed.
			OnPageSelected(_coverflow.CurrentItem);
		}

		void UpdateEmptyView()
		{
			SetEmptyViewText(EmptyViewText);
		}

		internal string EmptyViewText
		{
			get { return emptyViewText; }
			set
			{
				emptyViewText = value;
				UpdateEmptyView();
			}
		}

		AMDataField imageField;
		/// <summary>
		/// The field description is looked up from the first item and cached for every later item.
		/// If no description is found, the raw database value is returned as a string.
		/// </summary>
		string GetImageValue(CMSListContent item)
		{
			var fieldName = this["Coverflow_ImageField"];
			if (!string.IsNullOrEmpty(fieldName))
			{
				if (imageField == null)
				{
					imageField = AMDataField.GetFieldForItem(item, fieldName);
				}
				if (imageField != null)
				{
					return imageField.DisplayFunction(item.GetValue(fieldName));
				}
				return Global.DBString(item.GetValue(fieldName));
			}
			return string.Empty;
		}

		string GetHighResolutionUrl(string url)
		{
			// Every occurrence of the size token is replaced. For example, ".../100x100bb.jpg"
			// becomes ".../300x300bb.jpg".
			if (iTunesHostRegex.IsMatch(url))
			{
				return url.Replace("100x100", "300x300");
			}
			if (soundcloudHostRegex.IsMatch(url))
			{
				return url.Replace("large", "t300x300");
			}
			return url;
		}

		internal class CoverFlow : StackedViewPager, ViewPager.IPageTransformer, GestureDetector.IOnGestureListener
		{
			/// <summary>
			/// Degrees of Y rotation for each page of distance from the centre. A page one position
			/// to the right is turned by -70.
			/// </summary>
			const int MaxPageRotation = 70;
			const float MinPageScale = 0.5f;

			public event EventHandler OnSelect;

			GestureDetector _gestureDetector;
			Java.Lang.IRunnable _flingRunnable;

			bool _scrolling;
			Scroller _scroller;

			int _lastFlingX;

			internal bool FlingEnabled { get; private set; }

			public CoverFlow(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}

			public CoverFlow(Context context) : base(context)
			{
				// Page transforms are only used from Honeycomb on. The negative margin there makes
				// neighbouring pages overlap.
				if ((int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.Honeycomb)
				{
					SetPageTransformer(false, this);
					PageMargin = -100;
					PageSelected += OnPageSelected;
				}
				else
				{
					PageMargin = 20;
				}
			}

			void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
			{
				// The adapter's last page is a blank spacer, so selecting it scrolls back to the
				// last real item. With 3 items, selecting page 3 moves to page 2.
				if (e.Position == Adapter.Count - 1)
				{
					SetCurrentItem(e.Position - 1, true);
				}
			}

			public void EnableFling()
			{
				FlingEnabled = true;
				// More pages stay attached so a fast fling can cross several items without pages
				// being rebuilt mid-motion.
				OffscreenPageLimit = 5;
				InitFling();
			}

			public override void AddView(View child)
			{
				// The transform is applied as soon as a page is added, so new pages don't draw
				// flat until the first scroll.
				InitialTransform(child);
				base.AddView(child);
			}

			public override void AddView(View child, int index)
			{
				InitialTransform(child);
				base.AddView(child, index);
			}

			void InitialTransform(View child)
			{
				if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Honeycomb)
				{
					child.OnLayout(() => TransformPage(child, GetChildTransformationPosition(child)), true);
				}
				// Before Lollipop, a reflection view with no image yet stays hidden. When OnImage
				// fires it is transformed again and then shown.
				if ((int) Build.VERSION.SdkInt < (int) BuildVersionCodes.Lollipop)
				{
					var reflection = child as ReflectionView;
					if (!reflection.IsDestroyed() && reflection.Drawable == null)
					{
						reflection.Visibility = ViewStates.Gone;
						reflection.OnImage += (s,a) =>
						{
							InitialTransform(reflection);
							reflection.Visibility = ViewStates.Visible;
						};
					}
				}
			}

			float GetChildTransformationPosition(View child)
			{
				if (this.IsDestroyed() || child.IsDestroyed() )
					return 0;


				// Converts the child's offset from the scroll position into page widths. For
				// example, Left 1200, ScrollX 1000 and inner width 1000 give 0.2.
				return (float) (child.Left - ScrollX) / (MeasuredWidth - PaddingLeft - PaddingRight);
			}

			public void TransformPage(View page, float position)
			{
				if (page.IsDestroyed())
				{
					return;
				}
				// At position 0.2 the page rotates -14 degrees and scales to 1 - 0.2*0.5 = 0.9. At
				// ±1 or beyond, the scale stays at 0.5.
				page.Set_RotationY(position*-MaxPageRotation);
				var scale = MinPageScale;

				if (position > -1 && position < 1)
				{
					scale = 1 - Math.Abs(position) * MinPageScale;
				}

				page.Set_ScaleX(scale);
				page.Set_ScaleY(scale);
			}

			protected override bool DrawChild(Canvas canvas, View child, long drawingTime)
			{
				if (child.IsDestroyed())
				{
					return false;
				}
				canvas.Save();
				// Pages are narrower than the pager because of the adapter's Zoom, so each one is
				// shifted to the centre. A 1000 px parent with a 600 px child shifts it by 200.
				canvas.Translate((((child.Parent as global::Android.Views.View).Width - child.Width) / 2), 0);
				var result = base.DrawChild(canvas, child, drawingTime);
				canvas.Restore();
				return result;
			}

			void InitFling()
			{
				_gestureDetector = new GestureDetector(Context, this);
				_scroller = new Scroller(Context);
				if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Honeycomb)
				{
					// Four times the default friction makes flings stop sooner.
					_scroller.SetFriction(ViewConfiguration.ScrollFriction * 4);
				}
				// On each frame, the runnable advances the scroller, feeds the change in x to
				// TrackMotion, and posts itself again until the scroller is finished.
				_flingRunnable = new Java.Lang.Runnable(() =>
				{
					var scroller = _scroller;
					var more = scroller.ComputeScrollOffset();
					var x = scroller.CurrX;

					var delta = x - _lastFlingX;

					TrackMotion(delta);
					if (more)
					{
						_lastFlingX = x;
						Post(_flingRunnable);
					}
					else
					{
						EndFling();
					}
				});
			}

			bool IsScrolling { get { return !_scroller.IsFinished; } }

			public override bool OnInterceptTouchEvent(MotionEvent e)
			{
				// With fling enabled, every touch is taken from the children. Taps then arrive
				// through OnSingleTapUp, which raises OnSelect.
				return FlingEnabled || base.OnInterceptTouchEvent(e);
			}

			public override bool OnTouchEvent(MotionEvent e)
			{
				if (!FlingEnabled)
				{
					return base.OnTouchEvent(e);
				}

				_gestureDetector.OnTouchEvent(e);

				switch (e.Action)
				{
					case MotionEventActions.Down:
						// A touch down stops any enclosing ViewPager from taking the gesture and
						// halts a running fling.
						this.AllowParentTouches<ViewPager>(false);
						StopFling();
						break;
					case MotionEventActions.Up:
					case MotionEventActions.Cancel:
						this.AllowParentTouches<ViewPager>(true);
						// If the lift did not start a fling through OnFling, the fake drag ends
						// here so the pager settles on a page.
						if (!IsScrolling)
						{
							StopFling();
						}
						break;
				}

				return true;
			}

			void StopFling()
			{
				this.RemoveCallbacks(_flingRunnable);
				EndFling();
			}

			public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
			{
				StartUsingVelocity((int) velocityX);
				return false;
			}

			private void TrackMotion(float distX)
			{
				if (Adapter.IsDisposed()) return;


				// totalDelta reduces to CurrentItem*pageWidth - distX and is clamped between the
				// previous and next page. With Width 1000, margin -100 and CurrentItem 2,
				// pageWidth is 900. A distX of 1000 gives 800, which is below 900, so the current
				// item becomes 1.
				var pageWidth = Width + PageMargin;
				var currentPageOffset = ScrollX - CurrentItem*pageWidth;
				var totalDelta = ScrollX - distX - currentPageOffset;

				// Track the motion
				var min = Math.Max(0, (CurrentItem - 1) * pageWidth);
				var max = Math.Min(CurrentItem + 1, Adapter.Count - 1) * pageWidth;

				if (totalDelta < min)
				{
					totalDelta = min;
					if (CurrentItem > 0)
					{
						SetCurrentItem(CurrentItem - 1, false);
					}
				}
				else if (totalDelta > max)
				{
					totalDelta = max;
					if (CurrentItem < Adapter.Count - 1)
					{
						SetCurrentItem(CurrentItem + 1, false);
					}
				}

				// The first movement starts a fake drag. If BeginFakeDrag refuses, the motion is
				// ignored and the next call tries again.
				if (_scrolling)
				{
					FakeDragBy(distX);
				}
				else
				{

					if (BeginFakeDrag())
					{
						FakeDragBy(distX);
						_scrolling = true;
					}

				}
			}

			private void EndFlingMotion()
			{
				if (_scrolling)
				{
					_scrolling = false;
					EndFakeDrag();
				}
			}

			public void StartUsingVelocity(int initialVel)
			{
				if (initialVel == 0)
				{
					return;
				}

				this.RemoveCallbacks(_flingRunnable);

				// A negative velocity starts at int.MaxValue so x can fall inside the 0 to
				// MaxValue range. Only the per-frame deltas are used, so the start value doesn't
				// matter beyond that.
				var initialX = initialVel < 0 ? int.MaxValue : 0;
				_lastFlingX = initialX;
				_scroller.Fling(initialX, 0, initialVel, 0, 0, int.MaxValue, 0, int.MaxValue);
				Post(_flingRunnable);
			}

			private void EndFling()
			{
				// Stops the scroller so IsScrolling turns false, then finishes any fake drag that
				// is still open.
				_scroller.ForceFinished(true);
				EndFlingMotion();
			}

			public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
			{
				// GestureDetector reports the previous minus the current position, so the value is
				// negated to follow the finger.
				TrackMotion(-distanceX);
				return false;
			}

			public bool OnDown(MotionEvent e)
			{
				return false;
			}

			public void OnLongPress(MotionEvent e)
			{

			}

			public void OnShowPress(MotionEvent e)
			{

			}

			public bool OnSingleTapUp(MotionEvent e)
			{
				OnSelect.Dispatch(this);
				return false;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Removes the handler added in the constructor on Honeycomb and later.
					PageSelected -= OnPageSelected;
				}
				base.Dispose(disposing);
			}
		}

		class CoverflowAdapter : PagerAdapter
		{
			Func<CMSListContent, View> _viewDelegate;

			internal List<CMSListContent> Data { get; set; }
			public float Zoom { get; set; }

			public CoverflowAdapter(IntPtr handle, JniHandleOwnership transfer)
				: base (handle, transfer)
			{
			}

			public CoverflowAdapter(List<CMSListContent> data, Func<CMSListContent,View> viewDelegate, float zoom = 0.6f)
			{
				Data = data;
				Zoom = zoom;
				_viewDelegate = viewDelegate;
			}

			public override int Count
			{
				get
				{
					if (Data == null)
					{
						return 0;
					}
					if ((int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.Honeycomb)
					{
						// One extra page is reported past the data on Honeycomb and later.
						// InstantiateItem fills it with an empty View.
						return Data.Count + 1;
					}
						return Data.Count;
				}
			}

			public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
			{
				if ((int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.Honeycomb)
				{
					return (position == Count - 1 ? new View(container.Context) : _viewDelegate(Data[position]))
						.AddTo(container);
				}
				return _viewDelegate(Data[position]).AddTo(container);
			}

			public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
			{
				// The page is removed and destroyed at once instead of being kept for reuse, and
				// memory is then flushed.
				var image = @object as View;
				if(!image.IsDestroyed())
				{
					container.RemoveView(image);
					image.Destroy();
					MemoryUtils.Flush();
				}
			}

			public override bool IsViewFromObject(View view, Java.Lang.Object @object)
			{
				return view == @object;
			}

			public override float GetPageWidth(int position)
			{
				// Each page takes this fraction of the pager width, 0.6 by default, so
				// neighbouring pages stay partly visible.
				return Zoom;
			}
		}

		internal class ReflectionView : ImageView
		{
			static Color color0 = new Color(822083583);
			static Color color1 = new Color(16777215);

			internal event EventHandler OnImage;
			EventHandler OnSelect;
			Matrix _matrix;
			Paint _paint;

			Bitmap _imageWithReflection;

			internal int ReflectionGap { get; set; }
			internal int ReflectionHeight { get; set; }
			
			public ReflectionView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}

			internal ReflectionView(Context context) : base(context)
			{
				// A value of -1 means the reflection matches the image height, as resolved in
				// AddReflection. A value of 0 turns the reflection off.
				ReflectionHeight = -1;
				_paint = new Paint();
				// DstIn keeps the existing pixels with the shader's alpha, so the gradient fades
				// the mirrored part.
				_paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstIn));
			}

			internal ReflectionView(Context context, string image, EventHandler onSelect) : this(context)
			{
				_matrix = new Matrix();
				// A vertical flip, used when the reflection strip is cut from the bitmap.
				_matrix.PreScale(1, -1);
				OnSelect = onSelect;
				Click += onSelect;

				Load(image);
			}

			async void Load(string image)
			{
				try
				{
					var d = await DrawableCache.LoadDrawableAsync(null, image);
					// The view may have been destroyed while the image was loading. In that case
					// the image is not applied.
					if (this.IsDestroyed())
					{
						return;
					}
					SetImage(d);
				}
				catch (Exception e)
				{
					Log.Debug(e);
				}
			}

			public async void SetImage(Drawable drawable)
			{
				try
				{
					if (ReflectionHeight != 0 && drawable is BitmapDrawable)
					{
						// The reflection is composited on a thread-pool thread. Only
						// BitmapDrawable images are processed.
						_imageWithReflection =
							await Task.Run(() =>AddReflection((drawable as BitmapDrawable).Bitmap));
					}
				}
				catch(Exception e)
				{
					_imageWithReflection.Destroy();
					Log.Debug(e);
				}
				// If the view was destroyed during compositing, both bitmaps are released and
				// nothing is shown.
				if(this.IsDestroyed())
				{
					_imageWithReflection.Destroy();
					drawable.Release(this);
					return;
				}

				// When a reflected bitmap was produced it replaces the source drawable, which is
				// released. Otherwise the drawable is registered to this view and shown as is.
				if (_imageWithReflection != null)
				{
					drawable.Release(this);
					SetImageBitmap(_imageWithReflection);
				}
				else
				{
					base.SetImageDrawable(drawable.Register(this));
				}

				// Signals that an image is set. InitialTransform uses this to reveal views before
				// Lollipop.
				OnImage.Dispatch(this);
			}

			Bitmap AddReflection(Bitmap image)
			{
				if (ReflectionHeight == 0)
				{
					return image;
				}
				// For a 200x300 image with the default -1 and a gap of 0, the reflection is 300 px
				// tall. The result is 200x600, with the flipped copy in rows 300 to 599.
				ReflectionHeight = ReflectionHeight > 0 ? ReflectionHeight : image.Height;

				Bitmap reflection = null;
				Bitmap mutableBitmap = null;
				Canvas cs = null;
				LinearGradient shader = null;
				try
				{
					try
					{
						reflection = Bitmap.CreateBitmap(image, 0,
							image.Height - ReflectionHeight, image.Width,
							ReflectionHeight, _matrix, false);
					}
					catch (Exception e)
					{
						Log.Debug("Error creating reflection: {0}", e);
					}

					// Create a bitmap that represent the original image and its
					// reflection
					mutableBitmap = Bitmap.CreateBitmap(image.Width, image.Height
							+ ReflectionGap + ReflectionHeight,
						Bitmap.Config.Argb8888);

					cs = new Canvas(mutableBitmap);

					// Draw the original image
					cs.DrawBitmap(image, 0, 0, null);

					// Draw the reflection

					if (reflection != null)
					{
						cs.DrawBitmap(reflection, 0, image.Height + ReflectionGap, null);
					}

					// The gradient runs from the bottom of the original image to the end of the
					// reflection. Through DstIn it sets how opaque the reflection is along that
					// span.
					shader = new LinearGradient(0, image.Height, 0,
							mutableBitmap.Height + ReflectionGap, color0, color1,
							Shader.TileMode.Clamp);

					_paint.SetShader(shader);

					// Set the paint to use this shader (linear gradient)

					// Draw a rectangle using the paint with our linear gradient
					cs.DrawRect(0, image.Height, image.Width, mutableBitmap.Height + ReflectionGap, _paint);
				}
				catch (Exception e)
				{
					// On failure the method returns null, and SetImage then falls back to the
					// original drawable.
					mutableBitmap.Destroy();
					mutableBitmap = null;
					Log.Debug(e);
				}
				finally
				{
					// Temporary objects are freed whether or not compositing succeeded. The
					// returned bitmap is owned by the caller.
					reflection.Destroy();
					cs.NotDisposed(c => c.Dispose());
					shader.NotDisposed(s => s.Dispose());
				}

				return mutableBitmap;
			}
			protected override void Dispose(bool disposing)
			{
				if(disposing)
				{
					Click -= OnSelect;
					OnImage.Unwire();
					OnImage = null;

					// Releases the shown drawable and the composited bitmap together with the
					// paint and matrix.
					Drawable.Release(this);
					_imageWithReflection.Destroy();
					_paint.Dispose();
					_matrix.Dispose();
				}
				base.Dispose(disposing);
			}
		}
	}
}
# pragma warning restore

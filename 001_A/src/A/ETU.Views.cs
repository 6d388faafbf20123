/*
 * Builds a cover-flow carousel: a pager that rotates and shrinks each page by its distance from
 * the centre, an adapter that builds pages through a supplied factory, and an image view that can
 * add a faded mirror copy below its bitmap. On Honeycomb and later the adapter adds one empty page
 * at the end, and the pager steps back whenever that page is selected, so the last real item can
 * still sit in the centre. Once fling is enabled, the pager takes every touch and turns scrolls
 * into fake drags. A Scroller, stepped by a reposted runnable, feeds fling motion into the same
 * drag path until it settles.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.View;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;
    using Pelvedor.Components.Views;

    internal sealed partial class ETU : XYU
    {
        internal sealed class CoverFlowPager : StackedViewPager, ViewPager.IPageTransformer, GestureDetector.IOnGestureListener
        {
            /// <summary>
            /// Degrees of Y rotation per unit of page offset, so a page one full page to the right
            /// is turned -70 degrees.
            /// </summary>
            private const int MaxRotation = 70;
            /// <summary>
            /// Scale used for pages one page or more from the centre; the centred page grows to 1.
            /// </summary>
            private const float ScaleFactor = 0.5f;
            /// <summary>
            /// The detector, scroller and fling runnable are created only by InitFling, so they
            /// stay null until EnableFling runs.
            /// </summary>
            private GestureDetector gestureDetector;
            private Java.Lang.Runnable flingRunnable;
            /// <summary>
            /// True while a fake drag begun in DragBy is open and must still be closed by EndDrag.
            /// </summary>
            private bool isFakeDragging;
            private Scroller scroller;
            /// <summary>
            /// Scroller x from the previous fling step, so each step drags by the change since
            /// then.
            /// </summary>
            private int lastFlingX;

            public CoverFlowPager(IntPtr N, JniHandleOwnership U)
                : base(N, U)
            {
            }

            public CoverFlowPager(Context N)
                : base(N)
            {
                // On Honeycomb and later the pager is its own transformer, and a negative margin
                // makes neighbouring pages overlap the centre one. Older platforms get a plain 20
                // pixel gap and no transform.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                {
                    SetPageTransformer(false, this);
                    PageMargin = -100;
                    // Unsubscribed again in Dispose.
                    base.PageSelected += this.OnPageSelected;
                    return;
                }
                PageMargin = 20;
            }

            public event EventHandler Tapped;

            /// <summary>
            /// Set only by EnableFling; while it is false, touch handling is left to the base
            /// pager.
            /// </summary>
            internal bool FlingEnabled { get; private set; }

            private bool IsFlinging
            {
                get { return !this.scroller.IsFinished; }
            }

            /// <summary>
            /// Bounces off the trailing spacer page the adapter adds. For example, three items give
            /// Count 4, so selecting position 3 animates back to position 2.
            /// </summary>
            private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
            {
                if (e.Position == Adapter.Count - 1)
                {
                    SetCurrentItem(e.Position - 1, true);
                }
            }

            /// <summary>
            /// Keeps up to five pages on each side alive, so fast flings do not outrun page
            /// creation. It then builds the detector and scroller that OnTouchEvent uses from now
            /// on.
            /// </summary>
            public void EnableFling()
            {
                this.FlingEnabled = true;
                OffscreenPageLimit = 5;
                this.InitFling();
            }

            /// <summary>
            /// Both AddView overloads go through PrepareChild, so every page added to the pager
            /// gets the same transform hook.
            /// </summary>
            public override void AddView(View child)
            {
                this.PrepareChild(child);
                base.AddView(child);
            }

            public override void AddView(View child, int index)
            {
                this.PrepareChild(child);
                base.AddView(child, index);
            }

            /// <summary>
            /// On Honeycomb and later, passes AndroidExtensions.Z a callback that reapplies
            /// TransformPage using the child's position worked out from its layout. Before
            /// Lollipop, a ReflectionImageView that has no drawable yet is hidden until its Loaded
            /// event, then prepared again and shown.
            /// </summary>
            private void PrepareChild(View child)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                {
                    AndroidExtensions.Z(child, () => this.TransformPage(child, this.GetPosition(child)), true);
                }
                if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                {
                    var image = child as ReflectionImageView;
                    if (!AndroidExtensions.aay(image))
                    {
                        if (image.Drawable == null)
                        {
                            image.Visibility = ViewStates.Gone;
                            image.Loaded += (sender, e) =>
                            {
                                // By this point the image has a drawable, so this second call
                                // skips the hide branch and does not subscribe again.
                                this.PrepareChild(image);
                                image.Visibility = ViewStates.Visible;
                            };
                        }
                    }
                }
            }

            /// <summary>
            /// Gives the child's offset from the current scroll in units of the content width: 0 is
            /// centred and negative is to the left. For example, Left 900, ScrollX 600 and a
            /// content width of 600 give 0.5. Returns 0 when either aay check is true.
            /// </summary>
            private float GetPosition(View child)
            {
                if (!AndroidExtensions.aay(this))
                {
                    if (!AndroidExtensions.aay(child))
                    {
                        return (float)(child.Left - ScrollX) / (MeasuredWidth - PaddingLeft - PaddingRight);
                    }
                }
                return 0f;
            }

            /// <summary>
            /// Rotation grows in proportion to position. Scale shrinks in a straight line within
            /// one page of the centre and stays at 0.5 beyond that. For example, 0.5 gives -35
            /// degrees and scale 0.75, while -1.5 gives 105 degrees and scale 0.5.
            /// </summary>
            public void TransformPage(View page, float position)
            {
                if (AndroidExtensions.aay(page)) return;
                AndroidExtensions.Set_RotationY(page, position * -MaxRotation);
                float scale = ScaleFactor;
                if (position > -1f && position < 1f)
                {
                    scale = 1f - Math.Abs(position) * ScaleFactor;
                }
                AndroidExtensions.Set_ScaleX(page, scale);
                AndroidExtensions.Set_ScaleY(page, scale);
            }

            /// <summary>
            /// Shifts each child right by half the gap between the parent width and the child
            /// width, so pages narrower than the pager (see GetPageWidth) are drawn centred. Save
            /// and Restore keep the shift from carrying over to the next child.
            /// </summary>
            protected override bool DrawChild(Canvas canvas, View child, long drawingTime)
            {
                if (AndroidExtensions.aay(child)) return false;
                canvas.Save();
                canvas.Translate(((child.Parent as View).Width - child.Width) / 2, 0f);
                bool result = base.DrawChild(canvas, child, drawingTime);
                canvas.Restore();
                return result;
            }

            private void InitFling()
            {
                this.gestureDetector = new GestureDetector(Context, this);
                this.scroller = new Scroller(Context);
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                {
                    // Four times the platform friction makes flings stop sooner.
                    this.scroller.SetFriction(ViewConfiguration.ScrollFriction * 4f);
                }
                this.flingRunnable = new Java.Lang.Runnable(this.OnFlingStep);
            }

            /// <summary>
            /// With fling enabled, every event is intercepted, so child views never see the touch
            /// stream and taps come out through Tapped instead.
            /// </summary>
            public override bool OnInterceptTouchEvent(MotionEvent e)
            {
                if (!this.FlingEnabled) return base.OnInterceptTouchEvent(e);
                return true;
            }

            /// <summary>
            /// The detector runs first, so scroll and fling callbacks fire before the action
            /// switch. Down stops a parent ViewPager from taking the gesture and halts any running
            /// fling. Up and Cancel hand touches back to the parent.
            /// </summary>
            public override bool OnTouchEvent(MotionEvent e)
            {
                if (!this.FlingEnabled) return base.OnTouchEvent(e);
                this.gestureDetector.OnTouchEvent(e);
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        this.AllowParentTouches<ViewPager>(false);
                        this.StopFling();
                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        this.AllowParentTouches<ViewPager>(true);
                        // If this gesture started a fling, the fake drag stays open and
                        // OnFlingStep ends it when the scroller finishes; otherwise it ends here
                        // and the pager snaps to a page.
                        if (!this.IsFlinging) this.StopFling();
                        break;
                }
                return true;
            }

            private void StopFling()
            {
                RemoveCallbacks(this.flingRunnable);
                this.ForceStop();
            }

            /// <summary>
            /// Returning false leaves the event unconsumed for the detector, a result OnTouchEvent
            /// ignores anyway.
            /// </summary>
            public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                this.Fling((int)velocityX);
                return false;
            }

            /// <summary>
            /// Works out the scroll target and, if it is more than one page away, switches the
            /// current item without animation before dragging. It then begins a fake drag on the
            /// first call and continues it on later ones. For example, width 600 and margin -100
            /// give a page width of 500. With CurrentItem 2, ScrollX 1000 and distance -600, the
            /// target is 1600. That is past max 1500 when Count is at least 4, so the pager moves
            /// to item 3.
            /// </summary>
            private void DragBy(float distance)
            {
                if (AndroidExtensions.Z(Adapter)) return;
                int pageWidth = Width + PageMargin;
                float offset = ScrollX - CurrentItem * pageWidth;
                float target = ScrollX - distance - offset;
                float min = Math.Max(0, (CurrentItem - 1) * pageWidth);
                float max = Math.Min(CurrentItem + 1, Adapter.Count - 1) * pageWidth;
                if (target < min)
                {
                    if (CurrentItem > 0) SetCurrentItem(CurrentItem - 1, false);
                }
                else if (target > max)
                {
                    if (CurrentItem < Adapter.Count - 1) SetCurrentItem(CurrentItem + 1, false);
                }
                if (this.isFakeDragging)
                {
                    FakeDragBy(distance);
                    return;
                }
                // If BeginFakeDrag declines, for example because a real drag is under way, this
                // distance is dropped.
                if (BeginFakeDrag())
                {
                    FakeDragBy(distance);
                    this.isFakeDragging = true;
                }
            }

            /// <summary>
            /// Closes the fake drag only if one was begun, because the platform pager rejects
            /// EndFakeDrag when no fake drag is in progress.
            /// </summary>
            private void EndDrag()
            {
                if (this.isFakeDragging)
                {
                    this.isFakeDragging = false;
                    EndFakeDrag();
                }
            }

            /// <summary>
            /// Runs the Scroller on x only, within 0 to int.MaxValue. A negative velocity starts at
            /// int.MaxValue so x has room to fall; a positive one starts at 0. A zero velocity is
            /// ignored. Any pending step is removed first, so only one step chain runs at a time.
            /// </summary>
            public void Fling(int velocity)
            {
                if (velocity == 0) return;
                RemoveCallbacks(this.flingRunnable);
                int start = velocity < 0 ? int.MaxValue : 0;
                this.lastFlingX = start;
                this.scroller.Fling(start, 0, velocity, 0, 0, int.MaxValue, 0, int.MaxValue);
                Post(this.flingRunnable);
            }

            /// <summary>
            /// Stops the scroller and closes the fake drag, letting the pager settle on a page.
            /// </summary>
            private void ForceStop()
            {
                this.scroller.ForceFinished(true);
                this.EndDrag();
            }

            /// <summary>
            /// distanceX is the previous x minus the current x, so negating it gives the finger's
            /// direction, the same sign a fling uses.
            /// </summary>
            public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                this.DragBy(-distanceX);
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

            /// <summary>
            /// Raises Tapped through HBU.N with null event arguments.
            /// </summary>
            public bool OnSingleTapUp(MotionEvent e)
            {
                HBU.N(this.Tapped, this, null);
                return false;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    base.PageSelected -= this.OnPageSelected;
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Each posted step moves the scroller forward and drags by the change in x since the
            /// last step. It reposts itself while the scroller has more motion, then stops the
            /// scroller and ends the drag. For example, lastFlingX 0 and CurrX 120 lead to
            /// DragBy(120).
            /// </summary>
            private void OnFlingStep()
            {
                Scroller current = this.scroller;
                bool more = current.ComputeScrollOffset();
                int x = current.CurrX;
                this.DragBy(x - this.lastFlingX);
                if (more)
                {
                    this.lastFlingX = x;
                    Post(this.flingRunnable);
                    return;
                }
                this.ForceStop();
            }
        }

        /// <summary>
        /// Pager adapter over a list of items; every page is built by the factory and is Zoom times
        /// the pager width.
        /// </summary>
        private sealed class CoverFlowAdapter : PagerAdapter
        {
            private readonly Func<CMSListContent, View> createView;

            public CoverFlowAdapter(IntPtr N, JniHandleOwnership U)
                : base(N, U)
            {
            }

            public CoverFlowAdapter(List<CMSListContent> data, Func<CMSListContent, View> createView, float zoom = 0.6f)
            {
                this.Data = data;
                this.Zoom = zoom;
                this.createView = createView;
            }

            internal List<CMSListContent> Data { get; set; }

            public float Zoom { get; set; }

            /// <summary>
            /// Returns 0 when there is no data. On Honeycomb and later it returns one more than the
            /// item count because of the trailing spacer page, so 5 items give 6.
            /// </summary>
            public override int Count
            {
                get
                {
                    if (Data == null) return 0;
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb) return Data.Count + 1;
                    return Data.Count;
                }
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                {
                    // The spacer position gets a bare View; every other position calls the factory
                    // through HBU.N with its item. The returned view is its own key, which
                    // IsViewFromObject checks by identity.
                    return AndroidExtensions.AddTo<View>(position == Count - 1 ? new View(container.Context) : HBU.N<View, CMSListContent>(this.createView, Data[position]), container, int.MaxValue);
                }
                return AndroidExtensions.AddTo<View>(HBU.N<View, CMSListContent>(this.createView, Data[position]), container, int.MaxValue);
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
            {
                var child = @object as View;
                if (!AndroidExtensions.aay(child))
                {
                    // The view leaves the container before it is handed to AndroidExtensions.X,
                    // then MLU.Q is called.
                    container.RemoveView(child);
                    AndroidExtensions.X(child);
                    MLU.Q();
                }
            }

            public override bool IsViewFromObject(View view, Java.Lang.Object @object)
            {
                return view == @object;
            }

            /// <summary>
            /// Every page has the same width fraction; the default 0.6 leaves room for the
            /// neighbouring pages on either side.
            /// </summary>
            public override float GetPageWidth(int position)
            {
                return Zoom;
            }
        }

        /// <summary>
        /// Image view that loads its picture from a URL and, when ReflectionHeight is not zero,
        /// shows a composite of the bitmap plus a flipped, faded copy under it. Loaded is raised
        /// once an image has been set.
        /// </summary>
        internal sealed class ReflectionImageView : ImageView
        {
            /// <summary>
            /// The two ends of the fade gradient drawn over the reflection.
            /// </summary>
            private static readonly Color ReflectionStartColor = new Color(822083583);
            private static readonly Color ReflectionEndColor = new Color(16777215);
            private EventHandler clickHandler;
            private Matrix flipMatrix;
            private Paint reflectionPaint;
            private Bitmap reflectedBitmap;

            public ReflectionImageView(IntPtr N, JniHandleOwnership U)
                : base(N, U)
            {
            }

            internal ReflectionImageView(Context N)
                : base(N)
            {
                // -1 means the reflection uses the full source height, and 0 turns the reflection
                // off.
                ReflectionHeight = -1;
                reflectionPaint = new Paint();
                // DstIn keeps what is already drawn, scaled by the paint's alpha, so the gradient
                // rectangle fades the reflection instead of covering it.
                reflectionPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstIn));
            }

            internal ReflectionImageView(Context N, string url, EventHandler click)
                : this(N)
            {
                // Mirrors rows top to bottom for CreateReflection. Only this constructor creates
                // the matrix.
                this.flipMatrix = new Matrix();
                this.flipMatrix.PreScale(1f, -1f);
                this.clickHandler = click;
                // The handler is kept so Dispose can detach the same delegate.
                base.Click += click;
                this.LoadImage(url);
            }

            internal event EventHandler Loaded;

            internal int ReflectionGap { get; set; }

            internal int ReflectionHeight { get; set; }

            /// <summary>
            /// async void, so nothing awaits it; load errors are passed to ZWI.NU here instead of
            /// escaping. The image is shown only when the aay check on this view is false.
            /// </summary>
            private async void LoadImage(string url)
            {
                try
                {
                    BitmapDrawable bitmapDrawable = await XRU.NU(null, url, CacheMode.Lru, null, default(System.Drawing.Size));
                    if (!AndroidExtensions.aay(this))
                    {
                        this.ShowImage(bitmapDrawable);
                    }
                }
                catch (Exception ex)
                {
                    ZWI.NU(ex);
                }
            }

            /// <summary>
            /// Builds the reflection on a worker thread through Task.Run, then either shows the
            /// composite or falls back to the original drawable. When the aay check is true, it
            /// releases the composite and hands the drawable to AndroidExtensions.Z instead of
            /// showing anything. Loaded fires only on the paths that set an image, which is what
            /// PrepareChild waits for.
            /// </summary>
            public async void ShowImage(Drawable drawable)
            {
                try
                {
                    if (this.ReflectionHeight != 0 && drawable is BitmapDrawable)
                    {
                        this.reflectedBitmap = await Task.Run(() => this.CreateReflection((drawable as BitmapDrawable).Bitmap));
                    }
                }
                catch (Exception ex)
                {
                    AndroidExtensions.abd(this.reflectedBitmap);
                    ZWI.NU(ex);
                }
                if (AndroidExtensions.aay(this))
                {
                    AndroidExtensions.abd(this.reflectedBitmap);
                    AndroidExtensions.Z(drawable, this);
                    return;
                }
                if (this.reflectedBitmap != null)
                {
                    AndroidExtensions.Z(drawable, this);
                    this.SetImageBitmap(this.reflectedBitmap);
                }
                else
                {
                    base.SetImageDrawable(AndroidExtensions.Z<Drawable>(drawable, this));
                }
                HBU.N(this.Loaded, this, null);
            }

            /// <summary>
            /// Runs off the UI thread. It returns the source itself when ReflectionHeight is 0, and
            /// null if composing fails. Otherwise the result is the source on top, then the gap,
            /// then the flipped bottom slice with the gradient over it. For example, a 200x300
            /// source with gap 4 and height -1 becomes a 200x604 bitmap, with the reflection drawn
            /// at y 304.
            /// </summary>
            private Bitmap CreateReflection(Bitmap source)
            {
                Bitmap reflection = null;
                Bitmap result = null;
                Canvas canvas = null;
                LinearGradient gradient = null;
                try
                {
                    try
                    {
                        if (this.ReflectionHeight == 0) return source;
                        // Stores the resolved height back into the property, so later calls reuse
                        // it instead of -1.
                        this.ReflectionHeight = (ReflectionHeight > 0) ? ReflectionHeight : source.Height;
                        try
                        {
                            // Takes the bottom ReflectionHeight rows and flips them. A failure is
                            // only logged, and the composite is then made without a reflection.
                            reflection = Bitmap.CreateBitmap(source, 0, source.Height - ReflectionHeight, source.Width, ReflectionHeight, flipMatrix, false);
                        }
                        catch (Exception ex)
                        {
                            ZWI.NU(WEB.U(186101), new object[] { ex });
                        }
                        result = Bitmap.CreateBitmap(source.Width, source.Height + ReflectionGap + ReflectionHeight, Bitmap.Config.Argb8888);
                        canvas = new Canvas(result);
                        canvas.DrawBitmap(source, 0f, 0f, null);
                        if (reflection != null)
                        {
                            canvas.DrawBitmap(reflection, 0f, source.Height + ReflectionGap, null);
                        }
                        gradient = new LinearGradient(0f, source.Height, 0f, result.Height + ReflectionGap, ReflectionStartColor, ReflectionEndColor, Shader.TileMode.Clamp);
                        reflectionPaint.SetShader(gradient);
                        canvas.DrawRect(0f, source.Height, source.Width, result.Height + ReflectionGap, reflectionPaint);
                    }
                    catch (Exception ex)
                    {
                        AndroidExtensions.abd(result);
                        result = null;
                        ZWI.NU(ex);
                    }
                }
                finally
                {
                    // The temporary slice, canvas and gradient are released whether or not
                    // composing succeeded; the result is left for the caller.
                    AndroidExtensions.abd(reflection);
                    AndroidExtensions.NotDisposed<Canvas>(canvas, q => q.Dispose());
                    AndroidExtensions.NotDisposed<LinearGradient>(gradient, q => q.Dispose());
                }
                return result;
            }

            /// <summary>
            /// Undoes the constructor's click subscription. It passes Loaded to WDI.Z and clears
            /// it, hands the current drawable to AndroidExtensions.Z, then releases the composite
            /// bitmap, paint and matrix.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    base.Click -= this.clickHandler;
                    WDI.Z(this.Loaded);
                    this.Loaded = null;
                    AndroidExtensions.Z(this.Drawable, this);
                    AndroidExtensions.abd(this.reflectedBitmap);
                    this.reflectionPaint.Dispose();
                    this.flipMatrix.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}

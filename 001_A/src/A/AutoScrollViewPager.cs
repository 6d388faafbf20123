/*
 * Pages through a list of items automatically, moving one page forward each time a timer fires and
 * wrapping to the first page after the last. SetItems chooses between two paths. When
 * FragmentFactory is set, it builds or refills a PZG fragment adapter on the given host's child
 * fragment manager. Otherwise it builds or refills a ViewAdapter from ViewFactory. The countdown
 * restarts on SetItems, page selection, scrolling, lifting a finger and becoming visible, and
 * stops on touch down, pausing, hiding and disposal, while a tap that moves less than the touch
 * slop reports the current item through ItemClicked.
 */
namespace A
{
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Support.V4.View;
    using Android.Util;
    using Android.Views;
    using Pelvedor.Components.Adapters;
    using Pelvedor.Components.Views;
    
    using System;
    using System.Collections.Generic;

    internal class AutoScrollViewPager<T> : StackedViewPager
    {
        /// <summary>
        /// Checked before ViewFactory in SetItems, so when both are set the fragment path is used.
        /// </summary>
        internal Func<T, Fragment> FragmentFactory;
        
        internal Func<int, T, View> ViewFactory;
        
        /// <summary>
        /// Invoked through Post after a tap, so the handler runs after the touch event has
        /// returned; cleared in Dispose.
        /// </summary>
        internal Action<T> ItemClicked;
        
        /// <summary>
        /// Child fragment manager of the host passed to SetItems; only handed to the adapter when a
        /// new PZG is built.
        /// </summary>
        private FragmentManager fragmentManager;
        
        private PZG<T> fragmentAdapter;
        
        private ViewAdapter<T> viewAdapter;
        
        /// <summary>
        /// Non-null only while a countdown is active; StopTimer calls D and Dispose on it and sets
        /// it back to null.
        /// </summary>
        private GYZ timer;
        
        /// <summary>
        /// Largest movement between finger down and up, in pixels, that still counts as a tap.
        /// </summary>
        private int touchSlop;
        
        /// <summary>
        /// While set, RestartTimer and ShowNextPage return early, so touches and page changes
        /// cannot resume a paused pager.
        /// </summary>
        private bool paused;
        
        private bool disposed;
        
        /// <summary>
        /// Local copy of the selected page; the overrides compare against it to skip moves to the
        /// page already shown.
        /// </summary>
        private int currentItem;
        
        /// <summary>
        /// Set to 5000 by Initialize; zero or less turns auto-scrolling off, because RestartTimer
        /// then creates no timer.
        /// </summary>
        private int timerInterval;
        
        /// <summary>
        /// Where the last Down event landed, compared with the Up position to detect a tap.
        /// </summary>
        private PointF touchDown = new PointF();
        
        /// <summary>
        /// Only calls the base constructor, so Initialize does not run and the interval, touch slop
        /// and page handler stay unset.
        /// </summary>
        internal AutoScrollViewPager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        
        internal AutoScrollViewPager(Fragment fragment) : this(fragment.Activity)
        {
        }
        
        internal AutoScrollViewPager(Context context) : this(context, null)
        {
        }
        
        internal AutoScrollViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.touchDown = new PointF();
            this.Initialize();
        }
        
        public int TimerInterval
        {
            get
            {
                return this.timerInterval;
            }
            set
            {
                this.timerInterval = value;
            }
        }
        
        public PZG<T> FragmentItemsAdapter
        {
            get
            {
                return this.fragmentAdapter;
            }
            set
            {
                this.fragmentAdapter = value;
                // Assigning either adapter property also makes it the pager's Adapter, so
                // whichever was assigned last is what the pager shows.
                this.Adapter = value;
            }
        }
        
        public ViewAdapter<T> ViewItemsAdapter
        {
            get
            {
                return this.viewAdapter;
            }
            set
            {
                this.viewAdapter = value;
                this.Adapter = value;
            }
        }
        
        /// <summary>
        /// Reached from the Fragment and Context constructors by chaining into the (Context,
        /// IAttributeSet) constructor.
        /// </summary>
        private void Initialize()
        {
            Pelvedor.AndroidExtensions.GenerateId(this, false);
            this.TimerInterval = 5000;
            this.SetBackgroundColor(Color.Transparent);
            // Removed again in Dispose.
            this.PageSelected += this.OnPageSelected;
            this.touchSlop = ViewConfiguration.Get(this.Context).ScaledTouchSlop;
        }
        
        /// <summary>
        /// Every page change, by swipe or by the timer, restarts the countdown, so the next
        /// automatic move comes one full interval after the last change.
        /// </summary>
        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            this.currentItem = e.Position;
            this.RestartTimer();
        }
        
        /// <summary>
        /// Replaces the items and goes back to the first page. It returns without effect once
        /// disposed or when aje returns true for the view, and throws if neither factory is set. An
        /// existing fragment adapter keeps its original fragment manager; only its EZ is pointed at
        /// the new host.
        /// </summary>
        internal void SetItems(IList<T> items, HQ fragment)
        {
            if (this.disposed || Pelvedor.AndroidExtensions.aje(this))
            {
                return;
            }
            if (this.FragmentFactory != null)
            {
                this.fragmentManager = fragment.ChildFragmentManager;
                if (this.FragmentItemsAdapter == null)
                {
                    PZG<T> adapter = new PZG<T>(this.fragmentManager, items, this.CreateFragment, null);
                    ((ZFD<Fragment>)adapter).EZ = fragment;
                    this.FragmentItemsAdapter = adapter;
                }
                else
                {
                    ((ZFD<Fragment>)this.FragmentItemsAdapter).EZ = fragment;
                    this.FragmentItemsAdapter.KZ(items);
                }
            }
            else if (this.ViewFactory != null)
            {
                if (this.ViewItemsAdapter == null)
                {
                    this.ViewItemsAdapter = new ViewAdapter<T>(this.ViewFactory, items);
                }
                else
                {
                    this.ViewItemsAdapter.SetData(items);
                }
            }
            else
            {
                throw new Exception("Exception must not be reached");
            }
            // Goes through the CurrentItem override, which skips the base call when the local copy
            // is already 0.
            this.CurrentItem = 0;
            // Clears any earlier pause so the new items start scrolling at once.
            this.paused = false;
            this.RestartTimer();
        }
        
        private Fragment CreateFragment(int position, IList<T> items)
        {
            // Indexes items directly, so a position outside the list throws here.
            return FE.X(this.FragmentFactory, items[position]);
        }
        
        private void StopTimer()
        {
            // Does nothing when no timer is active, so callers need not check first.
            if (this.timer != null)
            {
                this.timer.D();
                this.timer.Dispose();
                this.timer = null;
            }
        }
        
        /// <summary>
        /// The cleanup runs only once, guarded by disposed. Each adapter is released in its own
        /// try, so a failure with one still lets the other be released, and the exception goes to
        /// Debug instead of propagating.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!this.disposed)
                {
                    this.PageSelected -= this.OnPageSelected;
                    // Set before StopTimer; RestartTimer and ShowNextPage test this flag, so no
                    // new timer is created afterwards.
                    this.disposed = true;
                    this.ItemClicked = null;
                    this.FragmentFactory = null;
                    this.fragmentManager = null;
                    this.StopTimer();
                    try
                    {
                        Pelvedor.AndroidExtensions.NotDisposed<PZG<T>>(this.fragmentAdapter, adapter => adapter.Dispose());
                        this.fragmentAdapter = null;
                    }
                    catch (Exception exception)
                    {
                        Pelvedor.AndroidExtensions.Debug(exception, EUG.Z(290498), true, false);
                    }
                    try
                    {
                        Pelvedor.AndroidExtensions.NotDisposed<ViewAdapter<T>>(this.viewAdapter, adapter => adapter.Dispose());
                        this.viewAdapter = null;
                    }
                    catch (Exception exception)
                    {
                        Pelvedor.AndroidExtensions.Debug(exception, EUG.Z(290498), true, false);
                    }
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Clears the pause set by PauseAutoScroll. SetItems and the view becoming visible clear it
        /// too.
        /// </summary>
        internal void StartAutoScroll()
        {
            this.paused = false;
            this.RestartTimer();
        }
        
        internal void PauseAutoScroll()
        {
            this.paused = true;
            this.StopTimer();
        }
        
        /// <summary>
        /// Starts the countdown over, but only when the pager is not paused, has a parent, is not
        /// disposed, aje returns false and it is visible. If any test fails it returns without
        /// stopping a timer that is already running.
        /// </summary>
        private void RestartTimer()
        {
            if (this.paused || this.Parent == null || this.disposed || Pelvedor.AndroidExtensions.aje(this) || this.Visibility != ViewStates.Visible)
            {
                return;
            }
            this.StopTimer();
            if (this.TimerInterval > 0)
            {
                // OnTimerElapsed is the callback; the returned object is kept in timer so
                // StopTimer can end it.
                this.timer = AYZ.G(this.TimerInterval, this.OnTimerElapsed);
            }
        }
        
        private void ScheduleNextPage()
        {
            // The timer callback does not change pages itself; ShowNextPage is handed to PW.UZ.
            PW.UZ(this.ShowNextPage);
        }
        
        public override void SetCurrentItem(int item, bool smoothScroll)
        {
            // Skips the base call when the requested page equals the local copy; the copy is
            // updated before the base pager moves.
            if (this.currentItem == item)
            {
                return;
            }
            this.currentItem = item;
            base.SetCurrentItem(item, smoothScroll);
        }
        
        public override int CurrentItem
        {
            get
            {
                return this.currentItem;
            }
            set
            {
                if (this.currentItem == value)
                {
                    return;
                }
                this.currentItem = value;
                base.CurrentItem = value;
            }
        }
        
        /// <summary>
        /// Reacts only when this view's own visibility changes. Becoming visible clears a pause, so
        /// an earlier PauseAutoScroll is undone when the view is shown again.
        /// </summary>
        protected override void OnVisibilityChanged(global::Android.Views.View changedView, ViewStates visibility)
        {
            if (changedView != this)
            {
                return;
            }
            switch (visibility)
            {
                case ViewStates.Visible:
                {
                    this.StartAutoScroll();
                    break;
                }
                case ViewStates.Invisible:
                case ViewStates.Gone:
                {
                    this.PauseAutoScroll();
                    break;
                }
            }
            base.OnVisibilityChanged(changedView, visibility);
        }
        
        /// <summary>
        /// Called repeatedly while a page moves, so the countdown keeps resetting during a swipe or
        /// animation and the next step comes one interval after the last scroll callback.
        /// </summary>
        protected override void OnPageScrolled(int position, float offset, int offsetPixels)
        {
            base.OnPageScrolled(position, offset, offsetPixels);
            this.RestartTimer();
        }
        
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (this.disposed || Pelvedor.AndroidExtensions.aje(this))
            {
                return false;
            }
            switch (e.Action)
            {
                case MotionEventActions.Down:
                {
                    // The timer stops while a finger is down. Lifting the finger, a page change
                    // or a scroll starts it again.
                    this.StopTimer();
                    this.touchDown.X = e.GetX();
                    this.touchDown.Y = e.GetY();
                    break;
                }
                case MotionEventActions.Up:
                {
                    this.RestartTimer();
                    // Straight-line distance between the Down and Up points. With touchSlop 16, a
                    // move of 9 px across and 12 px down gives sqrt(81 + 144) = 15, which counts
                    // as a tap; 12 and 12 gives about 17, which does not.
                    if (Math.Sqrt(Math.Pow(this.touchDown.X - e.GetX(), 2) + Math.Pow(this.touchDown.Y - e.GetY(), 2)) < this.touchSlop && this.ItemClicked != null)
                    {
                        if (this.FragmentItemsAdapter != null)
                        {
                            T fragmentItem = this.FragmentItemsAdapter.EZ(this.CurrentItem);
                            // The item is read before posting, so a page change before the posted
                            // action runs does not change which item is reported.
                            this.Post(() => FE.Z(this.ItemClicked, fragmentItem));
                        }
                        else if (this.ViewItemsAdapter != null)
                        {
                            T viewItem = this.ViewItemsAdapter.GetItem(this.CurrentItem);
                            this.Post(() => FE.Z(this.ItemClicked, viewItem));
                        }
                        // Returning true consumes the Up event, so the base pager never sees it.
                        return true;
                    }
                    break;
                }
            }
            return base.OnTouchEvent(e);
        }
        
        private void OnTimerElapsed()
        {
            this.ScheduleNextPage();
        }
        
        /// <summary>
        /// Repeats RestartTimer's checks because the state may change between the timer firing and
        /// this running. The page change raises PageSelected, whose handler starts the next
        /// countdown.
        /// </summary>
        private void ShowNextPage()
        {
            if (this.paused || this.Parent == null || this.disposed || Pelvedor.AndroidExtensions.aje(this) || this.Visibility != ViewStates.Visible)
            {
                return;
            }
            try
            {
                // Wraps with the modulo: with 4 pages, page 3 is followed by (3 + 1) % 4 = 0. An
                // adapter with no pages makes this divide by zero, and that exception is caught
                // below like any other.
                this.SetCurrentItem((this.CurrentItem + 1) % this.Adapter.Count, true);
            }
            catch (Exception exception)
            {
                Pelvedor.AndroidExtensions.Debug(exception, EUG.Z(290571), true, false);
            }
        }
    }
}

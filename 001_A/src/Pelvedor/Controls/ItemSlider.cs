/*
 * Pages through a list of items, shown either as fragments or as views, and advances automatically
 * on a timer. SetContent picks the adapter from whichever factory is set, checking OnFragment
 * first, then resets to the first item and starts the timer. The timer is restarted after each
 * page selection and scroll callback. It is cancelled by Pause, by becoming invisible or gone, by
 * touch-down and by Dispose. When it fires, NextTopContentImage moves one page forward and wraps
 * to the start. A short tap, measured against the system touch slop, reports the current element
 * through OnClick. _currentIndex mirrors the pager position so the setters can skip redundant
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Pelvedor.Components.Adapters;
using Pelvedor.Components.Fragments;
using Pelvedor.Components.Views;
using Java.Lang;
using Math = System.Math;
using Object = System.Object;
using Orientation = Android.Widget.Orientation;

namespace Pelvedor.Controls
{
    /// <summary>
    /// TContent is the item type handed to OnFragment, OnView and OnClick.
    /// </summary>
    internal class ItemSlider<TContent> : StackedViewPager
    {
        // Fragment
        internal Func<TContent, Fragment> OnFragment;

        // ViewGroup
        internal Func<int, TContent, View> OnView;
        /// <summary>
        /// Called with the tapped element; OnTouchEvent only uses it when set and posts the call so
        /// it runs after touch handling returns.
        /// </summary>
        internal Action<TContent> OnClick;

        private FragmentManager _fragmentManager;
        private FragmentAdapter<TContent> _fragmentAdapter;
        private ViewAdapter<TContent> _viewAdapter;
        private PulseTimer _nextImageTimer;
        private int _touchSlop;
        private bool _paused;
        private bool _destroyed;
        /// <summary>
        /// Own copy of the selected page; CurrentItem reads this instead of the base pager.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Touch-down coordinates, compared with the lift-off point to tell a tap from a swipe.
        /// </summary>
        private PointF _touchPos = new PointF();

        /// <summary>
        ///     Defines how long an image should be visible before going to the next image
        /// </summary>
        public int TimerInterval { get; set; }

        /// <summary>
        /// Setting either adapter property also installs it as the pager's Adapter, so the one set
        /// last is the one displayed.
        /// </summary>
        public FragmentAdapter<TContent> FragmentAdapter
        {
            get => _fragmentAdapter;
            set
            {
                _fragmentAdapter = value;
                Adapter = value;
            }
        }

        public ViewAdapter<TContent> ViewAdapter
        {
            get => _viewAdapter;
            set
            {
                _viewAdapter = value;
                Adapter = value;
            }
        }

        /// <summary>
        /// Handle constructor; Initialize does not run, so TimerInterval stays 0, PageSelected is
        /// not subscribed and autoplay is off.
        /// </summary>
        internal ItemSlider(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        /// <summary>
        /// Uses the parent fragment's Activity as the context.
        /// </summary>
        internal ItemSlider(Fragment parent) : this(parent.Activity)
        {
        }

        internal ItemSlider(Context context) : this(context, null)
        {
        }

        internal ItemSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.GenerateId();
            // Default delay handed to PulseTimerManager; a value of 0 or less disables autoplay.
            TimerInterval = 5000;
            SetBackgroundColor(Color.Transparent);
            PageSelected += ItemSlider_PageSelected;
            // ScaledTouchSlop is the platform's density-scaled distance a finger may move before
            // the gesture counts as a drag.
            _touchSlop = ViewConfiguration.Get(Context).ScaledTouchSlop;
        }

        private void ItemSlider_PageSelected(object sender, PageSelectedEventArgs e)
        {
            // Records the new position first so SetCurrentItem and CurrentItem compare against it,
            // then restarts the countdown so the new page gets a full interval.
            _currentIndex = e.Position;
            InitNextTopImageTimer();
        }

        internal void SetContent(IList<TContent> content, BaseFragment parent)
        {
            // A disposed slider ignores new content.
            if (_destroyed || this.IsDestroyed())
                return;

            if (OnFragment != null)
            {
                // Fragments are hosted in the parent's child fragment manager; an existing adapter
                // is reused and only its Parent and data are replaced.
                _fragmentManager = parent.ChildFragmentManager;
                if (FragmentAdapter == null)
                    FragmentAdapter = new FragmentAdapter<TContent>(_fragmentManager, content, GetItem)
                    {
                        Parent = parent
                    };
                else
                {
                    FragmentAdapter.Parent = parent;
                    FragmentAdapter.SetData(content);
                }
            }
            else if (OnView != null)
            {
                if (ViewAdapter == null)
                    ViewAdapter = new ViewAdapter<TContent>(OnView, content);
                else
                    ViewAdapter.SetData(content);
            }
            else
                throw new System.Exception("Set OnView or OnFragment delegate before adding content");

            // Because the setter skips equal values, this only moves the pager when _currentIndex
            // is not already 0.
            CurrentItem = 0;
            _paused = false;
            InitNextTopImageTimer();
        }

        private Fragment GetItem(int position, IList<TContent> elements)
        {
            // Serves as the adapter's GetItemDelegate: looks up the element at the position and
            // hands it to OnFragment.
            return OnFragment.Dispatch(elements[position]);
        }

        private void ClearNextTopImageTimer()
        {
            if (_nextImageTimer != null)
            {
                // Cancelled, disposed and nulled so InitNextTopImageTimer sees no pending timer.
                _nextImageTimer.Cancel();
                _nextImageTimer.Dispose();
                _nextImageTimer = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_destroyed)
            {
                PageSelected -= ItemSlider_PageSelected;
                // Set here so SetContent, the timer methods and OnTouchEvent return early from now
                // on.
                _destroyed = true;
                OnClick = null;
                OnFragment = null;
                _fragmentManager = null;
                ClearNextTopImageTimer();
                // Each adapter is disposed in its own try block so a failure on one still lets the
                // other and base.Dispose run.
                try
                {
                    _fragmentAdapter.NotDisposed(a => a.Dispose());
                    _fragmentAdapter = null;
                }
                catch (System.Exception e)
                {
                    e.Debug("Could not dispose ItemSlider Adapter");
                }
                try
                {
                    _viewAdapter.NotDisposed(a => a.Dispose());
                    _viewAdapter = null;
                }
                catch (System.Exception e)
                {
                    e.Debug("Could not dispose ItemSlider Adapter");
                }
            }

            base.Dispose(disposing);
        }

        internal void Resume()
        {
            _paused = false;
            InitNextTopImageTimer();
        }

        internal void Pause()
        {
            _paused = true;
            ClearNextTopImageTimer();
        }

        private void InitNextTopImageTimer()
        {
            // The timer is armed only while the slider is unpaused, has a parent, is not destroyed
            // and is visible.
            if (_paused || Parent == null || _destroyed || this.IsDestroyed() || Visibility != ViewStates.Visible)
                return;

            // Cancelling first keeps at most one pending advance.
            ClearNextTopImageTimer();
            if (TimerInterval > 0)
                _nextImageTimer = PulseTimerManager.CreateDelayedAction(TimerInterval, () => NextTopContentImage());
        }

        private void NextTopContentImage()
        {
            UIManager.Execute(() =>
            {
                // Conditions are checked again because pause, detach or disposal may happen
                // between scheduling and firing.
                if (_paused || Parent == null || _destroyed || this.IsDestroyed() || Visibility != ViewStates.Visible)
                    return;

                try
                {
                    // Wraps around: with 4 pages and current item 3, (3 + 1) % 4 moves to 0; an
                    // exception here, such as from a Count of 0, goes to e.Debug instead of
                    // propagating.
                    SetCurrentItem((CurrentItem + 1) % Adapter.Count, true);
                }
                catch (System.Exception e)
                {
                    e.Debug(nameof(ItemSlider<TContent>) + ": Error displaying next item");
                }
            });
        }

        public override void SetCurrentItem(int item, bool smoothScroll)
        {
            // _currentIndex is updated before calling the base so the PageSelected handler and
            // later calls see the new value; equal values are ignored.
            if (_currentIndex != item)
            {
                _currentIndex = item;
                base.SetCurrentItem(item, smoothScroll);
            }
        }

        public override int CurrentItem
        {
            get => _currentIndex;
            set
            {
                if (_currentIndex != value)
                {
                    _currentIndex = value;
                    base.CurrentItem = value;
                }
            }
        }

        protected override void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
        {
            // Visibility changes of ancestors are reported here too; only this view's own changes
            // pause or resume the slider.
            if (changedView != this)
                return;

            switch (visibility)
            {
                case ViewStates.Visible:
                    Resume();
                    break;
                case ViewStates.Invisible:
                case ViewStates.Gone:
                    Pause();
                    break;
            }

            base.OnVisibilityChanged(changedView, visibility);
        }

        protected override void OnPageScrolled(int position, float offset, int offsetPixels)
        {
            base.OnPageScrolled(position, offset, offsetPixels);

            // Every scroll callback restarts the countdown, so autoplay waits a full interval
            // after the last movement.
            InitNextTopImageTimer();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (_destroyed || this.IsDestroyed())
                return false;

            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // Touch-down stops autoplay while the user interacts.
                    ClearNextTopImageTimer();
                    _touchPos.X = e.GetX();
                    _touchPos.Y = e.GetY();
                    break;
                case MotionEventActions.Up:
                    // Tap test: down at (10, 10) and up at (13, 14) is a distance of 5, which
                    // counts as a click when the slop is larger than 5.
                    if (Math.Sqrt(Math.Pow(_touchPos.X - e.GetX(), 2) + Math.Pow(_touchPos.Y - e.GetY(), 2)) <
                        _touchSlop && OnClick != null)
                    {
                        // The fragment adapter takes precedence; the element is read now and the
                        // OnClick call is posted to run later.
                        if (FragmentAdapter != null)
                        {
                            var item = FragmentAdapter.GetElement(CurrentItem);
                            Post(() => OnClick.Dispatch(item));
                        }
                        else if (ViewAdapter != null)
                        {
                            var item = ViewAdapter.GetItem(CurrentItem);
                            Post(() => OnClick.Dispatch(item));
                        }

                        // Returning true consumes the tap, so the base pager does not handle this
                        // up event.
                        return true;
                    }

                    break;
            }

            return base.OnTouchEvent(e);
        }
    }
}

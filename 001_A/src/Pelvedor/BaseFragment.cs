/*
 * A support-library fragment base that wraps each Android lifecycle callback in a pair of before
 * and after events, and keeps its own shown or hidden state on top of the visibility hint.
 * OnResume, OnPause, OnHiddenChanged and the UserVisibleHint setter all lead into OnShow and
 * OnHide. Subclasses may override those two but must call through to them, because each caller
 * clears _called first and throws when it is still false afterwards. _resumed gates every show and
 * hide transition. Views found by FindView are cached weakly by id and destroyed in OnDestroyView,
 * and all event subscribers are dropped in OnDetach.
 */
using System;
using System.Collections.Concurrent;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;

namespace Pelvedor
{
    class BaseFragment : global::Android.Support.V4.App.Fragment, IFragmentEvents
    {
        /// <summary>
        /// Shared by every instance: each OnCreate without saved state takes the next value as a
        /// sequence number in the identifier, so two fragments of the same type get different
        /// identifiers.
        /// </summary>
        static int _count = 0;
        /// <summary>
        /// Built in OnCreate and written to the saved-state bundle, so a recreated fragment keeps
        /// its identifier instead of taking a new count.
        /// </summary>
        private string _identifier = null;

        public event EventHandler OnFragmentCreate;
        public event EventHandler OnFragmentCreated;
        public event EventHandler OnFragmentStart;
        public event EventHandler OnFragmentStarted;
        public event EventHandler OnFragmentResume;
        public event EventHandler OnFragmentResumed;
        public event EventHandler OnFragmentPause;
        public event EventHandler OnFragmentPaused;
        public event EventHandler OnFragmentStop;
        public event EventHandler OnFragmentStoped;
        public event EventHandler OnFragmentDestroy;
        public event EventHandler OnFragmentDestroyed;
        public event EventHandler OnFragmentViewCreated;
        public event EventHandler OnFragmentViewStateRestored;
        public event EventHandler OnFragmentDestroyView;
        public event EventHandler OnFragmentDestroyedView;
        public event EventHandler OnFragmentAttach;
        public event EventHandler OnFragmentAttached;
        public event EventHandler OnFragmentDetach;
        public event EventHandler OnFragmentDetached;
        public event EventHandler OnFragmentActivityCreated;
        public event EventHandler OnFragmentVisibilityChanged;
        public event EventHandler OnFragmentShow;
        public event EventHandler OnFragmentHide;
        public event Action OnDispose;

        /// <summary>
        /// Maps view ids to weak references of views found by FindView, so the cache alone does not
        /// keep a view alive; DestroyHandles destroys each entry and then empties it.
        /// </summary>
        private readonly ConcurrentDictionary<int, System.WeakReference<View>> _handles = new ConcurrentDictionary<int, System.WeakReference<View>>();

        internal string Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                _identifier = value;
            }
        }

        public bool IsShown { get; private set; }
        /// <summary>
        /// Set in OnPause to the hint the fragment had before pausing, so OnResume can restore the
        /// hint that OnPause forced to false.
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        /// Starts true, so a fragment with no hint ever set counts as visible.
        /// </summary>
        private bool _userVisibleHint = true;

        public override bool UserVisibleHint
        {
            get
            {
                return _userVisibleHint;
            }
            set
            {
                // A fragment can only become visible while its parent is visible: asking for true
                // under a parent whose hint is false stores false instead.
                if (value && ParentFragment != null)
                {
                    value = ParentFragment.UserVisibleHint;
                }

                // An unchanged value still raises the visibility event once; a changed value
                // raises it after the new value is stored below.
                if (_userVisibleHint == value)
                {
                    OnFragmentVisibilityChanged.Dispatch(this, () => EventArgs.Empty);
                }
                if (_userVisibleHint != value)
                {
                    _userVisibleHint = value;

                    // A Java NullPointerException from the base setter is swallowed, so the local
                    // flag, the event and the show or hide logic below still run.
                    try
                    {
                        base.UserVisibleHint = value;
                    }
                    catch (Java.Lang.NullPointerException ex)
                    {
                    }

                    OnFragmentVisibilityChanged.Dispatch(this, () => EventArgs.Empty);

                    // Before OnResume the new hint is only stored; OnResume applies it later.
                    if (_resumed)
                    {
                        if (value && !IsShown)
                        {
                            // _called is cleared here and set only by the base OnShow, so an
                            // override that skips base.OnShow() triggers the throw.
                            _called = false; OnShow();
                            if (!_called) throw new Exception("Fragment did not call through to base.OnShow()");
                        }
                        else if (!value && IsShown)
                        {
                            _called = false; OnHide();
                            if (!_called) throw new Exception("Fragment did not call through to base.OnHide()");
                        }

                        // Each child runs this same setter, so its hint is in turn capped by this
                        // fragment's hint.
                        DispatchVisibilityHintToChildren(value);
                    }
                }
            }
        }
        protected virtual void DispatchVisibilityHintToChildren(bool value)
        {
            // A null fragment list means there are no children, and nothing is sent.
            var children = ChildFragmentManager.Fragments;
            if (children != null)
            {
                foreach (var child in children) child.NotDisposed(f => f.UserVisibleHint = value);
            }
        }

        internal BaseFragment()
        { }

        public BaseFragment(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        { }

        /// <summary>
        /// Passes false, so OnDispose subscribers are never raised from the finalizer; only
        /// Dispose(true) raises them.
        /// </summary>
        ~BaseFragment()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Subscribers are raised once, then unwired and the field nulled, so a second
                // Dispose(true) finds no handlers.
                OnDispose.Dispatch();
                OnDispose.Unwire();
                OnDispose = null;
            }
            base.Dispose(disposing);
        }

        public override void OnAttach(Activity activity)
        {
            // The lifecycle overrides that have a try block all follow this pattern: before event,
            // base call, after event. An exception is logged as a warning and not rethrown, so the
            // remaining steps of that callback are skipped.
            try
            {
                OnFragmentAttach.Dispatch(this, () => EventArgs.Empty);
                base.OnAttach(activity);
                OnFragmentAttached.Dispatch(this, () => EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error attaching Fragment: {0}", ex.ToString());
            }
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The caption comes from the fragment itself when it implements
                // ISupportsApplicationItem, otherwise from its Context; when neither gives one,
                // "No name" is used.
                var parent = (this as ISupportsApplicationItem) ?? (Context as ISupportsApplicationItem);
                // Example: a fragment of type MenuFragment created when the count is 2, under an
                // item captioned Home, gets MenuFragment.2[Home]. When the fragment is restored,
                // the stored string is reused and _count does not advance.
                Identifier = savedInstanceState == null
                    ? "{0}.{1}[{2}]".With(GetType().Name, _count++, parent?.ApplicationItem?.Caption ?? "No name")
                    : savedInstanceState.GetString("BaseFragment.Identifier");

                OnFragmentCreate.Dispatch(this, () => EventArgs.Empty);
                base.OnCreate(savedInstanceState);
                OnFragmentCreated.Dispatch(this, () => EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error creating Fragment: {0}", ex.ToString());
            }
        }
        public override void OnSaveInstanceState(Bundle outState)
        {
            // Pairs with the restore branch in OnCreate.
            outState.PutString("BaseFragment.Identifier", Identifier);
            base.OnSaveInstanceState(outState);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // These three overrides have no try block, so an exception from a handler reaches the
            // Android caller.
            base.OnViewCreated(view, savedInstanceState);
            OnFragmentViewCreated.Dispatch(this, () => EventArgs.Empty);
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            OnFragmentActivityCreated.Dispatch(this, () => EventArgs.Empty);
        }
        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            OnFragmentViewStateRestored.Dispatch(this, () => EventArgs.Empty);
        }
        public override void OnStart()
        {
            try
            {
                OnFragmentStart.Dispatch(this, () => EventArgs.Empty);
                base.OnStart();
                OnFragmentStarted.Dispatch(this, () => EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error starting Fragment: {0}", ex.ToString());
            }
        }
        /// <summary>
        /// True from the start of OnResume until the end of OnPause.
        /// </summary>
        bool _resumed = false;
        /// <summary>
        /// Cleared by each caller before it invokes OnShow or OnHide, and set by their base
        /// versions.
        /// </summary>
        bool _called;

        public override void OnResume()
        {
            try
            {
                // Set before the hint is reapplied, so the setter on the following lines can run
                // its show logic.
                _resumed = true;
                OnFragmentResume.Dispatch(this, () => EventArgs.Empty);
                base.OnResume();
                // Restores the hint from before the pause. Example: visible before pausing gives
                // IsPaused true with the hint forced false; here the hint becomes false || true =
                // true, and the setter shows the fragment.
                UserVisibleHint = UserVisibleHint || IsPaused;
                IsPaused = false;
                OnFragmentResumed.Dispatch(this, () => EventArgs.Empty);
                // Covers a hint that was already true, where the setter made no transition and so
                // showed nothing.
                if (UserVisibleHint && !IsShown)
                {
                    _called = false;
                    OnShow();
                    if (!_called) throw new Exception("Fragment did not call through to base.OnShow()");
                }
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error resuming Fragment: {0}", ex.ToString());
            }
        }
        public virtual void OnShow()
        {
            try
            {
                // Returns without setting _called when the fragment is not resumed or is already
                // shown; the callers only invoke it when resumed and not shown.
                if (!_resumed || IsShown) return;

                _called = true;
                IsShown = true;
                OnFragmentShow.Dispatch(this, () => EventArgs.Empty);
                if (!UserVisibleHint)
                {
                    Log.Debug("Warning: Fragment is Shown but VisibilityHint = FALSE");
                }
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error showing Fragment: {0}", ex.ToString());
            }
        }
        public virtual void OnHide()
        {
            try
            {
                // Unlike OnShow, there is no resume or state guard here.
                _called = true;
                IsShown = false;
                OnFragmentHide.Dispatch(this, () => EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error hiding Fragment: {0}", ex.ToString());
            }
        }
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
            // The hidden argument is not read; the state is derived again from the hint. Example:
            // hint true and not shown leads to OnShow; any fragment already shown, whatever its
            // hint, leads to OnHide.
            if (_resumed)
            {
                if (UserVisibleHint && !IsShown)
                {
                    _called = false;
                    OnShow();
                    if (!_called) throw new Exception("Fragment did not call through to base.OnShow()");
                }
                else if (IsShown)
                {
                    _called = false;
                    OnHide();
                    if (!_called) throw new Exception("Fragment did not call through to base.OnHide()");
                }
            }
        }
        public override void OnPause()
        {
            try
            {
                // The false hint makes the setter hide the fragment and its children while
                // _resumed is still true, which is why _resumed is cleared only at the end.
                IsPaused = UserVisibleHint;
                UserVisibleHint = false;
                OnFragmentPause.Dispatch(this, () => EventArgs.Empty);
                base.OnPause();
                OnFragmentPaused.Dispatch(this, () => EventArgs.Empty);
                _resumed = false;
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error pausing Fragment: {0}", ex.ToString());
            }
        }
        public override void OnStop()
        {
            try
            {
                OnFragmentStop.Dispatch(this, () => EventArgs.Empty);
                base.OnStop();
                OnFragmentStoped.Dispatch(this, () => EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error stopping Fragment: {0}", ex.ToString());
            }
        }
        public override void OnDestroyView()
        {
            try
            {
                OnFragmentDestroyView.Dispatch(this, () => EventArgs.Empty);

                // Cached views are destroyed before the root view, and both go before
                // base.OnDestroyView.
                DestroyHandles();
                View.Destroy();

                base.OnDestroyView();
                OnFragmentDestroyedView.Dispatch(this, () => EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error destroying Fragment View: {0}", ex.ToString());
            }
        }
        public override void OnDestroy()
        {
            try
            {
                OnFragmentDestroy.Dispatch(this, () => EventArgs.Empty);
                base.OnDestroy();
                OnFragmentDestroyed.Dispatch(this, () => EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error destroying Fragment: {0}", ex.ToString());
            }
        }
        public override void OnDetach()
        {
            try
            {
                OnFragmentDetach.Dispatch(this, () => EventArgs.Empty);

                MemoryUtils.Flush();

                base.OnDetach();
                OnFragmentDetached.Dispatch(this, () => EventArgs.Empty);
                // Runs last, so the Detached subscribers are still reached.
                ClearEvents();
            }
            catch (System.Exception ex)
            {
                Log.Warning("Error detaching Fragment: {0}", ex.ToString());
            }
        }
        /// <summary>
        /// Each event is unwired and then nulled, so after detach no subscriber is reachable
        /// through this fragment, and later callbacks raise nothing.
        /// </summary>
        private void ClearEvents()
        {
            OnFragmentCreate.Unwire();
            OnFragmentCreated.Unwire();
            OnFragmentStart.Unwire();
            OnFragmentStarted.Unwire();
            OnFragmentResume.Unwire();
            OnFragmentResumed.Unwire();
            OnFragmentPause.Unwire();
            OnFragmentPaused.Unwire();
            OnFragmentStop.Unwire();
            OnFragmentStoped.Unwire();
            OnFragmentDestroy.Unwire();
            OnFragmentDestroyed.Unwire();
            OnFragmentViewCreated.Unwire();
            OnFragmentViewStateRestored.Unwire();
            OnFragmentDestroyView.Unwire();
            OnFragmentDestroyedView.Unwire();
            OnFragmentAttach.Unwire();
            OnFragmentAttached.Unwire();
            OnFragmentDetach.Unwire();
            OnFragmentDetached.Unwire();
            OnFragmentActivityCreated.Unwire();
            OnFragmentVisibilityChanged.Unwire();
            OnFragmentShow.Unwire();
            OnFragmentHide.Unwire();
            OnFragmentCreate = null;
            OnFragmentCreated = null;
            OnFragmentStart = null;
            OnFragmentStarted = null;
            OnFragmentResume = null;
            OnFragmentResumed = null;
            OnFragmentPause = null;
            OnFragmentPaused = null;
            OnFragmentStop = null;
            OnFragmentStoped = null;
            OnFragmentDestroy = null;
            OnFragmentDestroyed = null;
            OnFragmentViewCreated = null;
            OnFragmentViewStateRestored = null;
            OnFragmentDestroyView = null;
            OnFragmentDestroyedView = null;
            OnFragmentAttach = null;
            OnFragmentAttached = null;
            OnFragmentDetach = null;
            OnFragmentDetached = null;
            OnFragmentActivityCreated = null;
            OnFragmentVisibilityChanged = null;
            OnFragmentShow = null;
            OnFragmentHide = null;
        }

        protected View FindView(int id)
        {
            return FindView<View>(id);
        }
        /// <summary>
        /// A cached view that is still alive is returned without searching the tree. Otherwise the
        /// root view is searched, and a live result is cached under the id, replacing any stale
        /// entry. Returns null when the root view is unavailable, for example before OnViewCreated.
        /// </summary>
        protected TView FindView<TView>(int id) where TView : View
        {
            System.WeakReference<View> handle;

            TView value = null;
            if (_handles.TryGetValue(id, out handle) && handle != null)
            {
                value = handle.GetTarget() as TView;
                if (!value.IsDestroyed())
                {
                    return value;
                }
            }

            if (View.IsDestroyed())
            {
                Log.Debug("Could not find View: Fragment root view not available, did you try to find a View before OnViewCreated is dispatched?");
                return null;
            }

            value = View.FindViewById<TView>(id);
            if (!value.IsDestroyed())
            {
                _handles[id] = new System.WeakReference<View>(value);
            }

            return value;
        }
        /// <summary>
        /// After this, FindView finds the cache empty and searches the current view tree again.
        /// </summary>
        protected virtual void DestroyHandles()
        {
            if (_handles.Count > 0)
            {
                foreach (var weakHandle in _handles.Values)
                {
                    weakHandle.GetTarget().Destroy();
                }
            }
            _handles.Clear();
        }

    }
}

/*
 * Supplies fragments to a ViewPager and keeps two maps in shared adapter data: page position to
 * fragment, and Java handle to position. The pager calls StartUpdate, then InstantiateItem or
 * DestroyItem, then SetPrimaryItem, then FinishUpdate. Adds and removes collect in one pending
 * fragment transaction, which FinishUpdate commits and executes. When BackgroundLoadingDelay is
 * positive, only some pages are added at once: the current page, forced pages, and any page while
 * the primary fragment is shown. Other pages wait on a background task and are added later on the
 * UI thread, with _addedFragments and _displayedFragments, under _updateLock, recording which
 * positions are pending and which are in a transaction. The parent fragment's show and hide events
 * switch the menu visibility and user-visible hint of the managed fragments.
 */
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Java.Lang;
using Android.OS;
using Android.Views;
using Pelvedor.Components.Interfaces;
using ViewPager = Android.Support.V4.View.ViewPager;

namespace Pelvedor.Core.Adapters
{
    /// <summary>
    /// Subclasses can override CreateFragment or GetItem; TFragment needs a parameterless
    /// constructor because the default CreateFragment calls new TFragment().
    /// </summary>
    internal abstract class AMPagerAdapter<TFragment> : PagerAdapter, IItemAdapter where TFragment : Fragment, new()
    {
        #region Variables & Properties
        /// <summary>
        /// The pager is held only through a weak reference and is read and written through the
        /// ViewPager property.
        /// </summary>
        private WeakReference<ViewPager> _viewPagerRef;
        #endregion
        #region Variables
        /// <summary>
        /// Page the adapter treats as selected; DisplayFragment and the scroll handler compare
        /// positions against it.
        /// </summary>
        private int _currentIdx;
        /// <summary>
        /// Holds both maps; Dispose sets it to null, so Fragments and Positions read it through
        /// NotNull.
        /// </summary>
        private AdapterData<TFragment> _data;
        private FragmentManager _fragmentManager = null;
        /// <summary>
        /// Collects every add and remove between commits; CurrentTransaction begins a new one when
        /// IsDisposed reports this one, as after FinishUpdate clears it.
        /// </summary>
        private FragmentTransaction _curTransaction = null;
        /// <summary>
        /// Fragment last made primary by SetPrimaryItem; it is the only fragment ShowActiveFragment
        /// makes visible.
        /// </summary>
        private Fragment _currentPrimaryItem = null;
        private WeakReference<BaseFragment> _parentRef;
        /// <summary>
        /// Positions that are added or waiting on a delayed add; DestroyItem removes a position
        /// here, and that is enough to cancel its pending add.
        /// </summary>
        protected HashSet<int> _addedFragments = new HashSet<int>();
        /// <summary>
        /// Positions whose fragment has gone into a transaction; DisplayFragment skips these, and
        /// DestroyItem removes a fragment from the transaction only when its position is here.
        /// </summary>
        protected HashSet<int> _displayedFragments = new HashSet<int>(); 
        /// <summary>
        /// True between StartUpdate and FinishUpdate; while set, adds wait for the pager's own
        /// FinishUpdate instead of committing at once.
        /// </summary>
        protected bool _updating;
        protected bool _disposed;
        protected bool IsDisposed => _disposed;
        /// <summary>
        /// Serialises the two sets and the transaction between pager calls and delayed adds.
        /// </summary>
        protected object _updateLock = new object();
        /// <summary>
        /// Raised by RegisterItemPosition each time a fragment is bound to a position.
        /// </summary>
        public event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
        public event EventHandler<ViewPager.PageSelectedEventArgs> PageSelected; 
        #endregion
        #region Properties

        internal Dictionary<int, TFragment> Fragments => _data.NotNull(d => d.Fragments);

        protected Dictionary<IntPtr, int> Positions => _data.NotNull(d => d.Positions);

        internal BaseFragment Parent
        {
            get => _parentRef.GetTarget();
            set
            {
                // Handlers are removed before being added, so assigning the same parent again does
                // not subscribe twice.
                _parentRef = _parentRef.SetTargetOrCreate(value);
                if (value !=null)
                {
                    value.OnFragmentShow -= ShowActiveFragment;
                    value.OnFragmentShow += ShowActiveFragment;
                    value.OnFragmentHide -= HideFragments;
                    value.OnFragmentHide += HideFragments;
                }
            }
        }

        internal FragmentManager FragmentManager => _fragmentManager;

        /// <summary>
        /// Every add and remove goes through this property rather than the field, so a transaction
        /// always exists when needed.
        /// </summary>
        internal FragmentTransaction CurrentTransaction => _curTransaction.IsDisposed() ? _curTransaction = _fragmentManager.BeginTransaction() : _curTransaction;

        internal ViewPager ViewPager { get { return _viewPagerRef.GetTarget(); } private set { _viewPagerRef = _viewPagerRef.SetTargetOrCreate(value); } }

        public int CurrentIndex
        {
            get { return _currentIdx; }
            set
            {
                if (_disposed) return;
                if (_currentIdx == value) return;
                _currentIdx = value;
                // With a delay, the newly selected page is added at once on the UI thread, since
                // its delayed add may still be pending.
                if(BackgroundLoadingDelay > 0)
                    UIManager.Execute(() => DisplayFragment(GetFragment(value), value));
            }
        }
        internal TFragment CurrentChild => GetFragment(CurrentIndex);

        /// <summary>
        /// Milliseconds passed to Task.Delay before a non-current page is added; zero or less adds
        /// every page as soon as it is instantiated.
        /// </summary>
        internal int BackgroundLoadingDelay { get; set; }
        #endregion

        /// <summary>
        /// Constructor for wrapping an existing Java instance; it leaves _data and the fragment
        /// manager unset.
        /// </summary>
        internal AMPagerAdapter(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) { }

        #region Constructor
        internal AMPagerAdapter(FragmentManager fm, BaseFragment parent = null, int backgroundLoadingDelay = 0)
        {
            _fragmentManager = fm;
            Parent = parent;
            BackgroundLoadingDelay = backgroundLoadingDelay;
            _data = new AdapterData<TFragment> { Fragments = new Dictionary<int, TFragment>(), Positions = new Dictionary<IntPtr, int>() };
        }
        #endregion

        /// <summary>
        /// CurrentIndex is updated first so its setter can add the new page before PageSelected
        /// subscribers run.
        /// </summary>
        private void PageSelectedHandler(object sender, ViewPager.PageSelectedEventArgs a)
        {
            if (_disposed) return;
            CurrentIndex = a.Position;
            PageSelected.Dispatch(sender, () => a);
        }

        /// <summary>
        /// Preloads the neighbour the user is dragging toward, bypassing the delay. Example: with
        /// CurrentIndex 3, a Position of 2 adds page 2; a Position of 3 with a positive offset adds
        /// page 4, but only if 4 is less than Count - 1.
        /// </summary>
        private void PageScrolledHandler(object sender, ViewPager.PageScrolledEventArgs a)
        {
            if (_disposed || BackgroundLoadingDelay <= 0) return;
            if (a.Position < CurrentIndex)
            {
                if (CurrentIndex > 0)
                {
                    var position = CurrentIndex - 1;
                    DisplayFragment(GetFragment(position), position, null, true);
                }
            }
            else if (a.PositionOffset > 0)
            {
                if (CurrentIndex < Count - 1)
                {
                    var position = CurrentIndex + 1;
                    DisplayFragment(GetFragment(position), position, null, true);
                }
            }
        }

        /// <summary>
        /// Starts a batch and rebinds to the container when the stored pager is destroyed or
        /// differs from it; handlers are removed before being added, so rebinding never subscribes
        /// twice.
        /// </summary>
        public override void StartUpdate(View container)
        {
            if (_disposed)
                return;
            _updating = true;
            if ((ViewPager.IsDestroyed() || ViewPager != container))
            {
                ViewPager = container.JavaCast<ViewPager>();
                ViewPager.NotDestroyed(v =>
                {
                    v.GenerateId();
                    // On attach, the index is taken from the pager's current item.
                    CurrentIndex = v.CurrentItem;
                    v.PageSelected -= PageSelectedHandler;
                    v.PageSelected += PageSelectedHandler;
                    v.PageScrolled -= PageScrolledHandler;
                    v.PageScrolled += PageScrolledHandler;
                });
            }
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
            if (_disposed) return null;
            // A fragment already mapped to the position is returned as is, with no second add.
            if(Fragments.ContainsKey(position))
            {
                var f = Fragments[position] as Fragment;
                if (f != null)return f;
            }
            var fragment = GetItem(position);
            // New pages start hidden; SetPrimaryItem later makes the selected one visible.
            fragment.SetMenuVisibility(false);
            fragment.UserVisibleHint = false;

            RegisterItemPosition(fragment, position);
            DisplayFragment(fragment, position, container);
            return fragment;
        }

        /// <summary>
        /// Adds a fragment to the pending transaction, either now or after the delay. force
        /// bypasses the delay and is used by SetPrimaryItem and scroll preloading. container
        /// defaults to the bound pager.
        /// </summary>
        private void DisplayFragment(Fragment fragment, int position, View container = null, bool force = false)
        {
            if (_disposed) return;
            if (fragment.IsDisposed()) return;
            container = container ?? ViewPager;
            if (container.IsDestroyed()) return;
            // Without a delay there is no bookkeeping; the add waits for the pager's FinishUpdate.
            if (BackgroundLoadingDelay <= 0)
            {
                CurrentTransaction.Add(container.Id, fragment);
            }
            else
            {
                lock (_updateLock)
                {
                    // A position already displayed is never added twice, but outside a batch the
                    // pending transaction is still committed.
                    if (_displayedFragments.Contains(position))
                    {
                        if (!_updating)
                            FinishUpdate(container);
                        
                        return;
                    }
                    _addedFragments.Add(position);
                    // Added at once if it is the current page, is forced, or the primary fragment
                    // reports IsShown.
                    if (position == CurrentIndex || force || (_currentPrimaryItem as BaseFragment).NotDisposed(f => f.IsShown))
                    {
                        _displayedFragments.Add(position);
                        CurrentTransaction.Add(container.Id, fragment);
                        // Outside a StartUpdate/FinishUpdate batch, as from the scroll handler,
                        // nothing else would commit, so the commit happens here.
                        if (!_updating)
                            FinishUpdate(container);
                    }
                    else
                    {
                        try
                        {
                            // The wait runs off the UI thread and the add is sent back through
                            // UIManager.Execute. State is checked again after the wait because the
                            // adapter, fragment or pager may have gone in the meantime.
                            _ = Task.Run(async () => {
                                if (_disposed) return;
                                await Task.Delay(BackgroundLoadingDelay);
                                if (_disposed || fragment.IsDisposed() || container.IsDestroyed()) return; 
                                UIManager.Execute(() =>
                                {
                                    try
                                    {
                                        // Taking the lock again orders this add against
                                        // DestroyItem and other adds.
                                        lock (_updateLock)
                                        {
                                            if (_disposed || fragment.IsDisposed() || container.IsDestroyed()) return;
                                            // The delayed add is dropped if the page was displayed
                                            // in the meantime, or if DestroyItem removed it from
                                            // _addedFragments or another page took its position, so
                                            // a destroyed page is never added late.
                                            if (_displayedFragments.Contains(position) || !_addedFragments.Contains(position) || GetFragment(position) != fragment) return;
                                            _displayedFragments.Add(position);
                                            CurrentTransaction.Add(container.Id, fragment);
                                            if (!_updating)
                                                FinishUpdate(container);
                                        }
                                    }
                                    catch (System.Exception e)
                                    {
                                        Log.Error("AMPagerAdapter: Error executing Fragment transaction: {0}", e.ToString());
                                    }
                                });
                            }).ConfigureAwait(false);
                        }
                        catch (System.Exception e)
                        {
                            Log.Error("AMPagerAdapter: Error displaying Fragment: {0}", e.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the primary fragment changes: the old one is hidden and the new one
        /// shown.
        /// </summary>
        public override void SetPrimaryItem(View container, int position, Java.Lang.Object @object)
        {
            if (_disposed || @object.IsDisposed() || container.IsDestroyed()) return;
            // Without a live pager no PageSelected event arrives, so the index follows the primary
            // item here.
            if(ViewPager.IsDestroyed())CurrentIndex = position;
            var fragment = @object as Fragment;
            if (fragment != _currentPrimaryItem)
            {
                // Forcing ensures the selected page is in a transaction even if its delayed add is
                // still pending.
                if(BackgroundLoadingDelay > 0)
                    DisplayFragment(fragment, position, container, true);
                if (_currentPrimaryItem != null)
                {
                    _currentPrimaryItem.SetMenuVisibility(false);
                    _currentPrimaryItem.UserVisibleHint = false;
                }
                if (!fragment.IsDisposed())
                {
                    // The new primary is visible only if the parent's hint is visible, or if there
                    // is no parent.
                    var visibility = Parent?.UserVisibleHint ?? true;
                    fragment.SetMenuVisibility(visibility);
                    fragment.UserVisibleHint = visibility;
                }
                _currentPrimaryItem = fragment;
            }
        }

        /// <summary>
        /// When the parent is shown, only the primary page gets back its menu and visible hint.
        /// </summary>
        private void ShowActiveFragment(object sender, EventArgs e)
        {
            if (_currentPrimaryItem == null) return;
            _currentPrimaryItem.SetMenuVisibility(true);
            _currentPrimaryItem.UserVisibleHint = true;
        }

        /// <summary>
        /// When the parent is hidden, every mapped fragment is hidden, not just the primary.
        /// </summary>
        private void HideFragments(object sender, EventArgs args)
        {
            if(_disposed || Fragments == null)return;
            foreach (var fragment in Fragments.Values)
            {
                fragment.SetMenuVisibility(false);
                fragment.UserVisibleHint = false;
            }
        }

        /// <summary>
        /// Commits the pending transaction, allowing state loss, then executes pending transactions
        /// so the adds and removes take effect now. Each step logs its own failure, and _updating
        /// is cleared in every non-disposed case.
        /// </summary>
        public override void FinishUpdate(View container)
        {
            lock (_updateLock)
            {
                if (_disposed || Pelvedor.AndroidExtensions.IsDisposed(this)) return;
                if (!_curTransaction.IsDisposed())
                {
                    try
                    {
                        _curTransaction.CommitAllowingStateLoss();
                        _curTransaction.Dispose();
                        // With the field cleared, CurrentTransaction begins a fresh transaction
                        // next time.
                        _curTransaction = null;
                    }
                    catch (System.Exception e)
                    {
                        Log.Error("AMPagerAdapter: Error committing current transaction: {0}", e);
                    }
                    try
                    {
                        if (_fragmentManager != null)
                            _fragmentManager.ExecutePendingTransactions();
                    }
                    catch (System.Exception e)
                    {
                        AndroidExtensions.Debug(e, "Error during AMPagerAdapter Fragment Transaction", true, false);
                    }
                }
                _updating = false;
            }
        }

        /// <summary>
        /// A page view belongs to an object only when it is that fragment's root view.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            if (view.IsDestroyed() || @object.IsDisposed()) return false;
            var v = (@object as Fragment).View;
            return !v.IsDestroyed() && v == view;
        }

        /// <summary>
        /// Nothing is saved, and RestoreState does nothing, so the maps start over with each new
        /// adapter.
        /// </summary>
        public override IParcelable SaveState() { return null; }

        public override void RestoreState(IParcelable state, ClassLoader loader) { }

        /// <summary>
        /// Lookup is by Java handle, so a null, disposed-handle or unregistered fragment gives -1.
        /// </summary>
        internal virtual int IndexOf(TFragment fragment)
        {
            if (_disposed || fragment == null || fragment.Handle == IntPtr.Zero) return -1;
            return Positions.GetOrDefault(fragment.Handle, -1);
        }

        /// <summary>
        /// A known fragment keeps its position and is registered again, which also raises OnItem;
        /// anything else gets PositionNone, so the pager removes it on its next data change.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            if (_disposed) return PositionNone;
            var index = IndexOf(@object as TFragment);
            if (index != -1)
            {
                RegisterItemPosition(@object, index);
                return index;
            }
            return PositionNone;
        }

        internal TFragment GetFragment(int position)
        {
            return Fragments?.GetOrDefault(position);
        }

        /// <summary>
        /// Reuses the fragment mapped to the position or creates one through CreateFragment, then
        /// registers it.
        /// </summary>
        internal virtual TFragment GetItem(int position)
        {
            if (_disposed) return null;
            var item = Fragments.GetOrCreate(position, () => CreateFragment(position));
            RegisterItemPosition(item, position);
            return item;
        }

        internal virtual TFragment CreateFragment(int position)
        {
            return _disposed ? null : new TFragment();
        }

        /// <summary>
        /// Destroys the fragment mapped to a position, if any, through the same path the pager
        /// uses.
        /// </summary>
        internal virtual void DestroyFragment(int position)
        {
            TFragment fragment;
            if (Fragments != null && Fragments.TryGetValue(position, out fragment))
            {
                DestroyItem(position, fragment);
            }
        }

        /// <summary>
        /// Both pager overloads go into the position-based DestroyItem, ignoring the container.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            DestroyItem(position, @object);
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            DestroyItem(position, @object);
        }

        /// <summary>
        /// Unmaps the fragment first, then removes it. With no delay it is always removed in the
        /// transaction. With a delay it is removed only if it was displayed; otherwise dropping it
        /// from _addedFragments cancels the pending add.
        /// </summary>
        protected virtual void DestroyItem(int position, Java.Lang.Object @object)
        {
            try
            {
                var fragment = @object as Fragment;
                UnRegisterItem(position, fragment);
                
                if (BackgroundLoadingDelay <= 0)
                    CurrentTransaction.Remove(fragment);
                else
                {
                    lock (_updateLock)
                    {
                        _addedFragments.Remove(position);
                        if (_displayedFragments.Contains(position))
                        {
                            _displayedFragments.Remove(position);
                            CurrentTransaction.Remove(fragment);
                            // Outside a batch, the removal is committed now against the bound
                            // pager.
                            if (!_updating)
                                FinishUpdate(ViewPager);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.Error("AMPagerAdapter: Error destroying item: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Overwrites both maps for this handle and position, then raises OnItem. An object that is
        /// not a TFragment is stored as null in Fragments.
        /// </summary>
        protected void RegisterItemPosition(Java.Lang.Object @object, int position)
        {
            if (_disposed) return;
            if (Positions.ContainsKey(@object.Handle)) Fragments.Remove(position);
            Positions[@object.Handle] = position;
            Fragments[position] = @object as TFragment;
            OnItem.Dispatch(this, () => new KeyValueEventArgs<int, Java.Lang.Object>(position, @object));
        }

        /// <summary>
        /// With no object given, the fragment is taken out of the position's entry. Either way the
        /// position entry is removed, and for a live object so is its handle entry.
        /// </summary>
        protected void UnRegisterItem(int position, Java.Lang.Object @object = null)
        {
            if (_disposed) return;
            var obj = @object ?? Fragments.RemoveAndReturn(position);
            if (@object != null) Fragments.Remove(position);
            if(!obj.IsDisposed())Positions.Remove(obj.Handle);                    
        }

        /// <summary>
        /// Runs once. _disposed is set first so every guard returns early; then events are unhooked
        /// from the pager and parent, the pager is destroyed, and the maps are dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                OnItem.Unwire();
                PageSelected.Unwire();
                OnItem = null;
                PageSelected = null;
                _curTransaction = null;
                _fragmentManager = null;
                ViewPager.NotDestroyed(v =>
                {
                    v.PageSelected -= PageSelectedHandler;
                    v.PageScrolled -= PageScrolledHandler;
                    v.Destroy();
                });
                ViewPager = null;
                Parent.NotNull(f =>
                {
                    f.OnFragmentHide -= HideFragments;
                    f.OnFragmentShow -= ShowActiveFragment;
                });
                Parent = null;
                _data.Fragments = null;
                _data.Positions = null;
                _data = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Public entry to disposal; after the first call, further calls do nothing.
        /// </summary>
        public void Destroy()
        {
            if (!_disposed)
                Dispose(true);
        }
    }

}

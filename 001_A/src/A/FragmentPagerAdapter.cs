/*
 * Adapts fragments of type T to a ViewPager. It creates each page on demand, caches it in two maps
 * (position to fragment, and Java handle to position), and adds or removes it through one shared
 * FragmentTransaction that FinishUpdate commits. StartUpdate sets the updating flag and captures
 * the pager; FinishUpdate commits and clears that flag. When BackgroundLoadingDelay is positive,
 * these pages are attached at once: the current page, a forced neighbour, or any page while the
 * primary item reports shown. Other pages are marked pending and attached after the delay unless
 * removed first. Owner show and hide events switch menu visibility and user-visible hints on the
 * primary or cached fragments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

using Pelvedor;

namespace A
{
    /// <summary>
    /// The new() constraint lets CreateFragment build each page with a parameterless constructor;
    /// subclasses can override the virtual create, lookup and remove steps.
    /// </summary>
    internal abstract class FragmentPagerAdapter<T> : PagerAdapter, ZTK where T : Fragment, new()
    {
        /// <summary>
        /// Held weakly, so the Pager getter returns null once the pager is collected or before
        /// StartUpdate has captured one.
        /// </summary>
        private WeakReference<ViewPager> viewPager;
        private int currentItem;
        /// <summary>
        /// Milliseconds passed to Task.Delay; zero or less switches every attach and remove to the
        /// immediate path with no pending or attached bookkeeping.
        /// </summary>
        private int backgroundLoadingDelay;

        /// <summary>
        /// Q maps position to fragment and N maps a fragment's Java handle back to its position;
        /// both are filled by RegisterItem and emptied by UnregisterItem.
        /// </summary>
        private OCN<T> cache;
        private FragmentManager fragmentManager;
        /// <summary>
        /// Shared by every add and remove until FinishUpdate commits it and sets it back to null,
        /// so the Transaction getter starts a new one on next use.
        /// </summary>
        private FragmentTransaction transaction;
        private Fragment primaryItem;
        private WeakReference<BW> owner;

        /// <summary>
        /// True between StartUpdate and FinishUpdate; while it is set, attach and remove steps
        /// leave committing to FinishUpdate instead of committing themselves.
        /// </summary>
        protected bool updating;
        protected bool isDisposed;
        /// <summary>
        /// A position enters this set when an attach is requested, and RemoveItem takes it out,
        /// which cancels a delayed attach still waiting.
        /// </summary>
        protected HashSet<int> pendingPositions = new HashSet<int>();
        /// <summary>
        /// Positions whose fragment was already added to a transaction; checked first so a page is
        /// never added twice.
        /// </summary>
        protected HashSet<int> attachedPositions = new HashSet<int>();
        /// <summary>
        /// Locked by AttachFragment, its delayed attach step, RemoveItem and FinishUpdate, because
        /// the delayed step runs after a Task.Run delay rather than inside the pager's update.
        /// </summary>
        protected object syncRoot = new object();

        /// <summary>
        /// Used for Java-side construction; it leaves fragmentManager and cache unset, as only the
        /// other constructor initialises them.
        /// </summary>
        internal FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal FragmentPagerAdapter(FragmentManager fragmentManager, BW owner = null, int backgroundLoadingDelay = 0)
        {
            this.fragmentManager = fragmentManager;
            Owner = owner;
            BackgroundLoadingDelay = backgroundLoadingDelay;
            // Both maps are created here, before any page can be registered.
            cache = new OCN<T>();
            cache.Q = new Dictionary<int, T>();
            cache.N = new Dictionary<IntPtr, int>();
        }

        public event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;

        public event EventHandler<ViewPager.PageSelectedEventArgs> PageSelected;

        internal Dictionary<int, T> Fragments => WG.Q<OCN<T>, Dictionary<int, T>>(cache, c => c.Q);

        protected Dictionary<IntPtr, int> Positions => WG.Q<OCN<T>, Dictionary<IntPtr, int>>(cache, c => c.N);

        internal BW Owner
        {
            // Returns null when no owner was set or the owner has been collected.
            get { return owner != null && owner.TryGetTarget(out BW target) ? target : null; }

            set
            {
                owner = WG.T(owner, value);
                if (value != null)
                {
                    // Removing each handler before adding it keeps one subscription even when the
                    // same owner is assigned again.
                    value.XS -= OnOwnerShown;
                    value.XS += OnOwnerShown;
                    value.YS -= OnOwnerHidden;
                    value.YS += OnOwnerHidden;
                }
            }
        }

        internal FragmentManager Manager => fragmentManager;

        internal FragmentTransaction Transaction
        {
            get
            {
                // A transaction is begun only when none is usable, so adds and removes between two
                // FinishUpdate calls share one commit.
                if (AndroidExtensions.T(transaction))
                {
                    transaction = fragmentManager.BeginTransaction();
                }

                return transaction;
            }
        }

        internal ViewPager Pager
        {
            get { return viewPager != null && viewPager.TryGetTarget(out ViewPager target) ? target : null; }
            private set { viewPager = WG.T(viewPager, value); }
        }

        public int CurrentItem
        {
            get { return currentItem; }

            set
            {
                int position = value;
                // Ignored after disposal; an unchanged value also does nothing.
                if (isDisposed)
                {
                    return;
                }

                if (currentItem != position)
                {
                    currentItem = position;
                    // With a delay, the newly current page is attached through BX.IL; the lambda
                    // captures position, the value being set.
                    if (BackgroundLoadingDelay > 0)
                    {
                        BX.IL(() =>
                        {
                            AttachFragment(GetFragment(position), position);
                        });
                    }
                }
            }
        }

        internal T CurrentFragment => GetFragment(CurrentItem);

        internal int BackgroundLoadingDelay
        {
            get { return backgroundLoadingDelay; }
            set { backgroundLoadingDelay = value; }
        }

        void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            if (isDisposed)
            {
                return;
            }

            // CurrentItem is updated before PageSelected is raised, so handlers already see the
            // new position.
            CurrentItem = e.Position;
            WG.Q<ViewPager.PageSelectedEventArgs>(PageSelected, sender, () => e);
        }

        void OnPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            if (isDisposed || BackgroundLoadingDelay <= 0)
            {
                return;
            }

            // The scrolled position, compared with the current item, picks the neighbour that is
            // coming into view. It is
            // force-attached so it is ready before the page settles. The bounds checks keep the
            // position within 0..Count-1.
            if (e.Position < CurrentItem)
            {
                // For example with CurrentItem 3, e.Position 2 attaches page 2; e.Position 3 with
                // PositionOffset 0.4 attaches page 4 if Count is at least 5.
                if (CurrentItem > 0)
                {
                    int position = CurrentItem - 1;
                    AttachFragment(GetFragment(position), position, null, true);
                }
            }
            else if (e.PositionOffset > 0)
            {
                if (CurrentItem < Count - 1)
                {
                    int position = CurrentItem + 1;
                    AttachFragment(GetFragment(position), position, null, true);
                }
            }
        }

        /// <summary>
        /// Marks the start of an update and makes sure the pager passed as container is the one
        /// whose events are hooked.
        /// </summary>
        public override void StartUpdate(View container)
        {
            if (isDisposed)
            {
                return;
            }

            updating = true;
            // The pager is recaptured when none is held or a different container arrives, and
            // AttachPager is run through AndroidExtensions.NotDestroyed.
            if (AndroidExtensions.aje(Pager) || Pager != container)
            {
                Pager = container.JavaCast<ViewPager>();

                AndroidExtensions.NotDestroyed(Pager, AttachPager);
            }
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
            if (isDisposed)
            {
                return null;
            }

            // A cached fragment is returned as is, with no new attach.
            if (Fragments.ContainsKey(position))
            {
                var fragment = (Fragment)Fragments[position];
                if (fragment != null)
                {
                    return fragment;
                }
            }

            T newItem = GetOrCreateFragment(position);
            // New pages start hidden; SetPrimaryItem later shows the one that becomes primary.
            newItem.SetMenuVisibility(false);
            newItem.UserVisibleHint = false;

            RegisterItem(newItem, position);

            AttachFragment(newItem, position, container);

            return newItem;
        }

        /// <summary>
        /// Adds a fragment to the shared transaction, either at once or after
        /// BackgroundLoadingDelay; force skips the delay for neighbours and the primary page.
        /// </summary>
        void AttachFragment(Fragment fragment, int position, View container = null, bool force = false)
        {
            if (isDisposed)
            {
                return;
            }

            if (AndroidExtensions.T(fragment))
            {
                return;
            }

            // Fragments go into the given container when there is one, otherwise into the captured
            // pager, by that view's Id.
            View root = container ?? Pager;
            if (AndroidExtensions.aje(root))
            {
                return;
            }

            // Without a delay, the add waits in the transaction for FinishUpdate to commit it.
            if (BackgroundLoadingDelay <= 0)
            {
                Transaction.Add(root.Id, fragment);
                return;
            }

            lock (syncRoot)
            {
                // An already attached page needs no second add; outside an update, any earlier
                // queued work is committed now.
                if (attachedPositions.Contains(position))
                {
                    if (!updating)
                    {
                        FinishUpdate(root);
                    }

                    return;
                }

                // Marked pending first, so a RemoveItem that arrives during the delay can cancel
                // the later attach.
                pendingPositions.Add(position);

                // The current page, a forced page, or any page while the check on the primary item
                // as BW and its IsShown passes is added without waiting.
                if (position == CurrentItem || force || AndroidExtensions.NotDisposed<BW, bool>(primaryItem as BW, item => item.IsShown))
                {
                    attachedPositions.Add(position);
                    Transaction.Add(root.Id, fragment);
                    if (!updating)
                    {
                        FinishUpdate(root);
                    }

                    return;
                }

                // Otherwise, with a delay of 300, the task waits 300 ms, checks disposal, fragment
                // and root again, and hands the attach step to BX.IL.
                try
                {
                    Task.Run(async delegate
                    {
                        if (isDisposed)
                        {
                            return;
                        }

                        await Task.Delay(BackgroundLoadingDelay);
                        if (isDisposed || AndroidExtensions.T(fragment) || AndroidExtensions.aje(root))
                        {
                            return;
                        }

                        Action method = delegate
                        {
                            try
                            {
                                lock (syncRoot)
                                {
                                    if (isDisposed || AndroidExtensions.T(fragment) || AndroidExtensions.aje(root))
                                    {
                                        return;
                                    }

                                    // Re-checked under the lock, because during the delay the page
                                    // may have been attached by a forced call or removed.
                                    if (attachedPositions.Contains(position))
                                    {
                                        return;
                                    }

                                    // Only a page still pending is added; RemoveItem takes the
                                    // position out of the pending set to cancel this step.
                                    if (pendingPositions.Contains(position))
                                    {
                                        attachedPositions.Add(position);
                                        Transaction.Add(root.Id, fragment);

                                        if (!updating)
                                        {
                                            FinishUpdate(root);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex2)
                            {
                                YK.G("PelveDor::FragmentPagerAdapter", new object[] { ex2.ToString() });
                            }
                        };

                        BX.IL(method);
                    }).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    YK.G("PelveDor::FragmentPagerAdapter", new object[] { ex.ToString() });
                }
            }
        }

        /// <summary>
        /// Moves primary status to the given fragment: the old primary is hidden and the new one
        /// takes the owner's visibility.
        /// </summary>
        public override void SetPrimaryItem(View container, int position, Java.Lang.Object @object)
        {
            if (isDisposed || AndroidExtensions.T(@object) || AndroidExtensions.aje(container))
            {
                return;
            }

            // Before a pager is captured, the pager's notion of primary position is taken as the
            // current item.
            if (AndroidExtensions.aje(Pager))
            {
                CurrentItem = position;
            }

            var fragment = (Fragment)@object;
            if (fragment != primaryItem)
            {
                // With a delay, the primary page is forced in so it does not wait behind the
                // background timer.
                if (BackgroundLoadingDelay > 0)
                {
                    AttachFragment(fragment, position, container, true);
                }

                if (primaryItem != null)
                {
                    primaryItem.SetMenuVisibility(false);
                    primaryItem.UserVisibleHint = false;
                }

                if (!AndroidExtensions.T(fragment))
                {
                    // Visibility follows the owner's UserVisibleHint and is true when there is no
                    // owner.
                    bool flag = Owner?.UserVisibleHint ?? true;
                    fragment.SetMenuVisibility(flag);
                    fragment.UserVisibleHint = flag;
                }

                primaryItem = fragment;
            }
        }

        void OnOwnerShown(object sender, EventArgs e)
        {
            // Only the primary fragment is shown again when the owner shows.
            if (primaryItem != null)
            {
                primaryItem.SetMenuVisibility(true);
                primaryItem.UserVisibleHint = true;
            }
        }

        void OnOwnerHidden(object sender, EventArgs e)
        {
            // Hiding the owner hides every cached fragment, not only the primary one.
            if (isDisposed || Fragments == null)
            {
                return;
            }

            foreach (T current in Fragments.Values)
            {
                current.SetMenuVisibility(false);
                current.UserVisibleHint = false;
            }
        }

        /// <summary>
        /// Commits the shared transaction allowing state loss, then runs pending fragment
        /// transactions at once so the adds and removes are applied when this returns.
        /// </summary>
        public override void FinishUpdate(View container)
        {
            lock (syncRoot)
            {
                if (isDisposed || AndroidExtensions.T(this))
                {
                    return;
                }

                // Commit and execution failures are logged and not rethrown; updating is reset in
                // every case except disposal.
                if (!AndroidExtensions.T(transaction))
                {
                    try
                    {
                        transaction.CommitAllowingStateLoss();
                        transaction.Dispose();
                        transaction = null;
                    }
                    catch (Exception ex)
                    {
                        YK.G("PelveDor::FragmentPagerAdapter", new object[] { ex });
                    }
                    try
                    {
                        if (fragmentManager != null)
                        {
                            fragmentManager.ExecutePendingTransactions();
                        }
                    }
                    catch (Exception ex)
                    {
                        AndroidExtensions.Debug(ex, nameof(XEN.item), true, false);
                    }
                }

                updating = false;
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            if (AndroidExtensions.aje(view) || AndroidExtensions.T(@object))
            {
                return false;
            }

            // A page view belongs to an object only when the object is a fragment whose View is
            // that same view.
            var value = (@object as Fragment).View;
            return !AndroidExtensions.aje(value) && value == view;
        }

        /// <summary>
        /// No paging state is saved or restored; pages are recreated through InstantiateItem.
        /// </summary>
        public override IParcelable SaveState()
        {
            return null;
        }

        public override void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
        {
        }

        internal virtual int GetPosition(T fragment)
        {
            // Returns -1 after disposal or for a null or handle-less fragment, and -1 for handles
            // not in the map.
            if (isDisposed || fragment == null || fragment.Handle == IntPtr.Zero)
            {
                return -1;
            }

            return WG.Q<IntPtr, int>((IDictionary<IntPtr, int>)Positions, fragment.Handle, -1);
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            if (isDisposed)
            {
                return PositionNone;
            }

            // A known fragment is registered again at its stored position and kept; an unknown one
            // gets PositionNone, so the pager treats it as gone.
            int num = GetPosition(@object as T);
            if (num != -1)
            {
                RegisterItem(@object, num);

                return num;
            }

            return PositionNone;
        }

        internal T GetFragment(int position)
        {
            // Returns default(T) when the position map is absent.
            if (Fragments != null)
            {
                return WG.Q<int, T>((IDictionary<int, T>)Fragments, position);
            }

            return default(T);
        }

        internal virtual T GetOrCreateFragment(int position)
        {
            if (isDisposed)
            {
                return default(T);
            }

            // CreateFragment is passed as a lambda for this position, and the result is then
            // registered in both maps.
            T value = WG.N<int, T>((IDictionary<int, T>)Fragments, position, () => CreateFragment(position));
            RegisterItem(value, position);

            return value;
        }

        /// <summary>
        /// Builds a page with the parameterless constructor; returns default(T) after disposal.
        /// </summary>
        internal virtual T CreateFragment(int position)
        {
            if (isDisposed)
            {
                return default(T);
            }

            return new T();
        }

        /// <summary>
        /// Removes a cached page by position; nothing happens for an unknown position.
        /// </summary>
        internal virtual void DestroyFragment(int position)
        {
            if (Fragments != null && Fragments.TryGetValue(position, out T value))
            {
                RemoveItem(position, value);
            }
        }

        /// <summary>
        /// Both DestroyItem overloads remove the page through RemoveItem.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            RemoveItem(position, @object);
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            RemoveItem(position, @object);
        }

        protected virtual void RemoveItem(int position, Java.Lang.Object item)
        {
            try
            {
                // The page leaves both maps before its fragment is removed from the transaction.
                var fragment = (Fragment)item;
                UnregisterItem(position, fragment);
                if (BackgroundLoadingDelay <= 0)
                {
                    Transaction.Remove(fragment);
                }
                else
                {
                    // With a delay, clearing the pending mark cancels any waiting attach, and only
                    // an attached page is removed from the transaction.
                    lock (syncRoot)
                    {
                        pendingPositions.Remove(position);
                        if (attachedPositions.Contains(position))
                        {
                            attachedPositions.Remove(position);
                            Transaction.Remove(fragment);
                            // Outside an update the removal is committed at once against the
                            // captured pager.
                            if (!updating)
                            {
                                FinishUpdate((ViewGroup)Pager);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                YK.G("PelveDor::FragmentPagerAdapter", new object[] { ex.ToString() });
            }
        }

        protected void RegisterItem(Java.Lang.Object item, int position)
        {
            if (isDisposed)
            {
                return;
            }

            // When the handle is already known, the entry at the new position is cleared before
            // both maps are rewritten; e.g. handle H at 2 gives Positions[H] = 2 and Fragments[2]
            // = item.
            if (Positions.ContainsKey(item.Handle))
            {
                Fragments.Remove(position);
            }

            Positions[item.Handle] = position;
            Fragments[position] = item as T;

            // OnItem is raised after each registration, with the position and item.
            WG.Q<KeyValueEventArgs<int, Java.Lang.Object>>(OnItem, this, () => new KeyValueEventArgs<int, Java.Lang.Object>(position, item));
        }

        protected void UnregisterItem(int position, Java.Lang.Object item = null)
        {
            if (isDisposed)
            {
                return;
            }

            Java.Lang.Object value = item;
            // Without an item, the fragment is looked up by position so its handle can still leave
            // the handle map.
            if (item == null)
            {
                value = WG.N<int, T>(Fragments, position);
            }

            Java.Lang.Object fragment = value;
            if (item != null)
            {
                // The position entry is dropped only when the caller passed the item.
                Fragments.Remove(position);
            }

            if (!AndroidExtensions.T(fragment))
            {
                Positions.Remove(fragment.Handle);
            }
        }

        public void Destroy()
        {
            // Disposes once; later calls do nothing.
            if (!isDisposed)
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// Run through StartUpdate for a newly captured pager; it syncs CurrentItem with the pager
        /// and hooks page events, removing each handler first so a pager captured again is not
        /// subscribed twice.
        /// </summary>
        void AttachPager(ViewPager pager)
        {
            AndroidExtensions.GenerateId(pager, false);
            CurrentItem = pager.CurrentItem;
            pager.PageSelected -= OnPageSelected;
            pager.PageSelected += OnPageSelected;
            pager.PageScrolled -= OnPageScrolled;
            pager.PageScrolled += OnPageScrolled;
        }

        /// <summary>
        /// Unhooks the page events before AndroidExtensions.Destroy is called on the pager.
        /// </summary>
        void DetachPager(ViewPager pager)
        {
            pager.PageSelected -= OnPageSelected;
            pager.PageScrolled -= OnPageScrolled;
            AndroidExtensions.Destroy(pager);
        }

        /// <summary>
        /// Unhooks the owner's show and hide handlers that the Owner setter added.
        /// </summary>
        void DetachOwner(BW host)
        {
            host.YS -= OnOwnerHidden;
            host.XS -= OnOwnerShown;
        }
    }
}

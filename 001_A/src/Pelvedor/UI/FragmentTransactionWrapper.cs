/*
 * Keeps a history of fragments, one item per container index, and shows a fragment in a container
 * while clearing the containers after it, imitating forward and back navigation over several
 * containers. Display first removes fragments from the containers beyond the target and detaches
 * the current fragment; DisplayAt then records the fragment in the history and shows it through
 * the fragment manager, running pending transactions at once. CurrentIndex lives in
 * FragmentsContainer and marks the active slot, from which PopFragment steps back. History items
 * hold fragments weakly, so a collected fragment reads as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.App;
using Android.Views;
using Object = Java.Lang.Object;

namespace Pelvedor.UI
{
    /// <summary>
    /// Transaction wrapper for performing simulates navigation pattern using multiple containers and history.
    /// </summary>
    partial class FragmentTransactionWrapper
    {
        /// <summary>
        /// Shared with FragmentsManager, which adds items to it directly before starting an
        /// animation, so the history can hold a fragment that has not yet been shown.
        /// </summary>
        protected List<HistoryItem> _history = new List<HistoryItem>();
        bool _addToBackStack;
        /// <summary>
        /// Guards the current-fragment check, container lookup and history update in DisplayAt; the
        /// fragment transaction itself runs after the lock is released.
        /// </summary>
        readonly object _displayAtSyncObject = new object();

        public FragmentTransactionWrapper(FragmentsContainer container, FragmentManager manager)
        {
            Utils.Throw(container, nameof(container));
            Utils.Throw(manager, nameof(manager));

            FragmentsContainer = container;
            _manager = manager;
        }

        internal FragmentsContainer FragmentsContainer { get; set; }

        /// <summary>
        /// If true, committed transactions will be added to fragment stack in order to be able to pop back. 
        /// </summary>
        internal bool AddToBackStack
        {
            get { return _addToBackStack; }
            set { _addToBackStack = value; }
        }

        /// <summary>
        /// Number of items in the history.
        /// </summary>
        internal int Count { get { return _history.Count; } }

        /// <summary>
        /// Gets current fragment in the history list.
        /// </summary>
        internal Fragment CurrentFragment { get { return CurrentHistoryItem.Let<HistoryItem, Fragment>(s => s.Fragment); } }

        /// <summary>
        /// Gets current index in the fragment container.
        /// </summary>
        internal int CurrentIndex { get { return FragmentsContainer.CurrentIndex; } }

        /// <summary>
        /// Reads the fragment recorded for the first container; assigning goes through Display at
        /// index 0, which also clears the containers after it.
        /// </summary>
        internal Fragment CurrentFragmentContainer
        {
            get { return GetFragmentByIndex(0); }
            set
            {
                Display(value, 0);
            }
        }

        /// <summary>
        /// Fragment manager.
        /// </summary>
        protected FragmentManager _manager;

        /// <summary>
        /// Appends without looking at index, so the item's position in the list can differ from its
        /// Index value.
        /// </summary>
        public void AddToHistory(Fragment fragment, int index = -1, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            _history.Add(new HistoryItem(fragment, index, animationIn, animationOut, addToBackStack, tag));
        }

        internal void SetCurrentIndex(int index)
        {
            FragmentsContainer.CurrentIndex = index;
        }

        /// <summary>
        /// Pushes onto the next free slot: with three items in the history, Count is 3, so the
        /// fragment is displayed at index 3.
        /// </summary>
        public void DisplayAsStack(Fragment fragment, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            Display(fragment, Count, animationIn, animationOut, addToBackStack, tag);
        }

        public virtual void Display(Fragment fragment, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            Utils.Throw(fragment, nameof(fragment));
            // Passes index + 1 to StartNew, which removes the fragments from the containers
            // FilterChildrenAfter selects for that position before the new fragment is placed.
            StartNew(index + 1);
            // The outgoing fragment is detached only when it differs from the new one, because
            // DisplayAt returns early for the current fragment and would leave it detached.
            if (fragment != CurrentFragment) Detach(CurrentFragment);
            DisplayAt(fragment, index, animationIn, animationOut, addToBackStack, tag);
        }

        public void Display(Fragment comingFrom, Fragment fragment, int animationIn = -1, int animationOut = -1)
        {
            if (fragment != null)
            {
                var indexOfComingFrom = IndexOfFragment(comingFrom);

                // Shows the fragment in the slot after the one holding comingFrom: if comingFrom
                // sits at history index 2, the fragment goes to index 3; if it is not found, the
                // fragment goes to index 1.
                var index = indexOfComingFrom == -1 ? 1 : indexOfComingFrom + 1;

                // A back-stack entry is requested only when the wrapper-wide AddToBackStack flag
                // is on and there is a fragment to come back to.
                Display(fragment, index, animationIn, animationOut, AddToBackStack && comingFrom != null);
            }
            else
            {
                // With no fragment to show, only the active index moves to 1; nothing is attached
                // or detached.
                FragmentsContainer.CurrentIndex = 1;
            }
        }

        protected void DisplayAt(HistoryItem item)
        {
            if (item != null)
            {
                DisplayAt(item.Fragment, item.Index, item.AnimationIn, item.AnimationOut, item.AddToBackStack, item.Tag);
            }
        }

        protected void DisplayOnTop(Fragment fragment, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            DisplayAt(fragment, Count, animationIn, animationOut, addToBackStack, tag);
        }

        protected void DisplayAt(Fragment fragment, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            ViewGroup targetContainer;
            lock (_displayAtSyncObject)
            {
                // Skips a null fragment and the fragment already current, so showing the same
                // fragment twice in a row does nothing.
                if (fragment == null || fragment == CurrentFragment)
                {
                    return;
                }

                // An index with no resolved container falls back to the first container; only if
                // that too resolves to null is the call abandoned with a debug message.
                targetContainer = Utils.IfNull(FragmentsContainer.Resolve(index), GetFirstContainer);
                if (targetContainer == null)
                {
                    AndroidExtensions.Debug("Invalid fragments container, unable to display desired fragment.");
                    return;
                }                

                var item = Utils.GetOrAddCustom(_history, index, new HistoryItem(fragment, index, animationIn, animationOut, addToBackStack, tag), true);
            }

            // Set outside the lock, before the manager shows the fragment;
            // ExecutePendingTransactions then runs the queued transaction synchronously instead of
            // leaving it for a later pass of the UI loop.
            FragmentsContainer.CurrentIndex = index;
            var created = AndroidExtensions.DisplayAt(fragment, targetContainer, _manager, animationIn, animationOut, addToBackStack, tag);
            var commit = _manager.ExecutePendingTransactions();
        }

        /// <summary>
        /// Returns -1 when no history item holds the fragment, comparing by reference.
        /// </summary>
        public int IndexOfFragment(Fragment fragment)
        {
            return _history.FindIndex(f => f.Fragment == fragment);
        }

        protected HistoryItem RetrieveFrament(Fragment fragment)
        {
            return _history.Where(i => i.Fragment == fragment).FirstOrDefault();
        }

        ///<summary>
        /// Tries to get specific item from the history using index.
        ///</summary>
        public Fragment GetFragmentByIndex(int index)
        {
            var item = HistoryItemAtIndex(index);

            return item == null ? null : item.Fragment;
        }

        public void Detach(Fragment fragment)
        {
            if (fragment != null)
            {
                // Detaches with no animations (-1, -1) and executes the transaction at once, so
                // the container is free before any following display.
                var detached = AndroidExtensions.Detach(fragment, -1, -1, _manager);
                var commit = _manager.ExecutePendingTransactions();
            }
        }

        public void DetachByIndex(Fragment fragment)
        {
            // Forwards to the integer Detach overload with the fragment's history position, which
            // is -1 when the fragment is not in the history.
            Detach(IndexOfFragment(fragment));
        }

        public void StartNew(int targetContainerIndex = 0)
        {
            // Collects the containers selected for the given index, then removes the fragment
            // found in each by container id, all in one transaction.
            List<ViewGroup> containersToFlush = FragmentsContainer.FilterChildrenAfter(targetContainerIndex);
            try
            {
                var ft = _manager.BeginTransaction();
                containersToFlush.ForEach(c =>
                {
                    var fragment = _manager.FindFragmentById(c.Id);
                    Utils.NotNullCalls(fragment, f =>
                   {
                       var ft1 = ft.Remove(f);
                   });
                });

                // CommitAllowingStateLoss lets the removal commit even after the activity has
                // saved its state, where a plain commit would throw; any other exception is logged
                // and swallowed so the display that follows still runs.
                var commited = ft.CommitAllowingStateLoss();
                var commit = _manager.ExecutePendingTransactions();
            }
            catch (Exception e)
            {
                var log = Logger.Error("Invalidate Hirerarchy failed: {0}", e.ToString());
            }
        }

        public Fragment GetFragment(int container)
        {
            return _manager.FindFragmentById(FragmentsContainer.Resolve(container).Id);
        }

        /// <summary>
        /// Returns false at the first slot, where there is nothing to go back to; otherwise clears
        /// the current slot and redisplays the history item one index lower, which DisplayAt
        /// ignores if that item is missing or its fragment was collected.
        /// </summary>
        public virtual bool PopFragment()
        {
            if (CurrentIndex == 0)
            {
                return false;
            }

            Detach(CurrentIndex);

            DisplayAt(HistoryItemAtIndex(CurrentIndex - 1));

            return true;
        }

        #region privates

        global::Android.Views.ViewGroup GetFirstContainer()
        {
            return FragmentsContainer.Resolve();
        }

        #endregion

        protected sealed class HistoryItem
        {
            /// <summary>
            /// A weak reference, so the history does not keep fragments alive; Fragment reads null
            /// once the target has been collected.
            /// </summary>
            WeakReference<Fragment> _fragment;
            int _index;
            bool _addToBackStack;
            string _tag;
            int _animationIn;
            int _animationOut;

            /// <summary>
            /// Leaves Index, AnimationIn and AnimationOut at 0, unlike the other constructor, whose
            /// defaults are -1.
            /// </summary>
            internal HistoryItem()
            {
            }

            internal HistoryItem(Fragment fragment = null, int index = -1, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
            {
                Fragment = fragment;
                Index = index;
                AddToBackStack = addToBackStack;
                Tag = tag;
                AnimationIn = animationIn;
                AnimationOut = animationOut;
            }

            public Fragment Fragment
            {
                get
                {
                    Fragment fragment;
                    return _fragment != null && _fragment.TryGetTarget(out fragment) ? fragment : null;
                }
                set { _fragment = Utils.SetTarget(_fragment, value); }
            }

            public int Index
            {
                get { return _index; }
                set { _index = value; }
            }

            public bool AddToBackStack
            {
                get { return _addToBackStack; }
                set { _addToBackStack = value; }
            }

            public string Tag
            {
                get { return _tag; }
                set { _tag = value; }
            }

            public int AnimationIn
            {
                get { return _animationIn; }
                set { _animationIn = value; }
            }

            public int AnimationOut
            {
                get { return _animationOut; }
                set { _animationOut = value; }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

using Android.Support.V4.App;


using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Net;

using Android.OS;
using Android.Provider;

using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;

using APP = Pelvedor.AndroidExtensions;

namespace A
{
    internal partial class POO
    {
        #region Classes

        /// <summary>
        /// Holds the parameters of one display request so it can be replayed later through
        /// AddFragment(FragmentEntry); the fragment itself is held through a weak reference.
        /// </summary>
        protected sealed class FragmentEntry
        {
            #region Target

            public Fragment Target
            {
                get
                {
                    Fragment fragment;
                    // Yields null both when no reference was ever stored and when the fragment has
                    // been garbage collected.
                    return weakReference != null && weakReference.TryGetTarget(out fragment) ? fragment : null;
                }
                set
                {
                    weakReference = CQO.Q<Fragment>(weakReference, value);
                }
            }

            #endregion

            private WeakReference<Fragment> weakReference;

            private int index;
            public int Index
            {
                get { return index; }
                set { index = value; }
            }

            private bool addToBackStack;
            public bool AddToBackStack
            {
                get { return addToBackStack; }
                set { addToBackStack = value; }
            }

            private string tag;
            public string Tag
            {
                get { return tag; }
                set { tag = value; }
            }

            private int animationIn;
            public int AnimationIn
            {
                get { return animationIn; }
                set { animationIn = value; }
            }

            private int animationOut;
            public int AnimationOut
            {
                get { return animationOut; }
                set { animationOut = value; }
            }

            /// <summary>
            /// The -1 defaults are stored unchanged and passed straight back to AddFragment when
            /// the entry is replayed.
            /// </summary>
            internal FragmentEntry(Fragment fragment = null, int index = -1, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
            {
                Target = fragment;
                Index = index;
                AddToBackStack = addToBackStack;
                Tag = tag;

                AnimationIn = animationIn;
                AnimationOut = animationOut;
            }

            /// <summary>
            /// Unlike the other constructor, this leaves Index, AnimationIn and AnimationOut at 0
            /// rather than -1, and Target null.
            /// </summary>
            internal FragmentEntry()
            {
            }
        }

        #endregion

        #region Variables

        private SOO fragmentsContainer;
        internal SOO FragmentsContainer
        {
            get { return fragmentsContainer; }
            set { fragmentsContainer = value; }
        }

        private bool addToBackStack;
        internal bool AddToBackStack
        {
            get { return addToBackStack; }
            set { addToBackStack = value; }
        }

        /// <summary>
        /// Entries sit in slot order, so a fragment's position here is the index used for its
        /// container slot.
        /// </summary>
        protected List<FragmentEntry> queue = new List<FragmentEntry>();
        internal int Count
        {
            get { return queue.Count; }
        }

        internal Fragment LastFragment
        {
            get { return CQO.O<FragmentEntry, Fragment>(C, p => p.Target); }
        }

        internal int CurrentIndex
        {
            get { return FragmentsContainer.CurrentIndex; }
        }

        /// <summary>
        /// Setting the root shows the fragment at index 0 with no animations and without adding it
        /// to the back stack.
        /// </summary>
        internal Fragment RootFragment
        {
            get { return FragmentAt(0); }
            set { Show(value, 0, -1, -1, false, null); }
        }

        protected FragmentManager fragmentManager;

        private readonly object locker = new object();

        #endregion

        public POO(SOO fragmentsContainer, FragmentManager fragmentManager)
        {
            CQO.O<SOO>(fragmentsContainer, SWQ.Y(132595));
            CQO.O<FragmentManager>(fragmentManager, SWQ.Y(132632));

            FragmentsContainer = fragmentsContainer;
            this.fragmentManager = fragmentManager;
        }

        /// <summary>
        /// Only records the request; nothing is displayed, no transaction is run and the lock is
        /// not taken.
        /// </summary>
        public void Enqueue(Fragment fragment, int index = -1, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            queue.Add(new FragmentEntry(fragment, index, animationIn, animationOut, addToBackStack, tag));
        }

        #region Show

        internal void ShowIndex(int index)
        {
            FragmentsContainer.CurrentIndex = index;
        }

        /// <summary>
        /// Appends after every existing entry: with three entries queued, the fragment goes to
        /// index 3.
        /// </summary>
        public void Show(Fragment fragment, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            Show(fragment, Count, animationIn, animationOut, addToBackStack, tag);
        }

        /// <summary>
        /// The order matters: slots after index are cleared first, then the old last fragment is
        /// detached, then the new one is added. Re-showing the current last fragment skips the
        /// detach, and AddFragment then returns early, so only the clearing happens. Example:
        /// Show(f, 1) clears from index 2 onward.
        /// </summary>
        public virtual void Show(Fragment fragment, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            CQO.O<Fragment>(fragment, SWQ.Y(132357));

            Remove(index + 1);

            if (fragment != LastFragment) Detach(LastFragment);

            AddFragment(fragment, index, animationIn, animationOut, addToBackStack, tag);
        }

        public void Show(Fragment hiddingFragment, Fragment showingFragment, int animationIn = -1, int animationOut = -1)
        {
            if (showingFragment != null)
            {
                var hideIndex = IndexOf(hiddingFragment);
                var showIndex = hideIndex != -1 ? (hideIndex + 1) : 1;
                // Example: if the hidden fragment is at index 2, the new one goes to 3; if it is
                // not found, it goes to 1. The back stack is used only when AddToBackStack is set
                // and a hidden fragment was given.
                Show(showingFragment, showIndex, animationIn, animationOut, AddToBackStack && (hiddingFragment != null), null);
            }
            else
            {
                // With nothing to show, the container just switches to slot 1.
                FragmentsContainer.CurrentIndex = 1;
            }
        }

        #endregion

        #region AddFragment

        /// <summary>
        /// A null entry is ignored; otherwise its stored parameters are replayed unchanged.
        /// </summary>
        protected void AddFragment(FragmentEntry nuance)
        {
            if (nuance != null)
            {
                AddFragment(nuance.Target, nuance.Index, nuance.AnimationIn, nuance.AnimationOut, nuance.AddToBackStack, nuance.Tag);
            }
        }

        protected void AddLast(Fragment fragment, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            AddFragment(fragment, Count, animationIn, animationOut, addToBackStack, tag);
        }

        protected void AddFragment(Fragment fragment, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            ViewGroup childContainer;

            // The lock covers the checks, the container lookup and the queue update; the display
            // itself runs outside it.
            lock (locker)
            {
                // A null fragment, or the one already shown last, returns without any change.
                if (fragment != null)
                {
                    if (fragment == LastFragment)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                var parentContainer = FragmentsContainer.D(index);

                childContainer = CQO.O<ViewGroup>(parentContainer, () => FragmentsContainer.W());
                // When no container view is obtained, a debug message is written and nothing is
                // recorded or shown.
                if (childContainer == null)
                {
                    APP.Debug(SWQ.Y(132374));
                    return;
                }

                CQO.O<FragmentEntry>(queue, index, new FragmentEntry(fragment, index, animationIn, animationOut, addToBackStack, tag), true);
            }
            // The slot is made current before the fragment is displayed into its container.
            FragmentsContainer.CurrentIndex = index;

            var f = APP.DisplayAt(fragment, childContainer, fragmentManager, animationIn, animationOut, addToBackStack, tag);
            // Running pending transactions completes the commit synchronously, so the fragment is
            // attached before this method returns.
            var tr = fragmentManager.ExecutePendingTransactions(); // @xamarin : The only way found to commit transactions and have back button working
        }

        #endregion

        #region Search

        public int IndexOf(Fragment fragment)
        {
            // Matching is by reference against each entry's Target, so a collected fragment's
            // entry matches a null argument.
            return CQO.O<FragmentEntry>(queue, p => p.Target == fragment);
        }

        protected FragmentEntry FindEntry(Fragment fragment)
        {
            // When the same fragment appears more than once, the first matching entry is returned.
            return queue.Where(p => p.Target == fragment).FirstOrDefault();
        }

        public Fragment FragmentAt(int index)
        {
            return CQO.O<FragmentEntry, Fragment>(C(index), p => p.Target);
        }

        /// <summary>
        /// Reads the fragment manager directly for the fragment hosted in the slot's view, so it
        /// can differ from FragmentAt, which reads the queue.
        /// </summary>
        public Fragment FindFragmentAt(int index)
        {
            var fragmentsHolder = FragmentsContainer.D(index);
            return fragmentManager.FindFragmentById(fragmentsHolder.Id);
        }

        #endregion

        public void Detach(Fragment fragment)
        {
            // A null fragment is ignored; otherwise the detach is executed immediately rather than
            // left pending.
            if (fragment != null)
            {
                var f = APP.Detach(fragment, -1, -1, fragmentManager);
                var tr = fragmentManager.ExecutePendingTransactions(); // @xamarin : The only way found to commit transactions and have back button working
            }
        }

        public void Remove(Fragment fragment)
        {
            I(IndexOf(fragment));
        }

        public void Remove(int index = 0)
        {
            // Every view returned for this index is looked up by its id, and the fragments found
            // are removed in a single transaction.
            var all = FragmentsContainer.H(index);
            try
            {
                var transaction = fragmentManager.BeginTransaction();

                all.ForEach(p => CQO.O<Fragment>(fragmentManager.FindFragmentById(p.Id), o => transaction.Remove(o)));

                // CommitAllowingStateLoss lets the commit go through even after the activity's
                // state has been saved.
                var _ = transaction.CommitAllowingStateLoss();
                var tr = fragmentManager.ExecutePendingTransactions(); // @xamarin : The only way found to commit transactions and have back button working
            }
            catch (Exception e)
            {
                // Any failure is passed to BNY.U with the exception text rather than thrown to the
                // caller.
                var _ = BNY.U(SWQ.Y(132506), e.ToString());
            }
        }

        #region iOS

        public virtual bool GoBack()
        {
            // At the root slot there is nothing to go back to, so false tells the caller the back
            // action was not handled.
            if (CurrentIndex == 0)
            {
                return false;
            }

            I(CurrentIndex);
            AddFragment(C(CurrentIndex - 1));

            return true;
        }

        #endregion
    }
}

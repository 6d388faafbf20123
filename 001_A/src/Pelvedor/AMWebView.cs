/*
 * Runs a paged content view over a typed item list. After the base setup step MBC, it wires
 * previous and next buttons into the action bar. After LBC, it loads the content for the selected
 * item. Moving to another page replaces SelectedItem with a neighbour in Items. It then re-enables
 * the buttons from the new position and reloads the content. Both button handlers and the private
 * swipe helpers end up in SetNextPage or SetPreviousPage.
 */
using A;
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Java.Interop;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Plugin.Controls.Renderer;

namespace Pelvedor
{
    abstract class AMWebView<T> : ViewBase<T>
    {
        const int SWIPE_THRESHOLD = 120;

        Controls.ActionBar.AMActionBar m_ActionBar;

        float m_DownX;
        float m_DownY;
        float m_MoveX;
        float m_MoveY;
        bool m_IsSwipeGesturesEnabled;

        HQQ m_SwipeDirection;

        internal abstract T SelectedItem { get; set; }

        internal abstract System.Collections.ObjectModel.ReadOnlyCollection<T> Items { get; set; }

        protected abstract void LoadContent();

        /// <summary>
        /// Swipe gestures start enabled and the direction starts at HQQ.Z. The handle constructor
        /// further down sets neither, so an instance built by the Android runtime from a Java
        /// handle keeps the C# defaults: false and default(HQQ).
        /// </summary>
        public AMWebView()
        {
            this.m_IsSwipeGesturesEnabled = true;
            this.SwipeDirection = HQQ.Z;
        }

        public AMWebView(int id, int fileId)
            : base(id, fileId)
        {
            this.m_IsSwipeGesturesEnabled = true;
            this.SwipeDirection = HQQ.Z;
        }

        public AMWebView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            :base(handle, transfer)
        {
           
        }

        /// <summary>
        /// Stays null unless RegisterActionBarButtons found more than one item, so callers must be
        /// ready for null.
        /// </summary>
        internal Controls.ActionBar.AMActionBar NavigationActionBar
        {
			get {
				return this.m_ActionBar;
			}
        }

        internal bool IsSwipeGesturesEnabled {
			get {
				return this.m_IsSwipeGesturesEnabled;
			}
			set {
				this.m_IsSwipeGesturesEnabled = value;
			}
        }

        internal HQQ SwipeDirection {
			get {
				return this.m_SwipeDirection;
			}
			set {
				this.m_SwipeDirection = value;
			}
        }

        /// <summary>
        /// Navigation is wired only after base.MBC has run, because RegisterActionBarButtons reads
        /// Items and AMActionBar, which the base step is expected to have prepared.
        /// </summary>
        protected override void MBC()
        {
            base.MBC();
            this.InitializeNavigation();
        }

        /// <summary>
        /// Registration must come first: LoadActionbarItems does nothing until m_ActionBar has been
        /// set.
        /// </summary>
        protected virtual void InitializeNavigation()
        {
            this.RegisterActionBarButtons();
            this.LoadActionbarItems();
        }

        protected override void LBC()
        {
            base.LBC();
            this.LoadContent();
        }

        /// <summary>
        /// Unlike the action bar buttons, the swipe paths check the same visibility test that
        /// enables those buttons before they move.
        /// </summary>
        private void SwipeToNext()
        {
            if (!this.IsSwipeGesturesEnabled || !this.NextButtonVisible())
                return;

            ERC.ZQ("SetNextPage - MoveCenter", new object[0]);
            this.SetNextPage();
        }

        private void SwipeToPrevious()
        {
            if (!this.IsSwipeGesturesEnabled || !this.PreviousButtonVisible())
                return;

            ERC.ZQ("SetPreviousPage - MoveCenter", new object[0]);
            this.SetPreviousPage();
        }

        private void RegisterActionBarButtons()
        {
            // With zero or one item there is nowhere to navigate, so no buttons are added and
            // m_ActionBar stays null.
            if (this.Items == null || this.Items.Count <= 1 || this.AMActionBar == null)
                return;

            var actionBar = this.AMActionBar;
            if (actionBar == null)
                return;

            actionBar.AddPreviousButton(() => this.SetPreviousPage());
            actionBar.AddNextButton(() => this.SetNextPage());

            this.m_ActionBar = actionBar;
        }

        private void LoadActionbarItems()
        {
            if (this.m_ActionBar == null || this.Items == null)
                return;

            this.m_ActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, this.PreviousButtonVisible());
            this.m_ActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, this.NextButtonVisible());
        }

        /// <summary>
        /// Index arithmetic, for example with 3 items: a selection at index 1 gives 1 &lt; 2, so
        /// true; at index 2 it gives 2 &lt; 2, so false. A selection missing from Items gives -1
        /// and therefore false.
        /// </summary>
        internal virtual bool NextButtonVisible()
        {
            if (!this.HasItems())
                return false;

            var index = this.Items.IndexOf(this.SelectedItem);
            if (index >= 0)
                return index < this.Items.Count - 1;

            return false;
        }

        /// <summary>
        /// This method does no bounds check of its own. It relies on the Next button being
        /// disabled, via NextButtonVisible in LoadActionbarItems, once the last item is selected.
        /// </summary>
        internal virtual void SetNextPage()
        {
            if (!this.HasItems())
                return;

            this.SelectedItem = this.Items.I(this.Items.IndexOf(this.SelectedItem) + 1);

            this.OnSelectedItemChanged();
        }

        internal virtual bool PreviousButtonVisible()
        {
            if (!this.HasItems())
                return false;

            // Index 0 and a missing selection (-1) both report false.
            return this.Items.IndexOf(this.SelectedItem) > 0;
        }

        /// <summary>
        /// The button states are refreshed before LoadContent, so the action bar already matches
        /// the new selection while content loads. The ?. skips the TBC call when OG.vl returns
        /// null.
        /// </summary>
        private void OnSelectedItemChanged()
        {
            OG.vl(this.ApplicationItem.Parent)?.TBC(this.SelectedItem);
            this.LoadActionbarItems();
            this.LoadContent();
        }

        internal virtual void SetPreviousPage()
        {
            if (!this.HasItems())
                return;

           this.SelectedItem = this.Items.I(this.Items.IndexOf(this.SelectedItem) - 1);

            this.OnSelectedItemChanged();
        }

        /// <summary>
        /// Only checks for null: an empty Items, or a SelectedItem not contained in Items, still
        /// counts as having items.
        /// </summary>
        protected bool HasItems()
        {
            if (this.SelectedItem == null || this.Items == null)
                return false;

            return true;
        }
    }
}

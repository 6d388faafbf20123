/*
 * Abstract paging base that steps a current item, NVI, through the list CQI. The action-bar
 * buttons and the swipe handlers call QVI and RVI. These move NVI one position through WDI.Z, then
 * OnCurrentItemChanged notifies the parent view, refreshes the buttons' enabled state and calls
 * VVI. LVI and BVI decide whether a previous or next step exists. Until aan sees both NVI and CQI
 * set, the step methods do nothing and the checks return false.
 */
namespace A
{
    internal abstract class MUU<TItem> : A.TS<TItem>
    {
        private const int SwipeThreshold = 120;
        private Pelvedor.Controls.ActionBar.AMActionBar actionBar;
        private float touchStartX;
        private float touchStartY;
        private float touchEndX;
        private float touchEndY;
        private bool swipeGesturesEnabled;
        private FUU swipeDirection;

        internal abstract TItem NVI
        {
            get;set;
        }

        internal abstract System.Collections.ObjectModel.ReadOnlyCollection<TItem> CQI
        {
            get;set;
        }

        protected abstract void VVI();

        public MUU()
        {
            IsSwipeGesturesEnabled = true;
            SwipeDirection = FUU.N;
            return;
        }

        public MUU(int layoutId,
                   int styleId) :
                base(layoutId, styleId)
        {
            IsSwipeGesturesEnabled = true;
            SwipeDirection = FUU.N;
            return;
        }

        /// <summary>
        /// Unlike the other constructors, this one leaves swipe gestures off (the field defaults to
        /// false) and the direction at its default.
        /// </summary>
        public MUU(nint handle,
                   Android.Runtime.JniHandleOwnership transfer) :
                base(handle, transfer)
        {
            return;
        }

        internal Pelvedor.Controls.ActionBar.AMActionBar ah_
        {
            get
            {
                return this.actionBar;
            }
        }

        internal bool IsSwipeGesturesEnabled
        {
            get
            {
                return this.swipeGesturesEnabled;
            }
            set
            {
                this.swipeGesturesEnabled = value;
                return;
            }
        }

        internal FUU SwipeDirection
        {
            get
            {
                return swipeDirection;
            }
            set
            {
                swipeDirection = value;
                return;
            }
        }

        /// <summary>
        /// After the base step, IVI adds the navigation buttons and sets their initial enabled
        /// state.
        /// </summary>
        protected override void QBI()
        {
            base.QBI();
            IVI();
            return;
        }

        protected virtual void IVI()
        {
            this.AddNavigationButtons();
            this.UpdateNavigationButtons();
            return;
        }

        /// <summary>
        /// VVI runs here after the base step and again on every item change.
        /// </summary>
        protected override void VBI()
        {
            base.VBI();
            VVI();
            return;
        }

        /// <summary>
        /// Gated by both IsSwipeGesturesEnabled and BVI, so a swipe past the last item does
        /// nothing.
        /// </summary>
        private void SwipeToNext()
        {
            if (!IsSwipeGesturesEnabled || BVI() != true)
            {
                return;
            }
            else
            {
                ZWI logEntry = ZWI.NU(WEB.U(133338), new object[0]);
                RVI();
                return;
            }
        }

        private void SwipeToPrevious()
        {
            if (!IsSwipeGesturesEnabled || LVI() != true)
            {
                return;
            }
            else
            {
                ZWI logEntry = ZWI.NU(WEB.U(133395), new object[0]);
                this.QVI();
                return;
            }
        }

        /// <summary>
        /// Buttons are added only when CQI has more than one item and an AMActionBar exists. Only
        /// then is actionBar stored, and UpdateNavigationButtons needs it to do anything.
        /// </summary>
        private void AddNavigationButtons()
        {
            if (CQI != null)
            {
                if (CQI.Count > 1)
                {
                    Pelvedor.Controls.ActionBar.AMActionBar bar = AMActionBar;
                    if (bar != null)
                    {
                        Android.Views.View previousButton = bar.AddPreviousButton(new System.Action(this.QVI));
                        Android.Views.View nextButton = bar.AddNextButton(new System.Action(RVI));
                        this.actionBar = bar;
                    }
                }
            }
            return;
        }

        private void UpdateNavigationButtons()
        {
            if (this.actionBar == null || CQI == null)
            {
                return;
            }
            else
            {
                // Page-up follows the previous-step check (LVI); page-down follows the next-step
                // check (BVI).
                this.actionBar.SetEnabledNavigationButton(Pelvedor.DWButtonType.SegmentPageUp,
                                                          LVI());
                this.actionBar.SetEnabledNavigationButton(Pelvedor.DWButtonType.SegmentPageDown,
                                                          BVI());
                return;
            }
        }

        /// <summary>
        /// True when the current item is in CQI and is not the last one. With 3 items, index 0 or 1
        /// gives true and index 2 gives false; an item not in the list (IndexOf −1) gives false.
        /// </summary>
        internal virtual bool BVI()
        {
            int index;
            if (aan() == false)
            {
                return false;
            }
            else
            {
                index = CQI.IndexOf(this.NVI);
                if (index >= 0)
                {
                    return index < CQI.Count - 1;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Passes index + 1 to WDI.Z and stores the result as NVI; if NVI is not in CQI, IndexOf
        /// gives −1 and 0 is passed. It relies on callers to check BVI: SwipeToNext checks it, and
        /// BVI sets the next button's enabled state.
        /// </summary>
        internal virtual void RVI()
        {
            bool hasItems;
            MUU<TItem> owner;
            System.Collections.ObjectModel.ReadOnlyCollection<TItem> items;
            System.Collections.ObjectModel.ReadOnlyCollection<TItem> lookup;
            TItem current;
            int index;
            hasItems = aan();
            if (hasItems == false)
            {
                return;
            }
            else
            {
                owner = this;
                items = CQI;
                lookup = CQI;
                current = this.NVI;
                index = lookup.IndexOf(current);
                owner.NVI = WDI.Z<TItem> (items, index + 1);
                this.OnCurrentItemChanged();
                return;
            }
        }

        /// <summary>
        /// True only when the current item's index is above 0; a missing item (−1) gives false.
        /// </summary>
        internal virtual bool LVI()
        {
            if (aan() == false)
            {
                return false;
            }
            else
            {
                return CQI.IndexOf(this.NVI) > 0;
            }
        }

        /// <summary>
        /// Mirrors RVI but passes index − 1, which is −1 when the current item is at index 0.
        /// </summary>
        internal virtual void QVI()
        {
            bool hasItems;
            MUU<TItem> owner;
            System.Collections.ObjectModel.ReadOnlyCollection<TItem> items;
            System.Collections.ObjectModel.ReadOnlyCollection<TItem> lookup;
            TItem current;
            int index;
            hasItems = aan();
            if (hasItems == false)
            {
                return;
            }
            else
            {
                owner = this;
                items = CQI;
                lookup = CQI;
                current = this.NVI;
                index = lookup.IndexOf(current);
                owner.NVI = WDI.Z<TItem> (items, index - 1);
                this.OnCurrentItemChanged();
                return;
            }
        }

        /// <summary>
        /// For a value-type TItem, NVI is never null, so only the CQI check matters.
        /// </summary>
        protected bool aan()
        {
            if (this.NVI == null || CQI == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sends the new item to the parent's VK view if WE.vl finds one, then refreshes the
        /// buttons and calls VVI.
        /// </summary>
        private void OnCurrentItemChanged()
        {
            VK parentView;
            parentView = WE.vl(ApplicationItem.Parent);
            if (parentView != null)
            {
                parentView.OBI(this.NVI);
            }
            this.UpdateNavigationButtons();
            VVI();
            return;
        }

    }
}

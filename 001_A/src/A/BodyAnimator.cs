/*
 * Holds a ViewPager weakly, sets its scroll duration and forwards its page-scroll events to a
 * TransitionManager that animates the pages. The manager is built only for effects other than
 * Default and None, and only when the adapter is an IItemAdapter, whose item events then tell the
 * manager which object sits at each position. Setting Pager moves the scroll handler from the old
 * pager to the new one.
 */
using System;
using Android.Support.V4.View;
using Android.Graphics;
using Pelvedor;
using Pelvedor.Components.Animation.Transition;
using Com.NineOldAndroids.Views;

namespace A
{
    internal sealed class BodyAnimator
    {
        /// <summary>
        /// Weak, so the animator does not keep the pager alive; once it is collected, Pager returns
        /// null.
        /// </summary>
        private WeakReference<ViewPager> viewPagerReference;

        private TransitionManager transitionManager;

        public BodyAnimator(ViewPager viewPager, TransitionEffect effect = TransitionEffect.Default, Int32 scrollDuration = 1000)
        {
            this.Pager = viewPager;

            if (!effect.In(new[] { TransitionEffect.Default, TransitionEffect.None }))
            {
                // The manager needs the adapter's item events to map positions to page objects, so
                // other adapters get no transition.
                if (viewPager.Adapter is Pelvedor.Components.Interfaces.IItemAdapter)
                {
                    // Starts from the pager's current item so the first scroll animates the right
                    // pages.
                    TransitionManager = new TransitionManager(this.Pager, effect, this.Pager.CurrentItem);

                    (viewPager.Adapter as Pelvedor.Components.Interfaces.IItemAdapter).OnItem += this.OnAdapterItem;
                }
                else
                {
                    YK log = YK.H(OJK.N(297527));
                }
            }
            this.Pager.SetScrollDuration(scrollDuration);
        }

        public TransitionManager TransitionManager
        {
            get { return transitionManager; }
            private set { transitionManager = value; }
        }

        public ViewPager Pager
        {
            get
            {
                ViewPager viewPager;
                return viewPagerReference != null && viewPagerReference.TryGetTarget(out viewPager) ? viewPager : null;
            }
            set
            {
                // Detaching before the reference is replaced stops the old pager from still
                // calling OnPageScrolled.
                Unsubscribe();
                viewPagerReference = viewPagerReference.SetTargetOrCreate(value);
                Subscribe();
            }
        }

        private void Subscribe()
        {
            this.Pager.NotDestroyed(AddScrollHandler);
        }

        private void Unsubscribe()
        {
            this.Pager.NotDestroyed(RemoveScrollHandler);
        }

        private void OnPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            // Null when no manager was built, and then scrolling runs with no effect.
            if (TransitionManager != null)
            {
                TransitionManager.OnPageScrolled(e.Position, e.PositionOffset, e.PositionOffsetPixels);
            }
        }

        private void OnAdapterItem(object sender, KeyValueEventArgs<int, Java.Lang.Object> e)
        {
            // Only subscribed once the manager exists, so it is not null here.
            TransitionManager.SetObjectForPosition(e.Value, e.Key);
        }

        private void AddScrollHandler(ViewPager viewPager)
        {
            viewPager.PageScrolled += this.OnPageScrolled;
        }

        private void RemoveScrollHandler(ViewPager viewPager)
        {
            viewPager.PageScrolled -= this.OnPageScrolled;
        }
    }
}

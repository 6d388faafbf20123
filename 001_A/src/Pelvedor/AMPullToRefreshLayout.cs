/*
 * A pull-to-refresh layout that builds its configuration lazily on first use, then attaches itself
 * and styles its header. Setup stores the refresh callback, optionally inserts the layout into a
 * parent, runs the configuration's setup on this layout, and then applies the header style, while
 * Loading maps onto the base refreshing state.
 */
using System;
using A;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.External.ActionBarPullToRefresh.Extras.ActionBarCompat;
using Pelvedor.External.ActionBarPullToRefresh.Library;
using Pelvedor.External.ActionBarPullToRefresh.Library.Listeners;
using Pelvedor.External.SmoothProgressBar;

namespace Pelvedor
{
    public sealed class AMPullToRefreshLayout : Pelvedor.External.ActionBarPullToRefresh.Extras.ActionBarCompat.PullToRefreshLayout
    {
        ActionBarPullToRefresh.SetupWizard _wizard;

        public AMPullToRefreshLayout (Context ctx) : base (ctx)
        {
        }

        public AMPullToRefreshLayout (Context ctx, IAttributeSet attrs) : base (ctx, attrs)
        {
        }

        public AMPullToRefreshLayout (Context ctx, IAttributeSet attrs, int defStyle) : base (ctx, attrs, defStyle)
        {
        }

        public AMPullToRefreshLayout (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

        /// <summary>
        /// Built once and cached in _wizard. Every child counts as pullable, the scroll distance is
        /// 0.5f, and the listener hands the refreshed view to SR.B along with OnRefresh.
        /// </summary>
        internal ActionBarPullToRefresh.SetupWizard Settings =>
            _wizard ?? (_wizard = ActionBarPullToRefresh.From ((global::Android.App.Activity) RG.A)
                    .AllChildrenArePullable ()
                    .Listener (new NH (v => SR.B (OnRefresh, v)))
                    .Options (Options.Create ()
                        .ScrollDistance (0.5f)
                        .Build ()));

        /// <summary>
        /// These header lookups search HeaderView again on every access, since nothing is cached.
        /// </summary>
        internal SmoothProgressBar ProgressBar =>
            this.HeaderView.FindViewById<SmoothProgressBar> (Resource.Id.ptr_progress);

        internal TextView TextView =>
            this.HeaderView.FindViewById<TextView> (Resource.Id.ptr_text);

        internal ViewGroup ContentLayout =>
            this.HeaderView.FindViewById<ViewGroup> (Resource.Id.ptr_content);

        internal Action<View> OnRefresh;

        internal void Setup (Action<View> onRefresh, ViewGroup parent = null, DLB appItem = null)
        {
            // The listener lambda reads this field when a refresh fires, not when the wizard is
            // built, so the latest callback is the one passed on.
            OnRefresh = onRefresh;

            // Insertion into the parent happens before Settings.Setup runs on this layout.
            if (parent != null)
                Settings.InsertLayoutInto (parent);

            Settings.Setup (this);
            ApplyStyle (appItem);
        }

        internal void ApplyStyle (DLB appItem = null)
        {
            // Fallback order is the argument, then RG.ApplicationItem, then GAC.A.
            appItem = appItem ?? RG.ApplicationItem ?? GAC.A;

            // Style header
            TextView.SetBackgroundColor (ZR.A (Color.Black, 0.35f));
            TextView.SetTextColor (Color.White);
            // Only a DefaultHeaderTransformer gets the progress bar colour, and other transformers
            // are left unchanged.
            if (HeaderTransformer is DefaultHeaderTransformer)
                ((DefaultHeaderTransformer) HeaderTransformer).SetProgressBarColor ((int) RG.A);
            RG.A (ProgressBar);
        }

        internal bool Loading {
            get {
                return Refreshing;
            }

            set {
                // The getter reads Refreshing directly, while the setter routes the assignment
                // through KE.B.
                KE.B (() => Refreshing = value);
            }
        }
    }
}

/*
 * Obsolete widget that shows an item inside a BackgroundActivity drawn from a static pool shared
 * by all instances. AQI reuses the instance's own or a pooled BackgroundActivity. XQI returns it
 * to the pool unless TZI() has turned recycling off, and OZI empties the pool. Changing the item
 * or ApplicationItem runs LoadItem. When no BackgroundActivity exists yet, LoadItem waits for
 * OnView; otherwise it passes the activity and ApplyItem to HBU.N.
 */
namespace A
{
    [System.Obsolete("All Widgets are Fragments")]
    internal sealed class WNU : ANU
    {
        /// <summary>
        /// Static, so a pooled activity outlives the instance that queued it until OZI clears the
        /// queue.
        /// </summary>
        private static System.Collections.Generic.Queue<Pelvedor.Core.Navigation.BackgroundActivity> pooledActivities = new System.Collections.Generic.Queue<Pelvedor.Core.Navigation.BackgroundActivity>();
        private bool recyclingDisabled;
        private object item;

        public WNU(nint handle,
                   Android.Runtime.JniHandleOwnership transfer) :
                base(handle, transfer)
        {
            return;
        }

        public WNU()
        {
            return;
        }

        public WNU(Pelvedor.Core.Navigation.ActivityLoader loader = null) :
                base(loader)
        {
            return;
        }

        public WNU(Android.Content.Context context = null,
                   Pelvedor.Core.Navigation.ActivityLoader loader = null,
                   Pelvedor.ApplicationItem applicationItem = null) :
                base(applicationItem, context, loader)
        {
            return;
        }

        internal object Item
        {
            get
            {
                return this.item;
            }
            set
            {
                this.item = value;
                return;
            }
        }

        public override Pelvedor.ApplicationItem ApplicationItem
        {
            get
            {
                return base.ApplicationItem;
            }
            set
            {
                // Null and unchanged values are ignored; only a real change stores the item and
                // runs LoadItem.
                if (ApplicationItem != value)
                {
                    if (value != null)
                    {
                        base.ApplicationItem = value;
                        LoadItem();
                        return;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Prefers this instance's BackgroundActivity, then a pooled one. If aay accepts its view,
        /// the activity goes back through XQI and the base builds a new one. Otherwise its view is
        /// detached from any old parent and stored as TZI, WQI runs, and the reused activity is
        /// returned.
        /// </summary>
        protected override Pelvedor.Core.Navigation.BackgroundActivity AQI()
        {
            Pelvedor.Core.Navigation.BackgroundActivity activity = BackgroundActivity;
            if (activity == null)
            {
                // An empty pool leaves the activity null, which falls through to base.AQI below.
                activity = pooledActivities.Count > 0 ? pooledActivities.Dequeue() : null;
            }
            BackgroundActivity = activity;
            if (BackgroundActivity != null)
            {
                if (Pelvedor.AndroidExtensions.aay(BackgroundActivity.View))
                {
                    XQI();
                    return base.AQI();
                }
                else
                {
                    ((OD<Android.Views.View>)this).TZI = Pelvedor.AndroidExtensions.RemoveFromParent(BackgroundActivity.View);
                    WQI();
                    return BackgroundActivity;
                }
            }
            else
            {
                return base.AQI();
            }
        }

        internal void AY(object item,
                         Pelvedor.ApplicationItem applicationItem)
        {
            if (Item != item || ApplicationItem != applicationItem)
            {
                Item = item;
                ApplicationItem = applicationItem;
                LoadItem();
                return;
            }
            return;
        }

        /// <summary>
        /// Returns null rather than a completed task when nothing changed, so callers must check
        /// for null before awaiting. Otherwise LoadItem runs on the thread pool through Task.Run.
        /// </summary>
        internal System.Threading.Tasks.Task TZI(object item,
                                                 Pelvedor.ApplicationItem applicationItem)
        {
            System.Action reload = null;
            if (Item != item || ApplicationItem != applicationItem)
            {
                Item = item;
                ApplicationItem = applicationItem;
                if (reload == null)
                {
                    reload = new System.Action(this.ReloadItem);
                }
                return System.Threading.Tasks.Task.Run(reload);
            }
            else
            {
                return null;
            }
        }

        private void LoadItem()
        {
            System.Action<TUU> apply = null;
            if (BackgroundActivity == null)
            {
                // Removing before adding keeps at most one OnViewReady subscription, however many
                // times LoadItem has to wait.
                this.OnView -= new System.EventHandler<Pelvedor.DataEventArgs<Android.Views.View>>(this.OnViewReady);
                this.OnView += new System.EventHandler<Pelvedor.DataEventArgs<Android.Views.View>>(this.OnViewReady);
                return;
            }
            else if (ApplicationItem != null)
            {
                Pelvedor.Core.Navigation.BackgroundActivity backgroundActivity = base.TZI((Pelvedor.Core.Navigation.BackgroundActivity)null);
                Android.App.Activity activity = ((ANU) this).TZI;
                if (apply == null)
                {
                    apply = new System.Action<TUU>(this.ApplyItem);
                }
                A.HBU.N<TUU> (activity, apply);
                return;
            }
            else
            {
                ZWI logEntry = ZWI.C(WEB.U(132404), new object[0]);
                return;
            }
        }

        /// <summary>
        /// Fires once: it unsubscribes, then retries LoadItem now that a view has been reported.
        /// </summary>
        private void OnViewReady(object sender,
                                 Pelvedor.DataEventArgs<Android.Views.View> e)
        {
            this.OnView -= new System.EventHandler<Pelvedor.DataEventArgs<Android.Views.View>>(this.OnViewReady);
            LoadItem();
            return;
        }

        /// <summary>
        /// While recycling is on, the base PQI step is skipped.
        /// </summary>
        internal override void PQI()
        {
            if (recyclingDisabled)
            {
                base.PQI();
            }
            return;
        }

        /// <summary>
        /// With recycling on, the BackgroundActivity is queued for reuse and the view flags are
        /// reset instead of running base.XQI.
        /// </summary>
        internal override void XQI()
        {
            if (!recyclingDisabled)
            {
                pooledActivities.Enqueue(BackgroundActivity);
                IsViewAvailable = true;
                HQI = false;
                IB = null;
            }
            else
            {
                base.XQI();
            }
            return;
        }

        /// <summary>
        /// Turns recycling off for this instance; no shown code turns it back on.
        /// </summary>
        public void TZI()
        {
            recyclingDisabled = true;
            return;
        }

        internal static void OZI()
        {
            pooledActivities.Clear();
            return;
        }

        private void ReloadItem()
        {
            LoadItem();
            return;
        }

        /// <summary>
        /// Hands the current ApplicationItem to the target's MRI.
        /// </summary>
        private void ApplyItem(TUU target)
        {
            target.MRI(ApplicationItem);
            return;
        }

    }
}

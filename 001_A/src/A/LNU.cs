/*
 * Abstract base activity that ties an ApplicationItem to the activity lifecycle. OnCreate sets up
 * the window as untitled and portrait and may queue a one-time startup popup, unless a saved state
 * makes YV.ul return true. Later callbacks hand the activity to YV.SB.G, publish the item to
 * AJI.EU and run pause and teardown hooks. OnCreate, OnStart and OnResume log exceptions through
 * ZWI and try to finish; OnPause only logs, and OnStop and OnDestroy catch just
 * IllegalStateException. The startup popup shares one PopupState between the check and a
 * post-resume handler that fires once.
 */
namespace A
{
    /// <summary>
    /// The activity handles keyboard, screen-size and orientation changes itself, so Android does
    /// not recreate it for them; OnConfigurationChanged receives them instead. The soft keyboard
    /// starts hidden and the window resizes around it.
    /// </summary>
    [Android.App.ActivityAttribute(WindowSoftInputMode=(Android.Views.SoftInput.StateHidden | Android.Views.SoftInput.AdjustResize),ConfigurationChanges=(Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation))]
    internal abstract class LNU : Pelvedor.BaseActivity, INU, HD
    {
        /// <summary>
        /// Cached item, filled lazily by the ApplicationItem getter.
        /// </summary>
        private Pelvedor.ApplicationItem applicationItem;
        /// <summary>
        /// Held weakly so that tracking the content view does not keep it alive; OnDestroy drops
        /// it.
        /// </summary>
        private System.WeakReference<Android.Views.View> contentView;
        private bool destroyed;
        /// <summary>
        /// Static, so all instances share one predicate; ShowStartupPopup builds it on first use.
        /// </summary>
        private static System.Func<Pelvedor.ApplicationItem, bool> isStartupPopupPredicate;

        public LNU()
        {
            return;
        }

        public LNU(nint handle, Android.Runtime.JniHandleOwnership transfer) :
                base(handle, transfer)
        {
            return;
        }

        internal bool Destroyed
        {
            get
            {
                return this.destroyed;
            }
            private set
            {
                this.destroyed = value;
                return;
            }
        }

        public Pelvedor.ApplicationItem ApplicationItem
        {
            // Looks the item up through WE.XU on first read and caches it. A null result is not
            // cached, so the lookup runs again on the next read.
            get
            {
                if (applicationItem == null)
                {
                    applicationItem = WE.XU((Android.App.Activity)this);
                    return applicationItem;
                }
                else
                {
                    return applicationItem;
                }
            }
            set
            {
                applicationItem = value;
                return;
            }
        }

        /// <summary>
        /// Called from OnCreate after base.OnCreate: it applies the window settings through FQI
        /// first, then runs the startup-popup check through TZI.
        /// </summary>
        protected virtual void CBI()
        {
            FQI();
            this.TZI();
            return;
        }

        /// <summary>
        /// Removes the title bar and locks the activity to portrait. Android requires
        /// RequestWindowFeature before any content is added, so overrides must keep this step
        /// early.
        /// </summary>
        internal virtual void FQI()
        {
            bool featureApplied = base.RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            return;
        }

        /// <summary>
        /// Finishes through this class's Finish override, so GQU.I runs. Passing 0, 0 to
        /// OverridePendingTransition suppresses the exit animation.
        /// </summary>
        public void JQI()
        {
            Finish();
            this.OverridePendingTransition(0, 0);
            return;
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                int counter = XRU.NU(int.MaxValue);
                // When restoring from a saved bundle and YV.ul returns true, the method returns
                // right after base.OnCreate and skips CBI, WE.HU and GQU.acx.
                if (savedInstanceState != null)
                {
                    if (YV.ul(savedInstanceState))
                    {
                        return;
                    }
                }
                this.CBI();
                WE.HU((Android.App.Activity)this);
                GQU.acx((Android.App.Activity)this, ApplicationItem);
            }
            catch (System.Exception ex)
            {
                // Logs the exception text, then tries to close the activity. base.Finish bypasses
                // this class's Finish override, so GQU.I is not called here, and any error from it
                // is swallowed.
                ZWI logEntry = ZWI.H(A.WEB.U(130797), new object[]
                        {
                            ex.ToString()
                        });
                try
                {
                    base.Finish();
                }
                catch
                {
                }
            }
            return;
        }

        protected override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            // YV.SB gets the bundle before the base class writes its own state.
            YV.SB(outState);
            base.OnSaveInstanceState(outState);
            return;
        }

        protected override void OnStart()
        {
            try
            {
                base.OnStart();
                // Hands this activity to YV.SB.G only when YV.SB exists; OnResume repeats this.
                if (YV.SB != null)
                {
                    YV.SB.G = (Android.App.Activity)this;
                }
            }
            catch (System.Exception ex)
            {
                ZWI logEntry = ZWI.H(A.WEB.U(130878), new object[]
                        {
                            ex.ToString()
                        });
                try
                {
                    base.Finish();
                }
                catch
                {
                }
            }
            return;
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                Pelvedor.AMApplication.DU();
                if (YV.SB != null)
                {
                    YV.SB.G = (Android.App.Activity)this;
                }
                // Only a non-null item replaces AJI.EU, so a missing item leaves the previous
                // value in place.
                if (ApplicationItem != null)
                {
                    AJI.EU = ApplicationItem;
                }
            }
            catch (System.Exception ex)
            {
                ZWI logEntry = ZWI.H(A.WEB.U(130959), new object[]
                        {
                            ex.ToString()
                        });
                try
                {
                    base.Finish();
                }
                catch
                {
                }
            }
            return;
        }

        protected override void OnPause()
        {
            try
            {
                // The pause hooks run before base.OnPause. If one throws, the later hooks and
                // base.OnPause are skipped and the exception only goes to Debug.
                if (YV.SB != null)
                {
                    if (YV.SB.ImageCache != null)
                    {
                        YV.SB.ImageCache.FU();
                    }
                }
                XRU.acf(int.MaxValue);
                LY.V(XZ.N);
                Pelvedor.AMApplication.GU();
                base.OnPause();
                return;
            }
            catch (System.Exception ex)
            {
                Pelvedor.AndroidExtensions.Debug(ex, (string)null, true, false);
                return;
            }
        }

        /// <summary>
        /// Only IllegalStateException is caught and logged; any other exception propagates.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                base.OnStop();
                return;
            }
            catch (Java.Lang.IllegalStateException ex)
            {
                Pelvedor.AndroidExtensions.Debug(ex, A.WEB.U(131040), true, false);
                return;
            }
        }

        protected override void OnDestroy()
        {
            // Destroyed turns true before the cleanup steps and base.OnDestroy run. Only
            // IllegalStateException from base.OnDestroy is caught.
            Destroyed = true;
            Pelvedor.AndroidExtensions.X(af_);
            this.contentView = null;
            WE.CU((Android.App.Activity)this);
            try
            {
                base.OnDestroy();
                return;
            }
            catch (Java.Lang.IllegalStateException ex)
            {
                Pelvedor.AndroidExtensions.Debug(ex, A.WEB.U(131204), true, false);
                return;
            }
        }

        /// <summary>
        /// Runs base.Finish before GQU.I. An exception from either is logged and not rethrown, so
        /// callers cannot tell that Finish failed.
        /// </summary>
        public override void Finish()
        {
            try
            {
                base.Finish();
                GQU.I((Android.App.Activity)this, ApplicationItem);
                return;
            }
            catch (System.Exception ex)
            {
                ZWI logEntry = ZWI.H(A.WEB.U(131372), new object[]
                        {
                            ex.ToString()
                        });
                return;
            }
        }

        /// <summary>
        /// base.OnBackPressed is not called; back handling goes entirely to WE.XU with this item
        /// and activity.
        /// </summary>
        public override void OnBackPressed()
        {
            WE.XU(ApplicationItem, (Android.App.Activity)this, false);
            return;
        }

        private void TrackContentView(Android.Views.View view)
        {
            this.contentView = new System.WeakReference<Android.Views.View>(view);
            return;
        }

        public override void SetContentView(int layoutResID)
        {
            // A zero resource id is logged and replaced with an empty View instead of being
            // inflated.
            if (layoutResID == 0)
            {
                ZWI logEntry = ZWI.C(A.WEB.U(131455), new object[0]);
                SetContentView(new Android.Views.View((Android.Content.Context)this));
                return;
            }
            else
            {
                // Inflating with a null root means the XML root's layout parameters are not
                // applied. The result goes through the View overload, so it is tracked.
                SetContentView(Android.Views.LayoutInflater.From((Android.Content.Context)this).Inflate(layoutResID, (Android.Views.ViewGroup)null));
                return;
            }
        }

        /// <summary>
        /// Each content overload records the view through TrackContentView after the base call.
        /// </summary>
        public override void SetContentView(Android.Views.View view)
        {
            base.SetContentView(view);
            TrackContentView(view);
            return;
        }

        public override void AddContentView(Android.Views.View view, Android.Views.ViewGroup.LayoutParams @params)
        {
            base.AddContentView(view, @params);
            TrackContentView(view);
            return;
        }

        public override void SetContentView(Android.Views.View view,
                                            Android.Views.ViewGroup.LayoutParams @params)
        {
            base.SetContentView(view, @params);
            TrackContentView(view);
            return;
        }

        /// <summary>
        /// Entry point for the startup popup, active only when EDI.U accepts the item. Exceptions
        /// are logged and swallowed, so a popup failure does not abort CBI.
        /// </summary>
        internal void TZI()
        {
            try
            {
                if (EDI.U(ApplicationItem))
                {
                    this.ShowStartupPopup();
                }
            }
            catch (System.Exception ex)
            {
                ZWI logEntry = ZWI.H(A.WEB.U(131554), new object[]
                        {
                            ex.ToString()
                        });
            }
            return;
        }

        /// <summary>
        /// Each guard returns silently when it fails: no application, no item whose WidgetId
        /// matches, an empty or null NAI.O result, no MHI settings for the application id, or a
        /// stored false for this item's key.
        /// </summary>
        private void ShowStartupPopup()
        {
            Pelvedor.ApplicationInfo application;
            Pelvedor.CMSList matches;
            LNU.PopupState state;
            bool shouldShow;
            LNU.PopupHandler handler;
            state = new LNU.PopupState();
            state.Activity = this;
            application = AJI.MitaDex.BI;
            if (application == null)
            {
                return;
            }
            else
            {
                if (isStartupPopupPredicate == null)
                {
                    isStartupPopupPredicate = new System.Func<Pelvedor.ApplicationItem, bool>(IsStartupPopup);
                }
                // Takes the first item in the application's list that IsStartupPopup accepts;
                // later matches are ignored.
                state.Item = System.Linq.Enumerable.FirstOrDefault<Pelvedor.ApplicationItem> ((System.Collections.Generic.IEnumerable<Pelvedor.ApplicationItem> )application.Items,
                                                                        isStartupPopupPredicate);
                if (state.Item == null)
                {
                    return;
                }
                else
                {
                    matches = NAI.O(state.Item, ZRI.amt(IL.OR.PU), true);
                    if (matches == null || matches.Count == 0)
                    {
                        return;
                    }
                    else
                    {
                        state.Settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI> (application.Id);
                        if (state.Settings == null)
                        {
                            return;
                        }
                        else
                        {
                            // The key is built from the item Id, so the shown-once flag is stored
                            // per popup item.
                            state.SettingKey = string.Format(A.WEB.U(131621), state.Item.Id);
                            // A missing setting defaults to true, so a popup that was never shown
                            // is shown.
                            shouldShow = ZRI.T(state.Settings.J(state.SettingKey, true));
                            if (shouldShow == false)
                            {
                                return;
                            }
                            else
                            {
                                // Handler is assigned before subscribing so that Show can remove
                                // exactly this delegate. The popup then appears on the next
                                // post-resume rather than during OnCreate.
                                handler = new LNU.PopupHandler();
                                handler.State = state;
                                handler.Handler = null;
                                handler.Handler = new System.EventHandler(handler.Show);
                                this.OnActivityPostResume += handler.Handler;
                                return;
                            }
                        }
                    }
                }
            }
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            WE.XU((Android.App.Activity)this, newConfig);
            return;
        }

        /// <summary>
        /// Matches WidgetId against a fixed id, ignoring case; a null or empty id never matches.
        /// </summary>
        private static bool IsStartupPopup(Pelvedor.ApplicationItem item)
        {
            if (string.IsNullOrEmpty(item.WidgetId))
            {
                return false;
            }
            else
            {
                return item.WidgetId.Equals(A.WEB.U(22634),
                                            System.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Shared between ShowStartupPopup and PopupHandler.Show: it holds the matched item, its
        /// settings store and key, and the owning activity.
        /// </summary>
        private sealed class PopupState
        {
            public Pelvedor.ApplicationItem Item;
            public MHI Settings;
            public string SettingKey;
            public LNU Activity;

            public PopupState()
            {
                return;
            }

        }

        private sealed class PopupHandler
        {
            public LNU.PopupState State;
            public System.EventHandler Handler;

            public PopupHandler()
            {
                return;
            }

            /// <summary>
            /// Unsubscribes first, so one registration shows the popup at most once. It then shows
            /// an animated, styled pop-up with a close button and stores false under the key, so
            /// later launches skip it.
            /// </summary>
            public void Show(object sender,
                             System.EventArgs e)
            {
                this.State.Activity.OnActivityPostResume -= this.Handler;
                Pelvedor.Services.ModalViewOptions options = new Pelvedor.Services.ModalViewOptions();
                options.HideCloseButton = false;
                options.IsStylingEnabled = true;
                options.ModalViewStyle = Pelvedor.Services.ModalViewStyle.PopUp;
                options.IsAnimated = true;
                Pelvedor.IoC.ServiceLocator.Default.Resolve<ZEU> ().J(this.State.Item, options);
                this.State.Settings.UU(this.State.SettingKey, false);
                return;
            }
        }

    }
}

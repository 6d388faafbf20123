/*
 * Coordinates the Android UI layer. It tracks the current activity and keeps a registry of live
 * widgets keyed by ApplicationItem id. It starts activities or fragments for items and moves
 * between any two items of the item tree. NavigateTo works out which items to pop and which to
 * push and stores them in one shared NavigationData. ExecuteNavigation then steps through them,
 * going on at once or when OnWidgetActivated reports the expected item. View work goes through
 * Execute, which runs inline on the main looper and otherwise posts to the UI thread with
 * exceptions logged; up to 32 web views can also be parked for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Core.Base;
using Pelvedor.Core.Interfaces;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.StaticResources;
using MitaDex;
using Pelvedor.Widgets;
using Environment = Pelvedor.Environment;

namespace Pelvedor
{
    internal static partial class UIManager
    {
        /// <summary>
        /// Intent extra key under which CreateIntent stores the item Guid; FetchApplicationItem
        /// reads it back so an activity launched through CreateIntent can find its item again.
        /// </summary>
        public const string PUTEXTRA_WIDGET_ID = "widgetId";

        #region Fields

        /// <summary>
        /// Scheduler used by RunOnUiThreadAsync and so by ExecuteInternal when posting from a
        /// background thread without an activity; it is assigned elsewhere and must be set before
        /// such calls.
        /// </summary>
        internal static TaskScheduler MainScheduler;
        /// <summary>
        /// Fragment factory behind CreateForm, constructed with the Placeholder type.
        /// </summary>
        private static BaseUIManager<global::Android.Support.V4.App.Fragment> ui =
            new(typeof (Placeholder));
        /// <summary>
        /// The multi-step navigation in progress, or null when none runs. PerformNavigation sets
        /// it, ExecuteNavigation and HandleNavigation advance it, and it is cleared once both pads
        /// are empty. There is only one, so a new PerformNavigation replaces a running navigation.
        /// </summary>
        private static NavigationData _navigation;
        /// <summary>
        /// Taken by PopChildInternal and NavigateToChildInternal so a pop and a push never change
        /// the view stack at the same time.
        /// </summary>
        private static object _navigationLock = new();
        /// <summary>
        /// Backing value for NavigationGesturesEnabled; gestures start enabled.
        /// </summary>
        private static bool _navigationGesturesEnabled = true;
        /// <summary>
        /// Registry of wired widgets keyed by ApplicationItem.Id. Weak references let a registered
        /// widget still be collected; lookups then treat the entry as absent. Every access locks
        /// the dictionary itself, and it is created in the static constructor.
        /// </summary>
        private static Dictionary<Guid, WeakReference> references;
        /// <summary>
        /// Parked web views keyed "serverId|contentId", compared case-insensitively.
        /// WebViewCacheLastUpdate holds the same keys with the last park time and drives eviction
        /// beyond 32 entries; both maps are guarded by locking WebViewCache.
        /// </summary>
        private static Dictionary<string, object> WebViewCache = new(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, DateTime> WebViewCacheLastUpdate = new(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Internal Properties

        /// <summary>
        /// Resolves the activity in front: the runtime's tracked activity first, then
        /// AMApplication's, then the main context if that is an activity; it can still be null.
        /// </summary>
        internal static global::Android.App.Activity CurrentActivity
        {
            get
            {
                global::Android.App.Activity a = Runtime.ApplicationInstance?.CurrentActivity;
                if (a == null)
                    a = AMApplication.CurrentActivity ?? Application.MainContext as global::Android.App.Activity;
                return a;
            }
        }

        /// <summary>
        /// Throws NullReferenceException when CurrentActivity is null; KeepScreenOn and FullScreen
        /// go through it.
        /// </summary>
        internal static global::Android.Views.Window Window => CurrentActivity.Window;

        /// <summary>
        /// Looks up the platform's status_bar_height dimension by name; GetIdentifier returns 0
        /// when it is not found, so the property then yields 0 instead of failing.
        /// </summary>
        public static int StatusBarHeight =>
            global::Android.App.Application.Context.Resources.GetIdentifier("status_bar_height", "dimen", "android") is var resourceId && resourceId > 0
                ? global::Android.App.Application.Context.Resources.GetDimensionPixelSize(resourceId)
                : 0;

        /// <summary>
        /// Yields an action bar only when the current activity is a BaseActionBarActivity; the
        /// NotNull and NotDisposed helpers guard each link of the chain.
        /// </summary>
        internal static AMActionBar ActionBar =>
            Runtime
                .ApplicationInstance
                .NotNull( i => (i.CurrentActivity as BaseActionBarActivity)?.NotDisposed( a => a.AMActionBar));

        #endregion

        #region Navigation

        /// <summary>
        /// Raised by the NavigationGesturesEnabled setter, only when the value actually changes.
        /// </summary>
        internal static event Action<bool> OnNavigationGesturesChanged;

        /// <summary>
        /// Performs one step of a multi-step navigation. It takes the next pop or, once pops are
        /// used up, the next push, and hands it to PopChildInternal or NavigateToChildInternal. If
        /// the step completes synchronously it chains straight to NavigateNext. Otherwise
        /// HandleNavigation stays subscribed to OnWidgetActivated and resumes when the awaited item
        /// shows up.
        /// </summary>
        private static void ExecuteNavigation()
        {
            // With no activity nothing can be shown yet, so the first activated widget restarts
            // the process. Removing before adding keeps HandleNavigation from being attached twice
            // when steps repeat.
            if (Runtime.ApplicationInstance == null || Runtime.ApplicationInstance.CurrentActivity == null)
            {
                OnWidgetActivated -= HandleNavigation;
                OnWidgetActivated += HandleNavigation;
                return;
            }

            var uiSrv = ServiceLocator.Default.Resolve<IUIService>();
            // Open alerts are dismissed first so they do not stay over screens that are being
            // swapped.
            uiSrv.CloseAllAlertMessages();

            // Pops are handled before pushes. Each round removes the head of PadToPop, and Next
            // becomes the following pop or, once all pops are used, Start (the item that the pops
            // lead back to). Popping stops early if the current item is already the main menu.
            if (_navigation != null && _navigation.PadToPop != null && _navigation.PadToPop.Count > 0 && !AppData.CurrentItem.IsMainMenu())
            {
                // Subscribe before the pop so an activation raised during it is not missed; it is
                // unsubscribed again below if the pop finishes synchronously.
                OnWidgetActivated -= HandleNavigation;
                OnWidgetActivated += HandleNavigation;
                AppData.CurrentItem = _navigation.Current = _navigation.PadToPop.RemoveAtAndReturn(0);
                _navigation.Next = _navigation.PadToPop.Count > 0 ? _navigation.PadToPop.First() : _navigation.Start;

                // Only the step that lands on the destination is animated. PopChildInternal
                // returns false when it finished an activity; the chain then waits for the
                // parent's widget to activate.
                if (PopChildInternal(_navigation.Current, _navigation.Next == _navigation.Destination))
                {
                    OnWidgetActivated -= HandleNavigation;
                    NavigateNext();
                }


                return;
            }

            // Pushes are taken from the end of PadToPush, which NavigateTo built from the target
            // upward, so the item nearest the common ancestor opens first. Example: PadToPush [T,
            // B] opens B, then T.
            if (_navigation.PadToPush != null && _navigation.PadToPush.Count > 0)
            {
                OnWidgetActivated -= HandleNavigation;
                OnWidgetActivated += HandleNavigation;
                AppData.CurrentItem = _navigation.Next = _navigation.PadToPush.RemoveAtAndReturn(_navigation.PadToPush.Count - 1);
                
                // Continue at once only when the child was shown in place and its widget is
                // already wired. Starting a new activity returns false, so the step waits for the
                // activation event.
                if (NavigateToChildInternal(_navigation.Next, _navigation.Next == _navigation.Destination) && GetReference(_navigation.Next) != null)
                {
                    OnWidgetActivated -= HandleNavigation;
                    NavigateNext();
                }


                return;
            }

            // Both pads are empty: the navigation is finished and its state dropped.
            _navigation = null;
            OnWidgetActivated -= HandleNavigation;
        }

        /// <summary>
        /// Activation callback while a navigation waits. The awaited item moves the chain forward.
        /// During popping, an activated main menu means nothing above it is left to pop, so pending
        /// pops are dropped and pushing begins; any other activated item is popped again.
        /// </summary>
        private static void HandleNavigation(ApplicationItem item)
        {
            if (_navigation == null)
                return;

            if (item == _navigation.Next)
            {
                OnWidgetActivated -= HandleNavigation;
                NavigateNext();
                return;
            }

            if (_navigation.PadToPop != null && _navigation.PadToPop.Count > 0)
            {
                if (item.IsMainMenu())
                {
                    _navigation.PadToPop.Clear();
                    Execute(ExecuteNavigation, global::Android.App.Application.Context);
                    return;
                }
                else
                    Pop(null, false);

                return;
            }
        }

        /// <summary>
        /// Marks the awaited item as reached and runs the next ExecuteNavigation step through
        /// Execute, so it happens on the UI thread.
        /// </summary>
        private static void NavigateNext()
        {
            _navigation.Current = _navigation.Next;
            Execute(ExecuteNavigation, global::Android.App.Application.Context);
        }

        /// <summary>
        /// A null child pops the current item.
        /// </summary>
        internal static void Pop(ISupportsApplicationItem child = null, bool animated = true)
        {
            PopChildInternal(child != null ? child.ApplicationItem : AppData.CurrentItem, animated);
        }

        internal static void Pop(ApplicationItem child = null)
        {
            PopChildInternal(child ?? AppData.CurrentItem, true);
        }

        /// <summary>
        /// Removes item from the screen and makes its parent the current item. Main-menu and root
        /// items count as already popped and return true. The parent fragment (or the parent's
        /// wired widget) or the hosting activity is asked through ICustomNavigation. If that does
        /// not handle it and the activity belongs to this item or a sibling of it, the activity is
        /// finished and false is returned.
        /// </summary>
        internal static bool PopChildInternal(ApplicationItem item, bool animated)
        {
            if (item.IsMainMenu() || item.Parent == null)
                return true;

            lock (_navigationLock)
            {
                var wb = GetReference(item);
                global::Android.Support.V4.App.Fragment vc =
                    wb?.ParentFragment != null ? wb.ParentFragment :
                    GetReference(item.Parent);
                // Activity lookup order: the widget's own, then the parent view's, then the
                // current activity.
                global::Android.App.Activity activity = null;
                if (wb?.Activity != null)
                    activity = wb.Activity;
                else if (vc?.Activity != null)
                    activity = vc.Activity;
                else
                    activity = CurrentActivity;
                
                // Supported item
                ICustomNavigation cn = vc != null ? vc as ICustomNavigation : activity as ICustomNavigation;

                bool result = false;

                // The current item moves to the parent before the pop itself runs, whether or not
                // the pop succeeds.
                AppData.CurrentItem = item.Parent;

                if (cn != null)
                    result = cn.PopChild(item, animated);
                
                // ATTENTION: !! result can be false !!
                // But continue, because of possible sibling navigation
                if (!result && activity is ISupportsApplicationItem activityItemContainer)
                {
                    ApplicationItem containerItem = activityItemContainer.ApplicationItem;
                    // container startet die Activity, Activity gefunden, wechsel zurück zu parent item (Widget)
                    if (containerItem == item || item.IsSibling() && containerItem.Parent == item.Parent)
                    {
                        // Without animation an INavigationActivity closes itself through
                        // FinishScreen; otherwise the plain Finish is used.
                        if (!animated && activity is INavigationActivity activityNav)
                        {
                            activityNav.FinishScreen();
                        }
                        else
                        {
                            activity.Finish();
                        }
                        return false;  // stop recursive chain
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Overload without a context; the current activity is used.
        /// </summary>
        internal static void StartActivity(ApplicationItem item, Action<WidgetBase> onWidgetWired)
        {
            StartActivity(item, null, onWidgetWired);
        }

        /// <summary>
        /// Starts the activity that CreateIntent picks for item. When onWidgetWired is given, a
        /// one-shot OnWidgetWired handler is attached before the start. It fires only for a widget
        /// of this same item and then detaches itself. Launch failures are logged, not thrown.
        /// </summary>
        internal static void StartActivity(ApplicationItem item, global::Android.Content.Context context = null, Action<WidgetBase> onWidgetWired = null)
        {
            if (item == null) return;
            context = context ?? CurrentActivity;
            // A disposed context starts nothing and attaches no handler.
            if (!context.IsDisposed())
            {
                if (onWidgetWired != null)
                {
                    Action<WidgetBase> handleWidgetWired = null;

                    handleWidgetWired = (w) =>
                    {
                        if (w.ApplicationItem == item)
                        {
                            OnWidgetWired -= handleWidgetWired;
                            onWidgetWired.Dispatch(w);
                        }
                    };

                    OnWidgetWired += handleWidgetWired;
                }

                try
                {
                    context.StartActivity(CreateIntent(context, item));
                }
                catch (global::Android.Content.ActivityNotFoundException ex)
                {
                    Log.Error("Could not start Activity '{0}' for item '{1}': {2}", item.ControllerType, item.Caption, ex.ToString());
                }
                catch (Exception ex)
                {
                    Log.Error("Error starting Activity: {0}", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Starts an arbitrary intent from context or the current activity; a missing target
        /// activity and other errors are logged.
        /// </summary>
        internal static void StartActivity(global::Android.Content.Intent intent, global::Android.Content.Context context = null)
        {
            context = context ?? CurrentActivity;
            if (context != null)
            {
                try
                {
                    context.StartActivity(intent);
                }
                catch (global::Android.Content.ActivityNotFoundException ex)
                {
                    Log.Error("Could not start Activity for Intent: {0} \n{1}", intent, ex.ToString());
                }
                catch (Exception ex)
                {
                    Log.Error("Error starting Activity: {0}", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds an explicit intent for type and starts it through the overload above.
        /// </summary>
        internal static void StartActivity(Type type, global::Android.Content.Context context = null)
        {
            context = context ?? CurrentActivity;
            if (context != null)
                StartActivity(new global::Android.Content.Intent(context, type), context);
        }

        /// <summary>
        /// Starts intent for a result and returns a task that completes with the result data. The
        /// data is kept only when the matching requestCode comes back with Result.Ok; any other
        /// result code gives null. The wait blocks a thread-pool task on a ManualResetEventSlim,
        /// and the OnResult handler is removed after it. When no BaseActivity is available the
        /// method returns null instead of a task.
        /// </summary>
        internal static Task<global::Android.Content.Intent> StartActivityForResultAsync(global::Android.Content.Intent intent, int requestCode = 0, BaseActivity activity = null)
        {
            activity = (activity ?? CurrentActivity) as BaseActivity;
            if (activity != null)
            {
                ManualResetEventSlim handle = new ManualResetEventSlim(false);
                global::Android.Content.Intent result = null;
                EventHandler<BaseActivity.ResultEventArgs> handler = (s, a) =>
                {
                    // Results for other request codes are ignored, so calls running at the same
                    // time need distinct request codes.
                    if (a.RequestCode == requestCode)
                    {
                        if (a.ResultCode == global::Android.App.Result.Ok)
                            result = a.Data;
                        handle.Set();
                    }
                };
                activity.OnResult += handler;

                try
                {
                    activity.StartActivityForResult(intent, requestCode);
                }
                catch (Exception ex)
                {
                    Log.Error("Error in StartActivityForResultAsync: {0}", ex.ToString());
                    // A failed start releases the waiter so the task completes with null rather
                    // than blocking forever.
                    handle.Set();
                }

                return Task.Run(() =>
                {
                    handle.Wait();
                    activity.OnResult -= handler;
                    return result;
                });
            }
            return null;
        }
        #endregion

        #region Display & Reference Manipulation

        /// <summary>
        /// Wired widget for item, following REPLACED_BY links; null when none is alive.
        /// </summary>
        internal static WidgetBase GetReference(ApplicationItem item) => GetReference<WidgetBase>(item);

        internal static WidgetBase GetReference(string id) => GetReference<WidgetBase>(id);

        internal static WidgetBase GetReference(Guid id) => GetReference<WidgetBase>(id);

        /// <summary>
        /// force invalidates the item first; the display itself runs on the UI thread through
        /// Execute.
        /// </summary>
        internal static void Display(ApplicationItem item, bool animated = true, bool force = true)
        {
            if (force)
                item.Invalidate();
            Execute(() => NavigateToChildInternal(item, animated));
        }

        private static void NavigateToChild(ApplicationItem item, bool animated)
        {
            Execute(() => NavigateToChildInternal(item, animated));
        }

        /// <summary>
        /// Shows item as a child of its parent. The parent's widget gets the first chance to show
        /// it in place through ICustomNavigation. The activity gets the next chance, but only if it
        /// hosts item's parent. If neither does, a new activity from CreateIntent is started.
        /// Returns true only for in-place display; a new activity, a null item or a logged error
        /// give false.
        /// </summary>
        private static bool NavigateToChildInternal(ApplicationItem item, bool animated)
        {
            lock (_navigationLock)
            {
                if (item == null) return false;
                try
                {
                    var parent = GetReference(item.Parent);
                    global::Android.App.Activity activity = parent?.Activity != null ? parent.Activity : Runtime.ApplicationInstance.CurrentActivity;
                
                    bool loadControllerActivity = false;
                    if (parent is ICustomNavigation pcn)
                        loadControllerActivity = pcn.NavigateToChild(item, animated);

                    if (!loadControllerActivity && activity is ICustomNavigation an && activity is ISupportsApplicationItem ai && ai.ApplicationItem == item.Parent)
                        loadControllerActivity = an.NavigateToChild(item, animated);

                    if (!loadControllerActivity)
                    {
                        var intent = CreateIntent(activity, item);
                        // The NoAnimation flag suppresses the transition for non-animated steps.
                        if (!animated)
                            intent.AddFlags(global::Android.Content.ActivityFlags.NoAnimation);
                        activity.StartActivity(intent);
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Opens url after Validation.CreateValidUrl and returns false when that yields an empty
        /// value or anything throws. With internalBrowser a temporary child of the current item is
        /// created with WebViewActivity, and the options are passed as item properties and
        /// arguments. Otherwise an ACTION_VIEW intent goes to the system.
        /// </summary>
        internal static bool OpenUrl(string url,
                                    global::Android.Content.Context context = null,
                                    bool internalBrowser = false,
                                    bool prevNextButtons = true,
                                    bool allowOpenExternal = true,
                                    bool transparent = false,
                                    bool wideViewPort = false,
                                    bool enableSharing = true,
                                    string title = null,
                                    bool forceDesktop = false)
        {
            try
            {
                string safeUrl = Validation.CreateValidUrl(url);
                if (!string.IsNullOrEmpty(safeUrl))
                {
                    if (internalBrowser)
                    {
                        var cur = AppData.CurrentItem;
                        var item = cur.CreateChild(title ?? string.Empty, typeof(WebViewActivity));
                        item["__url"] = safeUrl;
                        item["PrevNextButtons"] = prevNextButtons.DBString();
                        item.Arguments["pelvedor.browser.AllowOpenInBrowser"] = allowOpenExternal;
                        item["PrevNextButtons"] = prevNextButtons.DBString();
                        item["Transparent"] = transparent.DBString();
                        item["WideViewPort"] = wideViewPort.DBString();
                        item["Web.Share"] = enableSharing.DBString();

                        if (forceDesktop)
                        {
                            // Desktop mode is passed to the web view as an extra User-Agent
                            // header.
                            item.Arguments["AdditionalHeaders"] = new Dictionary<string, string>()
                            {
                                { "User-Agent", DWWebView.DESKTOP_USERAGENT }
                            };
                        }


                        // The temporary child is removed from the tree once its widget has wired,
                        // so it does not stay listed under the current item.
                        StartActivity(item, w => { cur.Children.Remove(item); });
                    }
                    else
                    {
                        StartActivity(new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(safeUrl)), context ?? CurrentActivity);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("UIManager: Error opening url: {0}, \nError: {1}", url, ex.ToString());
            }
            return false;
        }


        /// <summary>
        /// Back navigation for item, which defaults to the current item. Custom back handlers can
        /// consume it unless forceNavigation is set. At the main menu the app closes: in single-app
        /// mode by finishing the activity, otherwise through Runtime.CloseApp. Otherwise flagged
        /// ancestors are popped first, then the item's activity is finished.
        /// </summary>
        internal static void Back(ApplicationItem item = null, global::Android.App.Activity activity = null, bool forceNavigation = false)
        {
            item = item ?? AppData.CurrentItem;
            if (item == null) return;
            HideKeyboard();
            if (!forceNavigation && CustomBackPressedAction())
                return;
            if (!Runtime.MainMenuLaunched)
            {
                activity.Finish();
            }
            if (item.IsMainMenu())
            {
                if (Runtime.Instance.SingleAppMode)
                    (activity ?? GetReference(item)?.Activity ?? CurrentActivity)?.Finish();
                else
                    Runtime.CloseApp();
                return;
            }
            HandleScriptBackNavigation(item);
            activity = activity ?? GetReference(item)?.Activity;
            if (activity != null)
                activity.Finish();
            else
                Log.Debug("Back navigation failed");
        }

        /// <summary>
        /// Walks up from item while each parent's widget has SkipScreenOnBackNavigation, popping
        /// that parent and continuing from it. It stops at the first parent without a live widget
        /// or without the flag. Example: C under B under A, B flagged and A not; it pops B, then
        /// stops at A.
        /// </summary>
        private static void HandleScriptBackNavigation(ApplicationItem item)
        {
            while (item != null && item.Parent != null)
            {
                var wb = GetReference(item.Parent);
                if (wb != null && wb.SkipScreenOnBackNavigation)
                {
                    Pop(item.Parent);
                    item = item.Parent;
                }
                else
                    item = null;
            }
        }

        internal static ApplicationItem FetchApplicationItem(global::Android.App.Activity activity)
        {
            return FetchApplicationItem(activity.Intent);
        }

        internal static ApplicationItem FetchApplicationItem(global::Android.Content.Intent intent)
        {
            return FetchApplicationItem(intent.GetGuidExtra(PUTEXTRA_WIDGET_ID, Guid.Empty));
        }

        /// <summary>
        /// Looks the item up by id in the loaded app; when no app data is loaded it logs which part
        /// is missing and returns null.
        /// </summary>
        internal static ApplicationItem FetchApplicationItem(Guid id)
        {
            if (AppData.MitaDex == null || AppData.MitaDex.DreamApp == null)
            {
                Log.Error(AppData.MitaDex == null ? "AppData.MitaDex = NULL" : "AppData.MitaDex.DreamApp = NULL");
                return null;
            }
            return AppData.MitaDex.DreamApp.FindById(id);
        }
        #endregion

        #region Reference Management

        /// <summary>
        /// Registers a new widget under its item id and raises OnWidgetWired. An existing entry for
        /// that id is overwritten with a debug warning, so the newest widget wins. The item is
        /// invalidated with false before registration. A null widget throws ArgumentNullException;
        /// a widget without an item is only logged.
        /// </summary>
        internal static void WireWidget(WidgetBase widgetBase)
        {
            if (widgetBase == null)
                throw new ArgumentNullException("widgetBase", "Value for widgetBase cannot be null");

            var item = widgetBase.ApplicationItem;
            if (item == null)
            {
                Log.Error("Cannot wire Widget ApplicationItem = null");
                return;
            }
            item.Invalidate(false);
            lock (references)
            {
                if (references.ContainsKey(item.Id))
                {
                    Log.Debug("WARNING: WIDGET REFERENCE '{0}' EXISTS, DID YOU FORGET TO UNWIRE?", item.Id);
                    references[item.Id] = new WeakReference(widgetBase);
                }
                else
                  references.Add(item.Id, new WeakReference(widgetBase));
            }
            Log.Trace("Registered widget for app item '{0}' of type '{1}' with id '{2}'", item.Caption, widgetBase.GetType().Name, item.Id);
            OnWidgetWired.Dispatch(widgetBase);
        }

        /// <summary>
        /// Removes the widget's registration and raises OnWidgetUnWired. Nothing happens when the
        /// entry is missing, already collected or points to another widget. That last check keeps
        /// an older widget's unwire from dropping a newer widget registered for the same item.
        /// Errors are logged at debug level.
        /// </summary>
        internal static void UnwireWidget(WidgetBase widgetBase)
        {
            try
            {
                if (widgetBase.IsDisposed())
                    return;
                var item = widgetBase.ApplicationItem;
                if (item == null)
                {
                    Log.Warning("Widget ApplicationItem not available @ unwiring");
                    return;
                }
                lock (references)
                {
                    if (!references.ContainsKey(item.Id))
                        return;
                    var weakReference = references[item.Id];
                    if (!weakReference.IsAlive || weakReference.Target == null)
                    {
                        Log.Trace("The widget for application item id {0} already died.", item.Id);
                        if (weakReference.TrackResurrection)
                            Log.Warning("There are still references after the widget has been finalized");
                        return;
                    }
                    if (weakReference.Target != widgetBase)
                    {
                        Log.Trace("Target != widgetbase. Stop removing...");
                        return;
                    }
                    Log.TraceWithCategory("UI", "Remove weakref {0}: {1}", item.Id, item.Caption);
                    references.Remove(item.Id);
                }
                OnWidgetUnWired.Dispatch(widgetBase);
            }
            catch (Exception ex)
            {
                Log.Debug("Error unwiring Widget: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Called as an activity comes up. It makes the activity the runtime's current activity and
        /// sets AppData.CurrentItem from the activity's item or its intent. It then hooks keyboard
        /// detection onto the root view's layout, injects ads and raises OnActivityWired. A null
        /// activity throws; a disposed one is skipped.
        /// </summary>
        internal static void WireActivity(global::Android.App.Activity activity)
        {
            if (activity == null)
                throw new ArgumentNullException("activity", "Value for activity cannot be null");
            if (activity.IsDisposed())
            {
                Log.Error("Skip wiring Activity, Activity is disposed");
                return;
            }
            if (Runtime.ApplicationInstance != null)
                Runtime.ApplicationInstance.CurrentActivity = activity;
            else
                Log.Error("Failed to register current activity, Runtime.ApplicationInstance = null");

            // Activities implementing ISupportsApplicationItem supply their item directly; others
            // are resolved through the widgetId extra.
            ApplicationItem item = activity.Is<ISupportsApplicationItem, ApplicationItem>(a => a.ApplicationItem) ?? FetchApplicationItem(activity.Intent);
            if (item != null)
                AppData.CurrentItem = item;

            var baseFragmentActivity =
                activity as BaseFragmentActivity;

            // Each layout pass of the root view checks keyboard visibility again.
            baseFragmentActivity
                .NotDisposed(a => a.RootView)
                .NotDestroyed(r => r
                    .OnLayout(() => DetectKeyboardChanges(r), false));

            AdService.Inject(activity);

            OnActivityWired.Dispatch(activity);
        }

        /// <summary>
        /// Last keyboard state seen by DetectKeyboardChanges; it changes only when that state
        /// flips.
        /// </summary>
        internal static bool KeyboardVisible { get; private set; }

        #pragma warning disable XA0004
        internal static event EventHandler<KeyboardChangedEventArgs> OnKeyboardChanged;

        /// <summary>
        /// Infers the soft keyboard from how much shorter the root view is than the window's root
        /// view; more than 100 dp counts as visible. Example at density 3: window root 1920 px,
        /// content 1100 px, difference 820 px against a 300 px limit, so visible. The event fires
        /// only when the state changes.
        /// </summary>
        private static void DetectKeyboardChanges(global::Android.Views.View root)
        {
            if (root.IsDestroyed())
                return;

            var isKeyboardVisible =
                root.RootView.Height - root.Height > 100.Dip();

            if (isKeyboardVisible != KeyboardVisible)
            {
                KeyboardVisible = isKeyboardVisible;
                OnKeyboardChanged.Dispatch(root, () => new KeyboardChangedEventArgs()
                {
                    KeyboardVisible = isKeyboardVisible
                });
            }
        }

        internal class KeyboardChangedEventArgs : EventArgs
        {
            public bool KeyboardVisible { get; set; }
        }

        /// <summary>
        /// Only raises OnActivityUnWired; the current activity is not reset here.
        /// </summary>
        internal static void UnwireActivity(global::Android.App.Activity activity)
        {
            OnActivityUnWired.Dispatch(activity);
        }

        /// <summary>
        /// Raising OnWidgetActivated is what lets a waiting ExecuteNavigation step continue through
        /// HandleNavigation.
        /// </summary>
        internal static void ActivateWidget(ApplicationItem item)
        {
            if (item == null) return;
            OnWidgetActivated.Dispatch(item);
        }

        internal static void DeactivateWidget(ApplicationItem item)
        {
            if (item == null) return;
            OnWidgetDeactivated.Dispatch(item);
        }
        #endregion

        #region Navigation Logic

        /// <summary>
        /// Decides whether an item is shown inside sibling navigation. It is not for roots, for
        /// parents without a controller, or for tab containers. Nor is it for tab headers under a
        /// DLController-assignable parent, or when that parent's topimageurl contains
        /// "#disable_prev_next". Otherwise it holds only for non-sibling items whose controller
        /// does not extend IBlockSiblingNavigation and that have a selected object.
        /// </summary>
        private static bool IsNavigatable(ApplicationItem item)
        {
            if (item.Parent == null) return false;
            if (item.Parent.ControllerType == null) return false;
            if (item.Parent.ControllerType.In(typeof(TabMenuHeader), typeof(MenuTabbar)))
                return false;
            if (item.Parent.ControllerType.IsAssignableFrom(typeof(DLController)) && item.ControllerType.IsSameOrSubclass(typeof( TabMenuHeader)))
                return false;
            if (item.Parent.ControllerType.IsAssignableFrom(typeof(DLController)) && item.Parent["topimageurl"].DBString().Contains("#disable_prev_next", StringComparison.OrdinalIgnoreCase))
                return false;
            return !item.IsSibling() &&
                    !item.ControllerType.Extends(typeof (IBlockSiblingNavigation)) &&
                   item.GetSelectedObject() != null;
        }

        /// <summary>
        /// Picks the fragment type for item in priority order. Pre-initialization comes first and
        /// may replace item, hence ref. Then sibling navigation when requested and allowed, then
        /// the unlock controller for locked content, then Placeholder for non-fragment controllers,
        /// else the item's own controller.
        /// </summary>
        internal static Type GetWidgetType(ref ApplicationItem item, bool checkNavigatable = false, bool preInitialize = true)
        {
            if (preInitialize)
                item = UIManager.PreInitializeWidget(item);

            if (checkNavigatable && IsNavigatable(item))
                return typeof (SiblingNavigationViewController);

            if (item.ContentLock != null && item.ContentLock.IsLocked)
                return typeof (LCUnlockController);

            if (!item.ControllerType.Extends(typeof (global::Android.Support.V4.App.Fragment)))
                return typeof (Placeholder);

            return item.ControllerType;
        }

        /// <summary>
        /// Lets a controller type adjust or replace its item before display by calling a static
        /// PreInitializeWidget method, public or not, when the type has one. A returned
        /// ApplicationItem replaces the input, and it is invalidated if its controller type
        /// differs. Exceptions are logged and the item as it stands is returned.
        /// </summary>
        internal static ApplicationItem PreInitializeWidget(ApplicationItem item)
        {
            try
            {
                var method = item.ControllerType.GetMethod("PreInitializeWidget", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    var type = item.ControllerType;

                    object result = method.Invoke(null, new object[] { item });
                    if (result is ApplicationItem)
                        item = result as ApplicationItem;

                    if (item.ControllerType != type)
                        item.Invalidate();
                }
                return item;
            }
            catch (Exception ex)
            {
                Log.Debug("Error during PreInitializeWidget: {0}", item);
                ex.Debug();
                return item;
            }
        }

        internal static bool IsMenuNavigationEnabled(ApplicationItem item)
        {
            return false;
        }

        internal static List<ApplicationItem> GetNavigationSiblings(ApplicationItem item)
        {
            return null;
        }

        /// <summary>
        /// Builds the launch intent for item, carrying its id under widgetId. Navigable items go to
        /// SiblingNavigationViewController unless the parent is a DLDetailController. Fragment
        /// controllers are hosted in WidgetFragmentActivity; other controller types serve as the
        /// activity class. Any error, a null item included, is logged and yields null.
        /// </summary>
        internal static global::Android.Content.Intent CreateIntent(global::Android.Content.Context context, ApplicationItem item)
        {
            try
            {
                if (item == null)
                    throw new InvalidOperationException("ApplicationItem is null, probably didn't add appitem to list");

                item = PreInitializeWidget(item);
                if (!(item.Parent != null && item.Parent.ControllerType.Extends(typeof(Widgets.DataList.DLDetailController))) && IsNavigatable(item))
                    return new global::Android.Content.Intent(context, typeof(SiblingNavigationViewController)).PutExtra(PUTEXTRA_WIDGET_ID, item.Id);

                Type type = item.ControllerType;
                if (type.Extends(typeof(global::Android.Support.V4.App.Fragment)))
                    type = typeof(WidgetFragmentActivity);

                return new global::Android.Content.Intent(context, type).PutExtra(PUTEXTRA_WIDGET_ID, item.Id);
            }
            catch (Exception exception)
            {
                Log.Info("Error {0}", exception.Message);
                return null;
            }
        }

        /// <summary>
        /// ref lets the factory swap the item, as GetWidgetType can.
        /// </summary>
        internal static global::Android.Support.V4.App.Fragment CreateForm(ApplicationItem item)
        {
            return ui.CreateView(ref item);
        }
        #endregion

        #region Threading

        /// <summary>
        /// Runs action on MainScheduler; exceptions are logged and the task still completes
        /// normally.
        /// </summary>
        internal static Task RunOnUiThreadAsync(Action action, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Factory.StartNew(() =>
            {
                try { action(); }
                catch (Exception ex)
                {
                    Log.Error("This kills UIThread: {0}", ex.ToString());
                }
            }, cancellationToken, TaskCreationOptions.None, MainScheduler);
        }

        /// <summary>
        /// Same as above, returning default(T) when func throws.
        /// </summary>
        internal static Task<T> RunOnUiThreadAsync<T>(Func<T> func, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    return func();
                }
                catch (Exception ex)
                {
                    Log.Error("This kills UIThread: {0}", ex.ToString());
                    return default(T);
                }
            }, cancellationToken, TaskCreationOptions.None, MainScheduler);
        }

        /// <summary>
        /// Queues action on the main looper, so it runs later even when called from the main
        /// thread, unlike Execute; exceptions are logged.
        /// </summary>
        public static void Post(Action action)
        {
            using (var handler = new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper))
                handler.Post(()
                   =>
                {
                    try
                    {
                        action.Dispatch();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error executing Post action: {0}", ex);
                    }
                });
        }


        /// <summary>
        /// Posts to any looper; disposal is checked both before posting and when the action runs,
        /// so a torn-down looper skips it.
        /// </summary>
        public static void RunOn(global::Android.OS.Looper looper, Action action)
        {
            if (!looper.IsDisposed())
                using (var handler = new global::Android.OS.Handler(looper))
                    handler.Post(()
                        =>
                    {
                        try
                        {
                            if (!looper.IsDisposed())
                                action.Dispatch();
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Error executing Post (RunOn) action: {0}", ex);
                        }
                    });
        }

        /// <summary>
        /// Like Post, run after delayMillis milliseconds.
        /// </summary>
        public static void PostDelayed(Action action, long delayMillis)
        {
            using (var handler = new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper))
                handler.PostDelayed(()
                   =>
                   {
                       try
                       {
                           action.Dispatch();
                       }
                       catch (Exception ex)
                       {
                           Log.Error("Error executing PostDelayed action: {0}", ex);
                       }
                   }, delayMillis);
        }

        public static bool IsMainThread() =>
            global::Android.OS.Looper.MyLooper() == global::Android.OS.Looper.MainLooper;

        /// <summary>
        /// Also true on threads without a looper, since MyLooper then returns null.
        /// </summary>
        public static bool IsBackgroundThread() =>
            global::Android.OS.Looper.MyLooper() != global::Android.OS.Looper.MainLooper;

        internal static void CheckRunningInBackground(bool allow = false)
        {
        }

        internal static void CheckRunningOnUI(bool allow = false)
        {
        }
        #endregion

        #region Complex

        /// <summary>
        /// Parent of the root view of a BaseFragmentActivity; other activity types give null.
        /// </summary>
        internal static global::Android.Views.ViewGroup GetMainWindow(global::Android.App.Activity targetActivity = null)
        {
            return ((targetActivity ?? CurrentActivity) as BaseFragmentActivity)?
                .NotDisposed(a => a
                    .RootView
                    .GetParent());
        }

        internal static global::Android.Views.IWindowManager WindowManager => global::Android.Runtime.Extensions.JavaCast<global::Android.Views.IWindowManager>(global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.WindowService));


        /// <summary>
        /// Content root: the RootView of a BaseFragmentActivity, else the android.R.id.content
        /// view; null when the activity is disposed.
        /// </summary>
        internal static global::Android.Views.View ContentView
        {
            get
            {
                var wn = CurrentActivity;
                if (wn.IsDisposed()) return null;
                else if (wn is BaseFragmentActivity fa) return fa.RootView;
                else return wn.FindViewById(global::Android.Resource.Id.Content);
            }
        }

        /// <summary>
        /// Hides the soft keyboard through the content view's window token; skipped when the input
        /// method manager or the view is unavailable.
        /// </summary>
        internal static void HideKeyboard()
        {
            var imm = CurrentActivity.GetSystemService(global::Android.Content.Context.InputMethodService) as global::Android.Views.InputMethods.InputMethodManager;
            if (!imm.IsDisposed())
            {
                var root = ContentView;

                if (!root.IsDestroyed())
                    imm.HideSoftInputFromWindow(root.WindowToken, global::Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
            }
        }

        /// <summary>
        /// ToggleSoftInput toggles, so it shows the keyboard when hidden and hides it when shown.
        /// </summary>
        internal static void ShowKeyboard()
        {
            var activity = Runtime.ApplicationInstance == null ? null : Runtime.ApplicationInstance.CurrentActivity;
            if (activity.IsDisposed()) return;
            var imm = activity.GetSystemService(global::Android.Content.Context.InputMethodService) as global::Android.Views.InputMethods.InputMethodManager;
            if (!imm.IsDisposed())
                imm.ToggleSoftInput(global::Android.Views.InputMethods.ShowFlags.Forced, global::Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
        }

        /// <summary>
        /// Reads and writes the KeepScreenOn flag of the current activity's window.
        /// </summary>
        public static bool KeepScreenOn
        {
            get
            {
                return Window.Attributes.Flags.HasFlag(global::Android.Views.WindowManagerFlags.KeepScreenOn);
            }
            set
            {
                if (value)
                    Window.AddFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn);
                else
                    Window.ClearFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn);
            }
        }

        internal static bool FullScreen
        {
            get
            {
                return Window.Attributes.Flags.HasFlag(global::Android.Views.WindowManagerFlags.Fullscreen);
            }
            set
            {
                if (value)
                    Window.AddFlags(global::Android.Views.WindowManagerFlags.Fullscreen);
                else
                    Window.ClearFlags(global::Android.Views.WindowManagerFlags.Fullscreen);

                // From API level 14 the decor view's status bar visibility is switched to match as
                // well.
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 14)
                    Window.DecorView.SystemUiVisibility = value ? global::Android.Views.StatusBarVisibility.Hidden : global::Android.Views.StatusBarVisibility.Visible;
            }
        }

        /// <summary>
        /// Rotation counts as allowed unless the activity is locked to Portrait or Landscape.
        /// Setting false locks to portrait; true restores Unspecified.
        /// </summary>
        internal static bool AllowRotation
        {
            get
            {
                var orientation = Runtime.ApplicationInstance.CurrentActivity.RequestedOrientation;
                return orientation != global::Android.Content.PM.ScreenOrientation.Portrait && orientation != global::Android.Content.PM.ScreenOrientation.Landscape;
            }
            set
            {
                Runtime.ApplicationInstance.CurrentActivity.RequestedOrientation = value ? global::Android.Content.PM.ScreenOrientation.Unspecified : global::Android.Content.PM.ScreenOrientation.Portrait;
            }
        }

        /// <summary>
        /// Up to five visible top-level items with the AppInfo widget excluded, ordered by Order
        /// and then by Caption.
        /// </summary>
        internal static ApplicationItem[] GetBottomNavigationItems(ApplicationInfo app)
        {
            return app.Items.Where(i => i.Visible && i.Widget != "AppInfo").OrderBy(x => x.Order).ThenBy(x => x.Caption).Take(5).ToArray();
        }

        /// <summary>
        /// Creates a child of the AppInfo item that hosts the settings screen, stamps it with the
        /// settings widget id and starts it.
        /// </summary>
        internal static void OpenSettings()
        {
            var item = AppData.MitaDex.DreamApp.Items
               .FirstOrDefault(i => i.Widget == "AppInfo")
               .CreateChild(L.S["Settings"], typeof(SettingsViewControllerNew));
            item.WidgetId = Environment.Widgets.Settings.ToString();
            StartActivity(item);
        }

        internal static event Func<bool> OnBackPressedAction;

        /// <summary>
        /// Invokes every OnBackPressedAction handler and reports whether any returned true. ToList
        /// forces all of them to run rather than stopping at the first true. Example: handlers
        /// returning false, true, false all run, and the result is true.
        /// </summary>
        internal static bool CustomBackPressedAction()
        {
            if (OnBackPressedAction == null)
                return false;

            return OnBackPressedAction.GetInvocationList().Cast<Func<bool>>().Select(action => action()).ToList().Any(ret => ret);
        }

        /// <summary>
        /// Raises OnNavigationGesturesChanged only on an actual change.
        /// </summary>
        internal static bool NavigationGesturesEnabled
        {
            get
            {
                return _navigationGesturesEnabled;
            }
            set
            {
                if (_navigationGesturesEnabled != value)
                {
                    _navigationGesturesEnabled = value;
                    OnNavigationGesturesChanged.Dispatch(value);
                }
            }
        }
        #endregion

        #region Configuration Changes
        internal static event EventHandler<ConfigurationChangedEventArgs> OnConfigurationChanged;
        /// <summary>
        /// Forwards a configuration change to OnConfigurationChanged with the activity as sender.
        /// </summary>
        internal static void ConfigurationChanged(global::Android.App.Activity activity, global::Android.Content.Res.Configuration newConfig)
        {
            OnConfigurationChanged.Dispatch(activity, () => new ConfigurationChangedEventArgs(newConfig));
        }

        internal class ConfigurationChangedEventArgs : EventArgs
        {
            internal global::Android.Content.Res.Configuration NewConfig { get; private set; }

            internal ConfigurationChangedEventArgs(global::Android.Content.Res.Configuration newConfig)
            {
                this.NewConfig = newConfig;
            }
        }
        #endregion

        #region Missing CL functionality
        /// <summary>
        /// Creates the references registry before any other static member can use it.
        /// </summary>
        static UIManager()
        {
            references = new Dictionary<Guid, WeakReference>();
        }

        /// <summary>
        /// Refreshing needs a current item and a loaded, non-empty app, and is blocked while
        /// RuntimeBase.Base.Launching is non-empty.
        /// </summary>
        private static bool CanRefresh
        {
            get
            {
                if (AppData.CurrentItem == null || AppData.MitaDex == null || AppData.MitaDex.DreamApp == null) return false;
                if (AppData.MitaDex.DreamApp == ApplicationInfo.Empty) return false;
                if (!string.IsNullOrEmpty(RuntimeBase.Base.Launching)) return false;
                return true;
            }
        }
        #endregion

        #region FF Quick Stubs
        internal static void NavigateToDesignWidget(Guid fromItem, bool doTransition = false)
        {
            _ = Runtime.Instance.SingleAppMode;
        }

        /// <summary>
        /// Rebuilds item through RefreshChild.
        /// </summary>
        internal static void Refresh(ApplicationItem item)
        {
            RefreshChild(item);
        }

        internal static void HideDetailView()
        {
        }

        internal static void ShowDetailView(Guid applicationItemId)
        {
        }

        internal static void ShowDetailTransitionInDesignWidget(int transition)
        {
        }
        #endregion

        #region Navigation

        /// <summary>
        /// A destination that does not parse as a Guid is treated as a block URL. Guid.Empty is
        /// ignored; any other Guid navigates without force.
        /// </summary>
        internal static void NavigateTo(string destination)
        {
            var target = Guid.Empty;
            // regular
            if (!Guid.TryParse(destination, out target))
                NavigateToBlockUrl(destination);
            else if (Guid.Empty != target)
                Execute(() => NavigateTo(target, false, false));
        }

        /// <summary>
        /// Navigation to the current item is skipped unless forceAndRebuild is set. Note that force
        /// defaults to true here but to false in the start/destination overload.
        /// </summary>
        internal static void NavigateTo(Guid destination, bool force = true, bool forceAndRebuild = false)
        {
            if (destination == AppData.CurrentItem.Id && !forceAndRebuild)
                return;

            Execute(() => NavigateTo(AppData.CurrentItem.Id, destination, force, forceAndRebuild));
        }

        /// <summary>
        /// Destination of the last navigation started; changes are logged under LiveView.
        /// </summary>
        internal static Guid LastDestinationOfNavigation
        {
            get
            {
                return lastDestination;
            }
            set
            {
                if (value != lastDestination)
                {
                    Log.InfoWithCategory("LiveView", "LastDestination {0}->{1}", lastDestination, value);
                }
                lastDestination = value;
            }
        }

        /// <summary>
        /// Starts signalled so the first NavigateTo gets in; it admits one navigation at a time and
        /// is set again in NavigateTo's finally.
        /// </summary>
        private static AutoResetEvent navigateToGuard = new AutoResetEvent(true);
        private static Guid lastDestination;

        /// <summary>
        /// A navigation that arrived while another held the guard, kept so it can be replayed
        /// afterwards.
        /// </summary>
        private struct NavigationCommand
        {
            internal Guid Destination { get; set; }

            internal bool Force { get; set; }

            internal bool ForceAndRebuild { get; set; }
        }

        /// <summary>
        /// Only the most recent deferred command is kept; a newer one overwrites it.
        /// </summary>
        private static NavigationCommand? lastUnprocessedCommand = null;

        /// <summary>
        /// Navigates from start to destination across the item tree. It resolves both items and
        /// finds their nearest common ancestor. It lists the items to pop (from start upward) and
        /// to push (from below that ancestor down to the target), then hands both lists to
        /// PerformNavigation. A direct child of start is simply pushed. A call that cannot get the
        /// guard within 100 ms is stored and replayed when the running one ends.
        /// </summary>
        internal static void NavigateTo(Guid start, Guid destination, bool force = false, bool forceAndRebuild = false)
        {
            bool guardAcquired = false;
            try
            {
                if (!navigateToGuard.WaitOne(100))
                {
                    Log.Debug(">>>> Failed to obtain access to the navigateToGuard aborting the process...");
                    lastUnprocessedCommand = new NavigationCommand
                    {
                        Destination = destination,
                        Force = force,
                        ForceAndRebuild = forceAndRebuild
                    };

                    return;
                }
                guardAcquired = true;

                var currentItem = AppData.CurrentItem;
                // No current item, or already there without force: nothing to do, and the guard is
                // still released in finally.
                if (currentItem == null || (currentItem.Id == destination && !force))
                {
                    return;
                }

                LastDestinationOfNavigation = destination;

                var app = AppData.MitaDex.DreamApp;

                var mainMenu = app.MainMenu;
                // An unknown start becomes the main menu. The target is looked up by server id
                // relative to the current item, then by id, and finally the main menu is used.
                var originalStart = app.FindByIdInClient(start, currentItem) ?? mainMenu;
                var targetItem = app.FindFromCurrentItem(item => item.ServerIdWithoutParent.Equals(destination), AppData.CurrentItem) ?? app.FindById(destination) ?? mainMenu;

                // An application-widget item or the visual root is never a navigation end; the
                // main menu is used in its place.
                if (targetItem.WidgetId.DBGuid().Equals(Environment.Widgets.Application))
                    targetItem = mainMenu;
                if (originalStart == app.VisualRoot)
                    originalStart = mainMenu;
                if (targetItem == app.VisualRoot)
                    targetItem = mainMenu;

                // For a target with this widget id, the item in the main menu's tree whose
                // CustomBlockDefinition is the target is used instead, when one exists.
                if (string.Equals(targetItem.WidgetId, "5EA5524A-768F-4341-9AF1-B25AB42F68F0", StringComparison.OrdinalIgnoreCase))
                {
                    var blockItem = app.FindInTree(mainMenu, childItem => childItem.CustomBlockDefinition == targetItem);
                    if (blockItem != null)
                        targetItem = blockItem;
                }

                // Navigation is refused when HasInvalidParents reports such an ancestor.
                if (HasInvalidParents(targetItem))
                {
                    Log.InfoWithCategory("LiveView", "Invalid parent items. Abort");
                    return;
                }

                PerformOSLogic();

                try
                {
                    // With force, when current, start and target share one server id, the target
                    // is rebuilt in place through RefreshChild. Errors here are logged and
                    // navigation continues.
                    if (force | forceAndRebuild)
                    {
                        if ((currentItem.GetServerId() == originalStart.GetServerId()) &&
                            (currentItem.GetServerId() == targetItem.GetServerId()))
                        {
                            Log.TraceWithCategory("liveview", "force current, start and target match serverid -> refreshchild(target)");
                            RefreshChild(targetItem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Info("Cleanup error (try to continue): {0}", ex.ToString());
                }

                // Direct child: a single push on the UI thread, followed by a refresh when
                // forceAndRebuild is set.
                if (targetItem.Parent == originalStart)
                {
                    Log.TraceWithCategory("liveview", "direct child");
                    Execute(() =>
                    {
                        NavigateToChild(targetItem, false);
                        if (forceAndRebuild)
                            Refresh();
                    });

                    return;
                }

                // Build path
                ApplicationItem original = null;

                // Find common parent, to find what to pop & what to push
                var padToPush = new List<ApplicationItem>();
                // padToPush collects the target and each of its view-stack ancestors up to the
                // root, nearest first.
                var padToPop = new List<ApplicationItem>();
                padToPush.Add(targetItem);
                original = targetItem;

                while (original.Parent != null)
                {
                    original = app.FindParentOnViewStack(original);
                    padToPush.Add(original);
                }
                // If start lies on that chain no pops are needed. Otherwise start and its
                // ancestors go into padToPop until one lies on the chain; that one is the common
                // ancestor.
                var indexOfOriginalStart = padToPush.IndexOf(originalStart);

                original = originalStart;
                if (indexOfOriginalStart < 0)
                {
                    padToPop.Add(original);
                    while ((original = original.Parent) != null)
                    {
                        if (padToPush.Contains(original))
                        {
                            indexOfOriginalStart = padToPush.IndexOf(original);
                            break;
                        }
                        padToPop.Add(original);
                    }
                }

                // When no ancestor of start lies on the chain the walk ends at null, and the main
                // menu is used as the start of the pushes.
                if (original == null)
                {
                    original = mainMenu;
                }

                // Cuts the common ancestor and everything above it from padToPush, leaving only
                // items to open. Example: T under B under A under root R, with start S under X
                // under A. padToPush is [T, B, A, R] and padToPop is [S, X], and A sits at index
                // 2. padToPush is cut to [T, B], so S and X are popped, then B and T are pushed.
                if (indexOfOriginalStart < padToPush.Count)
                {
                    if (indexOfOriginalStart < 0)
                    {
                        Log.InfoWithCategory("UI", "Path no longer valid. Abort");
                    }
                    else
                    {
                        try
                        {
                            padToPush.RemoveRange(indexOfOriginalStart, padToPush.Count - indexOfOriginalStart);
                        }
                        catch (IndexOutOfRangeException)
                        {
                            Log.InfoWithCategory("UI", "Path became invalid. Abort.");
                            return;
                        }
                    }
                }

                PerformNavigation(padToPop, padToPush, original, targetItem);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            finally
            {
                Log.InfoWithCategory("LiveView", "Navigation complete.");

                // Set comes before the replay so the replayed call can acquire the guard.
                if (guardAcquired && lastUnprocessedCommand.HasValue)
                {
                    Log.InfoWithCategory("LiveView", "Unprocessed -> Again");
                    var navigationCommand = lastUnprocessedCommand.Value;
                    lastUnprocessedCommand = null;
                    navigateToGuard.Set();
                    NavigateTo(navigationCommand.Destination, navigationCommand.Force, navigationCommand.ForceAndRebuild);
                }
                else if (guardAcquired)
                {
                    navigateToGuard.Set();
                }
            }
        }

        /// <summary>
        /// Resolves url to an item and returns false when none is found. URLs ending in #inject or
        /// #insert start the item directly as an activity; all others go through full path
        /// navigation.
        /// </summary>
        public static bool NavigateToBlockUrl(string url)
        {
            var app = AppData.Services.IApplicationService.CurrentApplication;
            var item = app?.FindByBlockUrl(url);

            if (item == null)
                return false;

            if (!url.EndsWith("#inject", StringComparison.OrdinalIgnoreCase) &&
                !url.EndsWith("#insert", StringComparison.OrdinalIgnoreCase))
            {
                NavigateTo(item.Id);
            }
            else
            {
                StartActivity(item);
            }

            return true;
        }

        /// <summary>
        /// Walks up from item and returns true when some parent has this particular widget id while
        /// the item at that level has children.
        /// </summary>
        private static bool HasInvalidParents(ApplicationItem item)
        {
            while (item.Parent != null)
            {
                if (!string.IsNullOrEmpty(item.Parent.WidgetId) &&
                    item.Parent.WidgetId.Equals("CC3CC6F9-2BAA-4DCC-8890-D0C8785C3998", StringComparison.OrdinalIgnoreCase) &&
                    item.Children.Count > 0)
                {
                    return true;
                }

                item = item.Parent;
            }

            return false;
        }

        /// <summary>
        /// Synchronous form of the pop and push sequence. It pops each item in order, then pushes
        /// from the end of padToPush until destination is reached or the list runs out. It sets the
        /// current item for steps before the destination. Unlike ExecuteNavigation it does not wait
        /// for activations.
        /// </summary>
        private static void PerformNavigationInternal(List<ApplicationItem> padToPop, List<ApplicationItem> padToPush, ApplicationItem start, ApplicationItem destination)
        {
            if (padToPop != null)
                padToPop.ForEach(item =>
                {
                    AppData.CurrentItem = item;
                    PopChild(item, false);
                });
            var original = start;
            var current = start;
            for (int i = padToPush.Count; original != destination && i > 0;)
            {
                current = padToPush[--i];
                NavigateToChild(current, false);

                if (current != destination)
                {
                    AppData.CurrentItem = current;
                }

                original = current;
            }

        }

        /// <summary>
        /// Rebuilds the current screen; see RefreshInternal.
        /// </summary>
        public static void Refresh(PropertyBag updates = null)
        {
            RefreshInternal(updates);
        }

        #endregion

        #region References and Reflection

        /// <summary>
        /// Looks up the widget by item id. If that misses, it follows the REPLACED_BY chain written
        /// by UpdateReference, trying each replacement's id. Example: A was replaced by B, so A's
        /// id misses, REPLACED_BY gives B's id, and B's widget is returned. Guid.Parse throws if a
        /// stored value is not a Guid.
        /// </summary>
        internal static TReference GetReference<TReference>(ApplicationItem item)
        {
            TReference wb = GetReference<TReference>(item.Id);
            if (wb != null)
                return wb;
            while (item != null && item["REPLACED_BY"] != null)
            {
                Guid replacedId = Guid.Parse(item["REPLACED_BY"]);
                wb = GetReference<TReference>(replacedId);
                if (wb != null)
                    return wb;
                item = AppData.MitaDex.DreamApp.Items.FirstOrDefault(i => i.Id == replacedId);
            }
            return default(TReference);
        }
        /// <summary>
        /// Empty or non-Guid ids give default.
        /// </summary>
        internal static TReference GetReference<TReference>(string id) where TReference : new()
        {
            if (string.IsNullOrEmpty(id))
                return default(TReference);

            Guid guid = Guid.Empty;
            if (!Guid.TryParse(id, out guid))
                return default(TReference);

            return GetReference<TReference>(guid);
        }

        /// <summary>
        /// The cast throws InvalidCastException when the widget is not a TReference. Entries whose
        /// target was collected read as absent but stay in the dictionary.
        /// </summary>
        internal static TReference GetReference<TReference>(Guid id)
        {
            if (id == Guid.Empty) return default(TReference);
            lock (references)
            {
                if (!references.ContainsKey(id)) return default(TReference);
                var weakReference = references[id];
                if (weakReference.IsAlive && weakReference.Target != null)
                    return (TReference)weakReference.Target;
            }
            return default(TReference);
        }

        /// <summary>
        /// Moves the widget registration from oldItem's id to newItem's id, and records REPLACED_BY
        /// on oldItem so lookups through the old item still succeed. Nothing happens when either
        /// item or id is missing or no widget is registered under the old id.
        /// </summary>
        internal static void UpdateReference(ApplicationItem oldItem, ApplicationItem newItem)
        {
            if (oldItem == null || newItem == null)
                return;

            Guid idOld = oldItem.Id;
            Guid idNew = newItem.Id;
            if (idOld == Guid.Empty || idNew == Guid.Empty)
                return;

            lock (references)
            {
                if (references.TryGetValue(idOld, out WeakReference wr))
                {
                    oldItem["REPLACED_BY"] = newItem.Id.ToString();
                    references[idNew] = wr;
                    references.Remove(idOld);

                    Log.TraceWithCategory("UI", "Updated reference from {0} to {1}", idOld, idNew);
                }
            }
        }

        /// <summary>
        /// Same move without the REPLACED_BY marker, so lookups through an old item no longer reach
        /// the widget.
        /// </summary>
        [Obsolete("Use: UpdateReference(ApplicationItem oldItem, ApplicationItem newItem)")]
        internal static void UpdateReference(Guid idOld, Guid idNew)
        {
            if (idOld == Guid.Empty) return;
            if (idNew == Guid.Empty) return;
            lock (references)
            {
                if (references.ContainsKey(idOld))
                {
                    references[idNew] = references[idOld];
                    references.Remove(idOld);
                    Log.TraceWithCategory("UI", "Updated reference from {0} to {1}", idOld, idNew);
                }
            }
        }


        /// <summary>
        /// Finds a PopChild(TReference, ApplicationItem, bool) method on the item's controller type
        /// through DataManager.
        /// </summary>
        private static MethodInfo GetCustomPop<TReference>(ApplicationItem item)
        {
            return DataManager.GetMethodWithSignature(
                item.ControllerType,
                "PopChild",
                DataManager.ClassMethods,
                typeof(TReference), typeof(ApplicationItem), typeof(bool)
            );
        }
        /// <summary>
        /// Finds a NavigateTo(TReference, ApplicationItem, bool) method the same way.
        /// </summary>
        private static MethodInfo GetCustomNavigation<TReference>(ApplicationItem item)
        {
            return DataManager.GetMethodWithSignature(
                item.ControllerType,
                "NavigateTo",
                DataManager.ClassMethods,
                typeof(TReference), typeof(ApplicationItem), typeof(bool)
            );
        }

        private static TReference GetViewController<TReference>(ApplicationItem item)
        {
            return GetReference<TReference>(item);
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Renders the item tree from startpunt (default: the visual root) one line per item,
        /// indented one tab per level. Each line holds the id in N format, the widget name or None,
        /// an asterisk for client-only items, and the caption. Example line at depth 1: tab, then
        /// "[&lt;id&gt;,Map*]Stores)".
        /// </summary>
        internal static string VisualTreeToString(ApplicationItem startpunt = null, string prefix = null)
        {
            var parent = startpunt ?? AppData.MitaDex.DreamApp.VisualRoot;

            var results = new List<string>();
            results.Add(string.Format("{4}[{0:N},{1}{2}]{3})", parent.Id, parent.Widget ?? "None", parent.IsClientOnly ? "*" : string.Empty, parent.Caption ?? string.Empty, prefix ?? string.Empty));
            parent.Children.ForEach(child =>
            {
                results.Add(VisualTreeToString(child, (prefix ?? string.Empty) + "\t"));
            });
            return string.Concat(string.Join("\n", results));
        }

        internal static void ForceClose()
        {
            PerformOSLogic();
        }

        private static void PerformOSLogic()
        {

        }

        /// <summary>
        /// Calls PopChildInternal and discards its result.
        /// </summary>
        [Obfuscation(Exclude=true)]
        private static void PopChild(ApplicationItem child, bool animated)
        {
            PopChildInternal(child, animated);
        }

        /// <summary>
        /// On the UI thread, rebuilds the current screen when CanRefresh allows it and the current
        /// item has a registered widget. An IAMUpdateable activity updates in place; otherwise the
        /// item is invalidated, popped and opened again. Errors are logged.
        /// </summary>
        private static void RefreshInternal(PropertyBag updates = null)
        {
            Execute(() =>
            {
                try
                {
                    if (!CanRefresh) return;
                    var currentItem = AppData.CurrentItem;

                    if (references.ContainsKey(currentItem.Id))
                    {
                        if (CurrentActivity is IAMUpdateable au)
                            au.UpdateFromApplicationItem(currentItem);
                        else
                        {
                            currentItem.Invalidate();
                            PopChild(currentItem, false);
                            NavigateToChild(currentItem, false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Info("Refresh errored: {0}", ex.ToString());
                }
            });
        }


        /// <summary>
        /// Rebuilds child by popping and opening it again, but only when its parent's controller
        /// type has no RefreshChild method and the child has a registered widget.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private static void RefreshChild(ApplicationItem child)
        {
            var item = child;
            var customPop = DataManager.GetMethodWithSignature(
                item.Parent.ControllerType,
                "RefreshChild",
                DataManager.ClassMethods
            );

            if (customPop == null)
            {
                Execute(() =>
                {
                    if (references.ContainsKey(item.Id))
                    {
                        PopChild(item, false);
                        NavigateToChild(item, false);
                    }
                });
            }
        }

        /// <summary>
        /// Runs action inline when already on the main looper, so UI-thread callers get synchronous
        /// execution. From other threads it is posted through a live activity's RunOnUiThread or,
        /// without one, scheduled on MainScheduler.
        /// </summary>
        private static void ExecuteInternal(Action action, object context)
        {
            if (global::Android.OS.Looper.MyLooper() == global::Android.OS.Looper.MainLooper)
            {
                action.Dispatch();
            }
            else
            {
                // Begin workaround
                // There is a bug with jitted delegates (without -aot-only) where the params delegate we pass in
                // becomes a monomethod... Which is incompatible with the android method signature that expects
                // the delegate to be a class that implements java java_interface_gen_27.
                try
                {
                    if (context is global::Android.App.Activity activity && !activity.IsDisposed())
                        activity.RunOnUiThread(action);
                    else
                        RunOnUiThreadAsync(action).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Log.Error("Error executing action on Main thread: {0}", ex);
                    // End Workaround
                }
            }
        }

        /// <summary>
        /// Stores the computed plan as the single shared navigation, replacing any running one, and
        /// starts the first step on the UI thread.
        /// </summary>
        private static void PerformNavigation(List<ApplicationItem> padToPop, List<ApplicationItem> padToPush, ApplicationItem start, ApplicationItem end)
        {
            _navigation = new NavigationData()
            {
                PadToPop = padToPop,
                PadToPush = padToPush,
                Start = start,
                Destination = end
            };

            Execute(ExecuteNavigation, global::Android.App.Application.Context);
        }

        /// <summary>
        /// Only platform WebView objects are disposed; other objects are ignored.
        /// </summary>
        private static void ShutdownWebView(object webview)
        {
            if (webview is global::Android.Webkit.WebView wv)
                wv.Dispose();
        }

        /// <summary>
        /// Removes webview from the cache under the lock, taking the first key that holds it. It is
        /// then disposed on the UI thread through Execute.
        /// </summary>
        internal static void KillWebView(object webview)
        {
            if (webview != null)
            {
                lock (WebViewCache)
                {
                    if (WebViewCache.ContainsValue(webview))
                    {
                        string key = WebViewCache.First(kvp => kvp.Value == webview).Key;
                        if (WebViewCache.ContainsKey(key))
                        {
                            WebViewCache.Remove(key);
                            WebViewCacheLastUpdate.Remove(key);
                        }
                    }
                }

                Execute(() => ShutdownWebView(webview));
            }
        }

        /// <summary>
        /// Disposes every parked object that is IDisposable and empties both maps; the lambda
        /// returns true so All visits every entry.
        /// </summary>
        internal static void ClearWebViewCache()
        {
            lock (WebViewCache)
            {
                if (WebViewCache.Count > 0)
                {
                    Log.Trace("Disposing {0} webview(s).", WebViewCache.Count);

                    WebViewCache.All(kvp =>
                    {
                        if (kvp.Value is IDisposable ds)
                            ds.Dispose();
                        return true;
                    });
                    WebViewCache.Clear();
                    WebViewCacheLastUpdate.Clear();
                }
            }
        }

        /// <summary>
        /// Parks webview for later reuse by the same item and content entry. The key is the item's
        /// server id and the active content item's internal id (empty Guid when none), each
        /// formatted with N and joined by "|". Parking the same object again only refreshes its
        /// timestamp. A different object under the same key replaces the old one, which is disposed
        /// after the lock is released.
        /// </summary>
        internal static void ParkWebView(WidgetBase controller, object webview)
        {
            string key = $"{controller.ApplicationItem.ServerId.DBGuid():N}|{(controller.ActiveCMSListContentItem != null ? controller.ActiveCMSListContentItem.AMInternalId : Guid.Empty).DBGuid():N}";
            if ("|".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                // no key
                Log.InfoWithCategory("UI", "Tried parking a webview without a key. abort");
                return;
            }

            object oldWebView = null;
            lock (WebViewCache)
            {
                // Ensure only 32 WebViews max are parked
                // Park this one
                if (WebViewCache.ContainsKey(key))
                {
                    WebViewCacheLastUpdate[key] = DateTime.UtcNow;
                    oldWebView = WebViewCache[key];
                    if (oldWebView != null && webview == oldWebView)
                    {
                        Log.InfoWithCategory("UI", "Webview {0} already in cache (skip)", key);
                        return;
                    }
                    WebViewCache[key] = webview;

                    Log.InfoWithCategory("UI", "Webview {0} added", key);
                }
                else
                {
                    WebViewCache.Add(key, webview);
                    WebViewCacheLastUpdate.Add(key, DateTime.UtcNow);

                    Log.InfoWithCategory("UI", "Webview {0} added (new)", key);
                }

                // Above 32 entries, those beyond the 32 most recently updated are killed; with 33
                // entries the oldest one goes. The lock is reentrant, so KillWebView can take it
                // again here.
                if (WebViewCacheLastUpdate.Count > 32)
                {
                    WebViewCacheLastUpdate
                        .OrderByDescending(kvp => kvp.Value)
                        .Skip(32)
                        .Select(kvp => kvp.Key)
                        .ToList()
                        .ForEach(k => KillWebView(WebViewCache[k]));
                }
            }

            if (oldWebView != null)
            {
                KillWebView(oldWebView);
            }
        }

        /// <summary>
        /// Hands the parked web view for this controller's key back and removes it from the cache,
        /// so the caller now owns it; null when none is parked.
        /// </summary>
        internal static object UnparkWebView(WidgetBase controller)
        {
            string key = $"{controller.ApplicationItem.ServerId.DBGuid():N}|{(controller.ActiveCMSListContentItem != null ? controller.ActiveCMSListContentItem.AMInternalId : Guid.Empty).DBGuid():N}";
            if ("|".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                // no key
                Log.InfoWithCategory("UI", "Tried to unpark webview without valid key");
                return null;
            }

            object webview = null;
            lock (WebViewCache)
            {
                if (WebViewCache.ContainsKey(key))
                {
                    webview = WebViewCache[key];
                    WebViewCache.Remove(key);
                    WebViewCacheLastUpdate.Remove(key);

                    Log.InfoWithCategory("UI", "Webview {0} removed", key);
                }
            }

            return webview;
        }

        /// <summary>
        /// State of one multi-step navigation. PadToPop is consumed from its head and PadToPush
        /// from its tail; Start is where the pops end and Destination is the final item. Current is
        /// the item just reached and Next the item awaited.
        /// </summary>
        private class NavigationData
        {
            public List<ApplicationItem> PadToPop { get; set; }

            public List<ApplicationItem> PadToPush { get; set; }

            public ApplicationItem Start { get; set; }

            public ApplicationItem Destination { get; set; }

            public ApplicationItem Current { get; set; }

            public ApplicationItem Next { get; set; }
        }

        /// <summary>
        /// Wraps an action so exceptions are logged instead of reaching the UI thread's loop; a
        /// null action is logged and skipped.
        /// </summary>
        internal class SafeAction
        {
            public Action Wrapped { get; private set; }

            public SafeAction(Action action)
            {
                Wrapped = action;
            }

            public void Execute()
            {
                if (Wrapped == null)
                {
                    Log.Info("Action was null");
                    return;
                }

                try
                {
                    Wrapped();
                }
                catch (Exception ex)
                {
                    Log.Error("This kills UIThread: {0}", ex.ToString());
                }
            }


        }

        /// <summary>
        /// Raised by WireWidget after registration; StartActivity attaches one-shot handlers here
        /// to learn when its item's widget exists.
        /// </summary>
        internal static event Action<WidgetBase> OnWidgetWired;

        internal static event Action<WidgetBase> OnWidgetUnWired;

        internal static event Action<global::Android.App.Activity> OnActivityWired;

        internal static event Action<global::Android.App.Activity> OnActivityUnWired;

        /// <summary>
        /// Raised by ActivateWidget; ExecuteNavigation subscribes HandleNavigation here while a
        /// step waits.
        /// </summary>
        internal static event Action<ApplicationItem> OnWidgetActivated;

        internal static event Action<ApplicationItem> OnWidgetDeactivated;

        /// <summary>
        /// Runs action on the UI thread with exceptions logged, inline when already there.
        /// </summary>
        internal static void Execute(Action action)
        {
            ExecuteInternal(new Action(new SafeAction(action).Execute), null);
        }

        /// <summary>
        /// context may be an Activity whose RunOnUiThread is used when called from a background
        /// thread.
        /// </summary>
        internal static void Execute(Action action, object context)
        {
            ExecuteInternal(new Action(new SafeAction(action).Execute), context);
        }

        /// <summary>
        /// Always asynchronous: the thread-pool hop means ExecuteInternal runs off the main looper,
        /// so the action is posted even when called from the UI thread.
        /// </summary>
        internal static void ExecuteAsync(Action action)
        {
            System.Threading.ThreadPool
                  .QueueUserWorkItem(_ =>
            {
                ExecuteInternal(new Action(new SafeAction(action).Execute), null);
            });
        }
        #endregion
    }
}

/*
 * Hosts one app screen, described by an ApplicationItem, as a fragment that shows a content view,
 * action bar buttons, an optional script and a busy indicator. OnCreate resolves and inflates the
 * layout and starts the script. OnViewCreated styles the view and builds any template layout.
 * OnShow and OnHide add and remove action bar buttons and fire the script's screen open and close
 * events. Most data lookups go through the ApplicationItem: its properties, its Arguments
 * dictionary and its parents. Nearly every path returns early, or falls back to a default, when
 * that item is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Fragments.Generic;
using Pelvedor.Controls;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Core.Base;
using Pelvedor.Core.Interfaces;
using Pelvedor.Helpers;
using Pelvedor.Scripting;
using Pelvedor.UI;
using Pelvedor.Widgets;
using Pelvedor.Widgets.DataList;
using String = System.String;
using Object = Java.Lang.Object;
using Math = System.Math;
using Bundle = Android.OS.Bundle;
namespace Pelvedor
{
    /// <summary>
    /// Base class of the widgets.
    /// </summary>
    partial class WidgetBase : GenericViewFragment<WidgetBaseView>, IActionBarActivity, ISupportsApplicationItem, IApplyTheme
    {
        /// <summary>
        /// Set by Dispose on its first call.
        /// </summary>
        protected volatile bool disposed;
        #region -- Fields --

        /// <summary>
        /// Indicates if the activity has started or already started (again).
        /// In other words this indicated if this widget is already active or not.
        /// </summary>
        protected bool activityDidStart;

        /// <summary>
        /// Layout resource id that Init inflates as the content view; when zero or negative, Init
        /// tries to resolve it from class attributes first.
        /// </summary>
        protected int bjm;
        /// <summary>
        /// Id of the view inside the inflated layout that Init stores in rootview; when zero or
        /// negative, it is resolved from an AMRootIDAttribute if present.
        /// </summary>
        protected int root;

        [Obsolete("Please use ContentView instead")]
        protected View rootview;

        /// <summary>
        /// Released and cleared in OnDestroyView.
        /// </summary>
        protected View favoriteToggleButtonView;

        /// <summary>
        /// Created lazily on the UI thread by ShowActivityIndicatorInternal and recreated whenever
        /// it has been destroyed.
        /// </summary>
        protected DWBusyView _busyView;

        /// <summary>
        /// The the activity indicator is shown (or about to be shown).
        /// </summary>
        protected bool _busyViewShown;

        /// <summary>
        /// Holds content set while the fragment has no view yet; OnCreateView moves it into the
        /// real view and clears it, and FindView searches it until then.
        /// </summary>
        View _contentView;

        /// <summary>
        /// Only ever set to true, by SetupFavoriteButtonInternal; DisplayFavoriteButton draws
        /// nothing while it is false.
        /// </summary>
        bool _showFavoriteButton;

        /// <summary>
        /// Action bar index where the favorite button sat when last removed, so that re-adding puts
        /// it back in the same slot.
        /// </summary>
        int _posFavoriteButton;
        int _posShareButton;

        /// <summary>
        /// Created once by SetupShareButtonInternal and reused so the same action object can later
        /// be removed from the action bar.
        /// </summary>
        DelegateAction _shareAction;
        View _favButton;
        View _shareButton;

        /// <summary>
        /// Makes the script "open" event fire only on the first OnShow of this instance, while
        /// "close" fires on every OnHide.
        /// </summary>
        bool _openScreenEventFired;

        protected volatile object cleanupLock;

        /// <summary>
        /// Cached proxy shared by the ScreenProxy property and the "screen" script variable set in
        /// InitScript.
        /// </summary>
        private Pelvedor.Scripting.ScreenProxy screenProxy;

        private bool skipScreenOnBackNavigation;

        /// <summary>
        /// Created on first access to Actions; the ApplicationItem setter updates it only when it
        /// already exists.
        /// </summary>
        private ActionList actions;

        private ApplicationItem _applicationItem;

        private Regex blockRegex = new Regex("^block://(?<target>.*)", RegexOptions.Compiled);

        #endregion
        #region -- Constants --

        /// <summary>
        /// Key in ApplicationItem.Arguments under which the active list item object is kept.
        /// </summary>
        internal const string CurrentItemArgument = "theCurrentItem";
        internal const string IsSharingEnabledProperty = "IsSharingEnabled";

        internal const string AllowFavoritesProperty = "AllowFavorites";

        internal const string LoginContextProperty = "LoginContext";
        #endregion
        #region -- Lifecycle --

        /// <summary>
        /// Instantiates a new <see cref="WidgetBase" />.
        /// </summary>
        public WidgetBase()
        {
            // Every other constructor chains here, so the lock object exists whatever constructor
            // is used.
            cleanupLock = new object();
        }

        /// <summary>
        /// Instantiates a new <see cref="WidgetBase"/> with a layout and root view id.
        /// </summary>
        /// <param name="layout">The layout identifier.</param>
        /// <param name="root">The root identifier</param>
        protected WidgetBase(int layout, int root)
            : this()
        {
            // A positive layout and root given here make Init skip the attribute-based id lookup.
            bjm = layout;
            this.root = root;
        }

        public WidgetBase(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Without an ApplicationItem the method returns right after base.OnCreate, so no layout,
        /// wiring or script is set up for this instance.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (ApplicationItem == null)
            {
                return;
            }

            try
            {
                // Only top-level fragments ask to be retained; retaining a nested fragment raises
                // IllegalStateException, which is caught and logged below.
                if (ParentFragment == null)
                {
                    RetainInstance = true;
                }
            }
            catch (Java.Lang.IllegalStateException e)
            {
                Log.Debug("Recursive Fragments can't be retained, parent: {0} error: {1}", ParentFragment, e.ToString());
            }
            catch (System.Exception ex)
            {
                Log.Error("Exception retaining WidgetBase instance: {0}", ex.ToString());
            }

            // Makes the device volume keys adjust the media stream while this screen's activity is
            // in front.
            Activity.VolumeControlStream = Stream.Music;

            // Removing before adding keeps a single subscription even if OnCreate runs more than
            // once on a retained instance.
            OnFragmentVisibilityChanged -= HandleVisibilityChanged;
            OnFragmentVisibilityChanged += HandleVisibilityChanged;
            // Order matters: Init inflates the content, WireWidget registers the widget, and
            // InitScript runs last so the script's "init" event can see a wired screen.
            Init();
            UIManager.WireWidget(this);
            InitScript();
        }

        /// <summary>
        /// OnWidgetStart runs at most once per instance, because activityDidStart is set after the
        /// first successful call and nothing shown here clears it; if OnWidgetStart throws, the
        /// flag stays false and the next OnStart retries.
        /// </summary>
        public override void OnStart()
        {
            if (ApplicationItem != null)
            {
                try
                {
                    if (!activityDidStart)
                    {
                        OnWidgetStart();
                        activityDidStart = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Error starting Widget: {0}", ex.ToString());
                }
            }
            else
            {
                Log.Warning("WidgetBase ApplicationItem not set => Abort OnStart");
            }

            base.OnStart();
        }


        /// <summary>
        /// Content set before the view existed (kept in _contentView) is pushed into the newly
        /// created view here; ContentView's setter then goes through SetContent, which now finds a
        /// view available.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            if(_contentView != null)
            {
                ContentView = _contentView;
                _contentView = null;
            }

            return view;
        }

        /// <summary>
        /// Steps run in order: bind layout attributes, the Initialize hook, view flags, background
        /// and top image from the item style, the template layout from AMSetupControls, the
        /// ActivityDidWire hook, the theme, and then the favorite button; base.OnViewCreated runs
        /// only if the view survived all of this.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (view.IsDestroyed())
            {
                return;
            }

            if (ApplicationItem == null)
            {
                Log.Warning("WidgetBase ApplicationItem not set => Abort OnViewCreated");
                return;
            }

            view.BindLayoutAttributes(this);
            Initialize();

            view.DrawingCacheEnabled = true;
            view.MatchParent();

            // Making the root focusable in touch mode lets it take focus away from inner inputs.
            view.Focusable = true;
            view.FocusableInTouchMode = true;

            if (ApplicationItem != null && !View.IsDestroyed())
            {
                View.SetBackground(ApplicationItem.Style);

                // Widgets that implement ICustomTopImage handle their own top image, so the
                // default image and its click handler are skipped for them.
                if (!(this is ICustomTopImage))
                {
                    Action topImageClicked = () =>
                    {
                        // The "topimageurl" property is read when the image is clicked, not when
                        // the handler is created, so later changes to the property take effect.
                        String topimageurl = this["topimageurl"];
                        if (!string.IsNullOrEmpty(topimageurl))
                        {
                            OpenUrl(topimageurl);
                        }
                    };

                    View.SetTopImage(ApplicationItem.GetTopImageUrl(), topImageClicked);
                }

                View.SetContentMargin(ApplicationItem.Style.ContentTopMargin);
            }


            {
                try
                {
                    // A failure while building the template layout is logged, and setup continues
                    // so the screen still gets its theme and favorite button.
                    AMSetupControls();
                }
                catch(Exception)
                {
                    Log.Error("AMSetupControls errored. We will continue.");
                }

            }

            ActivityDidWire();
            ApplyTheme();

            SetupFavoriteButton();

            if (!view.IsDestroyed())
            {
                base.OnViewCreated(view, savedInstanceState);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Tells UIManager which item is now active; OnPause reverses this before calling base.
            UIManager.ActivateWidget(ApplicationItem);
        }

        public override void OnPause()
        {

            UIManager.DeactivateWidget(ApplicationItem);

            base.OnPause();
        }

        public override void OnShow()
        {
            base.OnShow();

            if (ApplicationItem == null)
            {
                Log.Debug("Error showing Widget: ApplicationItem not available");
                return;
            }

            // The content margin is applied again each time the screen is shown, since the style
            // may have changed while hidden.
            View.NotDestroyed(v => v.SetContentMargin(ApplicationItem.Style.ContentTopMargin));
            BackgroundView.NotDestroyed(b => b.ResumeGyro());

            if (!_openScreenEventFired)
            {
                // Fire once
                _openScreenEventFired = true;
                FireScriptEvent("screen", "open");
            }

            // Buttons are added on every show because OnHide removes them, so the shared action
            // bar shows only the buttons of the visible screen.
            AddActions();
        }

        public override void OnHide()
        {
            // Pending image downloads are cancelled so a hidden screen doesn't keep loading
            // images.
            if (Runtime.ApplicationInstance != null && Runtime.ApplicationInstance.ImageCache != null)
            {
                Runtime.ApplicationInstance.ImageCache.CancelPending();
            }

            UIManager.HideKeyboard();

            RemoveActions();

            base.OnHide();

            BackgroundView.NotDestroyed(b => b.PauseGyro());

            // Leaves the Screen action scope before the script's "close" event fires.
            ActionsController.LeaveScope(ActionScope.Screen);

            FireScriptEvent("screen", "close");
        }

        /// <summary>
        /// Does nothing when the host activity gives no action bar; otherwise each named action
        /// button is removed and then added again, so repeated shows never leave duplicate buttons.
        /// </summary>
        protected void AddActions()
        {
            if (AMActionBar.IsDestroyed())
            {
                return;
            }

            if (Actions.Actions != null && Actions.Actions.Count() > 0)
            {
                foreach (var action in Actions.Actions)
                {
                    AMActionBar.RemoveButton(action.DisplayName);
                    AMActionBar.AddButton(action.DisplayName, action.Action);
                }
            }

            DisplayFavoriteButton();
            DisplayShareButton();
        }

        /// <summary>
        /// Mirror of AddActions: removes this screen's action buttons by display name, then the
        /// favorite and share buttons.
        /// </summary>
        private void RemoveActions()
        {
            if (Actions.Actions != null && Actions.Actions.Count() > 0)
            {
                foreach (var action in Actions.Actions)
                {
                    AMActionBar.RemoveButton(action.DisplayName);
                }
            }

            RemoveFavoriteButton();
            RemoveShareButton();
        }

        /// <summary>
        /// Unwires script events before dropping the script, then releases every view reference
        /// held by the fragment, so a retained instance keeps no views from the destroyed view
        /// tree.
        /// </summary>
        public override void OnDestroyView()
        {
            OnFragmentVisibilityChanged -= HandleVisibilityChanged;

            if (Script != null)
            {
                Script.DoUnwireEvents();
                Script = null;
            }

            favoriteToggleButtonView.Destroy();
            favoriteToggleButtonView = null;

            _busyView.Destroy();
            _busyView = null;

            _favButton = null;
            _shareButton = null;

            // The template built by AMSetupControls is disposed here; FindControl returns default
            // until a new template is built.
            if (BaseLayoutTemplate != null)
            {
                BaseLayoutTemplate.Dispose();
                BaseLayoutTemplate = null;
            }

            _contentView.Destroy();
            _contentView = null;

            rootview.Destroy();
            rootview = null;

            _shareAction = null;

            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            // Undoes UIManager.WireWidget from OnCreate.
            UIManager.UnwireWidget(this);

            base.OnDestroy();

        }
        #endregion
        #region -- Methods --

        /// <summary>
        /// Gets the action bar of the activity.
        /// </summary>
        /// <remarks>
        /// Implements IActionBarActivity
        /// </remarks>
        public AMActionBar AMActionBar
        {
            get
            {
                // Null when the host activity does not implement IActionBarActivity, so callers
                // check it with IsDestroyed or NotDestroyed before use.
                return Activity as IActionBarActivity != null ? (Activity as IActionBarActivity).AMActionBar : null;
            }
        }

        /// <summary>
        /// Gets the background fragment.
        /// </summary>
        /// <value>
        /// The background fragment.
        /// </value>
        internal DWBackgroundView BackgroundView
        {
            get
            {
                if (!IsViewAvailable)
                {
                    return null;
                }

                return View.BackgroundView;
            }
        }

        /// <summary>
        /// Gets or sets the header view.
        /// </summary>
        /// <value>
        /// The header view.
        /// </value>
        internal View HeaderView
        {
            get
            {
                if (!IsViewAvailable)
                {
                    return null;
                }

                return View.Header;
            }
            set
            {
                if (IsViewAvailable)
                {
                    View.SetHeader(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the content view.
        /// </summary>
        /// <value>
        /// The content view.
        /// </value>
        internal View ContentView
        {
            get
            {
                // While there is no view, the pending _contentView is returned instead of
                // View.Content.
                var result = IsViewAvailable ? View.Content : _contentView;
                if (result == null)
                {
                    // Ensure there is a content
                    result = SetContent(new FrameLayout(Context));
                }

                return result;
            }

            set
            {
                SetContent(value);
            }
        }

        /// <summary>
        /// Gets the pending intent for a widget.
        /// </summary>
        /// <returns>
        /// The pending intent <see cref="PendingIntent"/>.
        /// </returns>
        internal virtual PendingIntent PendingIntent
        {
            get
            {
                // Falls back to AppData.CurrentItem when this widget has no item. With request
                // code 0 and UpdateCurrent, a matching pending intent that already exists keeps
                // its identity but takes the extras of the new intent.
                return PendingIntent.GetActivity(Context, 0, UIManager.CreateIntent(Context, ApplicationItem ?? AppData.CurrentItem), PendingIntentFlags.UpdateCurrent);
            }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public Context Context
        {
            get
            {
                // Falls back to the application context while the fragment is detached from an
                // activity.
                return Activity ?? Application.Context;
            }
        }

        /// <summary>
        /// Gets or sets the base layout template.
        /// </summary>
        /// <value>
        /// The base layout template.
        /// </value>
        internal LayoutTemplate BaseLayoutTemplate
        {
            get; set;
        }

        /// <summary>
        /// Gets the actions available for the corresponding controller/widget.
        /// </summary>
        /// <value>
        /// The actions.
        /// </value>
        public ActionList Actions
        {
            // Built on first use from the ApplicationItem of that moment; a later item change
            // reaches it through UpdateAppItem in the ApplicationItem setter.
            get
            {
                if (actions == null)
                {
                    actions = new ActionList(ApplicationItem);
                }

                return actions;
            }
        }

        /// <summary>
        /// Gets all actions available for the corresponding controller/widget.
        /// </summary>
        /// <returns>An array of <see cref="ActionList" />.</returns>
        public virtual ActionList[] GetAllActions()
        {
            // Subclasses with more than one action list override this to return all of them.
            return new[] { Actions };
        }

        /// <summary>
        ///   Gets the root of the theme.
        /// </summary>
        /// <value>
        ///   The root of the theme.
        /// </value>
        public Style Theme
        {
            get
            {
                // Reads the item's Style with no null check, so this needs an ApplicationItem.
                return ApplicationItem.Style;
            }
        }

        [ScriptProperty("SkipScreenOnBackNavigation")]
        [Obfuscation(Exclude=true)]
        internal virtual bool SkipScreenOnBackNavigation
        {
            get
            {
                return skipScreenOnBackNavigation;
            }
            set
            {
                skipScreenOnBackNavigation = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.String"/> with the specified key.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        internal string this[string key]
        {
            // Never returns null: a missing item or a missing key both yield an empty string.
            get
            {
                if (!ValidateApplicationItem())
                {
                    return string.Empty;
                }

                return ApplicationItem[key] ?? string.Empty;
            }

            set
            {
                if (ValidateApplicationItem())
                {
                    ApplicationItem[key] = value;
                }
            }
        }

        /// <summary>
        /// Only null or a CMSListContent is accepted; other objects are ignored. The script
        /// "SelectItem" event fires only when the reference actually changes, so selecting the same
        /// item twice fires it once.
        /// </summary>
        internal virtual void UpdateSelectedItem(object item)
        {
            if (item == null || item is CMSListContent)
            {
                if (SelectedItem != item)
                {
                    SelectedItem = item as CMSListContent;

                    if (Script != null)
                    {
                        Script.ExecuteEvent("screen", "SelectItem");
                    }
                }
            }
        }

        [ScriptProperty("SelectedItem")]
        [Obfuscation(Exclude=true)]
        internal CMSListContent SelectedItem
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the first parameter value that is found.
        /// </summary>
        /// <value>
        /// The multiple parameters.
        /// </value>
        /// <param name="keys">The keys.</param>
        /// <returns>A <see cref="string"/> containing the value or <see cref="string.Empty"/>.</returns>
        internal string this[params string[] keys]
        {
            // Returns the value of the first key in the given order that exists among the item's
            // custom properties, matching case-insensitively; for example, with keys
            // "IsSharingEnabled" and "Share", if only "share" is stored, this["Share"] is
            // returned. A call with a single string binds to the single-key indexer instead of
            // this one.
            get
            {
                Arg.NotNull(keys);

                if (!ValidateApplicationItem())
                {
                    return string.Empty;
                }

                var keysCollection = ApplicationItem.CustomProperties.AllKeys;
                if (keysCollection != null)
                {
                    foreach (var key in keys)
                    {
                        if (keysCollection.Contains(key, StringComparer.OrdinalIgnoreCase))
                        {
                            return this[key];
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the active CMSList.
        /// </summary>
        /// <value>
        /// The active CMSList.
        /// </value>
        internal CMSList ActiveCMSList
        {
            // Sources are tried in order: a list object stored under "theCurrentList", then the
            // global CMS data looked up by the Guid in "datalist.activelist", then
            // DataManager.GetCMSList for the item.
            get
            {
                if (!ValidateApplicationItem())
                {
                    return null;
                }

                if (ApplicationItem.Arguments.ContainsKey("theCurrentList"))
                {
                    return ApplicationItem.Arguments["theCurrentList"] as CMSList;
                }

                var cmsData = AppData.MitaDex.DreamApp?.CmsData;
                if (cmsData == null)
                {
                    return null;
                }

                var activeCmsListId = ApplicationItem.GetArgument("datalist.activelist", Guid.Empty);
                // The shared CMS data dictionary is locked so that the key check and the read see
                // the same state.
                lock (cmsData)
                {
                    if (activeCmsListId != Guid.Empty && cmsData.ContainsKey(activeCmsListId))
                    {
                        return cmsData[activeCmsListId];
                    }
                }

                return DataManager.GetCMSList(ApplicationItem);
            }

            set
            {
                if (!ValidateApplicationItem())
                {
                    return;
                }

                // Both the object and its Id are stored, so the getter's first branch finds the
                // object and the Id remains available as an argument.
                ApplicationItem.Arguments["theCurrentList"] = value;
                ApplicationItem.Arguments["datalist.activelist"] = value.Id;
            }
        }

        /// <summary>
        /// Gets or sets the active CMSList item.
        /// </summary>
        /// <value>
        /// The active CMSList item.
        /// </value>
        internal CMSListContent ActiveCMSListContentItem
        {
            // Sources are tried in order: the object stored under CurrentItemArgument, then the id
            // stored as "<list name>.ActiveItemId" in the active list, then the item's DataObject;
            // with no stored id, the global AppData.CurrentCMSListItem is returned.
            get
            {
                if (!ValidateApplicationItem())
                {
                    return AppData.CurrentCMSListItem;
                }

                if (ApplicationItem.Arguments.ContainsKey(CurrentItemArgument))
                {
                    return ApplicationItem.Arguments[CurrentItemArgument] as CMSListContent;
                }

                var cmsList = ActiveCMSList;
                if (cmsList != null)
                {
                    // For a list named "Products", the argument key is "Products.ActiveItemId".
                    var activeCmsListItemParameter = string.Format("{0}.ActiveItemId", ActiveCMSList.Name);
                    var activeCmsListItemId = ApplicationItem.GetArgument(activeCmsListItemParameter, Guid.Empty);

                    if (activeCmsListItemId == Guid.Empty)
                    {
                        return AppData.CurrentCMSListItem;
                    }

                    var item = cmsList.FirstOrDefault<CMSListContent>(listItem => listItem.Id == activeCmsListItemId);
                    if (item == null)
                    {
                        Log.Info("ActiveCMSListContentItem not found, fallback to ApplicationItem.DataObject");
                        item = _applicationItem.DataObject as CMSListContent;
                        if (item == null)
                        {
                            Log.Warning("ActiveCMSListContentItem not found & fallback to ApplicationItem.DataObject returned NULL");

                            // A detail screen that cannot resolve its item navigates back instead
                            // of showing empty content.
                            if (this is DLDetailController)
                            {
                                UIManager.Back(ApplicationItem, null);
                            }
                        }
                    }

                    return item;
                }

                return null;
            }

            set
            {
                // The global current item is updated first, even when the value can't be stored on
                // this screen below.
                AppData.CurrentCMSListItem = value;

                if (ActiveCMSList == null)
                {
                    Log.Warning("Cannot store the active item, because the CMS List is missing");
                    return;
                }

                // Items that don't belong to the active list are not stored.
                if (!ActiveCMSList.Contains(value))
                {
                    Log.Debug("You are trying to store an item that doesn't belong to this list");
                    return;
                }

                ApplicationItem.Arguments[CurrentItemArgument] = value;
                var activeCmsListItemParameter = string.Format("{0}.ActiveItemId", ActiveCMSList.Name);
                ApplicationItem.Arguments[activeCmsListItemParameter] = value.Id;

                // Storing SelectedItem in Parent ApplicationItem
                if(!typeof(DLController).IsAssignableFrom(ApplicationItem.ControllerType))
                {
                    // Store in nearest datalist parent
                    var item = DataManager.FindParentOfControllerType(ApplicationItem, typeof(DLController));
                    // Screens that are not list controllers also write the id to the nearest list
                    // controller ancestor, so that list can find the same item.
                    if(item != null)
                    {
                        item.Arguments[activeCmsListItemParameter] = value.Id;
                    }
                }

                // The favorite button is refreshed because its active or inactive state depends on
                // the new item.
                SetupFavoriteButton();
            }
        }

        internal virtual string LoginContext
        {
            get
            {
                // Sources are tried in order: the "LoginContext" custom property, then the same
                // key in Arguments converted with DBString, then the fixed value "application".
                if (!string.IsNullOrEmpty(this[LoginContextProperty]))
                {
                    return this[LoginContextProperty];
                }

                var context = string.Empty;
                if (ApplicationItem?.Arguments?.ContainsKey(LoginContextProperty) == true)
                {
                    context = MitaDex.Global.DBString(ApplicationItem.Arguments[LoginContextProperty]);
                }

                if (!string.IsNullOrEmpty(context))
                {
                    return context;
                }

                return "application";
            }
        }

        internal virtual bool AllowFavorites
        {
            get
            {
                if (!ValidateApplicationItem())
                {
                    return false;
                }

                // Favorites are allowed only for items with a parent whose controller type carries
                // no DisallowAttribute of kind AllowFavorites; DataManager decides in every other
                // case, and root items never allow them.
                if (ApplicationItem.Parent != null)
                {
                    if (ApplicationItem.Parent.ControllerType != null)
                    {
                        var del = ApplicationItem.Parent.ControllerType.FirstOrDefaultAttribute<DisallowAttribute>();

                        if (del?.Type == DisallowAttribute.Class.AllowFavorites)
                        {
                            return false;
                        }
                    }

                    return DataManager.AllowFavorites(ApplicationItem);
                }

                return false;
            }
        }

        internal virtual bool IsSharingEnabled
        {
            // Sharing is on when either the "IsSharingEnabled" or the "Share" property, whichever
            // is found first, converts to true with DBBool.
            get { return ValidateApplicationItem() && MitaDex.Global.DBBool(this[IsSharingEnabledProperty, "Share"]); }
        }

        internal Pelvedor.Scripting.ScreenProxy ScreenProxy
        {
            get
            {
                // Created on first access unless InitScript has already set it.
                return screenProxy ?? (screenProxy = CreateScreenProxy());
            }
        }

        internal Pelvedor.Scripting.ScriptEngine Script
        {
            // Stays null when the item has no script or script setup failed; every use checks it
            // for null first.
            get; private set;
        }

        internal virtual ServiceProvider ServiceProvider
        {
            get
            {
                if (!ValidateApplicationItem())
                {
                    return null;
                }

                return ServiceProvider.FindServiceProviderForApplicationItem(ApplicationItem);
            }
        }

        /// <summary>
        /// A WidgetLayoutAttribute on the class names a layout file; its text passes through
        /// PrepareWidgetLayout, is parsed, built into the default container, and bound to the
        /// active list item, or to an empty CMSListContent when there is none, so bindings always
        /// get an object.
        /// </summary>
        protected virtual void AMSetupControls()
        {
            try
            {
                var desc = this.FirstOrDefaultAttribute<WidgetLayoutAttribute>();
                if (desc != null)
                {
                    var path = desc.LayoutFile;
                    if (!string.IsNullOrEmpty(path))
                    {
                        var layoutString = LayoutTemplate.LoadTemplateFromFile(path);
                        layoutString = PrepareWidgetLayout(layoutString);

                        var layout = LayoutTemplate.LoadFrom(layoutString);
                        if (layout == null)
                        {
                            Log.Warning("Failed to load the layout definition.");
                            return;
                        }

                        BuildView(layout, null, result =>
                        {
                            if (result != null)
                            {
                                BaseLayoutTemplate = result;
                                BaseLayoutTemplate.DataBind(ActiveCMSListContentItem ?? new CMSListContent());
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug("Error setting up controls {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Hook that lets subclasses rewrite the layout text before it is parsed; this base version
        /// returns it unchanged.
        /// </summary>
        internal virtual string PrepareWidgetLayout(string layout)
        {
            return layout;
        }

        internal virtual Pelvedor.Scripting.ScreenProxy CreateScreenProxy()
        {
            return new Scripting.ScreenProxy(this);
        }

        internal virtual Scope CreateScriptScope()
        {
            return new ScreenScope(null, this);
        }

        /// <summary>
        /// Returns default(TDataSource) when there is no item, when no data source matches, or when
        /// the lookup throws; the errors go through the overridable HandleError methods.
        /// </summary>
        protected virtual TDataSource FindDataSource<TDataSource>()
        {
            if (ApplicationItem == null)
            {
                return default(TDataSource);
            }

            try
            {
                var dataSource = DataConnectors.GetDataSource<TDataSource>(ApplicationItem.Widget, this.ApplicationItem);
                if (dataSource == null)
                {
                    HandleError(
                        "The requested datasource of type '{0}' could not be found for widget '{1}' with datasource '{2}'.",
                        typeof(TDataSource).FullName,              // Contract
                        ApplicationItem.Widget,  // Usercontrol Name
                        this["datasource"]                        // Datsource Name
                    );

                    return default(TDataSource);
                }

                return dataSource;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }

            return default(TDataSource);
        }

        /// <summary>
        /// Works only after AMSetupControls or RenderTemplate has set BaseLayoutTemplate; before
        /// that it logs and returns default.
        /// </summary>
        protected TControlType FindControl<TControlType>(string controlName)
        {
            if (BaseLayoutTemplate == null)
            {
                Log.Debug("There isn't an active template available.");
                return default(TControlType);
            }

            return BaseLayoutTemplate.FindControl<TControlType>(controlName);
        }

        /// <summary>
        /// Walks up the parent chain while items are client-only and returns the first one that
        /// isn't, or the topmost item when a client-only item has no parent.
        /// </summary>
        protected ApplicationItem FindServerItem(ApplicationItem current)
        {
            Arg.NotNull("current", current);

            var item = current;
            if (item.IsClientOnly && item.Parent != null)
            {
                return FindServerItem(item.Parent);
            }

            return item;
        }

        /// <summary>
        /// Script errors are logged and swallowed, so a failing script handler never breaks the
        /// lifecycle method that fired the event.
        /// </summary>
        internal void FireScriptEvent(string scopeName, string eventName, Action callback = null)
        {
            if (Script != null)
            {
                try
                {
                    this.Script.ExecuteEvent(scopeName, eventName, callback);
                }
                catch (Exception ex)
                {
                    Log.Debug("[Script] Failed to execute event: '{0}'", ex.ToString());
                }
            }
        }

        protected virtual void HandleError(Exception ex)
        {
            Log.Error(ex);
        }

        protected virtual void HandleError(string frmt, params object[] arguments)
        {
            Log.Error(frmt, arguments);
        }

        [Obfuscation(Exclude=true)]
        internal void HideActivityIndicator()
        {
            HideActivityIndicatorInternal();
        }

        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Runs only when the item carries script text. The engine parses it, gets the "screen"
        /// variable, and receives the "init" event; any failure is logged and leaves Script null or
        /// partly set up.
        /// </summary>
        protected virtual void InitScript()
        {
            if (ApplicationItem == null || string.IsNullOrEmpty(ApplicationItem.Script))
            {
                return;
            }

            try
            {
                Script = new ScriptEngine(CreateScriptScope());
                Script.ParseScript(ApplicationItem.Script);

                // The proxy is assigned to the field here so the ScreenProxy property later
                // returns this same instance.
                Script.AddVariable("screen", (screenProxy = CreateScreenProxy())); 

                FireScriptEvent("screen", "init");
            }
            catch (Exception exc)
            {
                Log.Warning("WidgetBase: Script initialization failed: {0}", exc.ToString());
            }
        }

        internal virtual void RenderTemplate(string template, object containerView, Action<LayoutTemplate> onResult)
        {
            Arg.NotNullOrWhiteSpace("template", template);
            Arg.NotNull("containerView", containerView);

            // A no-op callback replaces null, because BuildView logs and stops when it gets no
            // callback.
            if (onResult == null)
            {
                onResult = result => { };
            }

            var def = LayoutTemplate.LoadDefinition(template);
            if (def != null)
            {
                BuildView(def, containerView, onResult);
            }
        }

        /// <summary>
        /// Shares this widget instance as social media content.
        /// </summary>
        internal virtual void Share()
        {
        }
        
        [Obfuscation(Exclude=true)]
        internal void ShowActivityIndicator(object viewTarget = null)
        {
            ShowActivityIndicatorInternal(viewTarget);
        }

        internal virtual void ShowChild(ApplicationItem child, bool animated = true)
        {
            Arg.NotNull("child", child);
            StartChild(child, animated);
        }

        internal virtual void ShowLink(string url)
        {
            OpenUrl(url);
        }

        internal virtual void ShowMessage(string title, string message, string[] buttons = null, Action<int> buttonClickHandler = null)
        {
            // Without custom buttons, the alert shows one localized "Ok" button.
            AppData.Services.IUIService.ShowAlertMessage(title, message, buttons ?? new[] { L.S["Ok"] }, buttonClickHandler, false);
        }

        /// <summary>
        /// Flips the favorite flag of the active list item, then redraws the button so its icon
        /// matches the new state.
        /// </summary>
        protected virtual void UpdateFavoriteStatus()
        {
            var item = ActiveCMSListContentItem;
            if (item != null)
            {
                item.IsFavorite = !item.IsFavorite;
            }

            SetupFavoriteButton();
        }

        protected virtual void UpdateFavoriteButton()
        {
            SetupFavoriteButton();
        }

        /// <summary>
        /// Many members call this first and return a default when it fails; a missing item is
        /// logged at Info level, not treated as an error.
        /// </summary>
        internal virtual bool ValidateApplicationItem()
        {
            if (ApplicationItem == null)
            {
                Log.Info("ApplictionItem is NULL while using the basewidget. Although this is not prohibited, it is highly inadvisable.");
                return false;
            }

            return true;
        }

        internal void AddView(View view)
        {
            Arg.NotNull("view", view);

            // Views are added to the content view; the ContentView getter creates a FrameLayout
            // when none exists, so this fails only if the content is not a ViewGroup.
            var contentAsViewGroup = ContentView as ViewGroup;
            if (contentAsViewGroup != null)
            {
                contentAsViewGroup.AddView(view);
            }
            else
            {
                Log.Debug("Could not add the view because there is no active ViewGroup");
            }
        }

        internal void AddView(View view, int index)
        {
            Arg.NotNull("view", view);

            var contentAsViewGroup = ContentView as ViewGroup;
            if (contentAsViewGroup != null)
            {
                contentAsViewGroup.AddView(view, index);
            }
            else
            {
                Log.Debug("Could not add the view because there is no active ViewGroup");
            }
        }

        internal void AddView(View view, ViewGroup.LayoutParams layoutParameters)
        {
            Arg.NotNull("view", view);
            Arg.NotNull("layoutParameters", layoutParameters);

            var contentAsViewGroup = ContentView as ViewGroup;
            if (contentAsViewGroup != null)
            {
                contentAsViewGroup.AddView(view, layoutParameters);
            }
            else
            {
                Log.Debug("Could not add the view because there is no active ViewGroup");
            }
        }

        void ApplyThemeInternal()
        {
        }

        /// <summary>
        /// With no container given, the scroll view found by resource id is used and emptied first,
        /// so a rebuild replaces earlier content. A non-View container falls back to rootview, and
        /// when no usable host exists the callback receives null.
        /// </summary>
        void BuildView(LayoutDefinition layoutDefinition, object containerView, Action<LayoutTemplate> resultCallback)
        {
            if (resultCallback == null)
            {
                Log.Error("No callback defined so the result view cannot be set...");
                return;
            }

            // Allways clear scollview container
            if (containerView == null)
            {
                containerView = this.FindView<ScrollView>(Resource.Id.btnFB_7f08015f);
            }

            // Find the scrollview as containerview if possible
            if (containerView is ScrollView scrollView && !scrollView.IsDestroyed())
            {
                scrollView.RemoveAllViews();
            }

            // Ensure an accessible container
            var root = containerView as View ?? rootview;
            if (root.IsDestroyed())
            {
                Log.Debug("No hosting view available the template cannot be build.");
                resultCallback(null);
                return;
            }

            var layoutTemplate = LayoutManager.BuildView(layoutDefinition, Context, root, ApplicationItem.Style, this);
            resultCallback(layoutTemplate);
        }

        [Obfuscation(Exclude=true)]
        void HideActivityIndicatorInternal()
        {
            // The flag is cleared right away, and the posted UI action checks it again, so a show
            // request that arrives before the action runs keeps the indicator visible.
            if (!_busyViewShown)
            {
                return;
            }

            _busyViewShown = false;

            UIManager.Execute(() =>
            {
                if (_busyViewShown)
                    return;

                _busyView.NotDestroyed(b =>
                {
                    b.Hide(true);
                });
            });
        }

        void OpenUrl(String url)
        {
            Arg.NotNullOrWhiteSpace("url", url);

            if (url.StartsWith("block://", StringComparison.OrdinalIgnoreCase))
            {
                var appInfo = AppData.Services.IApplicationService.CurrentApplication;
                var fullLink = blockRegex.Match(url).Groups["target"].Value;
                if (fullLink.EndsWith("/", StringComparison.OrdinalIgnoreCase))
                {
                    fullLink = fullLink.Remove(fullLink.Length - 1, 1);
                }

                var id = MitaDex.Global.DBGuidNull(fullLink);
                ApplicationItem targetBlock;
                if (id != null)
                {
                    targetBlock = appInfo.FindById((Guid)id);
                }
                else
                {
                    targetBlock = AppData.MitaDex.DreamApp.Items.FirstOrDefault(
                        item => item.IsActive == true && (string.Equals(item.Caption, fullLink, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(item.VariableName, fullLink, StringComparison.OrdinalIgnoreCase)));
                }

                if (targetBlock != null)
                {
                    // Items of this widget id are replaced by the app item whose
                    // CustomBlockDefinition points to them; if none does, the link falls through
                    // to the web view path.
                    if (string.Equals(targetBlock.WidgetId, "5EA5524A-768F-4341-9AF1-B25AB42F68F0", StringComparison.OrdinalIgnoreCase))
                    {
                        targetBlock = appInfo.Items.FirstOrDefault(applicationItem => applicationItem.CustomBlockDefinition == targetBlock);
                    }

                    if (targetBlock != null)
                    {
                        UIManager.StartActivity(targetBlock, null, null);
                        return;
                    }
                }
            }

            var finalTargetUrl = Validation.CreateValidUrl(url);
            // URLs that CreateValidUrl cannot turn into a non-empty string are dropped without
            // notice.
            if(!string.IsNullOrEmpty(finalTargetUrl))
            {
                var child = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(WebViewActivity), true);
                child["__url"] = finalTargetUrl;
                ShowChild(child);
            }
        }

        void SetupFavoriteButton()
        {
            SetupFavoriteButtonInternal();
        }

        protected virtual void SetupFavoriteButtonInternal()
        {
            // Shows the button only when favorites are allowed and an active list item exists;
            // otherwise _showFavoriteButton keeps its old value.
            if (!AllowFavorites)
            {
                return;
            }

            var item = ActiveCMSListContentItem;
            if (item == null)
            {
                return;
            }

            _showFavoriteButton = true;
            DisplayFavoriteButton();
        }

        protected void DisplayFavoriteButton()
        {
            // Works only while the screen is shown and has an action bar. The old button is
            // removed first so the icon is replaced, not duplicated.
            if (!IsShown || AMActionBar.IsDestroyed())
            {
                return;
            }

            RemoveFavoriteButton();

            var item = ActiveCMSListContentItem;
            if (_showFavoriteButton && item != null)
            {
                _favButton = AMActionBar.AddButtonOfType(item.IsFavorite == true ? DWButtonType.FavoriteActive : DWButtonType.FavoriteInactive,
                                                              UpdateFavoriteStatus, size: 34, index: _posFavoriteButton).SetWidth(34.Ios());

                // The info button is removed whenever a favorite button is added.
                AMActionBar.RemoveInfoButton();
            }
        }

        protected void RemoveFavoriteButton()
        {
            // Both favorite button types are removed, and the larger of the two results is kept as
            // the position. For example, if one type reports 3 and the other -1, position 3 is
            // stored; the helper gets the previous position as its fallback.
            if (_favButton != null && IsShown && !AMActionBar.IsDestroyed())
            {
                _posFavoriteButton =
                    SystemExtensions.DefaultIfNegative(Math.Max(AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)),
                                                  _posFavoriteButton);
            }
        }

        void SetupShareButton()
        {
        }

        protected virtual void SetupShareButtonInternal()
        {
            if(!IsSharingEnabled)
            {
                return;
            }

            // The action is created once and reused, so RemoveShareButton can remove the same
            // object later.
            if (_shareAction == null)
            {
                _shareAction = new DelegateAction(Share, 2131165331);
            }

            DisplayShareButton();
        }

        protected virtual void DisplayShareButton()
        {
            if (!IsShown || AMActionBar.IsDestroyed())
            {
                return;
            }

            // Any previous share button is removed first; when sharing has since been disabled, it
            // is not added back.
            RemoveShareButton();

            if (!IsSharingEnabled)
            {
                return;
            }

            if (_shareAction != null)
            {
                _shareButton = AMActionBar.NotDestroyed(a => a.AddAction(_shareAction, _posFavoriteButton));
            }
        }

        protected virtual void RemoveShareButton()
        {
            if (_shareButton != null && IsShown && _shareAction != null && !AMActionBar.IsDestroyed())
            {
                // Only the largest position ever reported is kept, so the field never goes back to
                // a lower index.
                _posShareButton = Math.Max(_posShareButton, AMActionBar.NotDestroyed(a => a.RemoveAction(_shareAction)));
            }
        }

        [Obfuscation(Exclude=true)]
        [Obfuscation(Exclude=true)]
        private void ShowActivityIndicatorInternal(object viewTarget)
        {
            // Nothing happens if the indicator is already flagged as shown, is alive and is
            // attached to a parent.
            if (_busyViewShown && !_busyView.IsDestroyed() && _busyView.Parent != null)
            {
                return;
            }

            _busyViewShown = true;

            UIManager.Execute(() =>
            {
                // The flag is checked again on the UI thread, because HideActivityIndicator may
                // have run after this action was posted.
                if (!_busyViewShown)
                {
                    return;
                }

                if (_busyView.IsDestroyed())
                {
                    _busyView = new DWBusyView(Context);
                }

                // Targets that are not ViewGroups, or are destroyed, fall back to the fragment's
                // view and then to the activity's main window.
                var targetView = viewTarget as ViewGroup;
                if (targetView.IsDestroyed())
                {
                    // Use local set View
                    targetView = (View ?? UIManager.GetMainWindow(Activity));
                }

                // Search after linear layout as parent otherwise indicator could be covered
                while (targetView is LinearLayout && ((targetView = (targetView.GetParent() ?? View ?? UIManager.GetMainWindow(Activity))) != null))
                {
                }

                // A RelativeLayout target centers the indicator with a rule; any other target gets
                // FrameLayout parameters with center gravity.
                var rlLayoutParams = targetView as RelativeLayout;
                if (rlLayoutParams != null)
                {
                    var centerRuleParam = new RelativeLayout.LayoutParams(60.Ios(), 60.Ios());
                    centerRuleParam.AddRule(LayoutRules.CenterInParent);
                    _busyView.LayoutParameters = centerRuleParam;
                }
                else
                {
                    _busyView.LayoutParameters =   new FrameLayout.LayoutParams(60.Ios(), 60.Ios()) { Gravity = GravityFlags.CenterVertical | GravityFlags.CenterHorizontal };
                }

                targetView.NotDestroyed(v =>
                {
                    // The indicator is detached from its old parent first, because Android refuses
                    // to add a view that already has a parent.
                    v.AddView(_busyView.RemoveFromParent());
                    _busyView.Show();
                });
            });
        }

        /// <summary>
        /// Errors from starting the child are handled by HandleError, not thrown; the animated flag
        /// is not passed on to UIManager.
        /// </summary>
        void StartChild(ApplicationItem child, bool animated)
        {
            Arg.NotNull("child", child);

            try
            {
                UIManager.HideKeyboard();

                UIManager.StartActivity(child, Context);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the application item.
        /// </summary>
        /// <value>
        /// The application item.
        /// </value>
        public virtual ApplicationItem ApplicationItem
        {
            get
            {
                return _applicationItem;
            }

            set
            {
                // Only replacing an existing item updates references, the action list and the
                // favorite button; the first assignment from null just stores the value, and
                // assigning the same item does nothing.
                var wasAssigned = _applicationItem != null;

                if (_applicationItem != value)
                {
                    if (_applicationItem != null && value != null)
                    {
                        UIManager.UpdateReference(_applicationItem, value);
                    }

                    _applicationItem = value;
                    if (wasAssigned)
                    {
                        if (actions != null)
                        {
                            actions.UpdateAppItem(value);
                        }
                        SetupFavoriteButton();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the theme.
        /// </summary>
        public virtual void ApplyTheme()
        {
            ApplyThemeInternal();
        }

        /// <summary>
        /// Sets the progress.  Must be between 0 and 100 or an exception is thrown.  If <see cref="percent"/> equals
        /// 0 or 100, the ProgressBar is hidden, else it is shown
        /// </summary>
        /// <param name="percent">The percent.</param>
        internal void SetProgress(int percent)
        {
            // Runs on the UI thread and only while both the fragment view and its progress bar
            // exist; the value is clamped before it is set, so 150 becomes 100.
            UIManager.Execute(() => View
                                        .NotDestroyed(v => v.ProgressBar)
                                        .NotDestroyed(progressbar =>
                                        {
                                            progressbar.SetVisible(percent.IsBetween(0, 100));
                                            progressbar.Progress = percent.Clamp(0, 100);
                            }));
        }

        /// <summary>
        /// Returns the value unchanged. If it is already the view's content, nothing happens. New
        /// values get layout attributes bound; before the view exists they are only stored in
        /// _contentView. Otherwise the old content is detached and destroyed before the new one is
        /// set.
        /// </summary>
        internal View SetContent(View value)
        {
            if (IsViewAvailable && View.Content == value)
            {
                return value;
            }

            if (value != null && _contentView != value)
            {
                AndroidExtensions.BindLayoutAttributes(this, value);
            }

            if (!IsViewAvailable)
            {
                _contentView = value;
                return value;
            };

            if (View.Content != null)
            {
                View.Content.RemoveFromParent();
                View.Content.Destroy();
            }

            View.SetContent(value);

            return value;
        }

        /// <summary>
        /// When the screen becomes visible to the user, it becomes the global current item.
        /// </summary>
        private void HandleVisibilityChanged(object sender, EventArgs e)
        {
            if (UserVisibleHint)
            {
                AppData.CurrentItem = ApplicationItem;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag changes only on the first call, but base.Dispose is called every time.
            if(!disposed)
            {
                disposed = true;
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hook called from OnViewCreated after the controls are set up and before the theme is
        /// applied.
        /// </summary>
        protected virtual void ActivityDidWire()
        {
        }

        /// <summary>
        /// Hook called once from the first OnStart with an ApplicationItem.
        /// </summary>
        protected virtual void OnWidgetStart()
        {
        }

        /// <summary>
        /// AMLayoutAttribute gives the layout id directly; a class with only a
        /// WidgetLayoutAttribute gets a fixed layout id that AMSetupControls fills later; a class
        /// with neither keeps its current value.
        /// </summary>
        private void AutoResolveLayoutId()
        {
            try
            {
                var resolver = this.FirstOrDefaultAttribute<AMLayoutAttribute>();
                if (resolver != null)
                {
                    bjm = resolver.LayoutID;
                }
                else if (this.FirstOrDefaultAttribute<WidgetLayoutAttribute>() != null)
                {
                    bjm = 2131361921;
                }
            }
            catch (Exception ex)
            {
                AndroidExtensions.Debug(ex, "Error resolving Layout ID");
            }
        }

        private void AutoResolveRootViewId()
        {
            try
            {
                var resolver = this.FirstOrDefaultAttribute<AMRootIDAttribute>();

                if (resolver == null)
                {
                    return;
                }

                root = resolver.RootID;
            }
            catch (Exception ex)
            {
                AndroidExtensions.Debug(ex, "Error resolving Root View Id");
            }
        }

        /// <summary>
        /// Returns null when rootview is missing or destroyed; only a missing or wrong-type root
        /// throws, and only when asked to.
        /// </summary>
        internal TRoot GetRootViewAs<TRoot>(bool throwExceptionOnInvalidState = false) where TRoot : View
        {
            var result = rootview as TRoot;
            if (result != null)
            {
                if (result.IsDestroyed())
                {
                    return null;
                }

                return result;
            }

            if (throwExceptionOnInvalidState)
            {
                throw new InvalidCastException(String.Format("Could not cast the Rootview to type '{0}'", typeof(TRoot).FullName));
            }

            return null;
        }

        internal BaseView InflateLayout(int headerLayout, ViewGroup root)
        {
            return InflateLayout(headerLayout, root, attachToRoot: false);
        }

        /// <summary>
        /// The inflater gets the root for layout parameters but always with attachToRoot false, and
        /// the result is wrapped with BaseView.GetInstance.
        /// </summary>
        internal BaseView InflateLayout(int headerLayout, ViewGroup root, bool attachToRoot)
        {
            Arg.GreaterThan("headerLayout", headerLayout, 0);
            Arg.NotNull("root", root);

            LayoutInflater inflator = LayoutInflater.From(Context);
            if (inflator == null)
                return null;
            else
                return BaseView.GetInstance(inflator.Inflate(headerLayout, root, false));
        }

        /// <summary>
        /// Ids are resolved from attributes only when not given to the constructor. When a layout
        /// id exists, its layout becomes the content and rootview is the root-id view inside it, or
        /// the whole content when that id is not found.
        /// </summary>
        protected virtual void Init()
        {
            if (bjm <= 0)
            {
                AutoResolveLayoutId();
            }

            if (root <= 0)
            {
                AutoResolveRootViewId();
            }

            if (bjm != 0)
            {
                SetContentView(bjm);
                rootview = FindView(root) ?? ContentView;
            }
        }

        /// <summary>
        /// Any exception raised by OpenUrl, including one from its argument check, is logged and
        /// turned into false.
        /// </summary>
        internal bool TryOpenUrl(string url)
        {
            try
            {
                OpenUrl(url);
                return true;
            }
            catch (Exception ex)
            {
                ex.Debug();
                return false;
            }
        }

        protected void StartActivity(ApplicationItem obj)
        {
            StartChild(obj, true);
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="title">The title.</param>
        internal void SetTitle(string title)
        {
            AMActionBar.SetTitle(title);
        }

        /// <summary>
        /// Returns null without an item or without a top image URL. Otherwise it takes the existing
        /// header out of the view with a click handler that opens the item's click URL, or creates
        /// a new header when the view is gone, and sets its image.
        /// </summary>
        internal DWImageView CaptureHeaderView()
        {
            if (ApplicationItem == null)
            {
                return null;
            }

            var topImageUrl = ApplicationItem.GetTopImageUrl();
            if (string.IsNullOrEmpty(topImageUrl))
            {
                return null;
            }

            var clickUrl = ApplicationItem.GetTopImageClickUrl();
            Action headerClicked = () =>
            {
                if (!string.IsNullOrEmpty(clickUrl))
                {
                    OpenUrl(clickUrl);
                }
            };

            var header = View.IsDestroyed()
                ? WidgetBaseView.CreateHeader(Context, headerClicked)
                : View.GetHeaderViewAndRemove(true, headerClicked) as DWImageView;

            if (!header.IsDestroyed())
            {
                header.ImageUrl = topImageUrl;
            }

            return header;
        }

        public virtual void Finish()
        {
            UIManager.Pop(ApplicationItem);
        }

        protected Intent Intent
        {
            get
            {
                // Throws if the fragment is not attached, since Activity is then null.
                return Activity.Intent;
            }
        }

        [Obsolete]
        protected void SetContentView(int resourceId)
        {
            // Inflates without a parent and passes the result to SetContent, which stores it as
            // pending content or puts it into the view.
            SetContent(LayoutInflater.From(Context).Inflate(resourceId, null));
        }

        [Obsolete("Re-consider WidgetBase Extension / Use UIManager OnWidgetWired to hook a widget event when te widget is available")]
        protected void SetResult(Result result, Intent intent)
        {
            Activity.SetResult(result, intent);
        }

        [Obsolete("Re-considcer WidgetBase Extension / Use UIManager OnWidgetWired to hook a widget event when te widget is available")]
        protected void SetResult(Result result)
        {
            Activity.SetResult(result);
        }

        protected View FindViewById(int id)
        {
            return FindView<View>(id);
        }

        protected TView FindViewById<TView>(int id) where TView : View
        {
            return FindView<TView>(id);
        }

        /// <summary>
        /// Before the view exists, the search runs in the pending content view and returns null if
        /// there is none.
        /// </summary>
        protected View FindView(int id)
        {
            if (!IsViewAvailable)
            {
                return _contentView.NotDestroyed<View, View>(v => v.FindViewById(id));
            }

            return base.FindView<View>(id);
        }

        protected TView FindView<TView>(int id) where TView : View
        {
            if (!IsViewAvailable)
            {
                return _contentView.NotDestroyed<View, TView>(v => v.FindViewById<TView>(id));
            }

            return base.FindView<TView>(id);
        }
    }
}

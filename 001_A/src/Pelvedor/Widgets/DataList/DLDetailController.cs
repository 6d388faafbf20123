/*
 * Shows one list item as a detail screen. It resolves a layout template from the widget settings,
 * or generates one from the list's visible fields, builds it into the scroll view and binds it to
 * the active content item. OnWidgetStart awaits SetupForm, which builds the layout through
 * EnsureLayout and BuildView, binds the input controls on a background task and then adds optional
 * Add to cart, Route, Share and Save event buttons to a bottom button row. UpdateForm rebinds the
 * data afterwards, either right away or from OnResume, and the _didSetupForm and _didUpdateForm
 * flags keep setup ahead of that update. Layout and settings work mostly runs under cleanupLock,
 * and view changes go to the UI thread through UIManager. The button handlers find fields on the
 * current item, either from the settings or by data type, and turn their values into cart items,
 * navigation, calendar events and share requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.UI;
using MitaDex;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// The two Widget attributes attach this controller to both the LijstDetail and the Screen
    /// widget keys. AMLayout and AMRootID name the DLDetail layout resource and its root view, and
    /// the AMLayoutID attributes below tag properties with view ids from that layout.
    /// </summary>
    [Widget("LijstDetail", 0, "LijstDetail"), Widget("Screen", 0, "screen")]
    [AMLayout(Resource.Layout.DLDetail)]
    [AMRootID(Resource.Id.detailRoot)]
    internal class DLDetailController : WidgetBase, IAMNextPrevious, IAMUpdateable
    {
        /// <summary>
        /// Parameterless constructor; all setup happens in the widget lifecycle methods instead.
        /// </summary>
        public DLDetailController() { }

        /// <summary>
        /// Xamarin.Android constructor taking a JNI handle and its ownership, used when the runtime
        /// creates a managed wrapper for an existing Java object.
        /// </summary>
        protected DLDetailController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        /// <summary>
        /// Optional buttons that the Update*Button methods create in the LinAdditionalButtons row,
        /// or set to null when they remove them. OnDestroyView unhooks and destroys whichever ones
        /// still exist. btnShare may instead point at a button found in the layout.
        /// </summary>
        DWButton btnAddToCart;
        DWButton btnShare;
        DWButton btnNavigateToLocation;
        DWButton btnSaveEvent;

        /// <summary>
        /// Track progress for each start. Setup must succeed before UpdateForm runs, and
        /// _didUpdateForm stops OnResume from binding a second time after OnWidgetStart has already
        /// done so.
        /// </summary>
        protected bool _didUpdateForm;
        protected bool _didSetupForm;

        /// <summary>
        /// Wrapper for a generated layout; {0} receives the per-field containers from
        /// CreateTemplateForField, joined by newlines.
        /// </summary>
        internal const string DefaultDetailTemplate = "<container direction=\"vertical\">  {0}  </container>";
        /// <summary>
        /// Setting keys read through the widget indexer. The values are strings, so boolean
        /// settings are written with ToString and read back with DBBool.
        /// </summary>
        internal const string TemplateProperty = "template";
        internal const string ShareTemplateProperty = "ShareTemplate";
        internal const string ShareImageFieldProperty = "ShareImageField";
        internal const string IsNavigateToLocationEnabledProperty = "IsNavigateToLocationEnabled";
        internal const string IsCheckoutEnabledProperty = "IsCheckoutEnabled";
        internal const string LatitudeFieldProperty = "LatitudeField";
        internal const string LongitudeFieldProperty = "LongitudeField";

        /// <summary>
        /// Host view for the built layout: BuildView clears it and builds into it, and ScrollToTop
        /// scrolls it.
        /// </summary>
        [AMLayoutID(Resource.Id.ScrollView)]
        protected DWScrollView ScrollView { get; set; }

        /// <summary>
        /// Row that holds the generated buttons; its child count decides both the container's
        /// visibility and each button's weight.
        /// </summary>
        [AMLayoutID(Resource.Id.linAdditionalButtons)]
        LinearLayout LinAdditionalButtons { get; set; }

        /// <summary>
        /// Wrapper around the button row. It is hidden when the row is empty and gets a translucent
        /// background in OnWidgetStart.
        /// </summary>
        [AMLayoutID(Resource.Id.linAdditionalButtonsContainer)]
        LinearLayout LinAdditionalButtonsContainer { get; set; }

        /// <summary>
        /// The built layout and the template text it was built from; EnsureLayout compares the
        /// resolved template with this text to skip rebuilding.
        /// </summary>
        protected LayoutTemplate layout;
        protected string template;

        /// <summary>
        /// Lazily created snapshot of the parent data source's ungrouped rows, used for navigation
        /// and by GetBestDefaultField.
        /// </summary>
        ReadOnlyCollection<CMSListContent> collection;
        /// <summary>
        /// Cached parsed share template. GetImageFromShareTemplate and UpdateFromApplicationItem
        /// clear it so that the next ShareTemplate read parses the text again.
        /// </summary>
        TextTemplate shareTemplate;
        /// <summary>
        /// Matches a self-closing img tag whose double-quoted src is made only of letters, digits,
        /// colons, slashes, dots and underscores, and captures that src as url. A src with any
        /// other character, such as a query string, does not match.
        /// </summary>
        static System.Text.RegularExpressions.Regex imgSrcRegex = new System.Text.RegularExpressions.Regex("\\<img src=\"(?<url>([a-zA-Z0-9:/._]+))\" />");

        /// <summary>
        /// When set, EnsureLayout calls InitScript after building a layout; CreateScriptScope
        /// clears it.
        /// </summary>
        bool shouldInitScript;
        /// <summary>
        /// Set by EnsureLayout when the template text contains shareButton in any case. The share
        /// button is then looked up in the layout by customShareButtonIdentifier instead of being
        /// created in the button row.
        /// </summary>
        bool hasCustomShareButton;
        string customShareButtonIdentifier;

        /// <summary>
        /// The method is async void, so exceptions after the first await cannot reach the caller;
        /// the try block catches and logs setup failures itself.
        /// </summary>
        protected override async void OnWidgetStart()
        {
            base.OnWidgetStart();


            // The flags are reset on each start, so a restarted widget sets up and binds again.
            _didSetupForm = false;
            _didUpdateForm = false;
            // A null task means no layout could be built, because SetupForm returns null in that
            // case instead of a task.
            var task = SetupForm();
            if (task != null)
            {
                try
                {
                    // Must await setup form first because it is often required for updating.
                    await task;
                    _didSetupForm = true;

                    // If the widget is not resumed yet when setup finishes, binding waits for
                    // OnResume, which checks these same flags.
                    if (IsResumed)
                    {
                        _didUpdateForm = true;
                        UpdateForm();
                    }
                }
                catch (Exception ex)
                {
                    // Leaving _didSetupForm false keeps OnResume from calling UpdateForm on a form
                    // that failed to set up.
                    _didSetupForm = false;
                    Log.Debug("DetailController.OnWidgetStart; Error setting up form: {0}", ex.ToString());
                }
            }
            else
            {
                // Without a task there is nothing to wait for, so setup counts as done and
                // OnResume performs the first UpdateForm.
                _didSetupForm = true;
                _didUpdateForm = false;
            }

            // The container background uses the style's BackgroundColor at 80 percent alpha, and
            // the separator uses the subscript color at 50 percent. NotDestroyed skips views that
            // have already been torn down.
            AndroidExtensions.NotDestroyed(LinAdditionalButtonsContainer, v => v.SetBackgroundColor(ColorUtil.FromAlpha(ApplicationItem.Style.Colors["BackgroundColor"], 0.8f)));
            using (var v = FindViewById<View>(Resource.Id.viewSeparator))
            {
                AndroidExtensions.NotDestroyed(v, vv => vv.SetBackgroundColor(ColorUtil.FromAlpha(ApplicationItem.Style.SubscriptColor, 0.5f)));
            }
        }
        /// <summary>
        /// Runs the deferred first bind when OnWidgetStart finished setup while the widget was not
        /// yet resumed. The flag is set before UpdateForm, so the bind happens only once.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (_didSetupForm && !_didUpdateForm)
            {
                _didUpdateForm = true;
                UpdateForm();
            }
        }
        /// <summary>
        /// The analytics start and stop marks pair with the widget being shown and hidden.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();

            PulseAnalyticsStart();
        }
        public override void OnHide()
        {
            base.OnHide();

            PulseAnalyticsStop();
        }
        /// <summary>
        /// Each created button is unhooked from its click handler and destroyed before the base
        /// tears down the view. A share button taken from the layout is skipped here because this
        /// controller did not create it.
        /// </summary>
        public override void OnDestroyView()
        {
            if (!hasCustomShareButton)
            {
                AndroidExtensions.NotDestroyed(btnShare, b =>
                {
                    b.OnClick -= HandleShareButtonClicked;
                    AndroidExtensions.Destroy(b);
                });
            }

            AndroidExtensions.NotDestroyed(btnAddToCart, b =>
            {
                b.OnClick -= HandleAddToCartButtonClicked;
                AndroidExtensions.Destroy(b);
            });

            AndroidExtensions.NotDestroyed(btnNavigateToLocation, b =>
            {
                b.OnClick -= HandleNavigateToLocationButtonClicked;
                AndroidExtensions.Destroy(b);
            });

            AndroidExtensions.NotDestroyed(btnSaveEvent, b =>
            {
                b.OnClick -= HandleSaveEventButtonClicked;
                AndroidExtensions.Destroy(b);
            });

            base.OnDestroyView();
        }

        /// <summary>
        /// The click handlers only forward to the virtual actions, so subclasses change the
        /// behaviour while the same handler instances stay removable in OnDestroyView.
        /// </summary>
        void HandleAddToCartButtonClicked(object sender, EventArgs e)
        {
            AddToCart();
        }
        void HandleShareButtonClicked(object sender, EventArgs e)
        {
            Share();
        }
        void HandleNavigateToLocationButtonClicked(object sender, EventArgs e)
        {
            NavigateToLocation();
        }
        void HandleSaveEventButtonClicked(object sender, EventArgs e)
        {
            SaveEvent();
        }

    /// <summary>
    /// Hides the button wrapper when the row has no children and shows it otherwise; it is called
    /// after each button removal. Nothing happens when the wrapper view is already destroyed.
    /// </summary>
    private void HideButtonContainerWhenEmpty()
    {
        if (AndroidExtensions.IsDestroyed(LinAdditionalButtonsContainer))
        {
            return;
        }

        if (LinAdditionalButtons.ChildCount == 0)
        {
            LinAdditionalButtonsContainer.Visibility = ViewStates.Gone;
        }
        else
        {
            LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
        }
    }

    /// <summary>
    /// Gives every button in a visible, non-empty row the same weight: 1 divided by the number of
    /// buttons, capped at 0.5. With 1 or 2 buttons each gets 0.5, with 3 each gets about 0.333, and
    /// with 4 each gets 0.25. This replaces the weight of 1 set when a button is created.
    /// </summary>
    private void UpdateButtonsWeight()
    {
        AndroidExtensions.NotDestroyed(LinAdditionalButtons, container =>
        {
            if (container.Visibility == ViewStates.Visible && container.ChildCount > 0)
            {
                var weight = Math.Min(0.5f, 1f / container.ChildCount);
                AndroidExtensions.ForEachChild<DWButton>(container, b => AndroidExtensions.SetWeight(b, weight));
            }
        });
    }

    /// <summary>
    /// Overridden with an empty body; UpdateShareButton sets up the share button during SetupForm
    /// instead.
    /// </summary>
    protected override void SetupShareButtonInternal()
    {
    }

    /// <summary>
    /// Returns the sibling rows only when the parent is a data list; otherwise, or when there is no
    /// parent data source, it returns null. The collection is built once under cleanupLock from
    /// UnGroupedResult, or as an empty list when that is null, and later reads reuse it.
    /// </summary>
    public virtual IList CurrentCollection
    {
        get
        {
            if (IsValidForDataListNavigation())
            {
                lock (cleanupLock)
                {
                    var dataContainer = this.ApplicationItem.GetParentDataSource();
                    if (dataContainer != null)
                    {
                        if (collection == null)
                        {
                            if (dataContainer.UnGroupedResult != null)
                            {
                                collection = new ReadOnlyCollection<CMSListContent>(dataContainer.UnGroupedResult);
                            }
                            else
                            {
                                collection = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
                            }
                        }

                        if (collection != null)
                        {
                            return collection;
                        }
                    }
                }
            }

            return null;
        }
    }
    /// <summary>
    /// The item being shown, which is the widget's active content item; it may be null.
    /// </summary>
    public virtual object CurrentItem
    {
        get
        {
            return ActiveCMSListContentItem;
        }
    }

    /// <summary>
    /// When no share template, share image field or share URL field is configured, a default
    /// template is written back into the settings. It is {data:X} for the best default field, so a
    /// field named Title gives {data:Title}, or a localized fixed sentence when no field qualifies.
    /// The parsed TextTemplate is then cached until shareTemplate is cleared.
    /// </summary>
    protected virtual TextTemplate ShareTemplate
    {
        get
        {
            lock (cleanupLock)
            {
                if (string.IsNullOrEmpty(this[ShareTemplateProperty]) && string.IsNullOrEmpty(this[ShareImageFieldProperty]) && string.IsNullOrEmpty(this.ShareUrlField))
                {
                    var bestField = this.GetBestDefaultField();
                    if (bestField != null)
                    {
                        this[ShareTemplateProperty] = string.Format("{{data:{0}}}", bestField.Name);
                    }
                    else
                    {
                        this[ShareTemplateProperty] = L.S["You should really check this out!"];
                    }
                }

                if (shareTemplate == null)
                {
                    shareTemplate = new TextTemplate(this[ShareTemplateProperty]);
                }

                return shareTemplate;
            }
        }
    }
    /// <summary>
    /// When no image field is configured, this getter reads ShareTemplate first so that a default
    /// template exists, then looks for an img tag in the template text. A src it finds is stored as
    /// the image field, and GetImageFromShareTemplate removes the tag from the template.
    /// </summary>
    protected virtual string ShareImageField
    {
        get
        {
            if (string.IsNullOrEmpty(this[ShareImageFieldProperty]))
            {
                // This read is made for its side effect of filling in ShareTemplateProperty; the
                // local value is not used.
                var template = this.ShareTemplate;
                // The template's own text is scanned for an image tag.
                var templateText = this[ShareTemplateProperty] ?? string.Empty;

                var imageFromShareTemplate = GetImageFromShareTemplate(templateText);
                if (!string.IsNullOrEmpty(imageFromShareTemplate))
                {
                    this[ShareImageFieldProperty] = imageFromShareTemplate;
                }
            }

            return this[ShareImageFieldProperty];
        }
        set
        {
            this[ShareImageFieldProperty] = value;
        }
    }
    /// <summary>
    /// Extracts the src of the first matching img tag and rewrites the share template without the
    /// tag. For the text Hi &lt;img src="a.png" /&gt; there, it returns a.png and the template
    /// becomes Hi there once the doubled space is collapsed. If the tag was the whole text, the
    /// template becomes the localized default sentence.
    /// </summary>
    private string GetImageFromShareTemplate(string value)
    {
        System.Text.RegularExpressions.Match match = imgSrcRegex.Match(value);
        if (match.Success)
        {
            var val = match.Groups["url"].Value;
            if (value.Length == match.Groups[0].Length)
            {
                this[ShareTemplateProperty] = L.S["You should really check this out!"];
            }
            else
            {
                this[ShareTemplateProperty] = value.Remove(match.Groups[0].Index, match.Groups[0].Length).Replace("  ", " ");
            }

            // Dropping the cached template makes the next ShareTemplate read parse the rewritten
            // text.
            shareTemplate = null;

            return val;
        }

        // Returns an empty string, not null, when no tag matches, and the caller then leaves the
        // image setting untouched.
        return string.Empty;
    }

    /// <summary>
    /// Name of the field that holds the URL to share; when it is empty, Share falls back to the
    /// first Uri field.
    /// </summary>
    protected virtual string ShareUrlField
    {
        get
        {
            return this["ShareUrlField"];
        }
        set
        {
            this["ShareUrlField"] = value;
        }
    }

    /// <summary>
    /// Sharing needs both the base setting and a share template.
    /// </summary>
    internal override bool IsSharingEnabled
    {
        get
        {
            return base.IsSharingEnabled && this.ShareTemplate != null;
        }
    }
    /// <summary>
    /// Stored as a string setting. SetupNavigateToButton also requires latitude and longitude
    /// fields and a registered location service before it shows the Route button.
    /// </summary>
    internal virtual bool IsNavigateToLocationEnabled
    {
        get
        {
            return this[IsNavigateToLocationEnabledProperty].DBBool();
        }
        set
        {
            this[IsNavigateToLocationEnabledProperty] = value.ToString();
        }
    }
    /// <summary>
    /// When the setting is empty, checkout defaults to enabled exactly when a default price field
    /// exists. In every case the application must also support checkout.
    /// </summary>
    internal virtual bool IsCheckoutEnabled
    {
        get
        {
            // The fallback text is True or False from bool.ToString, and DBBool parses it just
            // like a stored value.
            var fallback = (!string.IsNullOrEmpty(this.GetDefaultPriceFieldPath())).ToString();
            return this[IsCheckoutEnabledProperty].OrWhenNullOrEmpty(fallback).DBBool() && CHOController.CurrentApplicationSupportsCheckout();
        }
        set
        {
            this[IsCheckoutEnabledProperty] = value.ToString();
        }
    }
    /// <summary>
    /// Read only when SetupForm decides whether to show the Save event button, together with
    /// whether the list has a date field.
    /// </summary>
    internal virtual bool IsSaveEventEnabled
    {
        get
        {
            return this["IsSaveEventEnabled"].DBBool();
        }
        set
        {
            this["IsSaveEventEnabled"] = value.ToString();
        }
    }

    /// <summary>
    /// When unset, picks Name if any item in the list has a non-null Name value and Title
    /// otherwise. The choice is written back to the settings, so later reads skip the scan.
    /// </summary>
    internal virtual string CheckoutProductTitleField
    {
        get
        {
            var value = this["Checkout_ProductTitleField"];
            if (string.IsNullOrEmpty(value))
            {
                if (this.ActiveCMSList.Any(item => item.GetValue("Name") != null))
                {
                    value = this["Checkout_ProductTitleField"] = "Name";
                }
                else
                {
                    value = this["Checkout_ProductTitleField"] = "Title";
                }
            }

            return value;
        }
    }
    /// <summary>
    /// Description field for the cart item; it defaults to a field named Description.
    /// </summary>
    internal virtual string CheckoutProductDescriptionField { get { return this["Checkout_ProductDescriptionField"].OrWhenNullOrEmpty("Description"); } }
    /// <summary>
    /// Defaults to the path of the first field whose type is image id or image URL.
    /// </summary>
    internal virtual string CheckoutProductImageField
    {
        get
        {
            return this["Checkout_ProductImageField"].OrWhenNullOrEmpty(this.ActiveCMSList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Environment.DataTypes.ImageId || dataField.DataTypeId == Environment.DataTypes.ImageUrl));
        }
    }
    /// <summary>
    /// Defaults to the path found by GetDefaultPriceFieldPath; an empty result keeps
    /// SetupAddToCartButton from adding the cart button.
    /// </summary>
    internal virtual string CheckoutProductPriceField
    {
        get
        {
            return this["Checkout_ProductPriceField"].OrWhenNullOrEmpty(this.GetDefaultPriceFieldPath());
        }
    }

    /// <summary>
    /// When unset, inspects the active item, or the list's first item, and picks Event, then Name,
    /// then Title, storing the choice in the settings. When that content is null, the empty setting
    /// is returned as it is.
    /// </summary>
    internal virtual string EventNameField
    {
        get
        {
            var value = this["Event_NameField"];
            if (string.IsNullOrEmpty(value))
            {
                var content = (this.ActiveCMSListContentItem ?? this.ActiveCMSList.First());
                if (content != null)
                {
                    if (content.GetValue("Event") != null)
                    {
                        value = this["Event_NameField"] = "Event";
                    }
                    else if (content.GetValue("Name") != null)
                    {
                        value = this["Event_NameField"] = "Name";
                    }
                    else
                    {
                        value = this["Event_NameField"] = "Title";
                    }
                }
            }
            return value;
        }
    }
    /// <summary>
    /// Tries start_date, startDate and Date on the active or first item and stores the first one
    /// present. When none is present, it returns the path of the list's first date-typed field
    /// without storing it.
    /// </summary>
    internal virtual string EventStartDateField
    {
        get
        {
            var value = this["Event_StartDateField"];
            if (string.IsNullOrEmpty(value))
            {
                var content = (this.ActiveCMSListContentItem ?? this.ActiveCMSList.First());
                if (content != null)
                {
                    if (content.GetValue("start_date") != null)
                    {
                        value = this["Event_StartDateField"] = "start_date";
                    }
                    else if (content.GetValue("startDate") != null)
                    {
                        value = this["Event_StartDateField"] = "startDate";
                    }
                    else if (content.GetValue("Date") != null)
                    {
                        value = this["Event_StartDateField"] = "Date";
                    }
                }
            }
            return value.OrWhenNullOrEmpty(this.ActiveCMSList.GetPathForFieldWithExpression(dataField => IsDateField(dataField)));
        }
    }
    /// <summary>
    /// Tries end_date, then endDate, and stores the match. Unlike the start date there is no
    /// fallback by type, so the result may be empty and SaveEvent then leaves out the end date.
    /// </summary>
    internal virtual string EventEndDateField
    {
        get
        {
            var value = this["Event_EndDateField"];
            if (string.IsNullOrEmpty(value))
            {
                var content = (this.ActiveCMSListContentItem ?? this.ActiveCMSList.First());
                if (content != null)
                {
                    if (content.GetValue("end_date") != null)
                    {
                        value = this["Event_EndDateField"] = "end_date";
                    }
                    else if (content.GetValue("endDate") != null)
                    {
                        value = this["Event_EndDateField"] = "endDate";
                    }
                }
            }
            return value;
        }
    }
    /// <summary>
    /// Defaults to a field named Location.
    /// </summary>
    internal virtual string EventLocationField
    {
        get
        {
            return this["Event_LocationField"].OrWhenNullOrEmpty("Location");
        }
    }
    /// <summary>
    /// Defaults to the path of the first Uri-typed field.
    /// </summary>
    internal virtual string EventUrlField
    {
        get
        {
            return this["Event_UrlField"].OrWhenNullOrEmpty(this.ActiveCMSList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Environment.DataTypes.Uri));
        }
    }
    internal virtual string EventDescriptionField
    {
        get
        {
            return this["Event_DescriptionField"].OrWhenNullOrEmpty("Description");
        }
    }

    /// <summary>
    /// When a layout can be built, wraps the base scope in a ControlScope over that layout. Once a
    /// layout exists, shouldInitScript is cleared so later layout builds do not call InitScript
    /// again.
    /// </summary>
    internal override Pelvedor.Scripting.Scope CreateScriptScope()
    {
        lock (cleanupLock)
        {
            if (EnsureLayout())
            {
                this.shouldInitScript = false;
                return new ControlScope(base.CreateScriptScope(), this.layout);
            }
        }

        // Without a layout, the plain base scope is returned and a warning is logged.
        Log.Warning("There is no layout available.");
        return base.CreateScriptScope();
    }

    /// <summary>
    /// Returns the first field that has the money type or whose name or display name contains price
    /// in any case, such as UnitPrice. Returns null when there is no active list.
    /// </summary>
    private string GetDefaultPriceFieldPath()
    {
        if (this.ActiveCMSList == null)
        {
            return null;
        }

        return this.ActiveCMSList.GetPathForFieldWithExpression(field =>
        {
            if (field.DataTypeId == Environment.DataTypes.Money)
            {
                return true;
            }
            if (field.Name.IndexOf("price", StringComparison.OrdinalIgnoreCase) >= 0 || field.DisplayName.IndexOf("price", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        });
    }

    /// <summary>
    /// Resolves the template, builds the layout when the template changed, and reports whether a
    /// layout is available. A non-empty template argument, as UpdateForm may pass, skips the
    /// settings lookup.
    /// </summary>
    private bool EnsureLayout(string template = null)
    {
        lock (cleanupLock)
        {
            // The settings are tried in the order template, Formbuilder, screen, Layout, and the
            // first non-empty one is used.
            if (string.IsNullOrEmpty(template))
            {
                // Build the template ourselves
                template = (this[TemplateProperty].OrWhenNullOrEmpty(this["Formbuilder"]).OrWhenNullOrEmpty(this["screen"]).OrWhenNullOrEmpty(this["Layout"]));

                // This really should be on its own widget, but we are already using it, components will have to change, and assets will have to be updated.
                if (this.ApplicationItem.WidgetId.Equals(global::Pelvedor.Environment.Widgets.Form.ToString(), StringComparison.CurrentCultureIgnoreCase)) // If in Formbuilder widget
                {
                    // On tablets, AdjustTemplateForFormWidget also saves its result as
                    // formbuilder_Tablet, so the tablet lookup below picks the adjusted template
                    // unless template_Tablet is set.
                    template = AdjustTemplateForFormWidget(template, AppData.IsTablet);
                }

                // A non-empty tablet setting replaces the phone template entirely; the keys are
                // tried in the same order with a _Tablet suffix.
                if (AppData.IsTablet)
                {
                    // For tablets, check for Template_Tablet layout
                    var tabletTemplate = this["template_Tablet"]
                        .OrWhenNullOrEmpty(this["formbuilder_Tablet"])
                        .OrWhenNullOrEmpty(this["screen_Tablet"])
                        .OrWhenNullOrEmpty(this["Layout_Tablet"]);

                    if (!string.IsNullOrEmpty(tabletTemplate))
                    {
                        template = tabletTemplate;
                    }
                }
            }

            // Skips the rebuild when the same template text already produced a layout. The stored
            // text is the resolved setting before any default generation, so an empty setting with
            // an existing layout can also count as unchanged.
            if (layout != null && this.template != null && this.template == template)
            {
                return true;
            }

            this.template = template;

            // With no configured template, a default one is generated with one container per
            // field, from the list's visible, non-foreign fields ordered by Order and then Name.
            if (string.IsNullOrEmpty(template))
            {
                var cmsList = this.ActiveCMSList;
                if (cmsList != null)
                {
                    var fields = cmsList.DataFields
                        .Where(ddField => ddField.IsVisible && !ddField.IsForeign)
                        .OrderBy(ddField => ddField.Order)
                        .ThenBy(ddField => ddField.Name)
                        .Select(ddField => CreateTemplateForField(ddField))
                        .ToList();
                    template = string.Format(DefaultDetailTemplate, string.Join(System.Environment.NewLine, fields));
                    if (string.IsNullOrEmpty(template))
                    {
                        Log.Warning("There is still no layout, even after trying to create a default layout.");
                        return false;
                    }
                }
            }

            // Check if we have a custom share button
            if (template != null)
            {
                // The identifier copies the eleven matched characters with the template's own
                // casing, for example ShareButton, and is later passed to layout.FindControl.
                var index = template.IndexOf("shareButton", StringComparison.CurrentCultureIgnoreCase);
                if (index >= 0)
                {
                    this.customShareButtonIdentifier = template.Substring(index, "sharebutton".Length);
                    this.hasCustomShareButton = true;
                }
            }

            // A template that cannot be parsed logs a warning and returns false without building.
            var layoutDefinition = LayoutTemplate.LoadDefinition(template);
            if (layoutDefinition == null)
            {
                Log.Warning("Failed to load the layout definition.");
                return false;
            }

            // BuildView reports its result through the callback and assigns null when building
            // fails, which the check below turns into false.
            BuildView(layoutDefinition, r => layout = r);
            if (layout != null)
            {
                if (shouldInitScript)
                {
                    InitScript();
                }

                return true;
            }

            Log.Warning("Could not build the layout.");
            return false;
        }
    }

    /// <summary>
    /// Prepares a form-builder template. Image pickers get EnableCompression="true", and every
    /// label="..." attribute gains label-Position and label-HAlign, taken from the PromptAlignment
    /// setting, which defaults to 0.
    /// </summary>
    string AdjustTemplateForFormWidget(string template, bool renderForTablet)
    {
        var reg = new System.Text.RegularExpressions.Regex(@"label=""(?<prompt>[^""]*)""");
        LayoutDefinitionLabel.LabelPosition promptLocation = (LayoutDefinitionLabel.LabelPosition)this["PromptAlignment"].OrWhenNullOrEmpty("0").DBInt();

        var newTemplate = template;
        newTemplate = newTemplate.Replace("<imagepicker", "<imagepicker EnableCompression=\"true\" ");

        // Example: with a Left prompt position, label="Email" becomes label="Email"
        // label-Position="Left" label-HAlign="Right". Every other position, including unknown
        // values, aligns left.
        newTemplate = reg.Replace(newTemplate, match =>
        {
            var vAlignment = DWAlignment.Left;
            switch (promptLocation)
            {
                case LayoutDefinitionLabel.LabelPosition.Left:
                    vAlignment = DWAlignment.Right;
                    break;
                case LayoutDefinitionLabel.LabelPosition.Top:
                case LayoutDefinitionLabel.LabelPosition.Bottom:
                case LayoutDefinitionLabel.LabelPosition.Right:
                default:
                    // Default to left
                    vAlignment = DWAlignment.Left;
                    break;
            }

            return string.Format("label=\"{0}\" label-Position=\"{1}\" label-HAlign=\"{2}\"", match.Groups["prompt"].Value, promptLocation, vAlignment);
        });

        // Storing the adjusted text as formbuilder_Tablet lets the tablet lookup in EnsureLayout
        // use it.
        if (renderForTablet)
        {
            this["formbuilder_Tablet"] = newTemplate;
        }

        return newTemplate;
    }

    /// <summary>
    /// Builds one field's block for the default layout. It starts with a bold caption from the
    /// display name, with underscores turned into spaces so first_name shows as first name, and
    /// follows it with an image, a web view or a text label bound to the field name, chosen by data
    /// type.
    /// </summary>
    private string CreateTemplateForField(Pelvedor.DataModel.AMDataField ddField)
    {
        var sb = new StringBuilder();
        sb.AppendLine("<container width=\"fill_parent\" height=\"wrap_content\" direction=\"vertical\" padding=\"10\">");
        sb.AppendFormat("<label width=\"fill_parent\" height=\"wrap_content\" padding=\"1\" value=\"{0}\" bold=\"1\" />", ddField.DisplayName.Replace('_', ' '));

        // Range fields use the image element, just like image id and image URL fields.
        if (ddField.DataTypeId == Environment.DataTypes.ImageId || ddField.DataTypeId == Environment.DataTypes.ImageUrl || ddField.DataTypeId == Environment.DataTypes.Range)
        {
            sb.AppendFormat("<image width=\"wrap_content\" max-width=\"300\" height=\"wrap_content\" scaletype=\"scaleaspectfit\" field=\"{0}\" padding=\"1\" clickable=\"1\" />", ddField.Name);
        }
        else if (ddField.DataTypeId == Environment.DataTypes.VideoUri || ddField.DataTypeId == Environment.DataTypes.Uri || ddField.DataTypeId == Environment.DataTypes.Html)
        {
            sb.AppendFormat("<webview width=\"fill_parent\" height=\"wrap_content\" field=\"{0}\" padding=\"1\" />", ddField.Name);
        }
        else
        {
            // Any other type becomes a text label with link detection.
            sb.AppendFormat("<label width=\"fill_parent\" height=\"wrap_content\" field=\"{0}\" padding=\"1\" DetectLinks=\"true\" />", ddField.Name);
        }

        sb.AppendLine("</container>");
        return sb.ToString();
    }

    /// <summary>
    /// True when the parent item's widget id equals the fixed data list id, in any case, or when
    /// the parent's controller type is DLController or derives from it. Only then does
    /// CurrentCollection offer rows for navigation.
    /// </summary>
    protected virtual bool IsValidForDataListNavigation()
    {
        return (this.ApplicationItem.Parent != null && !string.IsNullOrEmpty(this.ApplicationItem.Parent.WidgetId) && this.ApplicationItem.Parent.WidgetId.Equals("8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
            || (this.ApplicationItem.Parent != null && this.ApplicationItem.Parent.ControllerType != null && typeof(DLController).IsAssignableFrom(this.ApplicationItem.Parent.ControllerType));
    }

    /// <summary>
    /// Returns null when no layout can be built, which OnWidgetStart treats as setup done with
    /// nothing to await. Otherwise it binds the layout to the active item right away and returns a
    /// background task that binds the input controls and then sets up the extra buttons.
    /// </summary>
    protected virtual Task SetupForm()
    {
        if (!EnsureLayout())
        {
            Log.Warning("Could not setup the form because there is no layout available.");
            return null;
        }

        // Defaults the selection to the active item so that it is set before binding.
        if (SelectedItem == null)
        {
            SelectedItem = ActiveCMSListContentItem;
        }

        lock (cleanupLock)
        {
            // The script is attached before the first DataBind.
            this.layout.Script = this.Script;
            this.layout.DataBind(ActiveCMSListContentItem, false);

            // It takes a long time to load some files, so lets do this async!
            return Task.Run(() =>
            {
                try
                {
                    if (this.layout.Controls != null)
                    {
                        foreach (var ctrl in this.layout.Controls.Where(control => control.Value.View is IInputControl).Select(control => control.Value.View as IInputControl))
                        {
                            // Bind the input control
                            ctrl.Bind();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug(ex);
                }
                var list = this.ActiveCMSList;
                if (list != null)
                {
                        // Buttons need to be created on UI.
                        UIManager.Execute(() =>
                        {
                                SetupAddToCartButton();
                                UpdateShareButton();
                            });

                    // Some preparations need a bit more resources, we prepare these async and call UpdateSaveEventButton and SetupNavigateToButton async
                    SetupNavigateToButton();
                    // The date check scans the list's fields off the UI thread; only the button
                    // change runs on it.
                    var hasDate = !string.IsNullOrEmpty(list.GetPathForFieldWithExpression(dataField => IsDateField(dataField)));
                    UIManager.Execute(() =>
                    {
                        UpdateSaveEventButton(hasDate && IsSaveEventEnabled);
                    });
                }
            });
        }
    }

    /// <summary>
    /// The Date, DateTime and DateTime2 data types count as dates.
    /// </summary>
    bool IsDateField(Pelvedor.DataModel.AMDataField field)
    {
        return (new[] { Environment.DataTypes.Date, Environment.DataTypes.DateTime, Environment.DataTypes.DateTime2 }).Contains(field.DataTypeId);
    }
    /// <summary>
    /// Shows the cart button only when checkout is enabled and a price field is known; otherwise it
    /// removes any existing cart button.
    /// </summary>
    protected virtual void SetupAddToCartButton()
    {
        if (!IsCheckoutEnabled || string.IsNullOrEmpty(CheckoutProductPriceField))
        {
            this.UpdateCheckoutButton(false);
            return;
        }

        this.UpdateCheckoutButton(true);
    }
    /// <summary>
    /// Shows the Route button only when navigation is enabled, latitude and longitude fields are
    /// found from the settings or by data type, a location service is registered, and the current
    /// item has numeric values in both fields. The result is applied on the UI thread, which also
    /// removes an existing button when the check fails.
    /// </summary>
    void SetupNavigateToButton()
    {
        var cmsList = this.ActiveCMSList;
        if (cmsList == null)
        {
            return;
        }

        string latitudeField = this[LatitudeFieldProperty].OrWhenNullOrEmpty(cmsList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Environment.DataTypes.Latitude));
        string longitudeField = this[LongitudeFieldProperty].OrWhenNullOrEmpty(cmsList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Environment.DataTypes.Longitude));

        var routeButtonEnabled = false;
        if (this.IsNavigateToLocationEnabled && !string.IsNullOrEmpty(latitudeField) && !string.IsNullOrEmpty(longitudeField) && ServiceLocator.Default.IsTypeRegistered(typeof(IUserLocationService)))
        {
            var item = this.CurrentItem as Pelvedor.CMSListContent;
            if (item != null)
            {
                var latitude = item.GetValue(longitudeField).DBDoubleNull();
                var longitude = item.GetValue(latitudeField).DBDoubleNull();
                if (latitude.HasValue && longitude.HasValue)
                {
                    routeButtonEnabled = true;
                }
            }
        }
        UIManager.Execute(() =>
        {
            this.UpdateNavigateToButton(routeButtonEnabled);
        });
    }

    /// <summary>
    /// Rebinds the layout to the current item, or to a new empty CMSListContent when there is none,
    /// so DataBind always receives an item. A layout argument replaces the template settings for
    /// this call, and EnsureLayout rebuilds only when the text has changed.
    /// </summary>
    protected virtual void UpdateForm(bool scrollToTop = true, string layout = null)
    {
        lock (this.cleanupLock)
        {
            if (EnsureLayout(layout))
            {
                UIManager.Execute(() =>
                {
                    this.layout.DataBind(CurrentItem ?? new CMSListContent(), false);
                },
                this);

                // ScrollToTop posts its work to the UI thread.
                if (scrollToTop)
                {
                    ScrollToTop();
                }
            }
        }
    }

    /// <summary>
    /// Builds a cart item from a copy of the active item, filling Name, Description, ImageId and
    /// Price from the configured checkout fields, then opens the view the checkout controller
    /// returns. Nothing happens when checkout is unsupported or no item is active.
    /// </summary>
    protected virtual void AddToCart()
    {
        if (CHOController.CurrentApplicationSupportsCheckout())
        {
            if (this.ActiveCMSListContentItem != null)
            {
                var newItem = new Pelvedor.CMSListContent(this.ActiveCMSListContentItem)
                {
                    Name = this.ActiveCMSListContentItem.GetValue(this.CheckoutProductTitleField).DBString(),
                    Description = this.ActiveCMSListContentItem.GetValue(this.CheckoutProductDescriptionField).DBString(),
                    ImageId = this.ActiveCMSListContentItem.GetValue(this.CheckoutProductImageField).DBString(),
                    ["Price"] = this.ActiveCMSListContentItem.GetValue(this.CheckoutProductPriceField).DBString()
                };

                var item = CHOController.AddToCart(newItem);
                if (item != null)
                {
                    this.ShowChild(item, true);
                }
            }
        }
    }
    protected virtual void NavigateToLocation()
    {
        // In hosted mode, an alert says the feature needs the device and no navigation is
        // attempted.
        if (AppData.IsHosted)
        {
            ServiceLocator.Default.Resolve<IUIService>().ShowAlertMessage(string.Empty, L.S["This feature is only available when viewing the app on your device."], new[] { L.S["Dismiss"] });
            return;
        }

        // Resolving an unregistered location service throws UnregisteredTypeException, and the
        // handler below then removes the Route button on the UI thread.
        try
        {
            var locationService = ServiceLocator.Default.Resolve<IUserLocationService>();
            var cmsList = this.ActiveCMSList;
            if (cmsList == null)
            {
                return;
            }

            string latitudeField = this[LatitudeFieldProperty].OrWhenNullOrEmpty(cmsList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Environment.DataTypes.Latitude));
            string longitudeField = this[LongitudeFieldProperty].OrWhenNullOrEmpty(cmsList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Environment.DataTypes.Longitude));
            // The fields are found the same way as in SetupNavigateToButton, so the button and the
            // action agree on which values count.
            if (!string.IsNullOrEmpty(latitudeField) && !string.IsNullOrEmpty(longitudeField))
            {
                var item = CurrentItem as Pelvedor.CMSListContent;
                if (item != null)
                {
                    var latitude = item.GetValue(longitudeField).DBDoubleNull();
                    var longitude = item.GetValue(latitudeField).DBDoubleNull();
                    if (latitude.HasValue && longitude.HasValue)
                    {
                        locationService.NavigateToLocation(longitude.Value, latitude.Value);
                    }
                }
            }
        }
        catch (Pelvedor.IoC.UnregisteredTypeException)
        {
            UIManager.Execute(() =>
            {
                this.UpdateNavigateToButton(false);
            });
        }
    }
    /// <summary>
    /// Collects the event title, dates, location, link and notes from the active item through the
    /// Event*Field properties. Only the non-empty values go to the calendar service, in a
    /// PropertyBag under event.* keys. A missing title is only logged, and the event is still
    /// passed on.
    /// </summary>
    protected virtual void SaveEvent()
    {
        string eventTitle = null;
        string eventStartDate = null;
        string eventEndDate = null;
        string eventLocation = null;
        string eventLink = null;
        string eventNotes = null;

        var eventNameField = this.EventNameField;
        if (!string.IsNullOrEmpty(eventNameField))
        {
            eventTitle = this.ActiveCMSListContentItem.GetValue(eventNameField).DBString();
        }
        if (string.IsNullOrEmpty(eventTitle))
        {
            Log.Warning("Save event: No event name found");
        }

        var eventStartDateField = this.EventStartDateField;
        var eventEndDateField = this.EventEndDateField;
        if (!string.IsNullOrEmpty(eventStartDateField))
        {
            eventStartDate = this.ActiveCMSListContentItem.GetValue(eventStartDateField).DBString();
        }
        if (!string.IsNullOrEmpty(eventEndDateField))
        {
            eventEndDate = this.ActiveCMSListContentItem.GetValue(eventEndDateField).DBString();
        }

        var eventLocationField = this.EventLocationField;
        if (!string.IsNullOrEmpty(eventLocationField))
        {
            eventLocation = this.ActiveCMSListContentItem.GetValue(eventLocationField).DBString();
        }

        // When EventUrlField is empty, the first Uri-typed data field is read directly.
        if (string.IsNullOrEmpty(EventUrlField))
        {
            var urlField = this.ActiveCMSList.DataFields.FirstOrDefault(datafield => datafield.DataTypeId == Environment.DataTypes.Uri);
            if (urlField != null)
            {
                eventLink = this.ActiveCMSListContentItem.GetValue(urlField).DBString();
            }
        }
        else
        {
            eventLink = this.ActiveCMSListContentItem.GetValue(EventUrlField).DBString();
        }

        var eventDescriptionField = this.EventDescriptionField;
        if (!string.IsNullOrEmpty(eventDescriptionField))
        {
            eventNotes = this.ActiveCMSListContentItem.GetValue(eventDescriptionField).DBString();
        }

        // Nothing is saved when the calendar service resolves to null.
        var calendarService = ServiceLocator.Default.Resolve<ICalendarService>();
        if (calendarService != null)
        {
            var eventBag = new PropertyBag();
            if (!string.IsNullOrEmpty(eventTitle))
            {
                eventBag.Add("event.title", eventTitle);
            }
            if (!string.IsNullOrEmpty(eventStartDate))
            {
                eventBag.Add("event.startdate", eventStartDate);
            }
            if (!string.IsNullOrEmpty(eventEndDate))
            {
                eventBag.Add("event.enddate", eventEndDate);
            }
            if (!string.IsNullOrEmpty(eventLocation))
            {
                eventBag.Add("event.location", eventLocation);
            }
            if (!string.IsNullOrEmpty(eventLink))
            {
                eventBag.Add("event.url", eventLink);
            }
            if (!string.IsNullOrEmpty(eventNotes))
            {
                // Notes are stripped of HTML before they are stored.
                eventBag.Add("event.notes", eventNotes.StripHtml());
            }
            calendarService.Add(eventBag);
        }
    }

    /// <summary>
    /// Picks a default field for the share text. It first looks for a field whose name or display
    /// name is naam, name, titel or title in any case, then for any string field. A candidate
    /// counts only if at least one row of CurrentCollection has a non-blank value for it; with no
    /// collection, the first matching field wins.
    /// </summary>
    protected Pelvedor.DataModel.AMDataField GetBestDefaultField()
    {
        var cmsList = this.ActiveCMSList;
        if (cmsList == null)
        {
            return null;
        }

        var flatData = this.CurrentCollection as IReadOnlyList<CMSListContent>;
        string[] suitableFieldNames = new[] { "naam", "name", "titel", "title" };
        var result = cmsList.DataFields.FirstOrDefault(dataField =>
        {
            var fieldName = dataField.Name.ToLower();
            var displayName = dataField.DisplayName.ToLower();

            return (suitableFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase) || suitableFieldNames.Contains(displayName, StringComparer.OrdinalIgnoreCase)) && (flatData == null || flatData.Any(item => !string.IsNullOrWhiteSpace(item.GetValue(dataField).DBString())));
        });

        if (result == null)
        {
            result = cmsList.DataFields.FirstOrDefault(dataField =>
            {
                return dataField.DataTypeId == Environment.DataTypes.String && (flatData == null || flatData.Any(item => !string.IsNullOrWhiteSpace(item.GetValue(dataField).DBString())));
            });
        }

        return result;
    }

    /// <summary>
    /// Clears the scroll view, builds the layout definition into it and passes the result to the
    /// callback, which receives null when building fails. Without a callback nothing is built.
    /// </summary>
    void BuildView(LayoutDefinition layoutDefinition, System.Action<LayoutTemplate> viewTemplate)
    {
        Arg.NotNull("layoutDefinition", layoutDefinition);

        if (viewTemplate == null)
        {
            Log.Error("No callback defined so the result view cannot be set...");
            return;
        }

        UIManager.CheckRunningOnUI(false);
        if (!AndroidExtensions.IsDestroyed(ScrollView))
        {
            ScrollView.RemoveAllViews();
        }

        var view = LayoutManager.BuildView(layoutDefinition, this.Context, this.ScrollView, ApplicationItem.Style, this);
        if (view == null)
        {
            viewTemplate(null);
            return;
        }

        // Without a scroll view, the built root becomes the widget content.
        if (ScrollView == null)
        {
            SetContent(view.VisualRoot);
        }

        viewTemplate(view);
    }

    /// <summary>
    /// Removes the cart button when checkout is unavailable and creates a new one when it is
    /// available; false with no button does nothing. A new button starts with zero width, weight 1,
    /// five-pixel margins and a height from AndroidExtensions.Ios(40), and UpdateButtonsWeight then
    /// sets the shared weight.
    /// </summary>
    void UpdateCheckoutButton(bool isCheckoutAvailable)
    {
        if (this.btnAddToCart != null && !isCheckoutAvailable)
        {
            this.btnAddToCart.RemoveFromParent();
            this.btnAddToCart.Destroy();
            this.btnAddToCart = null;

            // After a removal, the wrapper is hidden if the row is empty and the remaining buttons
            // are given new weights.
            this.HideButtonContainerWhenEmpty();
            this.UpdateButtonsWeight();
            return;
        }

        if (isCheckoutAvailable)
        {
            this.btnAddToCart = new DWButton(this.Context, this.ApplicationItem.Style);
            this.btnAddToCart.ButtonType = DWButtonType.Button;
            this.btnAddToCart.Text = L.S["Add to cart"];
            this.btnAddToCart.TextSize = 14;
            this.btnAddToCart.SetFont(this.ApplicationItem.Style);
            this.btnAddToCart.OnClick += HandleAddToCartButtonClicked;

            var param = new LinearLayout.LayoutParams(0, AndroidExtensions.Ios(40));
            param.SetMargins(5, 5, 5, 5);
            param.Weight = 1;

            this.btnAddToCart.LayoutParameters = param;
            this.LinAdditionalButtons.AddView(this.btnAddToCart);
            this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;

            this.UpdateButtonsWeight();
        }
    }
    /// <summary>
    /// Uses the same add-or-remove pattern as the cart button, for the Route button.
    /// </summary>
    void UpdateNavigateToButton(bool isNavigationAvailable)
    {
        if (this.btnNavigateToLocation != null && !isNavigationAvailable)
        {
            this.btnNavigateToLocation.RemoveFromParent();
            this.btnNavigateToLocation.Destroy();
            this.btnNavigateToLocation = null;

            this.HideButtonContainerWhenEmpty();
            this.UpdateButtonsWeight();
            return;
        }

        if (isNavigationAvailable)
        {
            this.btnNavigateToLocation = new DWButton(this.Context, DWButtonType.Button, this.ApplicationItem.Style);
            this.btnNavigateToLocation.Text = L.S["Route"];
            this.btnNavigateToLocation.TextSize = 14;
            this.btnNavigateToLocation.SetFont(this.ApplicationItem.Style);
            this.btnNavigateToLocation.OnClick += HandleNavigateToLocationButtonClicked;

            var param = new LinearLayout.LayoutParams(0, AndroidExtensions.Ios(40));
            param.SetMargins(5, 5, 5, 5);
            param.Weight = 1;

            this.btnNavigateToLocation.LayoutParameters = param;
            this.LinAdditionalButtons.AddView(this.btnNavigateToLocation);
            this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;

            this.UpdateButtonsWeight();
        }
    }
    /// <summary>
    /// A share button defined in the layout is looked up by the identifier found in the template
    /// and only gets the click handler; nothing is added to the row. Otherwise the Share button is
    /// removed or created according to IsSharingEnabled, and it is added only while the row view
    /// still exists.
    /// </summary>
    void UpdateShareButton()
    {
        if (hasCustomShareButton)
        {
            this.btnShare = layout.FindControl<DWButton>(customShareButtonIdentifier);
            if (this.btnShare != null)
            {
                this.btnShare.OnClick += HandleShareButtonClicked;
            }

            this.HideButtonContainerWhenEmpty();
            this.UpdateButtonsWeight();
            return;
        }


        if (this.btnShare != null && !IsSharingEnabled)
        {
            this.btnShare.RemoveFromParent();
            this.btnShare.Destroy();
            this.btnShare = null;

            this.HideButtonContainerWhenEmpty();
            this.UpdateButtonsWeight();
            return;
        }

        if (IsSharingEnabled)
        {
            this.btnShare = new DWButton(this.Context, DWButtonType.Button, this.ApplicationItem.Style);
            this.btnShare.Text = L.S["Share"];
            this.btnShare.TextSize = 14;
            this.btnShare.SetFont(this.ApplicationItem.Style);
            this.btnShare.OnClick += HandleShareButtonClicked;

            var param = new LinearLayout.LayoutParams(0, AndroidExtensions.Ios(40));
            param.SetMargins(5, 5, 5, 5);
            param.Weight = 1;

            this.btnShare.LayoutParameters = param;
            if (!AndroidExtensions.IsDestroyed(LinAdditionalButtons))
            {
                this.LinAdditionalButtons.AddView(this.btnShare);
                this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
            }
            else
            {
                Log.Warning("Could not add share button: Container view not available");
            }

            this.UpdateButtonsWeight();
        }
    }
    /// <summary>
    /// Uses the same add-or-remove pattern for the Save event button. SetupForm passes true only
    /// when the list has a date field and the setting is on.
    /// </summary>
    void UpdateSaveEventButton(bool isDateAvailable)
    {
        if (this.btnSaveEvent != null && !isDateAvailable)
        {
            this.btnSaveEvent.RemoveFromParent();
            this.btnSaveEvent.Destroy();
            this.btnSaveEvent = null;

            this.HideButtonContainerWhenEmpty();
            this.UpdateButtonsWeight();
            return;
        }

        if (isDateAvailable)
        {
            this.btnSaveEvent = new DWButton(this.Context, DWButtonType.Button, this.ApplicationItem.Style);
            this.btnSaveEvent.Text = L.S["Save event"];
            this.btnSaveEvent.TextSize = 14;
            this.btnSaveEvent.SetFont(this.ApplicationItem.Style);
            this.btnSaveEvent.OnClick += HandleSaveEventButtonClicked;

            var param = new LinearLayout.LayoutParams(0, AndroidExtensions.Ios(40));
            param.SetMargins(5, 5, 5, 5);
            param.Weight = 1;

            this.btnSaveEvent.LayoutParameters = param;
            this.LinAdditionalButtons.AddView(this.btnSaveEvent);
            this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;

            this.UpdateButtonsWeight();
        }
    }
    /// <summary>
    /// Posts the scroll to the UI thread and skips it if the scroll view has been destroyed by
    /// then.
    /// </summary>
    void ScrollToTop()
    {
        UIManager.Post(() =>
        {
            if (!AndroidExtensions.IsDestroyed(ScrollView))
            {
                ScrollView.FullScroll(global::Android.Views.FocusSearchDirection.Up);
            }
        });
    }
    /// <summary>
    /// Builds the application item for another row of the list. Returns null when the item is not a
    /// CMSListContent, when no DLController ancestor is found, or when there is no active list.
    /// </summary>
    public virtual ApplicationItem MakeSiblingApplicationItem(object newCurrentItem)
    {
        Arg.NotNull("newCurrentItem", newCurrentItem);

        var newValue = newCurrentItem as Pelvedor.CMSListContent;
        if (newValue == null)
        {
            Log.Warning("Could not cast the new content item to type CMSListContent");
            return null;
        }

        var listController = DataManager.FindParentOfControllerType(this.ApplicationItem, typeof(DLController), false);
        var cmsList = this.ActiveCMSList;
        if (listController != null && cmsList != null)
        {
            return DataManager.CreateCmsSiblingView(listController, cmsList, newValue);
        }

        return null;
    }

    /// <summary>
    /// Switches the controller to a new application item: it drops the cached share template,
    /// copies the latitude and longitude field settings to the new item, and rebinds with a scroll
    /// to the top. Passing the current item does nothing.
    /// </summary>
    public void UpdateFromApplicationItem(ApplicationItem newItem)
    {
        Arg.NotNull("newItem", newItem);
        if (this.ApplicationItem != newItem)
        {
            shareTemplate = null;
            newItem[LatitudeFieldProperty] = this.ApplicationItem[LatitudeFieldProperty];
            newItem[LongitudeFieldProperty] = this.ApplicationItem[LongitudeFieldProperty];
            this.ApplicationItem = newItem;
            this.UpdateForm(scrollToTop: true);
        }
    }

    /// <summary>
    /// Marks the end of viewing the active item for analytics, using the current app's server id
    /// and the item id; nothing is recorded without an active item.
    /// </summary>
    void PulseAnalyticsStop()
    {
        if (this.ActiveCMSListContentItem != null)
        {
            Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ViewContentStop, AppData.CurrentItem.ServerId, this.ActiveCMSListContentItem.Id.ToString(), this.ActiveCMSListContentItem.Id.ToString());
        }
    }

    /// <summary>
    /// Marks the start of viewing the active item, with the same arguments as the stop mark.
    /// </summary>
    void PulseAnalyticsStart()
    {
        if (this.ActiveCMSListContentItem != null)
        {
            Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ViewContentStart, AppData.CurrentItem.ServerId, this.ActiveCMSListContentItem.Id.ToString(), this.ActiveCMSListContentItem.Id.ToString());
        }
    }

    /// <summary>
    /// Shares the active item's text, image and URL through the share service; it does nothing
    /// without an active item, a list or the service.
    /// </summary>
    internal override void Share()
    {
        if (this.ActiveCMSListContentItem == null || this.ActiveCMSList == null)
        {
            return;
        }

        var shareService = ServiceLocator.Default.Resolve<IShareService>();
        if (shareService == null)
        {
            return;
        }

        string shareText = null;
        string shareImage = null;
        string shareUrl = null;

        // Reading ShareImageField before ShareTemplate matters, because that getter may strip an
        // img tag from the template and reset the cache, so the text built below no longer
        // contains the tag. An image setting starting with http is used as it is, any other
        // setting is read as a field name, and an empty one falls back to the first image-typed
        // field.
        if (string.IsNullOrEmpty(this.ShareImageField))
        {
            var imageField = this.ActiveCMSList.DataFields.FirstOrDefault(datafield => datafield.DataTypeId == Environment.DataTypes.ImageId || datafield.DataTypeId == Environment.DataTypes.ImageUrl);
            if (imageField != null)
            {
                shareImage = this.ActiveCMSListContentItem.GetValue(imageField).DBString();
            }
        }
        else if (this.ShareImageField.StartsWith("http"))
        {
            shareImage = this.ShareImageField;
        }
        else
        {
            shareImage = this.ActiveCMSListContentItem.GetValue(this.ShareImageField).DBString();
        }

        if (this.ShareTemplate != null)
        {
            // The ShareTemplate read above fills shareTemplate, so the field is used directly
            // here.
            shareText = shareTemplate.BuildText(this.ActiveCMSListContentItem);
        }
        if (shareText != null)
        {
            // Line breaks written as <br /> or <br> become newlines before the remaining HTML tags
            // are removed.
            shareText = shareText.Replace("<br />", System.Environment.NewLine).Replace("<br>", System.Environment.NewLine).RemoveHtmlTags();
        }

        // The URL comes from the configured field or, when none is set, from the first Uri-typed
        // field.
        if (string.IsNullOrEmpty(this.ShareUrlField))
        {
            var urlField = this.ActiveCMSList.DataFields.FirstOrDefault(datafield => datafield.DataTypeId == Environment.DataTypes.Uri);
            if (urlField != null)
            {
                shareUrl = this.ActiveCMSListContentItem.GetValue(urlField).DBString();
            }
        }
        else
        {
            shareUrl = this.ActiveCMSListContentItem.GetValue(this.ShareUrlField).DBString();
        }

        shareService.Share(shareText, shareImage, shareUrl);
    }
}
}

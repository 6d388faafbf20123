/*
 * Shows a single content item from a CMS list on a detail screen and adds action buttons (share,
 * booking, navigate to location, checkout) in a bar below it. OnCreateView calls UpdateViewAsync.
 * That method uses TryUseUI to choose or generate a markup template, parse it and build a
 * UIDefinition inside the scroll view, binds the current content, and then runs BindControls on a
 * background task. BindControls binds the controls and sends button updates to the UI thread.
 * Later item changes go through SelectedItemChanged, which rebinds the definition that is already
 * built. Settings are read and written through the string indexer, and the shared template,
 * definition and parser state is guarded by _locker.
 */
using Pelvedor;
using Pelvedor.IxvoVo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.Widgets.DataList;

namespace Pelvedor
{
    /// <summary>
    /// Detail-screen controller. It supplies detail items and content through IDetailItemProvider
    /// (GetDetailItem, Content, DisplayedItem) and accepts a replacement application item through
    /// IApplicationItemHost (UpdateApplicationItem).
    /// </summary>
    [Layout(2130903169)]
    [Tag("Screen", 0, "screen")]
    [Tag("LijstDetail", 0, "LijstDetail")]
    [Controller(2131493001)]
    internal class Controller_Screen : BaseController, IDetailItemProvider, IApplicationItemHost
    {
        /// <summary>
        /// Set to true once UpdateViewAsync has finished or returned null, and set back to false
        /// when it throws. OnResume rebinds only while this is true.
        /// </summary>
        protected bool _pageLoaded;

        /// <summary>
        /// Set to true only when the first bind ran while the screen was resumed. If it stays
        /// false, OnResume does the deferred SelectedItemChanged.
        /// </summary>
        protected bool _databinded;

        /// <summary>
        /// When _useUI is set, this holds a control found inside the built definition; otherwise it
        /// holds a button created and added to the bar by UpdateShareButton.
        /// </summary>
        private DWButton _btnShare;

        /// <summary>
        /// Created by ShowBookingButton(true), and set to null again after it is removed and
        /// released.
        /// </summary>
        private DWButton _btnBooking;

        /// <summary>
        /// Created by ShowNavigateButton(true), and set to null when the location is not usable.
        /// </summary>
        private DWButton _btnNavigate;

        /// <summary>
        /// Created by ShowCheckoutButton(true) when a numeric field exists and checkout is enabled.
        /// </summary>
        private DWButton _btnCheckout;

        /// <summary>
        /// Row that holds the dynamically added buttons. Its child count drives both the button
        /// weights and whether the container is visible.
        /// </summary>
        private global::Android.Widget.LinearLayout _linAdditionalButtons;

        /// <summary>
        /// Outer bar around the button row. It is hidden when the row is empty and tinted with a
        /// translucent style color in OnCreateView.
        /// </summary>
        private global::Android.Widget.LinearLayout _linAdditionalButtonsContainer;

        /// <summary>
        /// Host for the UI built from the template. BuildUI clears it before each build.
        /// </summary>
        private DWScrollView _scrollView;

        /// <summary>
        /// Format string that wraps generated content in a vertical container, with the content
        /// going into {0}.
        /// </summary>
        internal const string _containerTemplate = "<container direction=\"vertical\">  {0}  </container>";

        internal const string _templateKey = "template";

        /// <summary>
        /// Share-template.
        /// </summary>
        internal const string _shareTemplate = "ShareTemplate";

        /// <summary>
        /// Share-image-field.
        /// </summary>
        internal const string _shareImageField = "ShareImageField";

        /// <summary>
        /// Enable / disable "navigate to location" button.
        /// </summary>
        internal const string _isNavigateToLocationEnabled = "IsNavigateToLocationEnabled";

        /// <summary>
        /// Enable / disable "mark as finished" button.
        /// </summary>
        internal const string _isCheckoutEnabled = "IsCheckoutEnabled";

        /// <summary>
        /// Latitude-field
        /// </summary>
        internal const string _latitudeField = "LatitudeField";

        /// <summary>
        /// Longitude
        /// </summary>
        internal const string _longitudeField = "LongitudeField";

        /// <summary>
        /// Contains UI-definition
        /// </summary>
        protected UIDefinition _definition;

        /// <summary>
        /// Contains UI-template
        /// </summary>
        protected string _template;

        /// <summary>
        /// Contains list of all structured properties
        /// </summary>
        private ReadOnlyCollection<CMSListContent> _structuredProperties;

        /// <summary>
        /// TemplateParser cached from the TemplateField setting. It is set to null whenever
        /// TemplateField is rewritten (ExtractBindingFieldName) or the application item changes, so
        /// the Tokenizer getter builds it again on its next read.
        /// </summary>
        private TemplateParser _tokenizer;

        /// <summary>
        /// When true, TryUseUI calls RefreshScope after it builds a new definition. GetScope clears
        /// it before returning a SnippetizeScope.
        /// </summary>
        private bool _useSnippetize;

        /// <summary>
        /// Set to true once a template containing "&lt;xtags&gt;" has been seen, and never cleared
        /// here. From then on the share button is looked up inside the definition, and
        /// OnDestroyView no longer unhooks it.
        /// </summary>
        private bool _useUI;

        /// <summary>
        /// Key, cut from the template starting at "&lt;xtags&gt;", that UpdateShareButton uses to
        /// find the share control in the definition.
        /// </summary>
        private string _code;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Pelvedor.Controller_Screen"/> class.
        /// </summary>
        public Controller_Screen()
        {

        }

        /// <summary>
        /// Constructor the Xamarin Android runtime uses to wrap an existing Java peer from its JNI
        /// handle.
        /// </summary>
        protected Controller_Screen(IntPtr reference, JniHandleOwnership handle) : base(reference, handle)
        {

        }

        /// <summary>
        /// Matches a "[[DataBinding …[[/DataBinding]]" or "[[DataLoop …[[/DataLoop]]" snippet. The
        /// backreference \1 forces the closing tag to repeat the opening keyword, and the lazy
        /// ".+?" stops at the first such closing tag. Because "." does not match newlines by
        /// default, a snippet split across lines does not match.
        /// </summary>
        private static Regex _regexSnippet = new Regex("\\[\\[(DataBinding|DataLoop)\\s(.+?)\\[\\[\\/\\1\\]\\]");

        /// <summary>
        /// Filled by BindView. BuildUI builds into it, and ScrollToTop scrolls it.
        /// </summary>
        [BindView(2131493030)]
        protected DWScrollView ScrollView
        {
            get
            {
                return this._scrollView;
            }
            set
            {
                this._scrollView = value;
            }
        }

        /// <summary>
        /// Row of extra buttons, bound from the layout by BindView.
        /// </summary>
        [BindView(2131493291)]
        private global::Android.Widget.LinearLayout LinAdditionalButtons
        {
            get
            {
                return this._linAdditionalButtons;
            }
            set
            {
                this._linAdditionalButtons = value;
            }
        }

        /// <summary>
        /// Bar around the row of extra buttons, bound from the layout by BindView.
        /// </summary>
        [BindView(2131493289)]
        private global::Android.Widget.LinearLayout LinAdditionalButtonsContainer
        {
            get
            {
                return this._linAdditionalButtonsContainer;
            }
            set
            {
                this._linAdditionalButtonsContainer = value;
            }
        }

        /// <summary>
        /// This is async void, so every exception from the awaited update has to be caught here.
        /// Without the catch it would escape to the UI thread with nothing to observe it.
        /// </summary>
        protected override async void OnCreateView()
        {
            base.OnCreateView();
            this._pageLoaded = false;
            this._databinded = false;
            // A null task means TryUseUI failed. The page still counts as loaded but not bound, so
            // OnResume will try SelectedItemChanged, which runs TryUseUI again.
            Task updateTask = this.UpdateViewAsync();
            if (updateTask == null)
            {
                this._pageLoaded = true;
                this._databinded = false;
            }
            else
            {
                try
                {
                    await updateTask;
                    this._pageLoaded = true;
                    // If the fragment is not resumed when the background bind finishes,
                    // _databinded stays false and OnResume does the rebind later.
                    if (this.IsResumed)
                    {
                        this._databinded = true;
                        // Rebinds the displayed item on the UI thread and scrolls to the top now
                        // that the background binding is done.
                        this.SelectedItemChanged(true);
                    }
                }
                catch (System.Exception ex)
                {
                    // A failed update leaves _pageLoaded false, so OnResume will not try to rebind
                    // on top of a half-built view.
                    this._pageLoaded = false;
                    Logger.Error(StringTable.Get(579264), ex.ToString());
                }
            }
            // Runs on every path after the update: success, null task or exception. It tints the
            // bar with the style color from the string-table key at 80% alpha.
            this.LinAdditionalButtonsContainer.NotDestroyed(x => x.SetBackgroundColor(ColorHelper.WithAlpha(this.ApplicationItem.Style.Colors[StringTable.Get(25116)], 0.8f)));
            // The using block disposes the managed wrapper that FindControlById returns once the
            // separator has been given its 50% alpha subscript color.
            using (View separator = FindControlById<View>(2131493290))
            {
                separator.NotDestroyed(x => x.SetBackgroundColor(ColorHelper.WithAlpha(this.ApplicationItem.Style.SubscriptColor, 0.5f)));
            }
        }

        /// <summary>
        /// Handles only the case where loading finished but binding was put off because the screen
        /// was not resumed at that moment.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (this._pageLoaded)
            {
                if (!this._databinded)
                {
                    this.SelectedItemChanged();
                }
            }
        }

        /// <summary>
        /// Sends the analytics exit event for the current content each time the screen is hidden,
        /// paired with OnShow.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            this.TrackEventExit();
        }

        /// <summary>
        /// Sends the analytics start event for the current content each time the screen is shown.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            this.TrackEventStart();
        }

        /// <summary>
        /// Unhooks the Tapped handlers and releases each button before base teardown. The share
        /// button is skipped when _useUI is set, because in that case it came from the built
        /// definition rather than from ConfigureButton.
        /// </summary>
        public override void OnDestroyView()
        {
            if (!this._useUI)
            {
                this._btnShare.NotDestroyed(FinishShare);
            }

            this._btnBooking.NotDestroyed(FinishBooking);
            this._btnNavigate.NotDestroyed(FinishNavigate);
            this._btnCheckout.NotDestroyed(FinishCheckout);
            base.OnDestroyView();
        }

        /// <summary>
        /// Tapped handler hooked by ConfigureButton and unhooked by FinishBooking. It forwards to
        /// BookProduct.
        /// </summary>
        private void OnBookingClicked(object sender, EventArgs e)
        {
            this.BookProduct();
        }

        /// <summary>
        /// Tapped handler hooked when the share button is created or found, and unhooked by
        /// FinishShare. It forwards to Share.
        /// </summary>
        private void OnShareClicked(object sender, EventArgs e)
        {
            this.Share();
        }

        /// <summary>
        /// Tapped handler for the navigate button. It forwards to NavigateToLocation.
        /// </summary>
        private void OnNavigateClicked(object sender, EventArgs e)
        {
            this.NavigateToLocation();
        }

        /// <summary>
        /// Tapped handler for the checkout button. It forwards to Checkout.
        /// </summary>
        private void OnCheckoutClicked(object sender, EventArgs e)
        {
            this.Checkout();
        }

        /// <summary>
        /// Shows the container of the additional buttons only when it holds buttons.
        /// </summary>
        private void UpdateAdditionalButtonsContainer()
        {
            // The bar may already be torn down when this runs from a UI-thread callback, so
            // visibility is left alone then.
            if (this.LinAdditionalButtonsContainer.IsDestroyed())
            {
                return;
            }
            // An empty row collapses the whole bar with Gone, so it takes no layout space.
            if (this.LinAdditionalButtons.ChildCount == 0)
            {
                this.LinAdditionalButtonsContainer.Visibility = ViewStates.Gone;
                return;
            }
            this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Updates the additional buttons.
        /// </summary>
        private void UpdateAdditionalButtons()
        {
            // Shares the row among its buttons: weight = min(0.5, 1/count). With 1 or 2 buttons
            // each gets 0.5, with 3 each gets about 0.333, and with 4 each gets 0.25. A hidden or
            // empty row is not touched.
            this.LinAdditionalButtons.NotDestroyed(X =>
            {
                if (X.Visibility == ViewStates.Visible && X.ChildCount > 0)
                {
                    float weight = Math.Min(0.5f, 1f / X.ChildCount);
                    X.ForEachChild<DWButton>(button => button.SetWeight(weight));
                }
            });
        }

        /// <summary>
        /// Left empty on purpose, so this screen does not run the base toolbar update.
        /// </summary>
        protected override void UpdateToolbar()
        {
        }

        /// <summary>
        /// Items of the list that owns this detail screen. The result is null when HasContent is
        /// false or there is no CMS list. It wraps UnGroupedResult once, under the lock, in a
        /// ReadOnlyCollection, which is a view over that list and not a copy. A null result becomes
        /// an empty collection. The wrapper is kept for the controller's lifetime.
        /// </summary>
        public virtual IList Content
        {
            get
            {
                if (this.HasContent())
                {
                    lock (this._locker)
                    {
                        CMSList cmsList = this.ApplicationItem.GetCMSList();
                        if (cmsList != null)
                        {
                            if (this._structuredProperties == null)
                            {
                                if (cmsList.UnGroupedResult != null)
                                {
                                    this._structuredProperties = new ReadOnlyCollection<CMSListContent>(cmsList.UnGroupedResult);
                                }
                                else
                                {
                                    this._structuredProperties = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
                                }
                            }
                            ReadOnlyCollection<CMSListContent> structuredProperties = this._structuredProperties;
                            if (structuredProperties != null)
                            {
                                return structuredProperties;
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The item the detail controls bind to and that location and share data are read from.
        /// Subclasses can override it to show something other than CurrentItem.
        /// </summary>
        public virtual object DisplayedItem
        {
            get
            {
                return base.CurrentItem;
            }
        }

        /// <summary>
        /// Makes sure a template exists, then returns the cached parser. The template is generated
        /// only when TemplateField, TemplateFieldAlternative and TemplateFieldName are all empty.
        /// It becomes a DataBinding snippet on the field chosen by FindTemplateField, or the
        /// default list-detail resource when no field qualifies. Reading this property can
        /// therefore write the TemplateField setting.
        /// </summary>
        protected virtual TemplateParser Tokenizer
        {
            get
            {
                lock (this._locker)
                {
                    if (string.IsNullOrEmpty(this["TemplateField"]))
                    {
                        if (string.IsNullOrEmpty(this["TemplateFieldAlternative"]))
                        {
                            if (string.IsNullOrEmpty(this.TemplateFieldName))
                            {
                                CMSListProperty templateField = this.FindTemplateField();
                                if (templateField != null)
                                {
                                    // Example: if FindTemplateField returns a property named Body,
                                    // TemplateField becomes "[[DataBinding 'Body' /]]".
                                    this["TemplateField"] = string.Format("[[DataBinding '{0}' /]]", templateField.Name);
                                }
                                else
                                {
                                    this["TemplateField"] = R.Strings["Default_Control_ListDetail"];
                                }
                            }
                        }
                    }
                    if (this._tokenizer == null)
                    {
                        // The parser is built only once. Code that changes TemplateField must set
                        // _tokenizer to null for the change to take effect.
                        this._tokenizer = new TemplateParser(this["TemplateField"]);
                    }
                    return this._tokenizer;
                }
            }
        }

        /// <summary>
        /// Read lazily. The getter renders the tokenizer with itself as the data source, then
        /// ExtractBindingFieldName takes the first binding snippet out of that output. Taking it
        /// out rewrites TemplateField and resets the parser as a side effect. The name is stored
        /// only when one is found, so an empty result causes the extraction to run again on the
        /// next read.
        /// </summary>
        protected virtual string AlternativeTemplateField
        {
            get
            {
                if (string.IsNullOrEmpty(this["TemplateFieldAlternative"]))
                {
                    TemplateParser tokenizer = this.Tokenizer;
                    string template = tokenizer.Render(tokenizer);
                    string fieldName = this.ExtractBindingFieldName(template);
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        this["TemplateFieldAlternative"] = fieldName;
                    }
                }
                return this["TemplateFieldAlternative"];
            }
            set
            {
                this["TemplateFieldAlternative"] = value;
            }
        }

        /// <summary>
        /// Takes the first data binding out of the template and returns the name of its field.
        /// </summary>
        private string ExtractBindingFieldName(string template)
        {
            // Only the first snippet is handled. The field name comes from a named group of
            // _regexSnippet.
            Match match = _regexSnippet.Match(template);
            if (match.Success)
            {
                string fieldName = match.Groups[StringTable.Get(29993)].Value;
                // The match is a substring of template, so equal lengths mean the snippet was the
                // whole template. With nothing left, TemplateField falls back to the default
                // list-detail resource.
                if (template.Length == match.Groups[0].Length)
                {
                    this["TemplateField"] = R.Strings["Default_Control_ListDetail"];
                }
                else
                {
                    // Cuts the matched snippet out by index and length, then applies a fixed
                    // replacement to the rest before storing it as the new TemplateField.
                    this["TemplateField"] = template.Remove(match.Groups[0].Index, match.Groups[0].Length).Replace(StringTable.Get(281091), StringTable.Get(3159));
                }
                // Drops the cached parser so the next Tokenizer read parses the rewritten
                // TemplateField.
                this._tokenizer = null;
                return fieldName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Setting that names a field. Share reads that field's value as the link, and when the
        /// setting is non-empty the Tokenizer getter does not generate a default template.
        /// </summary>
        protected virtual string TemplateFieldName
        {
            get
            {
                return this[StringTable.Get(281096)];
            }
            set
            {
                this[StringTable.Get(281096)] = value;
            }
        }

        /// <summary>
        /// Requires the base binding and a usable parser. Reading Tokenizer may generate and store
        /// a default template, so this check is not free of side effects.
        /// </summary>
        internal override bool IsBoundToData
        {
            get
            {
                if (base.IsBoundToData)
                {
                    return Tokenizer != null;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if the "navigate to location" button is enabled; otherwise <c>false</c>.
        /// </summary>
        internal virtual bool IsNavigateToLocationEnabled
        {
            // Stored as a string setting. ValueConverter.ToBoolean turns whatever was stored into
            // the flag.
            get
            {
                return ValueConverter.ToBoolean(this[_isNavigateToLocationEnabled]);
            }
            set
            {
                this[_isNavigateToLocationEnabled] = value.ToString();
            }
        }

        /// <summary>
        /// Returns <c>true</c> if booking is enabled and available; otherwise <c>false</c>.
        /// </summary>
        internal virtual bool IsProductBookingEnabled
        {
            // An explicit IsBoundToData-independent setting "IsBookingEnabled" wins. Without it,
            // the default is "True" when FindPriceFieldName finds a field and "False" otherwise.
            // Even when enabled, the result is true only if BookingManager reports that booking is
            // available.
            get
            {
                if (ValueConverter.ToBoolean(StringHelper.Coalesce(this["IsBookingEnabled"], (!string.IsNullOrEmpty(this.FindPriceFieldName())).ToString())))
                {
                    return BookingManager.IsAvailable();
                }
                return false;
            }
            set
            {
                this["IsBookingEnabled"] = value.ToString();
            }
        }

        /// <summary>
        /// Returns <c>true</c> if Checkout is enabled; otherwise <c>false</c>.
        /// </summary>
        internal virtual bool IsCheckoutEnabled
        {
            get
            {
                return ValueConverter.ToBoolean(this[_isCheckoutEnabled]);
            }
            set
            {
                this[_isCheckoutEnabled] = value.ToString();
            }
        }

        /// <summary>
        /// Resolved once and then written back to the setting, so later reads skip the scan. It
        /// picks the first string-table field name when any item in CurrentList has a non-null
        /// value for it, and the second one otherwise.
        /// </summary>
        internal virtual string TitleField
        {
            get
            {
                var key = StringTable.Get(281215);

                var titleField = this[key];

                if (string.IsNullOrEmpty(titleField))
                {
                    if (this.CurrentList.Any(x => x.GetValue(StringTable.Get(88790)) != null))
                    {
                        titleField = StringTable.Get(88790);
                    }
                    else
                    {
                        titleField = StringTable.Get(98086);
                    }
                    this[key] = titleField;
                }

                return titleField;
            }
        }

        /// <summary>
        /// Explicit setting, or a fixed string-table field name as the fallback.
        /// </summary>
        internal virtual string DescriptionField
        {
            get
            {
                return StringHelper.Coalesce(this[StringTable.Get(281268)], StringTable.Get(95165));
            }
        }

        /// <summary>
        /// Explicit setting, or the first Image or Gallery field that FindFieldName finds.
        /// </summary>
        internal virtual string ImageField
        {
            get
            {
                return StringHelper.Coalesce(this[StringTable.Get(281333)], this.CurrentList.FindFieldName(x => x.DataTypeId == DataTypes.Ids.Image || x.DataTypeId == DataTypes.Ids.Gallery, 3));
            }
        }

        /// <summary>
        /// Explicit setting, or the field found by FindPriceFieldName, which can be null.
        /// </summary>
        internal virtual string PriceField
        {
            get
            {
                return StringHelper.Coalesce(this[StringTable.Get(281386)], this.FindPriceFieldName());
            }
        }

        /// <summary>
        /// Inspects CurrentContent, or the first list item when there is none. It tries three field
        /// names in order, and the first one with a non-null value wins. The choice is cached in
        /// the setting only when an item was available. With no item, it returns whatever the
        /// setting held, which may be empty.
        /// </summary>
        internal virtual string CheckoutNameField
        {
            get
            {
                var key = StringTable.Get(281439);

                var nameField = this[key];

                if (string.IsNullOrEmpty(nameField))
                {
                    CMSListContent item = this.CurrentContent ?? this.CurrentList.FirstOrDefault();

                    if (item != null)
                    {
                        if (item.GetValue(StringTable.Get(177557)) != null)
                        {
                            nameField = StringTable.Get(177557);
                        }
                        else if (item.GetValue(StringTable.Get(88790)) != null)
                        {
                            nameField = StringTable.Get(88790);
                        }
                        else
                        {
                            nameField = StringTable.Get(98086);
                        }
                        this[key] = nameField;
                    }
                }

                return nameField;
            }
        }

        /// <summary>
        /// Tries three candidate field names on the current or first item and caches only a real
        /// match. When none matches, it falls back without caching to the first Integer, Decimal or
        /// Currency field in the list, so the fallback is worked out again on every read.
        /// </summary>
        internal virtual string CheckoutAmountField
        {
            get
            {
                var key = StringTable.Get(281470);

                var amountField = this[key];

                if (string.IsNullOrEmpty(amountField))
                {
                    CMSListContent item = this.CurrentContent ?? this.CurrentList.FirstOrDefault();

                    if (item != null)
                    {
                        if (item.GetValue(StringTable.Get(281511)) != null)
                        {
                            amountField = StringTable.Get(281511);
                        }
                        else if (item.GetValue(StringTable.Get(281532)) != null)
                        {
                            amountField = StringTable.Get(281532);
                        }
                        else if (item.GetValue(StringTable.Get(281551)) != null)
                        {
                            amountField = StringTable.Get(281551);
                        }

                        if (!string.IsNullOrEmpty(amountField))
                        {
                            this[key] = amountField;
                        }
                    }
                }

                return StringHelper.Coalesce(amountField, this.CurrentList.FindFieldName(x => this.IsCheckoutField(x), 3));
            }
        }

        /// <summary>
        /// Two candidate names, cached only on a match. Unlike the amount field there is no
        /// type-based fallback, so the result may be empty, and Checkout then sends no option.
        /// </summary>
        internal virtual string CheckoutOptionField
        {
            get
            {
                var key = StringTable.Get(281560);

                var optionField = this[key];

                if (string.IsNullOrEmpty(optionField))
                {
                    CMSListContent item = this.CurrentContent ?? this.CurrentList.FirstOrDefault();

                    if (item != null)
                    {
                        if (item.GetValue(StringTable.Get(281597)) != null)
                        {
                            optionField = StringTable.Get(281597);
                        }
                        else if (item.GetValue(StringTable.Get(281614)) != null)
                        {
                            optionField = StringTable.Get(281614);
                        }

                        if (!string.IsNullOrEmpty(optionField))
                        {
                            this[key] = optionField;
                        }
                    }
                }

                return optionField;
            }
        }

        /// <summary>
        /// Explicit setting, or a fixed string-table field name.
        /// </summary>
        internal virtual string CheckoutReferenceField
        {
            get
            {
                return StringHelper.Coalesce(this[StringTable.Get(281629)], StringTable.Get(28331));
            }
        }

        /// <summary>
        /// Explicit setting, or the first Url-typed field. It can still be empty, and Checkout
        /// handles that case on its own.
        /// </summary>
        internal virtual string CheckoutUrlField
        {
            get
            {
                return StringHelper.Coalesce(this[StringTable.Get(281668)], this.CurrentList.FindFieldName(x => x.DataTypeId == DataTypes.Ids.Url, 3));
            }
        }

        /// <summary>
        /// Explicit setting, or the same fixed fallback field name that DescriptionField uses.
        /// </summary>
        internal virtual string CheckoutDescriptionField
        {
            get
            {
                return StringHelper.Coalesce(this[StringTable.Get(281697)], StringTable.Get(95165));
            }
        }

        /// <summary>
        /// Calling TryUseUI here can build the UI as a side effect. When a definition is available,
        /// scripts get a SnippetizeScope wrapping the base scope. Otherwise this logs a warning and
        /// returns the plain base scope.
        /// </summary>
        internal override Scope GetScope()
        {
            lock (this._locker)
            {
                if (this.TryUseUI())
                {
                    _useSnippetize = false;
                    return new SnippetizeScope(base.GetScope(), _definition);
                }
            }

            Logger.Warning("Anonymous Snippet");
            return base.GetScope();
        }

        /// <summary>
        /// A field counts as a price when its type is Price, or when its name or display name
        /// contains the string-table token, ignoring case. The result is null when there is no
        /// current list.
        /// </summary>
        private string FindPriceFieldName()
        {
            if (this.CurrentList == null)
            {
                return null;
            }
            return this.CurrentList.FindFieldName(x =>
                x.DataTypeId == DataTypes.Ids.Price ||
                x.Name.IndexOf(StringTable.Get(34150), StringComparison.OrdinalIgnoreCase) >= 0 ||
                x.DisplayName.IndexOf(StringTable.Get(34150), StringComparison.OrdinalIgnoreCase) >= 0, 3);
        }

        /// <summary>
        /// Central template pipeline, run under the lock. X is the template, and a null or empty
        /// value means it is resolved from settings. The method returns true when a usable
        /// _definition exists afterwards. It rebuilds only when no definition exists yet or the
        /// template has changed. The same definition then serves GetScope, UpdateViewAsync,
        /// SelectedItemChanged and UpdateShareButton.
        /// </summary>
        private bool TryUseUI(string X = null)
        {
            lock (this._locker)
            {
                UIMarkup markup;
                if (String.IsNullOrEmpty(X))
                {
                    // Picks the first non-empty of four template settings, in priority order.
                    X = StringHelper.Coalesce(StringHelper.Coalesce(StringHelper.Coalesce(this[StringTable.Get(45783)], this[StringTable.Get(281801)]), this[StringTable.Get(43951)]), this[StringTable.Get(98833)]);

                    // Only for one widget id, image placeholders are expanded before anything
                    // else. On a tablet, that step also stores the result in a tablet setting.
                    if (string.Equals(this.ApplicationItem.WidgetId, StringTable.Get(281824), StringComparison.OrdinalIgnoreCase))
                    {
                        X = this.ApplyImagePlaceholders(X, AppEnvironment.IsTablet);
                    }

                    // On a tablet, the first non-empty of four tablet template settings replaces
                    // the phone template. One of these settings is the one ApplyImagePlaceholders
                    // writes, so the expanded template is used unless a higher-priority tablet
                    // setting is set.
                    if (AppEnvironment.IsTablet)
                    {
                        string text = StringHelper.Coalesce(StringHelper.Coalesce(StringHelper.Coalesce(this[StringTable.Get(281897)], this[StringTable.Get(281928)]), this[StringTable.Get(281965)]), this[StringTable.Get(281992)]);

                        if (!String.IsNullOrEmpty(text))
                        {
                            X = text;
                        }
                    }
                }

                if (this._definition != null)
                {
                    // Example: the first call with template "A" builds and records "A". A later
                    // call with "A" returns true without rebuilding, while a call with "B"
                    // rebuilds.
                    if (this._template == null || this._template == X)
                    {
                        return true;
                    }
                }
                // Recorded before parsing, so _template always holds the last template attempted,
                // even if building it fails.
                this._template = X;

                if (String.IsNullOrEmpty(X))
                {
                    CMSContentList list = this.CurrentList;
                    if (list != null)
                    {
                        // Without a template, one is generated from the list schema: visible,
                        // non-foreign properties sorted by Order and then Name, each rendered by
                        // CreateFieldTemplate, joined with newlines and placed into a string-table
                        // format.
                        List<string> fields = list.Properties
                            .Where(x => x.IsVisible && !x.IsForeign)
                            .OrderBy(x => x.Order)
                            .ThenBy(x => x.Name)
                            .Select(x => this.CreateFieldTemplate(x))
                            .ToList();
                        X = string.Format(StringTable.Get(282019), string.Join(global::System.Environment.NewLine, fields));

                        if (String.IsNullOrEmpty(X))
                        {
                            Logger.Warning(StringTable.Get(282122));
                            return false;
                        }
                    }
                }

                if (X != null)
                {
                    // The search ignores case. When found, _code is the substring starting at the
                    // tag, with the length of a string-table entry, and _useUI switches on for the
                    // rest of the controller's life.
                    var startindexXTags = X.IndexOf("<xtags>", StringComparison.OrdinalIgnoreCase);

                    if (startindexXTags >= 0)
                    {
                        _code = X.Substring(startindexXTags, StringTable.Get(282289).Length);
                        _useUI = true;
                    }
                }

                // Markup that cannot be parsed aborts with a warning, and the previous definition
                // stays in place.
                markup = UIDefinition.ParseMarkup(X);

                if (markup == null)
                {
                    Logger.Warning(StringTable.Get(45176));
                    return false;
                }

                // The callback receives null when UIBuilder fails, which clears _definition. The
                // check below therefore reflects this build only.
                this.BuildUI(markup, x => this._definition = x);
                if (this._definition != null)
                {
                    if (_useSnippetize)
                    {
                        this.RefreshScope();
                    }
                    return true;
                }

                Logger.Warning(StringTable.Get(282312));
                return false;
            }
        }

        /// <summary>
        /// X is the template. Z says whether the result is also stored in the tablet template
        /// setting. First the alignment setting (with a string-table default) is read as an int and
        /// cast to the enum. Then one fixed token is replaced, and each "{image:Id/8}" placeholder
        /// becomes a DWImage element. The Height group matches only the literal 8.
        /// </summary>
        private string ApplyImagePlaceholders(string X, bool Z)
        {
            Regex regex = new Regex("{image:(?<ImageId>\\w*)\\/(?<Height>8)}");

            ImageSettings.AlignmentType alignment = (ImageSettings.AlignmentType)ValueConverter.ToInt32(StringHelper.Coalesce(this[StringTable.Get(282416)], StringTable.Get(13828)));

            string X2 = X.Replace(StringTable.Get(282447), StringTable.Get(282472));
            X2 = regex.Replace(X2, match =>
            {
                DWAlignment dWAlignment = DWAlignment.Left;
                // Only Right maps to right alignment. Left, Center, Justify and any other value
                // stay Left. Example: "{image:abc/8}" becomes "<DWImage ImageId='abc' Height='8'
                // Alignment='Left' />".
                switch (alignment)
                {
                    case ImageSettings.AlignmentType.Right:
                        dWAlignment = DWAlignment.Right;
                        break;
                    case ImageSettings.AlignmentType.Left:
                    case ImageSettings.AlignmentType.Center:
                    case ImageSettings.AlignmentType.Justify:
                        dWAlignment = DWAlignment.Left;
                        break;
                }
                return string.Format("<DWImage ImageId='{0}' Height='{1}' Alignment='{2}' />", match.Groups["ImageId"].Value, match.Groups["Height"].Value, dWAlignment);
            });

            if (Z)
            {
                this[StringTable.Get(281928)] = X2;
            }

            return X2;
        }

        /// <summary>
        /// Creates the template for a single field.
        /// </summary>
        /// <returns>The field template.</returns>
        /// <param name="X">Field.</param>
        private string CreateFieldTemplate(CMSListProperty X)
        {
            // Builds one block per field: a vertical container with 8px bottom padding, a bold
            // subtitle label of the display name with underscores turned into spaces
            // (Opening_Hours becomes Opening Hours), and then a control picked by data type.
            StringBuilder sBD = new StringBuilder();
            sBD.AppendLine("<container direction='vertical' style='padding-bottom: 8px;'>");
            sBD.AppendFormat("<label type='subtitle' matchparent='true' htmlcontent='{0}' style='font-weight: bold;' />", X.DisplayName.Replace('_', ' '));
            Guid dataTypeId = X.DataTypeId;
            // Image, Gallery and Video use one string-table format, and LongText, Url and Html get
            // a read-only multiline textbox. Every other type uses a second string-table format.
            // Each control is bound by field Name.
            if (dataTypeId == DataTypes.Ids.Image || dataTypeId == DataTypes.Ids.Gallery || dataTypeId == DataTypes.Ids.Video)
            {
                sBD.AppendFormat(StringTable.Get(282895), X.Name);
            }
            else if (dataTypeId == DataTypes.Ids.LongText || dataTypeId == DataTypes.Ids.Url || dataTypeId == DataTypes.Ids.Html)
            {
                sBD.AppendFormat("<textbox type='multiline' bindings=\"{0}\" readonly ='true' />", X.Name);
            }
            else
            {
                sBD.AppendFormat(StringTable.Get(283319), X.Name);
            }
            sBD.AppendLine("</container>");

            return sBD.ToString();
        }

        /// <summary>
        /// Returns <c>true</c> if the screen shows the content of a list.
        /// </summary>
        protected virtual bool HasContent()
        {
            // True when the parent's widget id equals a specific string-table id, ignoring case.
            // Otherwise it is true only when the parent's controller type is Controller_List or a
            // subclass of it. With no parent, or a parent with no controller type, it is false.
            if (this.ApplicationItem.Parent == null || string.IsNullOrEmpty(this.ApplicationItem.Parent.WidgetId) || !string.Equals(this.ApplicationItem.Parent.WidgetId, StringTable.Get(119374), StringComparison.OrdinalIgnoreCase))
            {
                if (this.ApplicationItem.Parent != null && this.ApplicationItem.Parent.ControllerType != null)
                {
                    return typeof(Controller_List).IsAssignableFrom(this.ApplicationItem.Parent.ControllerType);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates the view.
        /// </summary>
        protected virtual Task UpdateViewAsync()
        {
            // Returning null instead of a task tells OnCreateView that no UI could be built.
            if (!this.TryUseUI(null))
            {
                Logger.Warning(StringTable.Get(283534));
                return null;
            }

            // Defaults the selection to the current content so later item changes have a starting
            // point.
            if (this.SelectedItem == null)
            {
                this.SelectedItem = this.CurrentContent;
            }

            // The script and the synchronous bind run under the lock. The returned Task.Run work
            // starts outside it and runs BindControls on the thread pool.
            lock (this._locker)
            {
                this._definition.Script = this.Script;
                this._definition.Bind(this.CurrentContent, false);

                return Task.Run(() => this.BindControls());
            }
        }

        /// <summary>
        /// Runs on a background thread. Failures while binding controls are logged and swallowed,
        /// so the action buttons are still evaluated. Every button change is marshalled to the UI
        /// thread, and nothing past the binding runs without a current list.
        /// </summary>
        private void BindControls()
        {
            try
            {
                if (this._definition.Controls != null)
                {
                    foreach (IBindable bindable in this._definition.Controls
                        .Where(x => x.Value.View is IBindable)
                        .Select(x => x.Value.View as IBindable))
                    {
                        bindable.Bind();
                    }
                }
            }
            catch (System.Exception exception)
            {
                Logger.Error(exception);
            }

            CMSContentList list = this.CurrentList;
            if (list == null)
            {
                return;
            }

            Dispatcher.RunOnUiThread(() =>
            {
                this.UpdateBookingButton();
                this.UpdateShareButton();
            });
            // Called directly because UpdateNavigateButton posts its own UI-thread work after
            // checking the location data.
            this.UpdateNavigateButton();
            // Worked out on the background thread and captured, so the UI-thread lambda only
            // creates or removes the button. Checkout shows only when the list has a numeric field
            // and the setting is enabled.
            bool hasCheckoutField = !string.IsNullOrEmpty(list.FindFieldName(x => this.IsCheckoutField(x), 3));
            Dispatcher.RunOnUiThread(() => this.ShowCheckoutButton(hasCheckoutField && this.IsCheckoutEnabled));
        }

        /// <summary>
        /// Integer, Decimal and Currency fields count as payable amounts for checkout.
        /// </summary>
        private bool IsCheckoutField(CMSListProperty field)
        {
            return new Guid[] { DataTypes.Ids.Integer, DataTypes.Ids.Decimal, DataTypes.Ids.Currency }.Contains(field.DataTypeId);
        }

        /// <summary>
        /// The booking button needs booking to be enabled and available and a resolvable price
        /// field. Otherwise any existing button is removed.
        /// </summary>
        protected virtual void UpdateBookingButton()
        {
            if (!this.IsProductBookingEnabled || string.IsNullOrEmpty(this.PriceField))
            {
                this.ShowBookingButton(false);
                return;
            }
            this.ShowBookingButton(true);
        }

        /// <summary>
        /// The button is shown only when all of these hold: the setting is on, both coordinate
        /// fields resolve (from a setting or the first Latitude or Longitude field), an
        /// INavigationService is registered, and the displayed item holds values for both
        /// coordinates that convert to numbers.
        /// </summary>
        private void UpdateNavigateButton()
        {
            CMSContentList list = this.CurrentList;
            if (list == null)
            {
                return;
            }

            string latitudeField = StringHelper.Coalesce(this[StringTable.Get(217534)], list.FindFieldName(x => x.DataTypeId == DataTypes.Ids.Latitude, 3));
            string longitudeField = StringHelper.Coalesce(this[StringTable.Get(217561)], list.FindFieldName(x => x.DataTypeId == DataTypes.Ids.Longitude, 3));
            bool showNavigate = false;
            if (this.IsNavigateToLocationEnabled && !string.IsNullOrEmpty(latitudeField) && !string.IsNullOrEmpty(longitudeField) && ServiceLocator.Current.IsRegistered(typeof(INavigationService)))
            {
                CMSListContent item = this.DisplayedItem as CMSListContent;
                if (item != null)
                {
                    double? longitude = ValueConverter.ToNullableDouble(item.GetValue(longitudeField));
                    double? latitude = ValueConverter.ToNullableDouble(item.GetValue(latitudeField));
                    if (longitude.HasValue && latitude.HasValue)
                    {
                        showNavigate = true;
                    }
                }
            }
            Dispatcher.RunOnUiThread(() => this.ShowNavigateButton(showNavigate));
        }

        /// <summary>
        /// Called after loading, on resume and on item replacement. TryUseUI with a null template
        /// resolves one from the settings and rebuilds only if that template changed. The bind is
        /// posted to the UI thread with an empty CMSListContent when nothing is displayed, so the
        /// controls clear instead of keeping stale values.
        /// </summary>
        protected virtual void SelectedItemChanged(bool scrollToTop = true, string template = null)
        {
            lock (this._locker)
            {
                if (this.TryUseUI(template))
                {
                    Dispatcher.RunOnUiThread(() => this._definition.Bind(this.DisplayedItem ?? new CMSListContent(), false), this);
                    if (scrollToTop)
                    {
                        this.ScrollToTop();
                    }
                }
            }
        }

        /// <summary>
        /// Needs BookingManager to be available and a current item. It copies the item and
        /// overwrites Name, Description, ImageId and a price key with the text of the resolved
        /// title, description, image and price fields. It navigates only when a booking item comes
        /// back.
        /// </summary>
        protected virtual void BookProduct()
        {
            if (BookingManager.IsAvailable())
            {
                CMSListContent content = this.CurrentContent;
                if (content != null)
                {
                    AppItem bookingItem = BookingManager.CreateBookingItem(new CMSListContent(content)
                    {
                        Name = ValueConverter.ToText(content.GetValue(this.TitleField)),
                        Description = ValueConverter.ToText(content.GetValue(this.DescriptionField)),
                        ImageId = ValueConverter.ToText(content.GetValue(this.ImageField)),
                        [StringTable.Get(236101)] = ValueConverter.ToText(content.GetValue(this.PriceField))
                    });
                    if (bookingItem != null)
                    {
                        this.Navigate(bookingItem, true);
                    }
                }
            }
        }

        /// <summary>
        /// In preview mode, a dialog replaces navigation. Resolve throwing
        /// UnregisteredTypeException hides the button instead of failing. Navigation also needs
        /// both coordinate fields and numeric values on the displayed item, as UpdateNavigateButton
        /// does.
        /// </summary>
        protected virtual void NavigateToLocation()
        {
            if (AppEnvironment.IsPreview)
            {
                ServiceLocator.Current.Resolve<IDialogService>().ShowMessage(string.Empty, R.Strings[StringTable.Get(283659)], new string[] { R.Strings[StringTable.Get(283795)] }, null, false);
                return;
            }
            try
            {
                INavigationService navigationService = ServiceLocator.Current.Resolve<INavigationService>();
                CMSContentList list = this.CurrentList;
                if (list == null)
                {
                    return;
                }
                string latitudeField = StringHelper.Coalesce(this[StringTable.Get(217534)], list.FindFieldName(x => x.DataTypeId == DataTypes.Ids.Latitude, 3));
                string longitudeField = StringHelper.Coalesce(this[StringTable.Get(217561)], list.FindFieldName(x => x.DataTypeId == DataTypes.Ids.Longitude, 3));
                if (!string.IsNullOrEmpty(latitudeField) && !string.IsNullOrEmpty(longitudeField))
                {
                    CMSListContent item = this.DisplayedItem as CMSListContent;
                    if (item != null)
                    {
                        double? longitude = ValueConverter.ToNullableDouble(item.GetValue(longitudeField));
                        double? latitude = ValueConverter.ToNullableDouble(item.GetValue(latitudeField));
                        if (longitude.HasValue && latitude.HasValue)
                        {
                            navigationService.NavigateToLocation(latitude.Value, longitude.Value);
                        }
                    }
                }
            }
            catch (UnregisteredTypeException)
            {
                Dispatcher.RunOnUiThread(() => this.ShowNavigateButton(false));
            }
        }

        /// <summary>
        /// Collects name, amount, option, reference, URL and description from CurrentContent
        /// through the resolved field names. It adds only the non-empty values to the checkout
        /// parameters. A missing name only logs a warning, and checkout still goes ahead. Nothing
        /// happens without current content.
        /// </summary>
        protected virtual void Checkout()
        {
            string name = null;
            string amount = null;
            string option = null;
            string reference = null;
            string url = null;
            string description = null;

            if (this.CurrentContent == null)
            {
                return;
            }

            string nameField = this.CheckoutNameField;
            if (!string.IsNullOrEmpty(nameField))
            {
                name = ValueConverter.ToText(this.CurrentContent.GetValue(nameField));
            }
            if (string.IsNullOrEmpty(name))
            {
                Logger.Warning(StringTable.Get(283810));
            }

            string amountField = this.CheckoutAmountField;
            string optionField = this.CheckoutOptionField;
            if (!string.IsNullOrEmpty(amountField))
            {
                amount = ValueConverter.ToText(this.CurrentContent.GetValue(amountField));
            }
            if (!string.IsNullOrEmpty(optionField))
            {
                option = ValueConverter.ToText(this.CurrentContent.GetValue(optionField));
            }

            string referenceField = this.CheckoutReferenceField;
            if (!string.IsNullOrEmpty(referenceField))
            {
                reference = ValueConverter.ToText(this.CurrentContent.GetValue(referenceField));
            }

            // When no Url field name resolves, the value of the first Url-typed property is read
            // through ContentHelper.
            if (string.IsNullOrEmpty(this.CheckoutUrlField))
            {
                CMSListProperty urlProperty = this.CurrentList.Properties.FirstOrDefault(x => x.DataTypeId == DataTypes.Ids.Url);
                if (urlProperty != null)
                {
                    url = ValueConverter.ToText(ContentHelper.GetFieldValue(this.CurrentContent, urlProperty));
                }
            }
            else
            {
                url = ValueConverter.ToText(this.CurrentContent.GetValue(this.CheckoutUrlField));
            }

            string descriptionField = this.CheckoutDescriptionField;
            if (!string.IsNullOrEmpty(descriptionField))
            {
                description = ValueConverter.ToText(this.CurrentContent.GetValue(descriptionField));
            }

            ICheckoutService checkoutService = ServiceLocator.Current.Resolve<ICheckoutService>();
            if (checkoutService != null)
            {
                CheckoutParameters parameters = new CheckoutParameters();
                if (!string.IsNullOrEmpty(name))
                {
                    parameters.Add(StringTable.Get(202448), name);
                }
                if (!string.IsNullOrEmpty(amount))
                {
                    parameters.Add(StringTable.Get(202689), amount);
                }
                if (!string.IsNullOrEmpty(option))
                {
                    parameters.Add(StringTable.Get(202739), option);
                }
                if (!string.IsNullOrEmpty(reference))
                {
                    parameters.Add(StringTable.Get(202779), reference);
                }
                if (!string.IsNullOrEmpty(url))
                {
                    parameters.Add(StringTable.Get(202665), url);
                }
                if (!string.IsNullOrEmpty(description))
                {
                    // The description is HTML-decoded before it goes to the checkout service,
                    // since content fields may hold encoded markup.
                    parameters.Add(StringTable.Get(202642), HtmlHelper.Decode(description));
                }
                checkoutService.Checkout(parameters);
            }
        }

        /// <summary>
        /// Finds a property whose name or display name equals one of four string-table names,
        /// ignoring case, and that has non-blank text in at least one item. Any name match is
        /// accepted when Content is null. Failing that, it takes the first Text-typed property with
        /// non-blank text in some item. The result is null when there is no list or nothing
        /// qualifies.
        /// </summary>
        protected CMSListProperty FindTemplateField()
        {
            CMSContentList list = this.CurrentList;
            if (list == null)
            {
                return null;
            }

            ReadOnlyCollection<CMSListContent> items = this.Content as ReadOnlyCollection<CMSListContent>;
            string[] names = new string[] { StringTable.Get(61519), StringTable.Get(18029), StringTable.Get(61528), StringTable.Get(16342) };

            CMSListProperty field = list.Properties.FirstOrDefault(x =>
            {
                string name = x.Name.ToLower();
                string displayName = x.DisplayName.ToLower();
                if (names.Contains(name, StringComparer.OrdinalIgnoreCase) || names.Contains(displayName, StringComparer.OrdinalIgnoreCase))
                {
                    if (items != null)
                    {
                        return items.Any(item => !string.IsNullOrWhiteSpace(ValueConverter.ToText(ContentHelper.GetFieldValue(item, x))));
                    }
                    return true;
                }
                return false;
            });
            if (field == null)
            {
                field = list.Properties.FirstOrDefault(x =>
                    x.DataTypeId == DataTypes.Ids.Text &&
                    (items == null || items.Any(item => !string.IsNullOrWhiteSpace(ValueConverter.ToText(ContentHelper.GetFieldValue(item, x))))));
            }
            return field;
        }

        /// <summary>
        /// Requires markup. A null callback logs and returns before anything is touched. Otherwise
        /// it hides progress, clears the scroll view and builds into it. The callback receives null
        /// when UIBuilder fails. When the scroll view is missing, the built visual root becomes the
        /// content view.
        /// </summary>
        private void BuildUI(UIMarkup markup, Action<UIDefinition> callback)
        {
            Guard.NotNull(StringTable.Get(283873), markup);
            if (callback == null)
            {
                Logger.Info(StringTable.Get(46058));
                return;
            }

            Dispatcher.ShowProgress(false);
            if (!this.ScrollView.IsDestroyed())
            {
                this.ScrollView.RemoveAllViews();
            }

            UIDefinition definition = UIBuilder.Build(markup, this.HostActivity, this.ScrollView, this.ApplicationItem.Style, this);
            if (definition == null)
            {
                callback(null);
                return;
            }
            if (this.ScrollView == null)
            {
                this.SetContentView(definition.VisualRoot);
            }
            callback(definition);
        }

        /// <summary>
        /// The width is 0 with weight 1, so LinearLayout sizes buttons by weight, which
        /// UpdateAdditionalButtons later adjusts. The height is 40 converted by ToPixels, and the
        /// margins are 5 on every side. The handler is subscribed here, and the matching Finish
        /// method removes it.
        /// </summary>
        private void ConfigureButton(DWButton button, string text, EventHandler onTapped)
        {
            button.Text = text;
            button.TextSize = 14f;
            button.ApplyStyle(this.ApplicationItem.Style, "");
            button.Tapped += onTapped;
            var layoutParams = new global::Android.Widget.LinearLayout.LayoutParams(0, AndroidExtensions.ToPixels(40));
            layoutParams.SetMargins(5, 5, 5, 5);
            layoutParams.Weight = 1f;
            button.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Detaches and releases the button, then re-evaluates whether the bar should show and how
        /// the remaining buttons share the width.
        /// </summary>
        private void RemoveButton(DWButton button)
        {
            button.RemoveFromParent();
            button.Release();
            this.UpdateAdditionalButtonsContainer();
            this.UpdateAdditionalButtons();
        }

        /// <summary>
        /// Adding any button makes the bar visible straight away, then the weights are recomputed
        /// for the new count.
        /// </summary>
        private void AddButton(DWButton button)
        {
            this.LinAdditionalButtons.AddView(button);
            this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
            this.UpdateAdditionalButtons();
        }

        /// <summary>
        /// Hiding removes, releases and clears the existing button. Showing always creates and adds
        /// a new button with the booking label.
        /// </summary>
        private void ShowBookingButton(bool show)
        {
            if (this._btnBooking != null && !show)
            {
                this.RemoveButton(this._btnBooking);
                this._btnBooking = null;
                return;
            }
            if (show)
            {
                this._btnBooking = new DWButton(this.HostActivity, this.ApplicationItem.Style);
                this._btnBooking.ButtonType = DWButtonType.Button;
                this.ConfigureButton(this._btnBooking, R.Strings[StringTable.Get(34332)], OnBookingClicked);
                this.AddButton(this._btnBooking);
            }
        }

        /// <summary>
        /// Same show and hide pattern as the booking button, with the navigate label and LRU
        /// caching.
        /// </summary>
        private void ShowNavigateButton(bool show)
        {
            if (this._btnNavigate != null && !show)
            {
                this.RemoveButton(this._btnNavigate);
                this._btnNavigate = null;
                return;
            }
            if (show)
            {
                this._btnNavigate = new DWButton(this.HostActivity, DWButtonType.Button, this.ApplicationItem.Style, CacheMode.Lru);
                this.ConfigureButton(this._btnNavigate, R.Strings[StringTable.Get(283906)], OnNavigateClicked);
                this.AddButton(this._btnNavigate);
            }
        }

        /// <summary>
        /// With _useUI, the share control is looked up in the definition by _code and hooked when
        /// found, and the bar is re-evaluated because nothing was added to it. Otherwise a share
        /// button exists only while IsBoundToData is true, and it is added only when the row has
        /// not been torn down.
        /// </summary>
        private void UpdateShareButton()
        {
            if (this._useUI)
            {
                this._btnShare = this._definition.FindControl<DWButton>(this._code);
                if (this._btnShare != null)
                {
                    this._btnShare.Tapped += OnShareClicked;
                }
                this.UpdateAdditionalButtonsContainer();
                this.UpdateAdditionalButtons();
                return;
            }
            if (this._btnShare != null && !this.IsBoundToData)
            {
                this.RemoveButton(this._btnShare);
                this._btnShare = null;
                return;
            }
            if (this.IsBoundToData)
            {
                this._btnShare = new DWButton(this.HostActivity, DWButtonType.Button, this.ApplicationItem.Style, CacheMode.Lru);
                this.ConfigureButton(this._btnShare, R.Strings[StringTable.Get(25043)], OnShareClicked);
                if (!this.LinAdditionalButtons.IsDestroyed())
                {
                    this.LinAdditionalButtons.AddView(this._btnShare);
                    this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
                }
                else
                {
                    Logger.Warning(StringTable.Get(283917));
                }
                this.UpdateAdditionalButtons();
            }
        }

        /// <summary>
        /// Same show and hide pattern for the checkout button. The decision comes from
        /// BindControls.
        /// </summary>
        private void ShowCheckoutButton(bool show)
        {
            if (this._btnCheckout != null && !show)
            {
                this.RemoveButton(this._btnCheckout);
                this._btnCheckout = null;
                return;
            }
            if (show)
            {
                this._btnCheckout = new DWButton(this.HostActivity, DWButtonType.Button, this.ApplicationItem.Style, CacheMode.Lru);
                this.ConfigureButton(this._btnCheckout, R.Strings[StringTable.Get(34055)], OnCheckoutClicked);
                this.AddButton(this._btnCheckout);
            }
        }

        /// <summary>
        /// Posted so the scroll runs after the pending layout and bind work. The destroyed check
        /// happens at run time because the view may be gone by then.
        /// </summary>
        private void ScrollToTop()
        {
            Dispatcher.Post(() =>
            {
                if (!this.ScrollView.IsDestroyed())
                {
                    this.ScrollView.FullScroll(FocusSearchDirection.Up);
                }
            });
        }

        /// <summary>
        /// item must not be null. A non-CMSListContent item logs a warning and returns null. The
        /// detail item is built against the nearest ancestor whose controller is Controller_List,
        /// and the result is null when there is no such ancestor or no current list.
        /// </summary>
        public virtual AppItem GetDetailItem(object item)
        {
            Guard.NotNull(StringTable.Get(63773), item);
            CMSListContent content = item as CMSListContent;
            if (content == null)
            {
                Logger.Warning(StringTable.Get(63802));
                return null;
            }
            AppItem listItem = ContentHelper.FindParent(this.ApplicationItem, typeof(Controller_List), false);
            CMSContentList list = this.CurrentList;
            if (listItem != null && list != null)
            {
                return ContentHelper.CreateDetail(listItem, this.CurrentList, content, null);
            }
            return null;
        }

        /// <summary>
        /// Nothing happens when the same instance is passed in. For a new item, the parser is
        /// dropped and the two coordinate field settings are copied from the old item so they
        /// survive the swap. Then the UI is rebound and scrolled to the top.
        /// </summary>
        public void UpdateApplicationItem(AppItem item)
        {
            Guard.NotNull(StringTable.Get(284030), item);
            if (!ReferenceEquals(this.ApplicationItem, item))
            {
                this._tokenizer = null;
                item[StringTable.Get(217534)] = this.ApplicationItem[StringTable.Get(217534)];
                item[StringTable.Get(217561)] = this.ApplicationItem[StringTable.Get(217561)];
                this.ApplicationItem = item;
                this.SelectedItemChanged(true, null);
            }
        }

        /// <summary>
        /// Uses the current content id as both tracking values. Nothing is tracked without current
        /// content.
        /// </summary>
        private void TrackEventStart()
        {
            if (this.CurrentContent != null)
            {
                Analytics.Track(AnalyticsCategory.Detail, AnalyticsAction.Start, AppEnvironment.RootItem.Style, this.CurrentContent.Id.ToString(), this.CurrentContent.Id.ToString(), null, null);
            }
        }

        /// <summary>
        /// Exit counterpart of TrackEventStart, sent from OnHide with the same id values.
        /// </summary>
        private void TrackEventExit()
        {
            if (this.CurrentContent != null)
            {
                Analytics.Track(AnalyticsCategory.Detail, AnalyticsAction.Exit, AppEnvironment.RootItem.Style, this.CurrentContent.Id.ToString(), this.CurrentContent.Id.ToString(), null, null);
            }
        }

        /// <summary>
        /// Needs current content, a current list and an IShareService. The image is the first Image
        /// or Gallery field when there is no alternative template field. It is used as-is when that
        /// field name starts with a string-table prefix, and read from that field otherwise.
        /// </summary>
        internal override void Share()
        {
            if (this.CurrentContent == null || this.CurrentList == null)
            {
                return;
            }
            IShareService shareService = ServiceLocator.Current.Resolve<IShareService>();
            if (shareService == null)
            {
                return;
            }

            string text = null;
            string image = null;
            string link = null;

            // AlternativeTemplateField is read before Tokenizer on purpose. Reading it can remove
            // the image binding from TemplateField and reset the parser, so the text rendered
            // below no longer includes that binding.
            if (string.IsNullOrEmpty(this.AlternativeTemplateField))
            {
                CMSListProperty imageProperty = this.CurrentList.Properties.FirstOrDefault(x => x.DataTypeId == DataTypes.Ids.Image || x.DataTypeId == DataTypes.Ids.Gallery);
                if (imageProperty != null)
                {
                    image = ValueConverter.ToText(ContentHelper.GetFieldValue(this.CurrentContent, imageProperty));
                }
            }
            else if (this.AlternativeTemplateField.StartsWith(StringTable.Get(31233)))
            {
                image = this.AlternativeTemplateField;
            }
            else
            {
                image = ValueConverter.ToText(this.CurrentContent.GetValue(this.AlternativeTemplateField));
            }

            if (this.Tokenizer != null)
            {
                // Uses _tokenizer directly, relying on the Tokenizer getter just above to have
                // built it.
                text = this._tokenizer.Render(this.CurrentContent);
            }
            if (text != null)
            {
                // Two string-table tokens are turned into newlines before the tags are stripped,
                // so line breaks survive as plain text.
                text = HtmlHelper.StripTags(text.Replace(StringTable.Get(2757), global::System.Environment.NewLine).Replace(StringTable.Get(137881), global::System.Environment.NewLine));
            }

            // The link is the value of TemplateFieldName when that is set, and otherwise the first
            // Url-typed property of the current content.
            if (string.IsNullOrEmpty(this.TemplateFieldName))
            {
                CMSListProperty linkProperty = this.CurrentList.Properties.FirstOrDefault(x => x.DataTypeId == DataTypes.Ids.Url);
                if (linkProperty != null)
                {
                    link = ValueConverter.ToText(ContentHelper.GetFieldValue(this.CurrentContent, linkProperty));
                }
            }
            else
            {
                link = ValueConverter.ToText(this.CurrentContent.GetValue(this.TemplateFieldName));
            }

            shareService.Share(text, image, link);
        }

        /// <summary>
        /// Reverses ConfigureButton or the hook in UpdateShareButton, then releases the button.
        /// OnDestroyView calls it for a share button that is not destroyed.
        /// </summary>
        private void FinishShare(DWButton button)
        {
            button.Tapped -= OnShareClicked;
            button.Release();
        }

        /// <summary>
        /// Unhooks the booking handler and releases the button during view teardown.
        /// </summary>
        private void FinishBooking(DWButton button)
        {
            button.Tapped -= OnBookingClicked;
            button.Release();
        }

        /// <summary>
        /// Unhooks the navigate handler and releases the button during view teardown.
        /// </summary>
        private void FinishNavigate(DWButton button)
        {
            button.Tapped -= OnNavigateClicked;
            button.Release();
        }

        /// <summary>
        /// Unhooks the checkout handler and releases the button during view teardown.
        /// </summary>
        private void FinishCheckout(DWButton button)
        {
            button.Tapped -= OnCheckoutClicked;
            button.Release();
        }
    }
}
